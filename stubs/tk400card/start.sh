#!/usr/bin/env bash
# Stand-in for the TK400 card on a COM port (a device): card.py makes a pty pair, links one end as
# DEVICE (default /dev/ttyUSB0, listed by SerialPort.GetPortNames) and answers as the card's loader.
# Programs that open the port need the modem-line shim built here:  LD_PRELOAD=<this folder>/modemshim.so
# Usage: bash stubs/tk400card/start.sh [DEVICE] [LOG]
set -e
dir="$(cd "$(dirname "$0")" && pwd)"
[ -f "$dir/modemshim.so" ] || gcc -shared -fPIC -o "$dir/modemshim.so" "$dir/modemshim.c" -ldl
exec python3 "$dir/card.py" "${1:-/dev/ttyUSB0}" ${2:+"$2"}
