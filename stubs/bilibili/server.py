#!/usr/bin/env python3
"""Stand-in for Bilibili's servers (not Bilibili's code): an HTTP proxy on 127.0.0.1.

It answers plain absolute-URI requests, direct requests (media URLs point back at it) and CONNECT
tunnels, which it ends with TLS under a self-signed certificate for *.bilibili.com that it makes
with openssl on first start and trusts for Mono with `cert-sync --user`. Every answer is built from
catalogue.json and the request. It also runs the help server of Common.SocketClient: one JSON line
{"url", "vip", "provinces"} in, the body of that URL fetched for a VIP or a province out.

    python3 stubs/bilibili/server.py --port 8899 [--help-port 10010]
"""
import argparse
import hashlib
import json
import os
import re
import socketserver
import ssl
import struct
import subprocess
import tempfile
import threading
import time
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
CERT_DIR = os.path.join(HERE, "cert")
MEDIA_DIR = os.path.join(tempfile.gettempdir(), "bilibili-standin-media")
FFMPEG = "/usr/bin/ffmpeg"
VIP_MARKER = "大会员专享"
AREA_MARKER = "地区限制"
PORT = 0

with open(os.path.join(HERE, "catalogue.json"), encoding="utf-8") as f:
    CAT = json.load(f)
VIDEOS = {v["aid"]: v for v in CAT["videos"]}
CIDS = {p["cid"]: (v, i) for v in CAT["videos"] for i, p in enumerate(v["pages"])}
USERS = {u["sessdata"]: u for u in CAT["users"]}
UPS = {u["mid"]: u for u in CAT["ups"]}
SEASONS = {s["season_id"]: s for s in CAT["seasons"]}
MEDIA_IDS = {s["media_id"]: s for s in CAT["seasons"]}
EPISODES = {e["ep_id"]: (s, e) for s in CAT["seasons"] for e in s["episodes"]}


def md5(text):
    return hashlib.md5(text.encode("utf-8")).hexdigest()


def dumps(obj):
    return json.dumps(obj, ensure_ascii=False, separators=(",", ":"))


def user_of(cookie):
    m = re.search(r"SESSDATA=([^;\s]+)", cookie or "")
    return USERS.get(m.group(1)) if m else None


BV_TABLE = "fZodR9XQDSUm21yCkr6zBqiveYah8bt4xsWpHnJE7jL5VG3guMTKNPAwcF"
BV_INDEX = [11, 10, 3, 8, 4, 6, 2, 9, 5, 7]
BV_XOR, BV_ADD = 177451812, 100618342136696320


def bvid(aid):
    x = (aid ^ BV_XOR) + BV_ADD
    chars = [""] * 10
    for i in range(10):
        chars[BV_INDEX[i] - 2] = BV_TABLE[x // 58 ** i % 58]
    return "BV" + "".join(chars)


def aid_of_bvid(bv):
    try:
        r = sum(BV_TABLE.index(bv[BV_INDEX[i]]) * 58 ** i for i in range(10))
    except (ValueError, IndexError):
        return None
    return (r - BV_ADD) ^ BV_XOR


def signed(query, key_name):
    """The query as sent before &sign=, checked as md5(query + secret) with the right appkey."""
    key, secret = CAT["keys"][key_name]
    if "&sign=" not in query:
        return False
    raw, sign = query.rsplit("&sign=", 1)
    params = parse_qs(raw, keep_blank_values=True)
    return params.get("appkey", [""])[0] == key and md5(raw + secret) == sign


# ---------------------------------------------------------------- media

MEDIA_LOCK = threading.Lock()


def media_file(name):
    """Makes (once) a tiny media file with ffmpeg: flv segments, video-only mp4 and m4a audio."""
    m = re.fullmatch(r"(flv|video|audio)-(\d+)\.(flv|m4s|m4a)", name)
    if not m:
        return None
    kind, seg = m.group(1), int(m.group(2))
    path = os.path.join(MEDIA_DIR, name)
    with MEDIA_LOCK:
        if not os.path.exists(path):
            os.makedirs(MEDIA_DIR, exist_ok=True)
            src = ["-f", "lavfi", "-i", "testsrc=size=96x64:rate=10:duration=2",
                   "-f", "lavfi", "-i", "sine=frequency=%d:duration=2" % (300 + 100 * seg)]
            out = {"flv": ["-c:v", "libx264", "-pix_fmt", "yuv420p", "-c:a", "aac", "-b:a", "32k", "-f", "flv"],
                   "video": ["-an", "-c:v", "libx264", "-pix_fmt", "yuv420p", "-f", "mp4"],
                   "audio": ["-vn", "-c:a", "aac", "-b:a", "32k", "-f", "mp4"]}[kind]
            tmp = path + ".tmp"
            subprocess.run([FFMPEG, "-y", "-loglevel", "error"] + src + out + [tmp], check=True)
            os.replace(tmp, path)
    return path


def media_url(cid, kind, qn, seg):
    ext = {"flv": "flv", "video": "m4s", "audio": "m4a"}[kind]
    return "http://127.0.0.1:%d/upgcxcode/%d/%d-%d/%s-%d.%s" % (PORT, cid, cid, qn, kind, seg, ext)


def png(seed, size=32):
    """A small PNG of one colour made from the seed."""
    r, g, b = (seed * 67) % 256, (seed * 131) % 256, (seed * 29) % 256
    raw = b"".join(b"\x00" + bytes([r, g, b]) * size for _ in range(size))

    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data) & 0xFFFFFFFF)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", size, size, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))


