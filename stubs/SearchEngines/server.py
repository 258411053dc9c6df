# Stands in for the search engines' sites (Baidu, 360 HaoSou, Sogou, Bing, Google, SM):
# an HTTP proxy on 127.0.0.1 that answers for the engines' hosts itself.
"""Plain http requests are answered directly; https comes through CONNECT and is answered over
TLS with a certificate for the asked host, signed (with openssl) by the local authority in
--ca-dir (ca.crt, ca.key), which the start command makes and registers for Mono.

usage: python3 server.py [--port 3128] [--ca-dir DIR]
"""

import argparse
import os
import secrets
import ssl
import subprocess
import sys
import tempfile
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

sys.dont_write_bytecode = True  # no __pycache__ beside the sources
sys.path.insert(0, os.path.dirname(os.path.abspath(__file__)))
import engine  # noqa: E402
import layouts  # noqa: E402


class Site:
    """One engine's view of the pages: each host ranks equal scores in its own order."""

    def __init__(self, pages, host):
        self.pages, self.host = pages, host

    def find(self, query):
        return engine.search(self.pages, query, self.host)


class Certs:
    """A TLS context per host, its certificate made once with openssl and kept in ca_dir/hosts."""

    def __init__(self, ca_dir):
        self.ca_dir = ca_dir
        self.contexts = {}
        self.lock = threading.Lock()

    def context(self, host):
        with self.lock:
            if host not in self.contexts:
                pem = os.path.join(self.ca_dir, "hosts", host + ".pem")
                if not os.path.exists(pem):
                    self.make(host, pem)
                ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
                ctx.load_cert_chain(pem)
                self.contexts[host] = ctx
            return self.contexts[host]

    def make(self, host, pem):
        os.makedirs(os.path.dirname(pem), exist_ok=True)
        with tempfile.TemporaryDirectory() as tmp:
            key, csr, crt, ext = (os.path.join(tmp, n) for n in ("key", "csr", "crt", "ext"))
            with open(ext, "w") as f:
                f.write("subjectAltName=DNS:%s\nbasicConstraints=CA:FALSE\n"
                        "keyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n" % host)
            run = lambda *a: subprocess.run(("openssl",) + a, check=True, capture_output=True)
            run("req", "-new", "-newkey", "rsa:2048", "-nodes", "-keyout", key, "-out", csr, "-subj", "/CN=" + host)
            run("x509", "-req", "-in", csr, "-CA", os.path.join(self.ca_dir, "ca.crt"),
                "-CAkey", os.path.join(self.ca_dir, "ca.key"), "-set_serial", "0x" + secrets.token_hex(8),
                "-days", "825", "-sha256", "-extfile", ext, "-out", crt)
            with open(pem, "w") as out:
                for part in (crt, key):
                    with open(part) as f:
                        out.write(f.read())


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    timeout = 120

    def do_CONNECT(self):
        host = self.path.rpartition(":")[0].lower()
        if host not in layouts.SITES or self.server.certs is None:
            self.reply(502, {}, "not served here: " + self.path)
            return
        self.send_response(200, "Connection established")
        self.end_headers()
        self.close_connection = True
        try:
            tls = self.server.certs.context(host).wrap_socket(self.connection, server_side=True)
        except (ssl.SSLError, OSError) as e:
            self.log_message("TLS with the client failed for %s: %s", host, e)
            return
        # The requests inside the tunnel name the host in their Host header.
        Handler(tls, self.client_address, self.server)

    def do_GET(self):
        parts = urlsplit(self.path)
        host = (parts.hostname or self.headers.get("Host", "").rpartition(":")[0]
                or self.headers.get("Host", "")).lower()
        site = layouts.SITES.get(host)
        if site is None:
            self.reply(502, {}, "not served here: " + host)
            return
        query = dict(parse_qsl(parts.query, keep_blank_values=True))
        status, headers, body = site(parts.path or "/", query, self.server.sites[host])
        self.reply(status, headers, body)

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length", 0)))
        self.do_GET()

    do_HEAD = do_GET

    def reply(self, status, headers, body):
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        for name, value in headers.items():
            self.send_header(name, value)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(data)


def main():
    parser = argparse.ArgumentParser(description="stand-in for the search engines' sites")
    parser.add_argument("--port", type=int, default=3128)
    parser.add_argument("--ca-dir", help="folder of ca.crt and ca.key; without it https is refused")
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.certs = Certs(args.ca_dir) if args.ca_dir else None
    pages = engine.load_pages()
    server.sites = {host: Site(pages, host) for host in layouts.SITES}
    print("search engines stand-in on 127.0.0.1:%d" % args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
