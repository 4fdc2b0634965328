#!/usr/bin/env bash
# Starts every stand-in on loopback, then DeviceProxy in Production against them, with a poll every
# 15 seconds. Usage: bash stubs/run.sh serial|http
# Stand-ins: firmware storage (Azurite, filled from stubs/firmwares), remote server (answers with
# stubs/remote_server_answer.json), the boards (serial: main and daughter board on ptys; http: the
# HTTP board), the programmer and reboot scripts. Everything they record lands in stubs/run/.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
run="$here/run"
mode="${1:-serial}"
rm -rf "$run" && mkdir -p "$run"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT INT TERM

bash "$here/firmware_storage.sh" > "$run/firmware_storage.log" 2>&1 & pids+=($!)
python3 "$here/remote_server.py" > "$run/remote_server.log" 2>&1 & pids+=($!)
preload=""
if [ "$mode" = serial ]; then
  gcc -shared -fPIC -o "$run/modemlines.so" "$here/serial/modemlines.c" -ldl
  preload="$run/modemlines.so"
  python3 "$here/board.py" --link "$run/ttyMain" --log "$run/mainboard.log" --programmer-log "$run/programmer.log" > "$run/mainboard.out" 2>&1 & pids+=($!)
  python3 "$here/board.py" --mode daughter --link "$run/ttyDaughter" --log "$run/daughterboard.log" --programmer-log "$run/programmer.log" > "$run/daughterboard.out" 2>&1 & pids+=($!)
else
  python3 "$here/http_board.py" > "$run/http_board.out" 2>&1 & pids+=($!)
fi

cat > "$run/settings.json" <<SETTINGS
{
  "deviceId": "unit-1",
  "deviceAddress": "http://127.0.0.1:5081",
  "enableWatchDog": "True",
  "enableRemoteCommand": "True",
  "portName": "$run/ttyMain",
  "daughterBoardPortName": "$run/ttyDaughter",
  "DeviceInfoPollerScheduler": "*/15 * * * * *",
  "LcdTurnOnSchedule": "0 7 * * *",
  "LcdTurnOffSchedule": "0 23 * * *"
}
SETTINGS

echo "waiting for the firmware storage..."
until grep -q firmwareStorageUrl "$run/firmware_storage.log" 2>/dev/null; do sleep 0.5; done

cd "$here/.." && LD_PRELOAD="$preload" dotnet run --project src -- --urls=http://127.0.0.1:5000 \
  --deviceMode="$mode" --settingFile="$run/settings.json" --dbFile="$run/data.json" --LocalFirmwareCache="$run/firmwares" \
  --remoteServerAddress=http://127.0.0.1:5080 --firmwareStorageUrl=http://127.0.0.1:10000/devstoreaccount1/firmware \
  --programmerCmd:cmd=bash --programmerCmd:argTemplate="$here/programmer.sh {0} {1}" \
  --rebootCmd:cmd=bash --rebootCmd:args="$here/reboot.sh"
