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
            return ParseResults(webContent, curUrl, "//div[@id='content_left']/div[contains(@class, 'result')]", ".//h3/a");
        }

        /// <summary>
        /// 下一页链接：div#page 中文字含“下一页”的 a（class="n"，如 /s?wd=...&amp;pn=10&amp;rn=50），
        /// 没有时搜索结束。
        /// </summary>
        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            return ParseNextUrl(webContent, curUrl, "//div[@id='page']/a[contains(., '下一页')]/@href");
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
