#!/usr/bin/env python3
"""Stand-in for the remote server (it commands other machines): answers POST /ping.json on
loopback. It keeps the last DeviceStatus it got in --last and answers with the PingResponse that an
operator wrote into --answer (read again on every ping: the commands for the unit)."""
import argparse
import json
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

here = os.path.dirname(os.path.abspath(__file__))
parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=5080)
parser.add_argument("--answer", default=os.path.join(here, "remote_server_answer.json"))
parser.add_argument("--last", default=os.path.join(here, "run", "last-status.json"))
args = parser.parse_args()


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != "/ping.json":
            self.send_error(404)
            return
        status = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        os.makedirs(os.path.dirname(args.last), exist_ok=True)
        with open(args.last, "w") as last:
            json.dump(status, last, indent=2)
        with open(args.answer, "rb") as answer:
            body = answer.read()
        print("ping from %s: sequence %s" % (status.get("deviceId"), status.get("sequence")), flush=True)
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
