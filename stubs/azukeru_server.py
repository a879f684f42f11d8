#!/usr/bin/env python3
"""Stand-in for the Flets Azukeru online storage service (which can't be had here).

A small HTTP server that 001_Azukeru's UploadClient talks to: login, session check and
logout, usage against a quota, folder listings, folder creation, uploads with tags, the tags
used so far and a thumbnail for each folder. What it stores is kept in DATA/state.json and
the uploaded bytes in DATA/files/, so a run or a test can read it back.

    python3 stubs/azukeru_server.py --port 8801 --data DIR --account ID:PASSWORD [--quota BYTES]
"""
import argparse, email.parser, email.policy, json, os, struct, threading, time, uuid, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse
from xml.sax.saxutils import escape

SYSTEM_FOLDERS = ("スマートフォンフォルダ", "メールアップロードフォルダ")
lock = threading.Lock()
sessions = {}


def png(rgb, size=48):
    row = b"\0" + bytes(rgb) * size
    chunk = lambda kind, data: struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", size, size, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(row * size)) + chunk(b"IEND", b""))


class Store:
    def __init__(self, folder, accounts, quota):
        self.folder, self.quota = folder, quota
        self.path = os.path.join(folder, "state.json")
        os.makedirs(os.path.join(folder, "files"), exist_ok=True)
        self.state = json.load(open(self.path, encoding="utf-8")) if os.path.exists(self.path) else {}
        for account, password in accounts.items():
            user = self.state.setdefault(account, {"password": password, "folders": {}, "files": {}, "tags": {}})
            user["password"] = password
            if not user["folders"]:
                my = self.add_folder(user, "root", "マイフォルダ")
                for name in SYSTEM_FOLDERS:
                    self.add_folder(user, my, name)
        self.save()

    def save(self):
        with open(self.path, "w", encoding="utf-8") as out:
            json.dump(self.state, out, ensure_ascii=False, indent=1)

    def add_folder(self, user, parent, name):
        fid = "d" + uuid.uuid4().hex[:12]
        base = user["folders"][parent]["path"] if parent != "root" else "/"
        user["folders"][fid] = {"parent": parent, "name": name, "path": base + "/" + name}
        return fid


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body, kind="text/xml; charset=utf-8"):
        data = body.encode("utf-8") if isinstance(body, str) else body
        self.send_response(status)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        name = os.path.basename(urlparse(self.path).path)
        if self.path.startswith("/thumb/") and name.endswith(".png"):
            digest = zlib.crc32(name.encode())
            return self.reply(200, png((digest & 255, digest >> 8 & 255, digest >> 16 & 255)), "image/png")
        self.reply(404, "<response/>")

    def do_POST(self):
        url = urlparse(self.path)
        args = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        length = int(self.headers.get("Content-Length", 0))
        body = self.rfile.read(length)
        upload = None
        kind = self.headers.get("Content-Type", "")
        if kind.startswith("multipart/form-data"):
            message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(
                b"Content-Type: " + kind.encode() + b"\r\n\r\n" + body)
            for part in message.iter_parts():
                if part.get_filename():
                    upload = (os.path.basename(part.get_filename().replace("\\", "/")), part.get_payload(decode=True))
        else:
            args.update({k: v[0] for k, v in parse_qs(body.decode("utf-8"), keep_blank_values=True).items()})
        with lock:
            status, text = self.run_command(url.path.strip("/"), args, upload)
            store.save()
        self.reply(status, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<response>" + text + "</response>")

    def run_command(self, command, args, upload):
        if command == "login":
            user = store.state.get(args.get("id"))
            if user is None or user["password"] != args.get("password"):
                return 401, ""
            session = uuid.uuid4().hex
            sessions[session] = args["id"]
            return 200, "<session_id>%s</session_id>" % session
        account = sessions.get(args.get("session_id"))
        if account is None:
            return 401, ""
        user = store.state[account]
        if command == "logincheck":
            return 200, ""
        if command == "logout":
            del sessions[args["session_id"]]
            return 200, ""
        used = sum(f["size"] for f in user["files"].values())
        if command == "usage":
            size = lambda n: "%.1fMB" % (n / 1048576.0)
            return 200, "<used_capacity>%s</used_capacity><free_space>%s</free_space><used_rate>%.1f</used_rate>" % (
                size(used), size(store.quota - used), 100.0 * used / store.quota)
        if command == "folderlist":
            parent = "root" if args.get("top") == "1" else args.get("file_id")
            if parent != "root" and parent not in user["folders"]:
                return 404, ""
            folders = [(k, f) for k, f in user["folders"].items() if f["parent"] == parent]
            files = [(k, f) for k, f in user["files"].items() if f["folder"] == parent]
            text = '<folders count="%d">' % len(folders)
            for k, f in folders:
                text += "<folder><file_id>%s</file_id><file_path>%s</file_path><folder_name>%s</folder_name><thumb_url>/thumb/%s.png</thumb_url></folder>" % (
                    k, escape(f["path"]), escape(f["name"]), k)
            text += '</folders><files count="%d">' % len(files)
            for k, f in files:
                text += "<file><file_id>%s</file_id><file_path>%s</file_path><thumb_url>/thumb/%s.png</thumb_url></file>" % (
                    k, escape(f["path"]), k)
            return 200, text + "</files>"
        if command == "createfolder":
            parent, name = args.get("file_id"), args.get("folder_name", "").strip()
            if parent not in user["folders"] or not name:
                return 400, ""
            if any(f["parent"] == parent and f["name"] == name for f in user["folders"].values()):
                return 409, ""
            return 200, "<file_id>%s</file_id>" % store.add_folder(user, parent, name)
        if command == "upload":
            folder = args.get("file_id")
            if folder not in user["folders"] or upload is None:
                return 400, ""
            name, data = upload
            if used + len(data) > store.quota:
                return 507, ""
            fid = "f" + uuid.uuid4().hex[:12]
            with open(os.path.join(store.folder, "files", fid), "wb") as out:
                out.write(data)
            tags = [t for t in args.get("tags", "").split("\n") if t]
            now = time.strftime("%Y/%m/%d %H:%M:%S")
            for tag in tags:
                user["tags"][tag] = now
            user["files"][fid] = {"folder": folder, "name": name, "path": user["folders"][folder]["path"] + "/" + name,
                                  "size": len(data), "tags": tags}
            return 200, "<file_id>%s</file_id>" % fid
        if command == "taglist":
            tags = sorted(user["tags"].items(), key=lambda t: t[1], reverse=True)
            return 200, '<tags count="%d">%s</tags>' % (len(tags), "".join(
                "<tag><tag_name>%s</tag_name><use_time>%s</use_time></tag>" % (escape(n), t) for n, t in tags))
        return 404, ""


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8801)
    parser.add_argument("--data", default="azukeru-data")
    parser.add_argument("--account", action="append", default=[], help="ID:PASSWORD")
    parser.add_argument("--quota", type=int, default=100 * 1048576)
    options = parser.parse_args()
    store = Store(options.data, dict(a.split(":", 1) for a in options.account), options.quota)
    ThreadingHTTPServer(("127.0.0.1", options.port), Handler).serve_forever()
