using System;
using System.Collections.Generic;
using System.Linq;
using RankTracker.Core.Searcher;
using RankTracker.Core.Searcher.BaiDu;
using RankTracker.Core.Searcher.Bing;
using RankTracker.Core.Searcher.Google;
using RankTracker.Core.Searcher.HaoSou;
using RankTracker.Core.Searcher.SM;
using RankTracker.Core.Searcher.SoGou;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Each searcher walks two result pages of its engine's layout, served by PageServer, through
    /// MoveNext: ranks continue across pages, hosts are filled, the walk ends where the next link ends.
    /// </summary>
    public class SearcherWalkTests
    {
        /// <summary>
        /// Collects Current after each MoveNext that returns true; the false one adds nothing.
        /// </summary>
        private static RankInfo[][] Walk(IRankSearcher searcher, string keyword)
        {
            searcher.Keyword = keyword;
            var pages = new List<RankInfo[]>();
            while (searcher.MoveNext())
                pages.Add(searcher.Current);
            return pages.ToArray();
        }

        /// <summary>
        /// Ranks must run 1..n across both pages with no gap or restart. Three hits must give 1, 2,
        /// 3.
        /// </summary>
        private static RankInfo[] AssertPages(RankInfo[][] pages, params string[] hosts)
        {
            var all = pages.SelectMany(page => page).ToArray();
            Assert.Equal(hosts, all.Select(info => info.Host));
            Assert.Equal(Enumerable.Range(1, all.Length), all.Select(info => info.Rank));
            Assert.Equal(2, pages.Length);
            Assert.All(pages[1], info => Assert.Equal(2, info.Page));
            Assert.All(all, info => Assert.Equal("toys", info.Keyword));
            return all;
        }

        private static string Query(Uri uri, string value, string page1, string page2)
        {
            // The value is the engine's next-page parameter; a query without it gets the first
            // page.
            return uri.Query.Contains(value) ? page2 : page1;
        }

        /// <summary>Test-only: asks Google over http, since PageServer speaks no TLS.</summary>
        private class HttpGoogleSearcher : GoogleRankSearcher
        {
            protected override string GetNextWebContent(ref string curUrl, string refere = "")
            {
                // PageServer answers only plain http, so the address is rewritten before the base
                // class fetches it; the rewritten curUrl is what the base receives.
                curUrl = curUrl.Replace("https://", "http://");
                return base.GetNextWebContent(ref curUrl, refere);
            }
        }

        [Fact]
        public void BingReadsHomeFormThenWalksPages()
        {
            // "/" serves the home page whose form the searcher reads before its first search.
            using (var server = new PageServer(uri => uri.AbsolutePath == "/" ? "Bing/home.html" : Query(uri, "first=11", "Bing/page1.html", "Bing/page2.html")))
            {
                var searcher = new CnBingSearcher();
                var all = AssertPages(Walk(searcher, "toys"), "a1.example.com", "cn.bing.com", "a3.example.com");
                Assert.Equal("A1 & 玩具", all[0].Title);
                Assert.Equal("http://cn.bing.com/videos/search?q=toys", all[1].Url);
                // Requests[0] was the home page, so Requests[1] is the first search, carrying cvid
                // and form from that page's form.
                Assert.Contains("cvid=5EC1A2", server.Requests[1]);
                Assert.Contains("form=QBLH", server.Requests[1]);
                Assert.Empty(searcher.Current);
            }
        }

        [Fact]
        public void GoogleStopsWhenTheLastLinkGoesBack()
        {
            using (new PageServer(uri => Query(uri, "start=10", "Google/page1.html", "Google/page2.html")))
            {
                var all = AssertPages(Walk(new HttpGoogleSearcher(), "toys"), "g1.example.com", "g2.example.com", "g3.example.com");
                Assert.Equal("G1 & toys", all[0].Title);
            }
        }

        [Fact]
        public void GoogleSorryPageStopsBeforeAnyPage()
        {
            // Every request is redirected to the sorry page, so MoveNext throws before any page is
            // counted and CurrentPage stays 0.
            using (new PageServer(uri => "redirect:http://www.google.com/sorry/IndexRedirect?continue=x"))
            {
                var searcher = new HttpGoogleSearcher { Keyword = "toys" };
                Assert.Throws<ApplicationException>(() => searcher.MoveNext());
                Assert.Equal(0, searcher.CurrentPage);
                Assert.Empty(searcher.Current);
            }
        }

        [Fact]
        public void HaoSouSkipsLinksWithoutHost()
        {
            using (new PageServer(uri => Query(uri, "pn=2", "HaoSou/page1.html", "HaoSou/page2.html")))
            {
                var all = AssertPages(Walk(new HaoSouRankSearcher(), "toys"), "h1.example.com", "h2.example.com", "h3.example.com");
                Assert.Equal("H1 好搜", all[0].Title);
            }
        }

        [Fact]
        public void SmDecodesTitlesAndBuildsNextPage()
        {
            using (new PageServer(uri => Query(uri, "page=2", "SM/page1.html", "SM/page2.html")))
            {
                var searcher = new SmRankSearcher { Keyword = "toys" };
                // Stepped by hand, not with Walk, so NextUrl can be checked after each page. The
                // route would serve page 1 again for page=3.
                Assert.True(searcher.MoveNext());
                var page1 = searcher.Current;
                Assert.Contains("page=2", searcher.NextUrl);
                Assert.Contains("layout=html", searcher.NextUrl);
                Assert.True(searcher.MoveNext());
                Assert.Contains("page=3", searcher.NextUrl);

                var all = AssertPages(new[] { page1, searcher.Current }, "s1.example.com", "s2.example.com", "s3.example.com");
                Assert.Equal("http://s2.example.com/p", all[1].Url);
                Assert.Equal("S2", all[1].Title);
            }
        }

        [Fact]
        public void SoGouCleansTitles()
        {
            using (new PageServer(uri => Query(uri, "page=2", "SoGou/page1.html", "SoGou/page2.html")))
            {
                var all = AssertPages(Walk(new SoGouRankSearcher(), "toys"), "w1.example.com", "weixin.sogou.com", "w3.example.com");
                Assert.Equal("W1 & 搜狗", all[0].Title);
                Assert.Equal("http://w1.example.com/?a=1&b=2", all[0].Url);
                Assert.Equal("相关微信公众号", all[1].Title);
            }
        }

        [Fact]
        public void BaiDuWalksFiftyAPageWithHostsFromShowUrl()
        {
            using (var server = new PageServer(uri => Query(uri, "pn=50", "BaiDu/page1.html", "BaiDu/page2.html")))
            {
                // With Pre50Page the first request asks for rn=50, and the second page is marked
                // by pn=50.
                var all = AssertPages(Walk(new BaiDuRankSearcher { Pre50Page = true }, "toys"), "www.b1.example.com", "b2.example.com", "b3.example.com");
                Assert.Equal("B1 & 玩具", all[0].Title);
                Assert.Equal("http://www.baidu.com/link?url=B1", all[0].Url);
                // The trailing space ends the match at the request target, so nothing may follow
                // rn=50 in the address.
                Assert.StartsWith("GET http://www.baidu.com/s?wd=toys&ie=utf-8&rn=50 ", server.Requests[0]);
                // Sent back from PageServer's answer to the first request, so cookies carry over
                // between pages.
                Assert.Contains("Cookie: sid=s1", server.Requests[1]);
            }
        }

        [Fact]
        public void MobileBaiDuSearchesWapPages()
        {
            using (var server = new PageServer(uri => Query(uri, "pn=10", "MBaiDu/page1.html", "MBaiDu/page2.html")))
            {
                var searcher = new MobileBaiDuRankSearcher { SearchType = MobileBaiDuRankSearcher.MobileSearchType.对WAP页面搜索 };
                var all = AssertPages(Walk(searcher, "toys"), "m1.example.com", "m2.example.com", "m3.example.com");
                Assert.Equal("M1 & 玩具", all[0].Title);
                Assert.Equal("http://wap.baidu.com/link?url=M2", all[1].Url);
                // The trailing space pins the whole target; nothing may follow word=toys.
                Assert.StartsWith("GET http://wap.baidu.com/s?word=toys ", server.Requests[0]);
            }
        }

        [Fact]
        public void MobileBaiDuPlusSearchesFromTheApp()
        {
            using (var server = new PageServer(uri => Query(uri, "pn=10", "MBaiDu/page1.html", "MBaiDu/page2.html")))
            {
                AssertPages(Walk(new MobileBaiDuPlusRankSearcher(), "toys"), "m1.example.com", "m2.example.com", "m3.example.com");
                Assert.StartsWith("GET http://m.baidu.com/s?word=toys&from=844b ", server.Requests[0]);
                // Appears in the request headers, not in the address, which the previous assert
                // pins.
                Assert.Contains("baiduboxapp", server.Requests[0]);
            }
        }

        [Fact]
        public void JumpLinksResolveToTheirTargets()
        {
            // Only the ?url=B1 jump redirects; every other address gets 404.
            using (var server = new PageServer(uri => uri.Query == "?url=B1" ? "redirect:http://www.b1.example.com/toys/1.html" : null))
            {
                Assert.Equal("http://www.b1.example.com/toys/1.html", new BaiDuRankSearcher().GetOriginUrl("http://www.baidu.com/link?url=B1"));
                Assert.Equal("http://www.b1.example.com/toys/1.html", new MobileBaiDuPlusRankSearcher().GetOriginUrl("http://m.baidu.com/link?url=B1"));
                // An address that is not a jump link comes back unchanged.
                Assert.Equal("http://www.baidu.com/s?wd=x", new BaiDuRankSearcher().GetOriginUrl("http://www.baidu.com/s?wd=x"));
                // Two requests, for the two jump links: the unchanged address and the SM links are
                // answered without one.
                Assert.Equal(2, server.Requests.Count);

                var sm = new SmRankSearcher();
                // The target is decoded from the src parameter; an address on another host comes
                // back unchanged.
                Assert.Equal("http://x.example.com/a?b=1", sm.GetOriginUrl("http://m.sm.cn/r?src=http%3A%2F%2Fx.example.com%2Fa%3Fb%3D1"));
                Assert.Equal("http://other.example.com/r?src=y", sm.GetOriginUrl("http://other.example.com/r?src=y"));
            }
        }
    }
}
