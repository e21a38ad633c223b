#!/usr/bin/env python3
"""Stand-in for the licence server (NOT the real one): a python3 http.server that refuses every
request with 403 and a short text, so no licence request ever succeeds here.

    python3 stubs/licence-server/licence_server.py [PORT]      # listens on 127.0.0.1, default 8642
    export CORENET_LICENCE_SERVER=http://127.0.0.1:8642/       # the setting CoreNET reads
"""
import http.server
import sys


class Refuse(http.server.BaseHTTPRequestHandler):
    def refuse(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        body = b"licence server stand-in: every request is refused"
        self.send_response(403)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = do_POST = refuse


port = int(sys.argv[1]) if len(sys.argv) > 1 else 8642
server = http.server.HTTPServer(("127.0.0.1", port), Refuse)
print(f"listening on 127.0.0.1:{server.server_port}", flush=True)
server.serve_forever()
