#!/usr/bin/env python3
"""Stand-in for the SMS-code platform's server, for runs and tests: keeps its data in memory and
answers the client's calls (../shared/DESIGN.md, "Protocol") on 127.0.0.1:PORT (argument, default 8080)."""
import json, sys, uuid
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qsl, urlsplit

users = {"test": dict(Uid="1000", pwd="123456", Balance=10, InCome="0", UsedMax=2, Token="")}


def account(u):
    return {k: v for k, v in u.items() if k != "pwd"}


def loginIn(q, u):
    u = users.get(q.get("uid"))
    if not u or u["pwd"] != q.get("pwd"):
        return "用户名或密码错误"
    u["Token"] = uuid.uuid4().hex
    return account(u)


API = {f.__name__: f for f in (loginIn,)}


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def answer(self, text):
        body = text.encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        q = dict(parse_qsl(self.rfile.read(int(self.headers["Content-Length"])).decode()))
        f = API.get(self.path[len("/DevApi/"):])
        if not self.path.startswith("/DevApi/") or not f:
            return self.send_error(404)
        u = next((u for u in users.values() if u["Token"] and u["Token"] == q.get("token")), None)
        self.answer(json.dumps(f(q, u) if u or f is loginIn else "未登录或令牌无效", ensure_ascii=False))


HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8080), Handler).serve_forever()
