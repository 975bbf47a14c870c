#!/bin/bash
# Plugs in the stand-in board: the device stand-in behind a pseudo-terminal named <port>, writing
# the image it receives to <flash file>, until it is stopped. While it runs, its plug-and-play
# entity stands in the list that the System.Management stand-in reads.
# Usage: stubs/device.sh <port> <flash file> [flash size]
set -e
here=$(cd "$(dirname "$0")" && pwd)
"$here/build.sh"
list=${PNP_ENTITIES:-/tmp/pnp-entities.txt}
entity="USB-SERIAL CH340 ($1)"
trap 'kill $! 2>/dev/null; { grep -vxF "$entity" "$list" || true; } > "$list.new"; mv "$list.new" "$list"' EXIT
trap 'exit' TERM INT
echo "$entity" >> "$list"
socat PTY,link="$1",raw,echo=0 EXEC:"mono $here/Device.exe $2 ${3:-65536}" &
wait $!
