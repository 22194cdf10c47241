#!/usr/bin/env python3
"""Stand-in for the TK400 card's loader on a serial line (a device): a pty pair whose other end is linked as DEVICE.
"\r" -> banner with "Loader", "Z48\r"/"Z49\r" -> "You sure? ", "Y" -> "Y", "B48\r"/"B49\r" -> echo,
then takes the Intel HEX lines of the bank (checksums checked) until ":00000001FF"; "E\r" ends.
Usage: card.py DEVICE [LOG]  (LOG gets one line per event)"""
import os, sys, termios, tty

def hex_ok(line):
    try:
        b = bytes.fromhex(line[1:])
    except ValueError:
        return False
    return line.startswith(":") and len(b) == b[0] + 5 and sum(b) % 256 == 0

def main():
    fd, port = os.openpty()   # port stays open: closing the COM port does not end the pair
    tty.setraw(fd)
    tty.setraw(port)
    if os.path.lexists(sys.argv[1]):
        os.remove(sys.argv[1])
    os.symlink(os.ttyname(port), sys.argv[1])
    log = open(sys.argv[2], "a", buffering=1) if len(sys.argv) > 2 else sys.stdout
    send = lambda s: os.write(fd, s.encode("ascii"))
    buf, loading, records, bad, bank = "", False, 0, 0, ""
    while True:
        data = os.read(fd, 4096).decode("ascii", "replace")
        for ch in data:
            if loading:
                if ch == "\n":
                    line = buf.strip()
                    buf = ""
                    if line.startswith("L"):
                        line = line[1:]
                    if not line:
                        continue
                    if hex_ok(line):
                        records += 1
                    else:
                        bad += 1
                    if line.upper() == ":00000001FF":
                        loading = False
                        log.write("bank %s loaded: %d records, %d bad\n" % (bank, records, bad))
                elif ch != "\r":
                    buf += ch
                continue
            if ch == "Y" and buf == "":
                send("Y")
            elif ch == "\r":
                cmd, buf = buf.strip(), ""
                # answers as long as the loader reads them (Mono's SerialPort.Read waits for all)
                if cmd == "":
                    send("\r\nTK400 Loader V1.0".ljust(98) + "\r\n")
                elif cmd in ("Z48", "Z49"):
                    send("\r\nErase bank. You sure? ".rjust(25))
                elif cmd in ("B48", "B49"):
                    bank, loading, records, bad = cmd[1:], True, 0, 0
                    send("\r\n" + cmd + "\r\n>")
                elif cmd == "E":
                    log.write("end\n")
                else:
                    log.write("unknown command %r\n" % cmd)
            elif ch != "\n":
                buf += ch

main()
