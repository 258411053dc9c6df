using X.CommLib.Net.Miscellaneous;

namespace RankTracker.Core.Searcher.BaiDu
{
    /// <summary>
    /// 百度移动：手机百度 App 的搜索入口，结果页与百度手机搜索相同，结果链接同样是 /link?url= 跳转链接
    /// </summary>
    public class MobileBaiDuPlusRankSearcher : MobileBaiDuRankSearcher
    {
        public MobileBaiDuPlusRankSearcher()
        {
            // The baiduboxapp token marks the app's browser; this replaces the iPhone identity set
            // by the base constructor.
            this.Useragent = "Mozilla/5.0 (Linux; Android 5.1; m2 note Build/LMY47D) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/37.0.0.0 Mobile Safari/537.36 baiduboxapp/7.1 (Baidu; P1 5.1)";
        }

        /// <summary>
        /// new hides the base Test so the sample search runs with this searcher.
        /// </summary>
        internal static new void Test()
        {
            InnerTest<MobileBaiDuPlusRankSearcher>("玩具");
        }

        #region Override

        /// <summary>
        /// http://m.baidu.com/s?word=关键词&amp;from=844b（App 的入口标记）。
        /// 页面布局与下一页链接同 MobileBaiDuRankSearcher。
        /// </summary>
        protected override string BuildSearchUrl(string keyword)
        {
            var query = Url.CreateQueryCollection();
            query.Add("word", keyword);
            query.Add("from", "844b");
            return Url.CombinFullUrl("http://m.baidu.com", "/s", query);
        }

        #endregion
    }
}
