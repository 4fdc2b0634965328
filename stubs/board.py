#!/usr/bin/env python3
"""Stand-in for the unit's serial boards (devices): plays the main board, or with --mode daughter
the daughter board, on a pseudo-terminal linked at --link.

Like the boards, it sends its reboot line "b=<p|d><version>" each time its port is opened (opening
the port resets a board) and, on the main board, on "r". Commands arrive with no terminator, half a
second apart, so each burst of bytes is one command; replies end with "\\r\\n". Every command is
appended to --log. A firmware that the programmer stand-in flashed to this port (its --log) becomes
the version reported from the next reboot.
.NET's SerialPort needs serial/modemlines.so preloaded to open a pty; stubs/run.sh and the test
project's serial.runsettings set LD_PRELOAD.
"""
import argparse
import os
import pty
import re
import select
import time
import tty

parser = argparse.ArgumentParser()
parser.add_argument("--mode", choices=["main", "daughter"], default="main")
parser.add_argument("--link", required=True)
parser.add_argument("--version", default="1.0.0")
parser.add_argument("--log", required=True)
parser.add_argument("--programmer-log")
args = parser.parse_args()
prefix = "p" if args.mode == "main" else "d"
state = {"version": args.version, "colour": "000000000", "sequence": "0", "tags": []}


def flashed_version():
    """The version of the last firmware flashed to this port, if any."""
    if not args.programmer_log or not os.path.exists(args.programmer_log):
        return None
    version = None
    for line in open(args.programmer_log):
        parts = line.split()
        match = re.match(r"f" + prefix + r"(.+)\.hex$", os.path.basename(parts[-1])) if len(parts) == 2 else None
        if match and parts[0] == args.link:
            version = match.group(1)
    return version


def info_line():
    return ("i:auth=1,boot=1,colour={colour},rgb1=NNNNNNNNN,rgb2=NC,door=0,fc=0,fan1=1200,fan2=1150,"
            "ldr1=512,ldr2=498,mac=02:00:00:00:00:01,sequence={sequence},t={count},temp=24.5,"
            "v=p{version},ir1=0,ir2=0,ir3=0,ir4=0,tag={tags}").format(
        colour=state["colour"], sequence=state["sequence"], version=state["version"],
        count=len(state["tags"]), tags=";".join(state["tags"]))


def parse_tags(text):
    """ "2a,b" -> ["a", "b"]: the count is written straight before the list."""
    for digits in range(1, len(text) + 1):
        if not text[:digits].isdigit():
            break
        tags = [t for t in text[digits:].split(",") if t]
        if int(text[:digits]) == len(tags):
            return tags
    return []


def answer(command):
    """The board's reply to one command, or None."""
    if command == "v":
        return "v=" + prefix + state["version"]
    if args.mode == "daughter":
        return None
    if command == "i":
        return info_line()
    if command == "r":
        return reboot_line()
    if command in ("h", "u", "e0", "e1"):
        return "!:" + command + ("1" if len(command) == 1 else "")
    if command.startswith("c:"):
        state["colour"] = command[2:]
    elif command.startswith("f:"):
        state["sequence"] = command[2:]
    elif command.startswith("s:"):
        state["tags"] = parse_tags(command[2:])
    elif command[:2] in ("l1", "l2"):
        return command[:2] + "OK " + command[2:]
    return None


def reboot_line():
    state["version"] = flashed_version() or state["version"]
    return "b=" + prefix + state["version"]


def main():
    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.link):
        os.remove(args.link)
    print("%s board on %s (%s), version %s" % (args.mode, args.link, os.ttyname(slave), args.version), flush=True)
    os.symlink(os.ttyname(slave), args.link)
    os.close(slave)

    poller = select.poll()
    poller.register(master, select.POLLIN)
    opened, boot_at, pending = False, None, b""
    while True:
        events = dict(poller.poll(100))
        hung_up = events.get(master, 0) & select.POLLHUP
        if hung_up:
            opened, boot_at, pending = False, None, b""
            time.sleep(0.1)
            continue
        if not opened:
            opened, boot_at = True, time.time() + 1.5
        if boot_at and time.time() >= boot_at:
            boot_at = None
            os.write(master, (reboot_line() + "\r\n").encode())
        if events.get(master, 0) & select.POLLIN:
            pending += os.read(master, 1024)
            continue
        if pending:
            command = pending.decode(errors="replace")
            pending = b""
            with open(args.log, "a") as log:
                log.write(command + "\n")
            reply = answer(command)
            if reply:
                os.write(master, (reply + "\r\n").encode())


if __name__ == "__main__":
    main()