# ---------------------------------------------------------------- answers

def pic(aid):
    return "http://i0.hdslb.com/bfs/archive/%d.png" % aid


def face(mid):
    return "http://i0.hdslb.com/bfs/face/%d.png" % mid


def created(v):
    return v.get("created", "2020-01-02 03:04:05")


def view_api(q):
    if not signed(q["raw"], "view"):
        return {"code": -3, "message": "API校验密匙错误"}
    v = VIDEOS.get(int(q.get("id", "0") or 0))
    if v is None:
        return {"code": -404, "error": "视频不见了"}
    if v.get("down"):
        return {"code": -404, "error": v["down"]}
    if v.get("webonly"):
        return {"code": -403, "error": "access denied"}
    up = UPS[v["up"]]
    return {"typename": v["type"], "title": v["title"], "description": v["title"] + "的简介", "pic": pic(v["aid"]),
            "author": up["name"], "face": face(up["mid"]), "mid": str(up["mid"]), "created_at": created(v),
            "list": {str(i): {"page": i + 1, "part": p["part"], "cid": p["cid"]} for i, p in enumerate(v["pages"])}}


def web_view(q):
    v = VIDEOS.get(int(q.get("aid", "0") or 0))
    if v is None:
        return {"code": -404, "message": "啥都木有"}
    if v.get("down"):
        return {"code": 62002, "message": "稿件不可见"}
    up = UPS[v["up"]]
    stamp = int(time.mktime(time.strptime(created(v), "%Y-%m-%d %H:%M:%S")))
    data = {"bvid": bvid(v["aid"]), "aid": v["aid"], "tname": v["type"], "pic": pic(v["aid"]), "title": v["title"],
            "pubdate": stamp, "desc": v["title"] + "的简介", "cid": v["pages"][0]["cid"],
            "owner": {"mid": up["mid"], "name": up["name"], "face": face(up["mid"])},
            "pages": [{"cid": p["cid"], "page": i + 1, "part": p["part"]} for i, p in enumerate(v["pages"])]}
    if v.get("season"):
        data["jp_url"] = str(v["season"])
    return {"code": 0, "data": data}


def allowed_qualities(v, user):
    def ok(qn):
        if qn > 80:
            return user is not None and user["vipStatus"] == 1
        if qn > 32:
            return user is not None
        return True
    return [qn for qn in v.get("qualities", [64]) if ok(qn)] or [min(v.get("qualities", [64]))]


def refused(v, user, province):
    """Why a plain request gets nothing: a VIP-only or area-limited item."""
    if v.get("vip") and not (user and user["vipStatus"] == 1):
        return VIP_MARKER
    if v.get("area") and v["area"] != province:
        return AREA_MARKER
    return None


