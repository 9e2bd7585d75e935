#!/bin/sh
# Starts the controller stand-in: a socat pty pair in a temporary folder and ControllerSim on its far end.
# The program's side of the "cable" is printed (DIR/vCOM0). Ctrl-C stops both. Arguments: [slave address]
set -e
root=$(cd "$(dirname "$0")/../.." && pwd)
shim=$root/stubs/ttyshim/bin/libttyshim.so
[ -f "$shim" ] || { mkdir -p "$root/stubs/ttyshim/bin"; gcc -shared -fPIC -O2 -o "$shim" "$root/stubs/ttyshim/ttyshim.c" -ldl; }
[ -f "$root/stubs/ControllerSim/bin/Debug/net48/ControllerSim.exe" ] || dotnet build "$root/stubs/ControllerSim/ControllerSim.csproj" -v q
dir=$(mktemp -d)
socat pty,raw,echo=0,link="$dir/vCOM0" pty,raw,echo=0,link="$dir/vCOM1" &
spid=$!
trap 'kill $spid; rm -rf "$dir"' EXIT INT TERM
while [ ! -e "$dir/vCOM1" ]; do sleep 0.1; done
echo "program side of the serial line: $dir/vCOM0"
LD_PRELOAD=$shim mono "$root/stubs/ControllerSim/bin/Debug/net48/ControllerSim.exe" "$dir/vCOM1" "$@"
