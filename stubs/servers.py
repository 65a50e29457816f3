#!/usr/bin/env python3
"""Stand-in for two servers that cannot be reached here: the network time service (worldtimeapi.org)
and the vendor's API (api.vendor.example). stubs/start points both names at this machine and starts
it. It serves plain HTTP on 127.0.0.1:80 and HTTPS on 127.0.0.1:443 with the certificate and key
named by its two arguments, and logs each request on one line (method, path, status) to servers.log
beside this file.
"""
import datetime
import hashlib
import json
import os
import secrets
import ssl
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
MAC_ID = "12345678"  # the mac_id that the client puts into its credential


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        if self.path != "/api/timezone/Etc/UTC":
            return self.reply(404, {"error": "not found"})
        now = datetime.datetime.now(datetime.timezone.utc)
        self.reply(200, {"unixtime": int(now.timestamp()), "utc_datetime": now.isoformat()})

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        parts = self.path.split("/")
        if len(parts) != 4 or parts[1] != "deploy" or parts[3] != "get_access_token":
            return self.reply(404, {"error": "not found"})
        try:
            request = json.loads(body)
            text = str(request["nonce"]) + str(request["timestamp"]) + MAC_ID
            accepted = hashlib.md5(text.encode()).hexdigest() == request["credential"]
        except (ValueError, KeyError, TypeError):
            accepted = False
        if not accepted:
            return self.reply(401, {"error": "invalid credential"})
        self.reply(200, {"access_token": secrets.token_hex(16)})

    def log_request(self, code="-", size="-"):
        with open(os.path.join(HERE, "servers.log"), "a") as log:
            log.write(f"{self.command} {self.path} {getattr(code, 'value', code)}\n")


def main():
    plain = ThreadingHTTPServer(("127.0.0.1", 80), Handler)
    secure = ThreadingHTTPServer(("127.0.0.1", 443), Handler)
    context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    context.load_cert_chain(sys.argv[1], sys.argv[2])
    secure.socket = context.wrap_socket(secure.socket, server_side=True)
    threading.Thread(target=plain.serve_forever, daemon=True).start()
    secure.serve_forever()


if __name__ == "__main__":
    main()
