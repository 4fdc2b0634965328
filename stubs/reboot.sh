#!/usr/bin/env bash
# Stand-in for the PC reboot command: records the request in stubs/run/reboot.log instead of
# rebooting this machine. Usage (rebootCmd): cmd bash, args "stubs/reboot.sh"
log="$(cd "$(dirname "$0")" && pwd)/run/reboot.log"
mkdir -p "$(dirname "$log")"
echo "reboot requested $(date -Is)" >> "$log"
echo "reboot requested"
