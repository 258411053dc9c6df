/*
 * Scrapes Bing result pages for RankSearcher. The search URL is built only after the home page is
 * fetched and its form and IG values are read. Each page's result list items become RankInfo
 * entries, and the pager link gives the following page. Subclasses supply only the home URL, which
 * also serves as the fallback referer.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;
using RankTracker.Core.Searcher;

namespace RankTracker.Core.Searcher.Bing
{
    public abstract class BingSearcher : RankSearcher
    {
        #region Override

        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            var rankInfos = new List<RankInfo>();
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            // Both b_algo and b_ans list items are taken, in page order. Items without an h2 link
            // are skipped, so they take no rank number.
            const string xpath = "//ol[@id='b_results']/li[starts-with(@class, 'b_algo') or starts-with(@class, 'b_ans')]";
            var nodes = doc.Select(xpath);
            foreach (XPathNavigator node in nodes)
            {
                var linkNode = node.SelectSingleNode(".//h2/a");

                if (linkNode == null)
                    continue;

                var title = HttpUtility.HtmlDecode(linkNode.Value);
                var url = linkNode.GetAttribute("href", string.Empty);
                // Hrefs may be HTML-encoded or relative, so they are decoded and then resolved
                // against the page URL.
                url = Url.CombinFullUrl(curUrl, HttpUtility.HtmlDecode(url));
                var rankInfo = new RankInfo { Title = title, Url = url };
                rankInfos.Add(rankInfo);
            }

            return rankInfos.ToArray();
        }

        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            const string xpath = "//a[div/@class='sw_next']/@href";

            var nextUrl = HtmlDocumentHelper.GetNodeValue(webContent, xpath);
            // With no pager link, null is returned, and the next MoveNext ends the enumeration.
            if (string.IsNullOrWhiteSpace(nextUrl))
                return null;

            nextUrl = HttpUtility.HtmlDecode(nextUrl);
            return Url.CombinFullUrl(curUrl, nextUrl);
        }

        protected override string GetNextWebContent(ref string curUrl, string refere = "")
        {
            // For the first page, CurrentUrl is still empty or null, so the home URL is used as
            // the referer instead.
            if (string.IsNullOrWhiteSpace(refere))
                refere = this.HomeUrl;

            return base.GetNextWebContent(ref curUrl, refere);
        }

        protected override string BuildSearchUrl(string keyword)
        {
            var origin = this.HomeUrl;
            // The home page is fetched first because its HTML carries the form and cvid values the
            // query needs. origin may be replaced by the response URL, and that URL then becomes
            // the base for /search.
            var content = this.GetWebContentCore(ref origin);
            var cvid = this.ParseCvidValue(content);
            var formValue = HtmlDocumentHelper.ParseInputValueByName(content, "form");
            var query = Url.CreateQueryCollection();
            query.Add("q", keyword);
            query.Add("qs", "n");
            query.Add("form", formValue);
            query.Add("pq", keyword);
            query.Add("cvid", cvid);
            query.Add("sc", "8-0");
            return Url.CombinFullUrl(origin, "/search", query);
        }

        protected abstract string HomeUrl { get; }

        /// <summary>
        /// Returns the quoted text that follows IG:" in the page, or null when the pattern is not
        /// found.
        /// </summary>
        private string ParseCvidValue(string webContent)
        {
            var group = Regex.Match(webContent, @"\bIG:""(?<value>[^""]+)").Groups["value"];
            if (!group.Success)
                return null;
            return group.Value;
        }
        #endregion
    }

    public class CnBingSearcher : BingSearcher
    {
        protected override string HomeUrl
        {
            get { return @"http://cn.bing.com/"; }
        }

        internal static new void Test()
        {
            InnerTest<CnBingSearcher>("玩具");
        }
    }

    public class GlobalBingSearcher : BingSearcher
    {
        protected override string HomeUrl
        {
            get { return @"http://global.bing.com/?FORM=HPCNEN&setmkt=en-us&setlang=en-us"; }
        }

        internal static new void Test()
        {
            InnerTest<GlobalBingSearcher>("玩具");
        }
    }
}