def play(form, cid, qn, user, province):
    """The play-URL answer of one form, as XML text on one line."""
    found = CIDS.get(cid)
    if found is None:
        return "<root><result>fail</result><message>cid not found</message></root>"
    v, _ = found
    why = refused(v, user, province)
    if why:
        if form == "web2":
            return "<root><result>fail</result><message>%s</message></root>" % why
        return "<root><result>fail</result><message>no access</message></root>"
    if form not in v.get("forms", ["web", "web2", "app", "app2", "mobile"]):
        if form == "web2" and v.get("mobile_only"):
            return "<root><result>fail</result><mobile_only>1</mobile_only></root>"
        return "<root><result>fail</result><message>no stream</message></root>"
    accept = allowed_qualities(v, user)
    served = qn if qn in accept else max(q for q in accept if q <= max(qn, min(accept)))
    head = "<root><result>suee</result><quality>%d</quality><accept_quality>%s</accept_quality>" % (
        served, ",".join(map(str, accept)))
    if v.get("media") == "dash" and form in ("web", "web2"):
        videos = "".join("<video><id>%d</id><codecid>7</codecid><base_url>%s</base_url></video>"
                         % (q, media_url(cid, "video", q, 1).replace("&", "&amp;")) for q in accept)
        audio = "<audio><id>30280</id><base_url>%s</base_url></audio>" % media_url(cid, "audio", 0, 1)
        return head + "<dash><duration>2</duration>" + videos + audio + "</dash></root>"
    durls = ""
    for seg in range(1, v.get("segments", 1) + 1):
        path = media_file("flv-%d.flv" % seg)
        url = media_url(cid, "flv", served, seg)
        urls = "<url>%s</url>" % url
        if v.get("mirrors"):
            # the first address is gone; its backups are a PCDN mirror and the working address
            urls = "<url>%s</url><backup_url><url>%s</url><url>%s</url></backup_url>" % (
                url.replace("flv-", "gone-"), url.replace("127.0.0.1:%d" % PORT, "cn-hk-mcdn.bilivideo.cn"), url)
        durls += "<durl><order>%d</order><length>2000</length><size>%d</size>%s</durl>" % (
            seg, os.path.getsize(path), urls)
    return head + durls + "</root>"


def user_info(user):
    if user is None:
        return {"code": 0, "data": {"isLogin": False}}
    return {"code": 0, "data": {"isLogin": True, "mid": user["mid"], "name": user["name"], "face": face(user["mid"]),
                                "level_info": {"current_level": user["level"], "current_min": 0,
                                               "current_exp": user["exp"], "next_exp": user["exp"] + 1000},
                                "score": user["score"], "vipType": user["vipType"], "vipStatus": user["vipStatus"]}}


def fav_media(aid):
    v = VIDEOS.get(aid)
    if v is None or v.get("down"):
        return {"title": "已失效视频", "id": aid, "bvid": bvid(aid), "attr": 9, "upper": {"name": "账号已注销"}}
    return {"title": v["title"], "id": aid, "bvid": bvid(aid), "attr": 0, "upper": {"name": UPS[v["up"]]["name"]}}


def season_episodes(s, with_cid):
    out = []
    for e in s["episodes"]:
        item = {"aid": e["aid"], "ep_id": e["ep_id"], "bvid": bvid(e["aid"]), "title": e["title"]}
        if with_cid and e.get("cid_in_season", True):
            item["cid"] = e["cid"]
        out.append(item)
    return out


def season_by_id(s):
    """pgc season by season_id. The first object is the one read between "char_ip_act" and "badge_info"."""
    first = {"result": {"episodes": [{"aid": e["aid"], "id": e["ep_id"]} for e in s["episodes"]]}}
    return ('{"char_ip_act":' + dumps(first) + ',"badge_info":{"text":""},"code":0,"result":'
            + dumps({"season_id": s["season_id"], "season_title": s["title"], "media_id": s["media_id"],
                     "main_section": {"episodes": season_episodes(s, True)}}) + "}")


def season_by_media(s):
    return {"code": 0, "result": {"season_title": s["title"], "cover": pic(s["season_id"]), "evaluate": s["evaluate"],
                                  "is_finish": s["is_finish"], "dm_image": s["weekday"], "ts": 1577934245,
                                  "season_id": s["season_id"], "seasons": []}}


