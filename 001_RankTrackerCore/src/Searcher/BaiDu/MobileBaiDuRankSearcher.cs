using X.CommLib.Net.Miscellaneous;

namespace RankTracker.Core.Searcher.BaiDu
{
    /// <summary>
    /// 百度手机搜索
    /// </summary>
    public class MobileBaiDuRankSearcher : BaiDuRankSearcherBase
    {
        /// <summary>
        /// 搜索类型
        /// </summary>
        public enum MobileSearchType
        {
            对网页搜索,
            对WAP页面搜索,
        }

        public MobileBaiDuRankSearcher()
        {
            // 百度只对手机的浏览器标识返回手机版页面
            this.Useragent = "Mozilla/5.0 (iPhone; CPU iPhone OS 7_0 like Mac OS X; en-us) AppleWebKit/537.51.1 (KHTML, like Gecko) Version/7.0 Mobile/11A465 Safari/9537.53";
        }

        public MobileSearchType SearchType { get; set; }

        internal static void Test()
        {
            InnerTest<MobileBaiDuRankSearcher>("玩具");
        }

        #region Override

        /// <summary>
        /// 页面布局：结果是 div#results 下 class 含 result 的 div（如 "result c-result"），
        /// 标题链接为其中 class 含 c-blocka 的 a（href 为跳转链接 http://m.baidu.com/link?url=...，
        /// 标题是链接里的文字，如 &lt;h3 class="c-title"&gt;），
        /// 显示网址在 class 含 c-showurl 的元素里（如 "www.example.com"），主机名取自它。
        /// </summary>
        protected override RankInfo[] ParseRankInfos(string webContent, string curUrl)
        {
            return ParseResults(webContent, curUrl, "//div[@id='results']/div[contains(@class, 'result')]", ".//a[contains(@class, 'c-blocka')]");
        }

        /// <summary>
        /// 下一页链接：class 含 new-nextpage 的 a（第一页为 "new-nextpage-only"，之后为 "new-nextpage"，
        /// 如 /s?word=...&amp;pn=10），没有时搜索结束。
        /// </summary>
        protected override string ParseNextUrl(string webContent, string curUrl)
        {
            return ParseNextUrl(webContent, curUrl, "//a[contains(@class, 'new-nextpage')]/@href");
        }

        /// <summary>
        /// http://m.baidu.com/s?word=关键词；对 WAP 页面搜索时为 http://wap.baidu.com/s?word=关键词
        /// </summary>
        protected override string BuildSearchUrl(string keyword)
        {
            var query = Url.CreateQueryCollection();
            query.Add("word", keyword);
            var home = this.SearchType == MobileSearchType.对WAP页面搜索 ? "http://wap.baidu.com" : "http://m.baidu.com";
            return Url.CombinFullUrl(home, "/s", query);
        }

        #endregion
    }
}
