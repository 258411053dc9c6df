using System.Collections.Generic;
using System.Web;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;

namespace RankTracker.Core.Searcher.BaiDu
{
    /// <summary>
    /// 百度网页搜索（电脑版）
    /// </summary>
    public class BaiDuRankSearcher : BaiDuRankSearcherBase
    {
        /// <summary>
        /// 以 50 项一页翻页（rn=50），否则每页 10 项
        /// </summary>
        public bool Pre50Page { get; set; }

        internal static void Test()
        {
            InnerTest<BaiDuRankSearcher>("玩具");
        }

        #region Override

        /// <summary>
        /// 页面布局：结果是 div#content_left 下 class 含 result 的 div（如 "result c-container"），
        /// 标题链接为其中的 h3/a（href 为跳转链接 http://www.baidu.com/link?url=...），
        /// 显示网址在 class 含 c-showurl 的元素里（如 "www.example.com/a/b..."），主机名取自它。
        /// </summary>
        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            var rankInfos = new List<RankInfo>();
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            const string xpath = "//div[@id='content_left']/div[contains(@class, 'result')]";
            foreach (XPathNavigator node in doc.Select(xpath))
            {
                var linkNode = node.SelectSingleNode(".//h3/a");
                if (linkNode == null)
                    continue;

                var url = Url.CombinFullUrl(curUrl, HttpUtility.HtmlDecode(linkNode.GetAttribute("href", string.Empty)));
                var showUrlNode = node.SelectSingleNode(".//*[contains(@class, 'c-showurl')]");
                var host = showUrlNode == null ? string.Empty : ParseShowUrlHost(HttpUtility.HtmlDecode(showUrlNode.Value));
                var title = HttpUtility.HtmlDecode(linkNode.Value).Trim();
                rankInfos.Add(new RankInfo { Title = title, Url = url, Host = host });
            }

            return rankInfos.ToArray();
        }

        /// <summary>
        /// 下一页链接：div#page 中文字含“下一页”的 a（class="n"，如 /s?wd=...&amp;pn=10&amp;rn=50），
        /// 没有时搜索结束。
        /// </summary>
        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            const string xpath = "//div[@id='page']/a[contains(., '下一页')]/@href";
            var nextUrl = HtmlDocumentHelper.GetNodeValue(webContent, xpath);
            if (string.IsNullOrWhiteSpace(nextUrl))
                return null;

            return Url.CombinFullUrl(curUrl, HttpUtility.HtmlDecode(nextUrl));
        }

        /// <summary>
        /// http://www.baidu.com/s?wd=关键词&amp;ie=utf-8，以 50 项一页时加 rn=50
        /// </summary>
        protected override string BuildSearchUrl(string keyword)
        {
            var query = Url.CreateQueryCollection();
            query.Add("wd", keyword);
            query.Add("ie", "utf-8");
            if (this.Pre50Page)
                query.Add("rn", "50");
            return Url.CombinFullUrl("http://www.baidu.com", "/s", query);
        }

        #endregion
    }
}
