#!/usr/bin/env bash
# Firmware storage stand-in (for Azure Blob Storage): starts Azurite's blob service on loopback and
# fills its "firmware" container from a folder of firmware files named as the program reads them
# (fp<version>.hex for the main board, fd<version>.hex for the daughter board).
# Usage: bash stubs/firmware_storage.sh [folder]   (default: stubs/firmwares)
# Then: firmwareStorageUrl=http://127.0.0.1:10000/devstoreaccount1/firmware
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
folder="${1:-$here/firmwares}"
[ -x "$here/node_modules/.bin/azurite-blob" ] || (cd "$here" && npm install --no-audit --no-fund >/dev/null)
mkdir -p "$here/run/azurite"
"$here/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort 10000 --skipApiVersionCheck --disableTelemetry \
  --location "$here/run/azurite" --silent &
azurite=$!
trap 'kill $azurite' EXIT INT TERM
for _ in $(seq 50); do node "$here/fill_container.js" "$folder" 2>/dev/null && break; sleep 0.2; done
wait $azurite
