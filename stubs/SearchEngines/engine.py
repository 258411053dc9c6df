# Stands in for the search engines' sites (Baidu, 360 HaoSou, Sogou, Bing, Google, SM):
# the small search engine behind every stand-in result page.
"""Holds the pages of pages.tsv and ranks those that match a query."""

import hashlib
import os

PAGES_FILE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "pages.tsv")


class Page:
    def __init__(self, url, title, text):
        self.url, self.title, self.text = url, title, text

    @property
    def host(self):
        return self.url.split("/")[2]


def load_pages(path=PAGES_FILE):
    """One page a line: address, title and text separated by tabs; '#' starts a comment."""
    pages = []
    with open(path, encoding="utf-8") as f:
        for line in f:
            line = line.rstrip("\n")
            if line and not line.startswith("#"):
                url, title, text = line.split("\t")
                pages.append(Page(url, title, text))
    return pages


def words_of(query):
    return [w.lower() for w in query.split() if w]


def search(pages, query, engine):
    """Pages holding every word of the query, best first.

    A word in the title counts three times, one in the text once. Equal scores are ordered by a
    hash of the engine's name and the address, so each engine has its own order for them."""
    words = words_of(query)
    if not words:
        return []
    scored = []
    for page in pages:
        title, text = page.title.lower(), page.text.lower()
        if all(w in title or w in text for w in words):
            score = sum(3 * title.count(w) + text.count(w) for w in words)
            tie = hashlib.md5((engine + page.url).encode("utf-8")).hexdigest()
            scored.append((-score, tie, page))
    scored.sort(key=lambda item: item[:2])
    return [page for _, _, page in scored]
