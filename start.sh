#!/usr/bin/env bash
# Builds and starts the program. The serial line is a socat pseudo-terminal pair: the program
# picks /dev/ttyS90, and the rifle's stand-in (stubs/RifleStub) answers on /dev/ttyS91. Both are
# started here when they are not running.
set -e
cd "$(dirname "$0")"
dotnet build -nologo -v q
gcc -shared -fPIC -o stubs/ptyshim.so stubs/ptyshim.c -ldl
export LD_PRELOAD=$PWD/stubs/ptyshim.so
if ! pgrep -f "link=/dev/ttyS90" >/dev/null; then
    socat pty,raw,echo=0,link=/dev/ttyS90 pty,raw,echo=0,link=/dev/ttyS91 &
    sleep 1
fi
pgrep -f "RifleStub.exe /dev/ttyS91" >/dev/null || mono stubs/RifleStub/bin/Debug/net48/RifleStub.exe /dev/ttyS91 &
exec mono src/Manhattan_Control_Panel/bin/Debug/net48/Manhattan_Control_Panel.exe
