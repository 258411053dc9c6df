# Stands in for the search engines' sites (Baidu, 360 HaoSou, Sogou, Bing, Google, SM):
# each engine's own result page layout, as its searcher in RankTracker.Core reads it.
"""Each site function takes (path, query, engine) and returns (status, headers, body).

query maps a parameter to its value; engine.find(query) gives the matching pages, best first,
and engine.host is the host asked."""

import base64
import html
import uuid
from urllib.parse import urlencode

PAGE_SIZE = 10


def esc(text):
    return html.escape(text, quote=True)


def mark(title, words):
    """The engines show the query's words in bold inside a title."""
    out = esc(title)
    for w in words:
        if w and w in out:
            out = out.replace(w, "<em>%s</em>" % w)
    return out


def page_of(hits, offset, size=PAGE_SIZE):
    """The hits from offset on, and whether more follow."""
    return hits[offset:offset + size], offset + size < len(hits)


def html_page(title, body):
    return ('<!DOCTYPE html>\n<html><head><meta charset="utf-8"><title>%s</title></head>\n'
            '<body>\n%s\n</body></html>\n' % (esc(title), body))


def ok(body, headers=None):
    return 200, dict(headers or {}), body


def not_found():
    return 404, {}, html_page("404", "<p>Not Found</p>")


def redirect(location):
    return 302, {"Location": location}, html_page("302", '<a href="%s">%s</a>' % (esc(location), esc(location)))


def to_int(value, default):
    try:
        return int(value)
    except (TypeError, ValueError):
        return default


# --- Bing: cn.bing.com and global.bing.com ---

def bing(path, query, engine):
    if path == "/":
        # The home page holds the search form's 'form' value and the IG value of the page script.
        body = ('<form action="/search" id="sb_form"><input type="search" name="q" value="">'
                '<input type="hidden" name="form" value="QBLH"></form>\n'
                '<script>var _G={ST:(new Date),Mkt:"zh-CN",IG:"%s"};</script>' % uuid.uuid4().hex.upper())
        return ok(html_page("必应", body), {"Set-Cookie": "MUID=%s; path=/" % uuid.uuid4().hex.upper()})
    if path != "/search":
        return not_found()
    q = query.get("q", "")
    first = max(to_int(query.get("first"), 1), 1)
    hits, more = page_of(engine.find(q), first - 1)
    items = "".join(
        '<li class="b_algo"><h2><a href="%s" h="ID=SERP">%s</a></h2>'
        '<div class="b_caption"><cite>%s</cite><p>%s</p></div></li>\n'
        % (esc(p.url), mark(p.title, q.split()), esc(p.url), esc(p.text)) for p in hits)
    nav = ""
    if more:
        href = "/search?" + urlencode({"q": q, "first": first + PAGE_SIZE, "FORM": "PERE"})
        nav = '<li class="b_pag"><a href="%s" title="下一页"><div class="sw_next">下一页</div></a></li>' % esc(href)
    body = '<ol id="b_results">\n%s%s</ol>' % (items, nav)
    return ok(html_page(q + " - 必应", body))


# --- Google: www.google.com over https ---

