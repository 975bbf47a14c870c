#!/bin/bash
# Builds the device stand-in and the ioctl shim beside this script when their sources are newer.
set -e
here=$(cd "$(dirname "$0")" && pwd)
[ "$here/Device.exe" -nt "$here/Device.cs" ] || mcs -nologo -out:"$here/Device.exe" "$here/Device.cs"
[ "$here/ptyshim.so" -nt "$here/ptyshim.c" ] || gcc -shared -fPIC -o "$here/ptyshim.so" "$here/ptyshim.c" -ldl
