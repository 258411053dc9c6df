using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;
using RankTracker.Core.Searcher;

namespace RankTracker.Core.Searcher.HaoSou
{
    public class HaoSouRankSearcher : RankSearcher
    {
        #region Override
        private static void Test()
        {
            InnerTest<HaoSouRankSearcher>("英语口语", 5);
        }

        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            // Matches data-res anchors anywhere in the page, in document order.
            var nodes = HtmlDocumentHelper.CopyNodeToArray(HtmlDocumentHelper.CreateNavigator(webContent).Select("//a[@data-res]"));

            var rankInfos = new List<RankInfo>();
            for (var i = 0; i < nodes.Length; i++)
            {
                var node = nodes[i];
                var title = node.Value;
                var href = node.GetAttribute("href", string.Empty);
                var host = this.ParseUrlHost(href);
                // Relative or malformed hrefs give an empty host and are skipped, so they take no
                // rank number.
                if (string.IsNullOrWhiteSpace(host))
                    continue;

                var info = new RankInfo
                        {
                            Host = host,
                            Url = href,
                            Title = title
                        };
                rankInfos.Add(info);
            }
            return rankInfos.ToArray();
        }

        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            const string xpath = "//a[@id='snext']/@href";

            var attribute = doc.SelectSingleNode(xpath);
            // A missing or blank snext href returns null, and the enumeration ends on the next
            // MoveNext.
            if (attribute == null)
                return null;

            var hrefValue = attribute.Value;
            if (string.IsNullOrWhiteSpace(hrefValue))
                return null;
            // The href is resolved against the current page URL without being HTML-decoded first.
            return Url.CombinFullUrl(curUrl, hrefValue);
        }

        protected override string BuildSearchUrl(string keyword)
        {
            var query = new NameValueCollection
                {
                    {"q", keyword},
                    {"ie", "utf-8"},
                    {"src", "myie2dg"},
                };
            return Url.CombinFullUrl("http://www.haosou.com/s", null, query);
        }
        #endregion
    }
}
