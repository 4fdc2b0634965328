#!/usr/bin/env bash
# Stand-in for the firmware programmer (a device tool): records the port and the firmware file it
# was asked to flash, one line each in stubs/run/programmer.log, and prints them as a programmer
# prints its result. The board stand-in on that port reports the flashed version after its reboot.
# Usage (programmerCmd): cmd bash, argTemplate "stubs/programmer.sh {0} {1}"
log="$(cd "$(dirname "$0")" && pwd)/run/programmer.log"
mkdir -p "$(dirname "$log")"
echo "$1 $2" >> "$log"
echo "flashed $2 to $1"
