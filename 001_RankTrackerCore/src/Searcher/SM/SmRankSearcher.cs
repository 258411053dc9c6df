/*
 * Scrapes the mobile search site m.sm.cn, using an iPhone user agent set in the constructor.
 * Content that starts with <!DOCTYPE is read from div#results, and anything else as top-level
 * divs. The next URL is computed from the current URL's page value, not read from the page. Titles
 * that contain a decode call are decoded character by character. GetOriginUrl unwraps the src
 * parameter of links on the site's own domains.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;
using RankTracker.Core.Searcher;

namespace RankTracker.Core.Searcher.SM
{
    public class SmRankSearcher : RankSearcher
    {
        public SmRankSearcher()
        {
            this.Useragent = "Mozilla/5.0 (iPhone; CPU iPhone OS 7_0 like Mac OS X; en-us) AppleWebKit/537.51.1 (KHTML, like Gecko) Version/7.0 Mobile/11A465 Safari/9537.53";
        }

        #region override

        internal static void Test()
        {
            InnerTest<SmRankSearcher>("天津团购");
        }

        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            // An empty response yields no results instead of being parsed.
            if (string.IsNullOrWhiteSpace(webContent))
                return new RankInfo[0];

            var rankInfos = new List<RankInfo>();
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            // The check is case-sensitive and expects no leading whitespace; anything else takes
            // the top-level-div path.
            var hasDtd = webContent.StartsWith("<!DOCTYPE");
            var xpath = hasDtd ? "//div[@id='results']/div" : "./div";
            var nodes = doc.Select(xpath);

            foreach (XPathNavigator node in nodes)
            {
                // Divs without any anchor are skipped and take no rank.
                var linkNode = node.SelectSingleNode(".//a");
                if (linkNode == null)
                    continue;

                var url = ParseUrl(linkNode);
                var title = ParseTitle(linkNode);
                var host = ParseHost(node);

                var rankInfo = new RankInfo { Title = title, Url = url, Host = host };
                rankInfos.Add(rankInfo);
            }

            return rankInfos.ToArray();
        }

        public override string GetOriginUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return string.Empty;

            // Relative or malformed URLs, hosts that Url.HostIsSubDomain does not match against
            // sm.cn or sm-img2.com, and links with no src value are all returned unchanged.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return url;

            var domains = new[] { "sm.cn", "sm-img2.com" };
            var uri = new Uri(url);
            if (!Url.HostIsSubDomain(uri.Host, domains))
                return url;

            var query = HttpUtility.ParseQueryString(uri.Query);
            var origin = query["src"];
            if (!string.IsNullOrWhiteSpace(origin))
                return origin;

            return url;
        }

        private string ParseUrl(XPathNavigator linkNode)
        {
            var url = linkNode.GetAttribute("href", string.Empty);
            // When href is a javascript action, the target is read from data-url instead.
            if (url.StartsWith("javascript", StringComparison.OrdinalIgnoreCase))
                url = linkNode.GetAttribute("data-url", string.Empty);

            return url;
        }

        private string ParseHost(XPathNavigator itemNode)
        {
            var hostNode = itemNode.SelectSingleNode(".//div[@class='host']//text()");
            var host = hostNode == null ? string.Empty : hostNode.Value;
            // If there is no host div, Host is empty, and UpdateHost then fills it from the URL
            // when that URL is absolute.
            return HttpUtility.HtmlDecode(host).Trim();
        }

        private string ParseTitle(XPathNavigator linkNode)
        {
            var title = linkNode.Value;
            if (string.IsNullOrWhiteSpace(title))
                return string.Empty;

            // A title that starts with the load-error text counts as no title.
            if (title.StartsWith("加载出错"))
                return string.Empty;

            // Only the text before the marker is decoded. Each character is XORed with 1, which
            // flips its lowest bit (for example, 'b' 0x62 becomes 'c' 0x63), and HTML tags are
            // then stripped.
            var idx = title.IndexOf("sm.helper.deutf8", StringComparison.Ordinal);
            if (idx == -1)
                return title;

            try
            {
                title = title.Substring(0, idx);
                // A surrogate character makes ConvertFromUtf32 throw; the catch then logs the
                // error and returns an empty title.
                var chs = Array.ConvertAll(title.ToCharArray(), c => char.ConvertFromUtf32(1 ^ c));
                title = string.Join(string.Empty, chs);
                return Regex.Replace(title, "<[^>]+>", string.Empty);
            }
            catch (Exception ex)
            {
                SendLog("解码标题失败", ex);
                return string.Empty;
            }
        }

        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            Action<NameValueCollection, string, string> setQuery = (queries, key, value) =>
                {
                    if (string.IsNullOrWhiteSpace(queries[key]))
                        queries.Set(key, value);
                };

            var encoding = Encoding.UTF8;
            string url;
            NameValueCollection queryDic;
            // Splits curUrl into its base and query. A missing or non-numeric page counts as 1, so
            // after the first request the next URL asks for page 2, then 3, and so on.
            Url.ParseUrl(curUrl, out url, out queryDic, encoding);
            int page;
            if (!int.TryParse(queryDic["page"], out page))
                page = 1;

            page++;
            queryDic.Set("page", page.ToString());
            // setQuery fills a key only when it is absent or blank, so values already in the
            // current URL are kept. page, by contrast, is always overwritten.
            setQuery(queryDic, "from", "smor");
            setQuery(queryDic, "snum", "6");
            setQuery(queryDic, "by", "next");
            setQuery(queryDic, "layout", "html");
            return Url.CombinFullUrl(url, string.Empty, queryDic, string.Empty, encoding);
        }

        protected override string BuildSearchUrl(string keyword)
        {
            var query = new NameValueCollection
                {
                    {"q", keyword},
                    {"from", "smor"},
                    {"snum", "6"}
                };
            // The first request has no page value, and ParseNextUrl treats that as page 1.
            return Url.CombinFullUrl("http://m.sm.cn/s", string.Empty, query);
        }

        #endregion
    }
}
