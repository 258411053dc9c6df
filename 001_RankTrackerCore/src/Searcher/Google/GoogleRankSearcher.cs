/*
 * Scrapes Google result pages. The /search query carries an optional time filter. Each h3 link
 * inside the search div becomes a result. The last pager link is followed only while its start
 * offset keeps growing. A page whose URL path is /sorry/IndexRedirect raises an exception, so it
 * is never parsed as results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;
using X.CommLib.Office;
using RankTracker.Core.Searcher;

namespace RankTracker.Core.Searcher.Google
{
    public class GoogleRankSearcher : RankSearcher
    {
        public string TimeLimit { get; set; }

        internal static new void Test()
        {
            InnerTest<GoogleRankSearcher>("toys", 5);
        }

        private void TestUseragent()
        {
            var url = @"https://www.google.com/search?q=kendall+outfits";
            this.Useragent = @"Mozilla/5.0 (Windows; U; Windows NT 5.0; en-GB; rv:0.9.4.1) Gecko/20020508 Netscape6/6.2.3";
            this.GetNextWebContent(ref url);
        }

        protected override void VerifyCaptchaCode(string webContent, string curUrl)
        {
            // Relative or malformed URLs skip the check entirely.
            if (!Uri.IsWellFormedUriString(curUrl, UriKind.Absolute))
                return;

            var uri = new Uri(curUrl);
            // MoveNext calls this before it updates any state, so the exception leaves
            // CurrentPage, CurrentUrl and NextUrl unchanged.
            if (uri.LocalPath.Same("/sorry/IndexRedirect",true))
                throw new ApplicationException("出现验证码屏蔽");
        }

        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            // The nodes are copied to an array before the loop. Only absolute hrefs give a Host;
            // for relative ones ParseUrlHost returns an empty string, and UpdateHost cannot fill
            // them either.
            var aNodes = HtmlDocumentHelper.CopyNodeToArray(HtmlDocumentHelper.CreateNavigator(webContent).Select(@"//div[@id='search']//h3/a"));
            var rankInfos = new List<RankInfo>();
            foreach (var node in aNodes)
            {
                var title = node.Value;
                var href = node.GetAttribute("href", string.Empty);
                var host = this.ParseUrlHost(href);
                var info = new RankInfo
                    {
                        Title = HttpUtility.HtmlDecode(title),
                        Host = host,
                        Url = href
                    };
                rankInfos.Add(info);
            }

            return rankInfos.ToArray();
        }

        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            // Reads the start query value. A missing or non-numeric value counts as 0, which is
            // the first page.
            Func<string, int> parseStart = searchUrl =>
                {
                    int start;
                    return (int.TryParse(Url.ParseQueryString(searchUrl)["start"], out start)) ? start : 0;
                };

            var doc = HtmlDocumentHelper.CreateNavigator(webContent);

            // The last anchor in a table cell whose href begins with /search?q is taken as the
            // candidate next page.
            var attribute = doc.SelectSingleNode(@"(//td/a[starts-with(@href, '/search?q')])[last()]/@href");
            if (attribute == null)
                return null;

            var hrefValue = attribute.Value;
            if (string.IsNullOrWhiteSpace(hrefValue))
                return null;
            hrefValue = HttpUtility.HtmlDecode(hrefValue);
            var url = Url.BuildFullUrl(curUrl, hrefValue);
            var curStart = parseStart(curUrl);
            // Prevents revisiting a page. If the current start is 40 and the candidate's start is
            // 30 or 40, null is returned and the search ends.
            if (parseStart(url) <= curStart)
                return null;

            return url;
        }

        protected override string BuildSearchUrl(string keyword)
        {
            var query = Url.CreateQueryCollection();
            query.Add("q", keyword);
            var timeLimit = this.TimeLimit;
            // TimeLimit is inserted as qdr:{value}; for example, "w" gives tbs=qdr:w.
            if (!string.IsNullOrWhiteSpace(timeLimit))
                query.Add("tbs", string.Format(@"qdr:{0}", timeLimit));
            return Url.CombinFullUrl(@"https://www.google.com", "/search", query);
        }
    }
}