def google(path, query, engine):
    if path != "/search":
        return not_found()
    q = query.get("q", "")
    start = max(to_int(query.get("start"), 0), 0)
    all_hits = engine.find(q)
    hits, more = page_of(all_hits, start)
    items = "".join(
        '<div class="g"><h3 class="r"><a href="%s">%s</a></h3>'
        '<div class="s"><cite>%s</cite><span class="st">%s</span></div></div>\n'
        % (esc(p.url), mark(p.title, q.split()), esc(p.url), esc(p.text)) for p in hits)

    def link(s, text):
        params = {"q": q}
        if query.get("tbs"):
            params["tbs"] = query["tbs"]
        params["start"] = s
        return '<td><a href="/search?%s">%s</a></td>' % (esc(urlencode(params)), text)

    # Page numbers, the current one without a link, then the next page when there is one.
    cells = []
    if start > 0:
        cells.append(link(max(start - PAGE_SIZE, 0), "上一页"))
    for s in range(0, len(all_hits), PAGE_SIZE):
        cells.append('<td class="cur">%d</td>' % (s // PAGE_SIZE + 1) if s == start
                     else link(s, str(s // PAGE_SIZE + 1)))
    if more:
        cells.append(link(start + PAGE_SIZE, "下一页"))
    nav = '<table id="nav"><tr>%s</tr></table>' % "".join(cells) if len(cells) > 1 else ""
    body = '<div id="search"><div id="ires"><div id="rso">\n%s</div></div></div>\n%s' % (items, nav)
    return ok(html_page(q + " - Google 搜索", body))


# --- 360 HaoSou: www.haosou.com ---

def haosou(path, query, engine):
    if path != "/s":
        return not_found()
    q = query.get("q", "")
    pn = max(to_int(query.get("pn"), 1), 1)
    hits, more = page_of(engine.find(q), (pn - 1) * PAGE_SIZE)
    items = "".join(
        '<li class="res-list"><h3 class="res-title"><a href="%s" data-res=\'{"pos":%d}\'>%s</a></h3>'
        '<p class="res-desc">%s</p></li>\n'
        % (esc(p.url), i + 1, mark(p.title, q.split()), esc(p.text)) for i, p in enumerate(hits))
    nav = ""
    if more:
        # The searcher takes this href as it stands, so '&' is not written as an entity.
        href = "/s?" + urlencode({"q": q, "pn": pn + 1, "ie": "utf-8", "src": "srp_paging"})
        nav = '<div id="page"><a id="snext" href="%s">下一页&gt;</a></div>' % href
    body = '<ul id="m-result" class="result">\n%s</ul>\n%s' % (items, nav)
    return ok(html_page(q + "_好搜", body))


# --- Sogou: www.sogou.com ---

def sogou(path, query, engine):
    if path != "/sogou":
        return not_found()
    q = query.get("query", "")
    page = max(to_int(query.get("page"), 1), 1)
    hits, more = page_of(engine.find(q), (page - 1) * PAGE_SIZE)
    items = "".join(
        '<div class="rb"><h3 class="pt"><a href="%s" target="_blank">%s</a></h3>'
        '<div class="ft">%s</div></div>\n'
        % (esc(p.url), mark(p.title, q.split()), esc(p.text)) for p in hits)
    nav = ""
    if more:
        # Taken as it stands by the searcher: '&' is not written as an entity.
        href = "/sogou?" + urlencode({"query": q, "page": page + 1, "ie": "utf8"})
        nav = '<div id="pagebar_container"><a id="sogou_next" href="%s" class="np">下一页&gt;</a></div>' % href
    body = '<div class="results">\n%s</div>\n%s' % (items, nav)
    return ok(html_page(q + " - 搜狗搜索", body))


# --- SM: m.sm.cn ---

def sm_encode(text):
    """SM writes titles with every character XORed with 1, followed by the marker text
    sm.helper.deutf8. The coded text stands in the page as it is (the searcher reads it without
    decoding entities), so a title whose code would hold '<' or '&' is written plain."""
    coded = "".join(chr(ord(c) ^ 1) for c in text)
    return coded if "<" not in coded and "&" not in coded else None


def sm(path, query, engine):
    if path == "/tc":
        # The jump link of each result: its src value is the result's address.
        src = query.get("src")
        return redirect(src) if src else not_found()
    if path != "/s":
        return not_found()
    q = query.get("q", "")
    page = max(to_int(query.get("page"), 1), 1)
    size = max(to_int(query.get("snum"), PAGE_SIZE), 1)
    hits, _ = page_of(engine.find(q), (page - 1) * size, size)
    items = []
    for p in hits:
        title = mark(p.title, q.split())
        coded = sm_encode(title)
        if coded is not None:
            title = '<span class="t">%s</span><span class="d" style="display:none">sm.helper.deutf8</span>' % coded
        jump = "http://m.sm.cn/tc?" + urlencode({"src": p.url, "from": "smor"})
        # The searcher takes the href as it stands: '&' is not written as an entity.
        items.append('<div class="article"><a href="%s">%s</a><p>%s</p><div class="host">%s</div></div>\n'
                     % (jump, title, esc(p.text), esc(p.host)))
    if query.get("layout") == "html":
        # Later pages are asked for as bare fragments of result items (empty past the end).
        return ok("".join(items))
    return ok(html_page(q + " - 神马搜索", '<div id="results">\n%s</div>' % "".join(items)))


# --- Baidu: www.baidu.com, and m.baidu.com and wap.baidu.com for the mobile searchers ---

def baidu_link(host, url):
    """The jump link that stands for a result's address on Baidu's pages."""
    token = base64.urlsafe_b64encode(url.encode("utf-8")).decode("ascii").rstrip("=")
    return "http://%s/link?url=%s" % (host, token)


def baidu_jump(query):
    """/link?url= redirects to the address it stands for."""
    token = query.get("url", "")
    try:
        return redirect(base64.urlsafe_b64decode((token + "=" * (-len(token) % 4)).encode("ascii")).decode("utf-8"))
    except ValueError:
        return not_found()


def baidu(path, query, engine):
    if path == "/link":
        return baidu_jump(query)
    if path != "/s":
        return not_found()
    q = query.get("wd", "")
    rn = 50 if query.get("rn") == "50" else PAGE_SIZE
    pn = max(to_int(query.get("pn"), 0), 0)
    hits, more = page_of(engine.find(q), pn, rn)
    items = "".join(
        '<div class="result c-container" id="%d"><h3 class="t"><a href="%s" target="_blank">%s</a></h3>'
        '<div class="c-abstract">%s</div><div class="f13"><a class="c-showurl" href="%s">%s</a></div></div>\n'
        % (pn + i + 1, esc(baidu_link(engine.host, p.url)), mark(p.title, q.split()), esc(p.text),
           esc(baidu_link(engine.host, p.url)), esc(p.url.split("://", 1)[1])) for i, p in enumerate(hits))

    def link(offset, text, cls=""):
        params = {"wd": q, "pn": offset, "ie": "utf-8"}
        if rn != PAGE_SIZE:
            params["rn"] = rn
        return '<a href="/s?%s"%s>%s</a>' % (esc(urlencode(params)), cls, text)

    nav = []
    if pn > 0:
        nav.append(link(max(pn - rn, 0), "&lt;上一页", ' class="n"'))
    if more:
        nav.append(link(pn + rn, "下一页&gt;", ' class="n"'))
    body = '<div id="content_left">\n%s</div>\n<div id="page">%s</div>' % (items, "".join(nav))
    return ok(html_page(q + "_百度搜索", body))


def mobile_baidu(path, query, engine):
    if path == "/link":
        return baidu_jump(query)
    if path != "/s":
        return not_found()
    q = query.get("word", "")
    pn = max(to_int(query.get("pn"), 0), 0)
    hits, more = page_of(engine.find(q), pn)
    items = "".join(
        '<div class="result c-result" order="%d"><a class="c-blocka" href="%s"><h3 class="c-title">%s</h3></a>'
        '<div class="c-abstract">%s</div><span class="c-showurl">%s</span></div>\n'
        % (i + 1, esc(baidu_link(engine.host, p.url)), mark(p.title, q.split()), esc(p.text), esc(p.host))
        for i, p in enumerate(hits))

    def link(offset, text, cls):
        params = {"word": q, "pn": offset}
        if query.get("from"):
            params["from"] = query["from"]
        return '<a class="%s" href="/s?%s">%s</a>' % (cls, esc(urlencode(params)), text)

    # The first page has only a next link (new-nextpage-only), later ones a previous one too.
    nav = []
    if pn > 0:
        nav.append(link(max(pn - PAGE_SIZE, 0), "上一页", "new-prevpage"))
    if more:
        nav.append(link(pn + PAGE_SIZE, "下一页", "new-nextpage" if pn > 0 else "new-nextpage-only"))
    body = '<div id="results">\n%s</div>\n<div id="page-controller">%s</div>' % (items, "".join(nav))
    return ok(html_page(q + " - 百度", body))


SITES = {
    "www.baidu.com": baidu,
    "m.baidu.com": mobile_baidu,
    "wap.baidu.com": mobile_baidu,
    "cn.bing.com": bing,
    "global.bing.com": bing,
    "www.google.com": google,
    "www.haosou.com": haosou,
    "www.sogou.com": sogou,
    "m.sm.cn": sm,
}