def answer(method, host, path, query, headers, body):
    """Returns (status, content type, body text or bytes, extra headers)."""
    q = {k: v[0] for k, v in parse_qs(query, keep_blank_values=True).items()}
    q["raw"] = query
    user = user_of(headers.get("Cookie", ""))
    province = headers.get("X-Province", "")
    host = host.split(":")[0].lower()
    js = "application/json; charset=utf-8"
    if path.startswith("/upgcxcode/"):
        return ("media", path.rsplit("/", 1)[1])
    if host == "i0.hdslb.com":
        m = re.search(r"/(\d+)\.png$", path)
        return (200, "image/png", png(int(m.group(1))), {}) if m else (404, "text/plain", "", {})
    if host == "download.example" and path.startswith("/ffmpeg.exe.md5"):
        with open(os.path.realpath(FFMPEG), "rb") as f:
            return 200, "text/plain", hashlib.md5(f.read()).hexdigest(), {}
    if host == "b23.tv":
        return 302, "text/plain", "", {"Location": "https://www.bilibili.com/video/" + path.strip("/")}
    if host == "api.bilibili.com":
        if path == "/view":
            return 200, js, dumps(view_api(q)), {}
        if path == "/x/web-interface/view":
            return 200, js, dumps(web_view(q)), {}
        if path in ("/x/player/playurl", "/pgc/player/web/playurl"):
            form = "web" if path == "/x/player/playurl" else "web2"
            cid = int(q.get("cid", "0") or 0)
            found = CIDS.get(cid)
            if found is None or aid_of_bvid(q.get("bvid", "")) != found[0]["aid"]:
                return 200, "text/xml", "<root><result>fail</result><message>bvid does not match</message></root>", {}
            return 200, "text/xml", play(form, cid, int(q.get("qn", "16")), user, province), {}
        if path == "/x/web-interface/nav":
            info = user_info(user)
            return 200, js, dumps({"code": 0 if user else -101, "data": info["data"]}), {}
        if path == "/x/space/acc/info":
            return 200, js, dumps(user_info(user)), {}
        if path == "/x/click-interface/web/heartbeat" and method == "POST":
            form = {k: v[0] for k, v in parse_qs(body.decode("utf-8")).items()}
            if user is None:
                return 200, js, dumps({"code": -101, "message": "账号未登录"}), {}
            return 200, js, dumps({"code": 0, "data": {"aid": int(form.get("aid", "0")), "mid": user["mid"],
                                                       "played_time": int(form.get("played_time", "0"))}}), {}
        if path == "/x/v3/fav/folder/created/list-all":
            mid = int(q.get("up_mid", "0") or 0)
            folders = [{"id": f["id"], "mid": f["mid"], "media_count": len(f["aids"]), "title": f["title"]}
                       for f in CAT["favourites"] if f["mid"] == mid]
            return 200, js, dumps({"code": 0, "data": folders or None}), {}
        if path == "/x/v3/fav/resource/list":
            folder = next((f for f in CAT["favourites"] if f["id"] == int(q.get("media_id", "0"))), None)
            if folder is None or folder["mid"] != int(q.get("up_mid", "0")):
                return 200, js, dumps({"code": -400, "message": "请求错误"}), {}
            pn, ps = int(q.get("pn", "1")), int(q.get("ps", "20"))
            medias = [fav_media(a) for a in folder["aids"][(pn - 1) * ps:pn * ps]]
            return 200, js, dumps({"code": 0, "data": {"medias": medias or None}}), {}
        if path == "/x/space/navnum":
            count = sum(1 for v in CAT["videos"] if v["up"] == int(q.get("mid", "0")))
            return 200, js, dumps({"code": 0, "data": {"video": count}}), {}
        if path == "/x/space/arc/search":
            mine = [v for v in CAT["videos"] if v["up"] == int(q.get("mid", "0"))]
            pn, ps = int(q.get("pn", "1")), int(q.get("ps", "30"))
            vlist = [{"title": v["title"], "bvid": bvid(v["aid"]), "pic": pic(v["aid"])} for v in mine[(pn - 1) * ps:pn * ps]]
            return 200, js, dumps({"code": 0, "data": {"vlist": vlist}}), {}
        if path == "/pgc/view/web/season":
            if "media_id" in q:
                s = MEDIA_IDS.get(int(q["media_id"]))
                return 200, js, dumps(season_by_media(s) if s else {"code": -404, "message": "啥都木有"}), {}
            s = SEASONS.get(int(q.get("season_id", "0") or 0))
            return 200, js, season_by_id(s) if s else dumps({"code": -404, "message": "啥都木有"}), {}
    if host == "bangumi.bilibili.com":
        m = re.fullmatch(r"/anime/(\d+)", path)
        if m:
            n = int(m.group(1))
            if n in SEASONS:
                s = SEASONS[n]
                return 200, "text/html", "<script>var SSID = '%d', MDID = '%d';</script>" % (n, s["media_id"]), {}
            if n in EPISODES:
                s, e = EPISODES[n]
                state = dumps({"epInfo": {"id": n, "aid": e["aid"]}, "mediaInfo": {"media_id": s["media_id"], "title": s["title"]}})
                return 200, "text/html", "<script>window.__INITIAL_STATE__=%s;</script>" % state, {}
            return 404, "text/html", "", {}
        if path == "/view/web_api/season":
            s = SEASONS.get(int(q.get("season_id", "0") or 0))
            if s is None:
                return 200, js, dumps({"code": -404, "message": "啥都木有"}), {}
            return 200, js, dumps({"code": 0, "result": [{"id": e["ep_id"], "aid": e["aid"], "cid": e["cid"]} for e in s["episodes"]]}), {}
    if host == "www.bilibili.com":
        m = re.fullmatch(r"/bangumi/play/ss(\d+)", path)
        if m and int(m.group(1)) in SEASONS:
            s = SEASONS[int(m.group(1))]
            return 200, "text/html", '<script>window.__INITIAL_STATE__={"ssId":%d,"up_id":%d,"mediaInfo":{}}</script>' % (
                s["season_id"], s["episodes"][0]["aid"]), {}
    if host in ("interface.bilibili.com", "app.bilibili.com"):
        form = {"/playurl": "app", "/v2/playurl": "app2", "/x/playurl": "mobile"}.get(path)
        if form:
            if not signed(query, "mobile" if form == "mobile" else "app"):
                return 200, "text/xml", "<root><result>fail</result><message>sign error</message></root>", {}
            if form != "mobile" and q.get("platform") != ("android" if form == "app" else "html5"):
                return 200, "text/xml", "<root><result>fail</result><message>platform error</message></root>", {}
            return 200, "text/xml", play(form, int(q.get("cid", "0")), int(q.get("qn", "16")), user, province), {}
    return 404, "text/plain", "not found", {}


