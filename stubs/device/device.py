#!/usr/bin/env python3
"""Stand-in sensor: a plain stand-in for a serial device, for machines without the hardware.

    python3 device.py LINK EXCHANGE_FILE [LOG_FILE]

Opens a pseudo-terminal pair, links LINK (a path, or a COMn name in the working folder) to its far
end and answers each request it receives with the reply that EXCHANGE_FILE gives, until stopped.
EXCHANGE_FILE holds one exchange a line, `request => reply`, with \\r, \\n, \\t, \\\\ and \\xNN
escapes; lines starting with # are comments. A request named on several lines gets their replies
in turn, round and round. Bytes that end with no known request wait for more bytes; a request with
an empty reply is swallowed. LOG_FILE, if given, gets every request answered, one a line, escaped.
"""
import os
import pty
import re
import select
import signal
import sys
import tty


def unescape(text):
    def one(match):
        code = match.group(1)
        if code[0] == 'x':
            return chr(int(code[1:], 16))
        return {'r': '\r', 'n': '\n', 't': '\t', '\\': '\\'}[code]
    return re.sub(r'\\(x[0-9A-Fa-f]{2}|[rnt\\])', one, text).encode('latin-1')


def escape(data):
    return ''.join(chr(b) if 32 <= b < 127 and b != 92 else '\\x%02X' % b for b in data)


def read_exchanges(path):
    exchanges = {}
    with open(path, encoding='utf-8') as f:
        for line in f:
            line = line.rstrip('\r\n')
            if not line or line.startswith('#') or ' =>' not in line:
                continue
            request, reply = line.split(' =>', 1)
            exchanges.setdefault(unescape(request), []).append(unescape(reply[1:] if reply.startswith(' ') else reply))
    return exchanges


def main():
    link, exchange_file = sys.argv[1], sys.argv[2]
    log = open(sys.argv[3], 'a', buffering=1) if len(sys.argv) > 3 else None
    exchanges = read_exchanges(exchange_file)
    turns = {request: 0 for request in exchanges}
    requests = sorted(exchanges, key=len, reverse=True)

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)

    def stop(*_):
        if os.path.lexists(link):
            os.remove(link)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    received = b''
    while True:
        select.select([master], [], [])
        received += os.read(master, 4096)
        for request in requests:
            if received.endswith(request):
                replies = exchanges[request]
                reply = replies[turns[request] % len(replies)]
                turns[request] += 1
                if log:
                    log.write(escape(received) + '\n')
                received = b''
                if reply:
                    os.write(master, reply)
                break


if __name__ == '__main__':
    main()
