#!/usr/bin/env python3
"""Stand-in for the SMS-code platform's server, data in memory, on 127.0.0.1:PORT (default 8080)."""
import json, sys, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

pwds = {"test": "123456"}
users = {"test": dict(Uid="1000", Balance=10, InCome="0", UsedMax=2, Token="")}
cats = [dict(CategoryID=1, Name="淘宝", Keyword="验证码", Flag="1", Price=0.5, IsCollect=True),
        dict(CategoryID=2, Name="京东", Keyword="验证码", Flag="1", Price=0.3, IsCollect=False)]
free = {"1380000000%d" % i for i in range(1, 10)}
held = {}  # number -> [user, category, sms]
black = set()  # (Uid, pid, number)
cards = {"CARD0%d" % i: 10 for i in range(1, 10)}


def loginIn(q, u):
    u = users.get(q.get("uid"))
    if not u or pwds[q["uid"]] != q.get("pwd"): return "用户名或密码错误"
    u["Token"] = uuid.uuid4().hex
    return u


def TopUp(q, u):
    if q.get("card") not in cards: return "充值卡无效或已使用"
    u["Balance"] += cards.pop(q["card"])
    return u


def getMobilenum(q, u):
    c = next((c for c in cats if str(c["CategoryID"]) == q.get("pid")), None)
    m = min((m for m in free if (u["Uid"], q.get("pid"), m) not in black), default=None)
    if not c: return "分类不存在"
    if sum(h[0] is u for h in held.values()) >= u["UsedMax"]: return "已占用%d个号码" % u["UsedMax"]
    if u["Balance"] < c["Price"]: return "余额不足"
    if not m: return "没有可用号码"
    free.remove(m)
    held[m] = [u, c, None]
    return m


def release(m):
    del held[m]
    free.add(m)


def getVcodeAndReleaseMobile(q, u):
    m = q.get("mobile")
    if held.get(m, [0])[0] is not u: return "号码不存在"
    if not held[m][2]: return "not_receive"
    u["Balance"] = round(u["Balance"] - held[m][1]["Price"], 2)
    sms = held[m][2]
    release(m)
    return m + "|" + sms


def cancelSMSRecvAll(q, u):
    for m in [m for m in held if held[m][0] is u]: release(m)
    return "1"


def addIgnoreList(q, u):
    for m in q.get("mobiles", "").split(","):
        black.add((u["Uid"], q.get("pid"), m))
        if held.get(m, [0])[0] is u: release(m)
    return "1"


def register(q, u):
    name, pwd = q.get("name"), q.get("pwd")
    if name in users: return "用户名已存在"
    pwds[name] = pwd
    users[name] = dict(Uid=str(1000 + len(users)), Balance=0, InCome="0", UsedMax=2, Token="")
    return "1"


def sms(q, u):  # the platform's phone side delivers an SMS
    if q.get("mobile") not in held: return "号码未被占用"
    held[q["mobile"]][2] = q.get("text")
    return "1"


ROUTES = {"/DevApi/" + f.__name__: f for f in (loginIn, TopUp, getMobilenum, getVcodeAndReleaseMobile,
                                                 cancelSMSRecvAll, addIgnoreList)}
ROUTES.update({"/DevApi/GetIncome": lambda q, u: u, "/DevApi/GetCategoryList": lambda q, u: cats,
               "/UserRegister.html": register, "/sms": sms})


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # keep-alive

    def answer(self, text):
        self.send_response(200)
        self.send_header("Content-Length", len(text.encode()))
        self.end_headers()
        self.wfile.write(text.encode())

    def do_GET(self):  # CheckName.html?name=..
        self.answer("0" if dict(parse_qsl(urlsplit(self.path).query)).get("name") in users else "1")

    def do_POST(self):
        q = dict(parse_qsl(self.rfile.read(int(self.headers["Content-Length"])).decode()))
        f = ROUTES[self.path]
        u = next((u for u in users.values() if u["Token"] == q.get("token")), None)
        r = f(q, u) if u or f in (loginIn, register, sms) else "未登录或令牌无效"
        self.answer(r if f in (register, sms) else json.dumps(r, ensure_ascii=False))


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8080), Handler).serve_forever()
