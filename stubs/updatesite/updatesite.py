#!/usr/bin/env python3
"""Stands in for the program's update site: a loopback HTTP server and proxy that answers a GET for
any host's path with the file of that name from FOLDER (ver.html, lic.txt, ...), so the program's
http://updates... URLs stay as they are when it runs with http_proxy=http://127.0.0.1:PORT.
Usage: updatesite.py FOLDER [PORT]  (PORT 0 picks a free one; the port used is printed)."""
import functools
import http.server
import sys
import urllib.parse


class Handler(http.server.SimpleHTTPRequestHandler):
    def send_head(self):
        # A proxy request names the whole URL; only its path picks the file.
        self.path = urllib.parse.urlsplit(self.path).path or "/"
        return super().send_head()


server = http.server.HTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8765),
                                functools.partial(Handler, directory=sys.argv[1]))
print("update site on 127.0.0.1:%d serving %s" % (server.server_port, sys.argv[1]), flush=True)
server.serve_forever()
