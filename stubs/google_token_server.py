#!/usr/bin/env python3
"""Stand-in for Google's OAuth 2.0 token endpoint (which can't be had here), for 003_ObroLor.

POST /o/oauth2/token with grant_type=authorization_code exchanges each authorization code it
was started with, once, for a JSON body holding a new refresh_token; any other code gets HTTP 400
invalid_grant. GET and HEAD of / answer the connection check.

    python3 stubs/google_token_server.py --port 8803 --code CODE [--code CODE ...]
"""
import argparse, json, secrets, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

lock = threading.Lock()


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body=b"", kind="text/html"):
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def do_HEAD(self):
        self.reply(200 if self.path == "/" else 404)

    do_GET = do_HEAD

    def do_POST(self):
        if self.path != "/o/oauth2/token":
            return self.reply(404)
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode())
        code = form.get("code", [""])[0]
        with lock:
            accepted = form.get("grant_type") == ["authorization_code"] and code in codes
            codes.discard(code)
        if not accepted:
            return self.reply(400, json.dumps({"error": "invalid_grant"}).encode(), "application/json")
        body = {"access_token": "ya29." + secrets.token_urlsafe(24), "expires_in": 3600, "token_type": "Bearer",
                "refresh_token": "1/" + secrets.token_urlsafe(32)}
        self.reply(200, json.dumps(body).encode(), "application/json")


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8803)
    parser.add_argument("--code", action="append", default=[])
    options = parser.parse_args()
    codes = set(options.code)
    ThreadingHTTPServer(("127.0.0.1", options.port), Handler).serve_forever()
