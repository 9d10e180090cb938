#!/usr/bin/env python3
"""Stand-in for the maker's update server, an anonymous FTP server that lists its folder in the
DOS style of IIS. Debian's pyftpdlib (python3-pyftpdlib) serves FOLDER on 127.0.0.1; LIST answers
one line an entry, "MM-dd-yy hh:mmAM size name" (size "<DIR>" for a folder).

Usage: ftpserver.py FOLDER [PORT]   (port 0, the default, takes a free port)
Prints the port once it listens, then serves until it is ended."""
import logging
import os
import sys
import time

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.filesystems import AbstractedFS
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class DosListingFS(AbstractedFS):
    def format_list(self, basedir, listing, ignore_err=True):
        timefunc = time.gmtime if self.cmd_channel.use_gmt_times else time.localtime
        for name in listing:
            path = os.path.join(basedir, name)
            st = os.stat(path)
            size = "<DIR>" if os.path.isdir(path) else str(st.st_size)
            stamp = time.strftime("%m-%d-%y  %I:%M%p", timefunc(st.st_mtime))
            yield ("%s %14s %s\r\n" % (stamp, size, name)).encode("utf8")


def main():
    folder = sys.argv[1]
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 0
    logging.basicConfig(level=logging.WARNING)
    authorizer = DummyAuthorizer()
    authorizer.add_anonymous(folder)
    handler = FTPHandler
    handler.authorizer = authorizer
    handler.abstracted_fs = DosListingFS
    server = FTPServer(("127.0.0.1", port), handler)
    print(server.address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
