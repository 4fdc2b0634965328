#!/usr/bin/env python3
"""Stand-in for the main board with a local HTTP API (a device), on loopback: serves the routes of
IDeviceApi. Commands are appended to --log and applied to its state, which GET /getStatus/all
reports; POST /update saves the uploaded firmware into --uploads."""
import argparse
import email.parser
import json
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

here = os.path.dirname(os.path.abspath(__file__))
parser = argparse.ArgumentParser()
parser.add_argument("--port", type=int, default=5081)
parser.add_argument("--version", default="1.0.0")
parser.add_argument("--log", default=os.path.join(here, "run", "http_board.log"))
parser.add_argument("--uploads", default=os.path.join(here, "run", "uploads"))
args = parser.parse_args()
state = {"color": "000000000", "sequenceID": 0, "tags": [], "watchDog": False}


def status():
    return {"auth": "true", "boot": "true", "color": state["color"], "rgb1": "NC", "rgb2": "NC",
            "ldr1": 512, "ldr2": 498, "sequenceID": state["sequenceID"], "door": False,
            "fan": [{"name": "1", "speed": 1200}, {"name": "2", "speed": 1150}],
            "mac": "02:00:00:00:00:02", "tag": len(state["tags"]), "hum": 40.0, "temp": 24.5,
            "acceleration": {"x": 0.0, "y": 0.0, "z": -9.8}, "version": args.version, "swipedCard": ""}


class Handler(BaseHTTPRequestHandler):
    def answer(self, value):
        body = json.dumps(value).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if self.path == "/getVersion":
            self.answer(args.version)
        elif self.path == "/getStatus/all":
            self.answer(status())
        else:
            self.send_error(404)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        with open(args.log, "a") as log:
            log.write("%s %s\n" % (self.path, body[:200].decode(errors="replace") if self.path != "/update" else ""))
        request = json.loads(body) if body and self.path != "/update" else {}
        if self.path == "/setLedColor":
            state["color"] = request["color"]
        elif self.path == "/setSequenceID":
            state["sequenceID"] = request["id"]
        elif self.path == "/setAllowedTags":
            state["tags"] = request["tags"]
        elif self.path == "/setWatchDog":
            state["watchDog"] = request["status"]
        elif self.path == "/sendLcdCommand":
            self.answer({"result": "OK " + request["command"]})
            return
        elif self.path == "/update":
            message = email.parser.BytesParser().parsebytes(
                b"Content-Type: " + self.headers["Content-Type"].encode() + b"\r\n\r\n" + body)
            os.makedirs(args.uploads, exist_ok=True)
            for part in message.get_payload():
                with open(os.path.join(args.uploads, part.get_filename() or "firmware"), "wb") as upload:
                    upload.write(part.get_payload(decode=True))
        elif self.path not in ("/openDoor", "/softReset", "/hardReset", "/sayHello", "/rebootModem"):
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()


os.makedirs(os.path.dirname(args.log), exist_ok=True)
ThreadingHTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
