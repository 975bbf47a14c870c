#!/bin/bash
# Plugs in the stand-in board: the device stand-in behind a pseudo-terminal named <port>, writing
# the image it receives to <flash file>, until it is stopped.
# Usage: stubs/device.sh <port> <flash file> [flash size]
set -e
here=$(cd "$(dirname "$0")" && pwd)
"$here/build.sh"
socat PTY,link="$1",raw,echo=0 EXEC:"mono $here/Device.exe $2 ${3:-65536}" &
trap 'kill $! 2>/dev/null' EXIT
trap 'exit' TERM INT
wait $!
