#!/usr/bin/env python3
"""Stand-in for Salesforce's SOAP API (which can't be had here), for 002_IxleLin.

Answers the enterprise-WSDL calls that IxleLin's sforce web reference makes: login (checks the
user name and password + security token; a wrong one is a SOAP fault), create (stores Leads,
Contacts and Accounts with new Ids, with a per-record error where a required field is
missing), query over the stored Accounts in batches of the QueryOptions batch size with
queryMore for the rest, describeGlobal and logout. Calls without a valid session are faults.
What it stores is kept in DATA/records.json.

    python3 stubs/salesforce_server.py --port 8802 --data DIR --user NAME:PASSWORD:TOKEN
"""
import argparse, json, os, threading, uuid
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

XSI = "{http://www.w3.org/2001/XMLSchema-instance}"
REQUIRED = {"Lead": ("LastName", "Company"), "Contact": ("LastName",), "Account": ("Name",)}
lock = threading.Lock()
sessions, cursors = set(), {}


def local(tag):
    return tag.rsplit("}", 1)[-1]


class Fault(Exception):
    pass


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        envelope = ET.fromstring(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        headers = {local(h.tag): {local(c.tag): c.text for c in h} for e in envelope if local(e.tag) == "Header" for h in e}
        call = next(c for e in envelope if local(e.tag) == "Body" for c in e)
        try:
            with lock:
                body = self.call(local(call.tag), call, headers)
                save()
            status = 200
            text = "<%sResponse>%s</%sResponse>" % (local(call.tag), body, local(call.tag))
        except Fault as fault:
            status = 500
            text = "<soapenv:Fault><faultcode xmlns=\"\">sf:%s</faultcode><faultstring xmlns=\"\">%s</faultstring></soapenv:Fault>" % fault.args
        data = ('<?xml version="1.0" encoding="UTF-8"?><soapenv:Envelope xmlns:soapenv="http://schemas.xmlsoap.org/soap/envelope/"'
                ' xmlns="urn:enterprise.soap.sforce.com" xmlns:sf="urn:sobject.enterprise.soap.sforce.com"'
                ' xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"><soapenv:Body>%s</soapenv:Body></soapenv:Envelope>' % text).encode()
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def call(self, name, call, headers):
        args = {local(c.tag): c.text or "" for c in call}
        if name == "login":
            if users.get(args.get("username")) != args.get("password"):
                raise Fault("INVALID_LOGIN", "INVALID_LOGIN: Invalid username, password, security token; or user locked out.")
            session = uuid.uuid4().hex
            sessions.add(session)
            return ("<result><passwordExpired>false</passwordExpired><serverUrl>http://%s/services/Soap/c/24.0</serverUrl>"
                    "<sessionId>%s</sessionId></result>" % (self.headers["Host"], session))
        session = headers.get("SessionHeader", {}).get("sessionId")
        if session not in sessions:
            raise Fault("INVALID_SESSION_ID", "INVALID_SESSION_ID: Invalid Session ID found in SessionHeader")
        if name == "logout":
            sessions.discard(session)
            return ""
        if name == "describeGlobal":
            return "<result>%s</result>" % "".join("<sobjects><name>%s</name></sobjects>" % t for t in sorted(REQUIRED))
        if name == "create":
            results = ""
            for item in call:
                kind = item.get(XSI + "type", "").split(":")[-1]
                fields = {local(f.tag): f.text or "" for f in item}
                missing = [f for f in REQUIRED.get(kind, ()) if not fields.get(f)]
                if kind not in REQUIRED or missing:
                    results += ("<result><errors><message>Required fields are missing: [%s]</message>"
                                "<statusCode>REQUIRED_FIELD_MISSING</statusCode></errors><success>false</success></result>" % ", ".join(missing))
                    continue
                fields["Id"] = kind[:3] + uuid.uuid4().hex[:15]
                records.setdefault(kind, []).append(fields)
                results += "<result><id>%s</id><success>true</success></result>" % fields["Id"]
            return results
        if name == "query":
            size = int(headers.get("QueryOptions", {}).get("batchSize") or 500)
            if "from account" not in args["queryString"].lower():
                raise Fault("INVALID_TYPE", "only Account is queried here")
            rows = list(records.get("Account", []))
            return self.page(rows, size, len(rows))
        if name == "queryMore":
            if args.get("queryLocator") not in cursors:
                raise Fault("INVALID_QUERY_LOCATOR", "invalid query locator")
            return self.page(*cursors.pop(args["queryLocator"]))
        raise Fault("UNKNOWN_EXCEPTION", "not supported: " + name)

    def page(self, rows, size, total):
        locator = ""
        if len(rows) > size:
            locator = uuid.uuid4().hex
            cursors[locator] = (rows[size:], size, total)
        text = "".join('<records xsi:type="sf:Account">%s</records>' % "".join(
            "<sf:%s>%s</sf:%s>" % (k, escape(v), k) for k, v in r.items()) for r in rows[:size])
        return "<result><done>%s</done><queryLocator>%s</queryLocator>%s<size>%d</size></result>" % (
            "false" if locator else "true", locator, text, total)


def save():
    with open(path, "w", encoding="utf-8") as out:
        json.dump(records, out, ensure_ascii=False, indent=1)


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8802)
    parser.add_argument("--data", default="salesforce-data")
    parser.add_argument("--user", action="append", default=[], help="NAME:PASSWORD:TOKEN")
    options = parser.parse_args()
    users = {n: p + t for n, p, t in (u.split(":", 2) for u in options.user)}
    os.makedirs(options.data, exist_ok=True)
    path = os.path.join(options.data, "records.json")
    records = json.load(open(path, encoding="utf-8")) if os.path.exists(path) else {}
    ThreadingHTTPServer(("127.0.0.1", options.port), Handler).serve_forever()
