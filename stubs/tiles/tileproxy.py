#!/usr/bin/env python3
"""Stand-in for the map tile servers (Google, Yandex, OpenStreetMap) and the update server.

The program reaches it through its own proxy setting (proxy_mode 2 = user proxy, proxy_server
127.0.0.1, proxy_port = this port), so the tile and update addresses stay as the code writes them.
It answers any GET (absolute URL, as sent to a proxy): a tile address (x=, y=, z= in the URL, or
/z/x/y.png) gets a 256x256 PNG in a plain colour derived from z/x/y with z, x and y written on it
as digits, one line each; any other address gets the file named like the URL path's last part
from the --files folder (e.g. gps_client_update2.ver and the installer), or 404.
--notimage answers tile addresses with text instead, to try the program's non-image handling.
Binds 127.0.0.1 only.  Usage: tileproxy.py [port (58080)] [--files DIR] [--notimage]
"""
import os
import re
import struct
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

SIZE = 256
# 3x5 digits, rows top to bottom, bit 2 = left column
FONT = {'0': (7, 5, 5, 5, 7), '1': (2, 6, 2, 2, 7), '2': (7, 1, 7, 4, 7), '3': (7, 1, 7, 1, 7),
        '4': (5, 5, 7, 1, 1), '5': (7, 4, 7, 1, 7), '6': (7, 4, 7, 5, 7), '7': (7, 1, 1, 1, 1),
        '8': (7, 5, 7, 5, 7), '9': (7, 5, 7, 1, 7)}


def tile_colour(z, x, y):
    """The tile's plain colour; the tests compute the same."""
    return (40 + (z * 37) % 200, 40 + (x * 53) % 200, 40 + (y * 71) % 200)


def tile_png(z, x, y):
    pix = [bytearray(tile_colour(z, x, y) * SIZE) for _ in range(SIZE)]
    scale = 4
    for line, number in enumerate((z, x, y)):
        for i, ch in enumerate(str(number)):
            for r, bits in enumerate(FONT[ch]):
                for c in range(3):
                    if bits & (4 >> c):
                        for py in range(scale):
                            row = pix[8 + line * 28 + r * scale + py]
                            px = 8 + i * 16 + c * scale
                            row[px * 3:(px + scale) * 3] = bytes(3 * scale)
    raw = b''.join(b'\0' + bytes(row) for row in pix)

    def chunk(kind, data):
        return struct.pack('>I', len(data)) + kind + data + struct.pack('>I', zlib.crc32(kind + data))
    return (b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', SIZE, SIZE, 8, 2, 0, 0, 0))
            + chunk(b'IDAT', zlib.compress(raw)) + chunk(b'IEND', b''))


def tile_of(url):
    q = [re.search(r'[?&/]%s=(\d+)' % k, url) for k in 'zxy']
    if all(q):
        return tuple(int(m.group(1)) for m in q)
    m = re.search(r'/(\d+)/(\d+)/(\d+)\.png$', url.split('?')[0])
    return tuple(int(g) for g in m.groups()) if m else None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        tile = tile_of(self.path)
        if tile and NOTIMAGE:
            self.answer(200, 'text/html', b'<html><body>not an image</body></html>')
        elif tile:
            self.answer(200, 'image/png', tile_png(*tile))
        else:
            name = os.path.basename(self.path.split('?')[0])
            path = os.path.join(FILES, name) if FILES and name else None
            if path and os.path.isfile(path):
                with open(path, 'rb') as f:
                    self.answer(200, 'application/octet-stream', f.read())
            else:
                self.answer(404, 'text/plain', b'not found')

    def answer(self, code, kind, body):
        self.send_response(code)
        self.send_header('Content-Type', kind)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    args = sys.argv[1:]
    NOTIMAGE = '--notimage' in args
    FILES = args[args.index('--files') + 1] if '--files' in args else None
    ports = [a for a in args if a.isdigit()]
    ThreadingHTTPServer(('127.0.0.1', int(ports[0]) if ports else 58080), Handler).serve_forever()