# ---------------------------------------------------------------- server

def forget_old_certs(crt):
    """Drops from Mono's user stores the stand-in's certificates made by other checkouts: same name, other key."""
    with open(crt) as f:
        ours = ssl.PEM_cert_to_DER_cert(f.read())
    for store in ("certs/Trust", "new-certs/Trust"):
        folder = os.path.join(os.path.expanduser("~"), ".config", ".mono", store)
        for name in os.listdir(folder) if os.path.isdir(folder) else []:
            path = os.path.join(folder, name)
            with open(path, "rb") as f:
                data = f.read()
            pem = re.search(rb"-----BEGIN CERTIFICATE-----.+?-----END CERTIFICATE-----", data, re.S)
            if pem:
                data = ssl.PEM_cert_to_DER_cert(pem.group(0).decode("ascii"))
            if b"*.bilibili.com" in data and data != ours:
                os.remove(path)


def ensure_cert():
    crt, key = os.path.join(CERT_DIR, "cert.pem"), os.path.join(CERT_DIR, "key.pem")
    if not os.path.exists(crt):
        os.makedirs(CERT_DIR, exist_ok=True)
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650",
                        "-keyout", key, "-out", crt, "-subj", "/CN=*.bilibili.com",
                        "-addext", "subjectAltName=DNS:*.bilibili.com,DNS:bilibili.com,DNS:*.hdslb.com,DNS:download.example",
                        "-addext", "basicConstraints=critical,CA:TRUE",
                        "-addext", "keyUsage=critical,digitalSignature,keyEncipherment,keyCertSign"],
                       check=True, stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    forget_old_certs(crt)
    subprocess.run(["cert-sync", "--user", crt], stdout=subprocess.DEVNULL, stderr=subprocess.DEVNULL)
    ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    ctx.load_cert_chain(crt, key)
    return ctx


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"
    tunnel_host = None

    def log_message(self, fmt, *args):
        pass

    def do_CONNECT(self):
        self.send_response(200, "Connection Established")
        self.end_headers()
        try:
            tls = self.server.tls.wrap_socket(self.connection, server_side=True)
        except (ssl.SSLError, OSError):
            self.close_connection = True
            return
        inner = Handler.__new__(Handler)
        inner.tunnel_host = self.path.split(":")[0]
        try:
            Handler.__init__(inner, tls, self.client_address, self.server)
        except OSError:
            pass
        self.close_connection = True

    def do_GET(self):
        self.serve("GET")

    def do_HEAD(self):
        self.serve("HEAD")

    def do_POST(self):
        self.serve("POST")

    def serve(self, method):
        body = self.rfile.read(int(self.headers.get("Content-Length", "0") or 0)) if method == "POST" else b""
        if self.path.startswith("http://") or self.path.startswith("https://"):
            parts = urlsplit(self.path)
            host = parts.netloc
            path, query = parts.path, parts.query
        else:
            host = self.tunnel_host or self.headers.get("Host", "")
            path, _, query = self.path.partition("?")
        result = answer(method, host, path, query, self.headers, body)
        try:
            if result[0] == "media":
                self.send_media(method, result[1])
            else:
                status, ctype, data, extra = result
                self.send_body(method, status, ctype, data, extra)
        except (BrokenPipeError, ConnectionResetError, ssl.SSLError):
            self.close_connection = True

    def send_body(self, method, status, ctype, data, extra):
        data = data.encode("utf-8") if isinstance(data, str) else data
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        for k, v in extra.items():
            self.send_header(k, v)
        self.end_headers()
        if method != "HEAD":
            self.wfile.write(data)

    def send_media(self, method, name):
        path = media_file(name)
        if path is None:
            return self.send_body(method, 404, "text/plain", "no such media", {})
        with open(path, "rb") as f:
            data = f.read()
        size = len(data)
        m = re.fullmatch(r"bytes=(\d+)-(\d*)", self.headers.get("Range", ""))
        if m:
            start = int(m.group(1))
            end = min(int(m.group(2)) if m.group(2) else size - 1, size - 1)
            if start >= size:
                return self.send_body(method, 416, "text/plain", "", {"Content-Range": "bytes */%d" % size})
            return self.send_body(method, 206, "application/octet-stream", data[start:end + 1],
                                  {"Content-Range": "bytes %d-%d/%d" % (start, end, size), "Accept-Ranges": "bytes"})
        self.send_body(method, 200, "application/octet-stream", data, {"Accept-Ranges": "bytes"})


