using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;
using X.CommLib.Office;
using RankTracker.Core.Searcher;

namespace RankTracker.Core.Searcher.SoGou
{
    public class SoGouRankSearcher : RankSearcher
    {
        #region override

        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            var rankInfos = new List<RankInfo>();
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            const string xpath = "//div[@class='results']/div";
            var nodes = doc.Select(xpath);
            foreach (XPathNavigator node in nodes)
            {
                // The h3 link is preferred. Blocks with neither link are skipped and take no rank.
                var linkNode = node.SelectSingleNode(".//h3/a") ?? node.SelectSingleNode(".//div[@class='vrTitle']/a");

                if (linkNode == null)
                    continue;

                var url = ParseUrl(linkNode);
                var host = this.ParseUrlHost(url);
                var title = FormatTitle(linkNode.Value, host);
                var rankInfo = new RankInfo { Title = title, Url = url, Host = host };
                rankInfos.Add(rankInfo);
            }

            return rankInfos.ToArray();
        }

        private string ParseUrl(XPathNavigator titleNode)
        {
            if (titleNode == null)
                return string.Empty;

            // The href is HTML-decoded before the host is parsed from it, so encoded ampersands do
            // not reach Url or Host.
            return HttpUtility.HtmlDecode(titleNode.GetAttribute("href", string.Empty));
        }

        private string FormatTitle(string title, string host)
        {
            if (string.IsNullOrWhiteSpace(title))
            {
                // A blank title whose host is weixin.sogou.com gets a fixed label meaning related
                // WeChat public accounts; any other blank title stays empty.
                if (host.Same("weixin.sogou.com", true))
                    return "相关微信公众号";

                return string.Empty;
            }

            title = HttpUtility.HtmlDecode(title);
            // Decoding runs first, so encoded tags such as &lt;em&gt; become real tags and are
            // removed along with comments and line breaks. Singleline lets a comment span several
            // lines.
            title = Regex.Replace(title, @"(<!--.*?-->)|(<[^>]+>)|(\n)|(\r)", "", RegexOptions.Singleline);

            return title.Trim();
        }

        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            const string xpath = "//a[@id='sogou_next']/@href";

            var attribute = doc.SelectSingleNode(xpath);
            // A missing or blank sogou_next href returns null, which ends the enumeration;
            // otherwise the href is resolved against the current page.
            if (attribute == null)
                return null;

            var hrefValue = attribute.Value;
            if (string.IsNullOrWhiteSpace(hrefValue))
                return null;

            return Url.CombinFullUrl(curUrl, hrefValue);
        }

        private static void Test()
        {
            InnerTest<SoGouRankSearcher>("玩具", 1);
        }

        protected override string BuildSearchUrl(string keyword)
        {
            var query = new NameValueCollection
                {
                    {"query", keyword},
                    {"ie", "utf8"},
                };
            return Url.CombinFullUrl("http://www.sogou.com/sogou", string.Empty, query);
        }

        #endregion
    }
}