class HelpHandler(socketserver.StreamRequestHandler):
    """Help server: fetches the URL it is sent for a VIP (the catalogue's helper) or a province."""

    def handle(self):
        try:
            ask = json.loads(self.rfile.readline().decode("utf-8"))
            parts = urlsplit(ask["url"])
            helper = next(u for u in CAT["users"] if u["mid"] == CAT["helper"])
            headers = {"Cookie": "SESSDATA=" + helper["sessdata"] if ask.get("vip") else "",
                       "X-Province": ask.get("provinces") or ""}
            result = answer("GET", parts.netloc, parts.path, parts.query, headers, b"")
            body = result[2] if result[0] != "media" else ""
            self.wfile.write(body.encode("utf-8") if isinstance(body, str) else body)
        except (ValueError, KeyError, OSError):
            pass


class HelpServer(socketserver.ThreadingTCPServer):
    allow_reuse_address = True
    daemon_threads = True


def main():
    global PORT
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=8899)
    parser.add_argument("--help-port", type=int, default=10010)
    args = parser.parse_args()
    PORT = args.port
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.tls = ensure_cert()
    helper = HelpServer(("127.0.0.1", args.help_port), HelpHandler)
    threading.Thread(target=helper.serve_forever, daemon=True).start()
    print("bilibili stand-in on 127.0.0.1:%d, help server on 127.0.0.1:%d" % (args.port, args.help_port), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
