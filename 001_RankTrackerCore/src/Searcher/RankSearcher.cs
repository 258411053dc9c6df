/*
 * Base class for all the engines, and it is its own enumerator. Each MoveNext fetches one result
 * page, passes it to the subclass parsers, numbers the results and stores the next page URL. The
 * first call builds the search URL from Keyword; later calls use NextUrl until a parser returns
 * none. Each response's cookies go out with the next request, and the previous page URL is the
 * referer. Reset is needed before searching again on the same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using X.CommLib.Logs;
using X.CommLib.Miscellaneous;
using X.CommLib.Net.Miscellaneous;
using X.CommLib.Net.WebRequestHelper;
using X.CommLib.Threader;

namespace RankTracker.Core.Searcher
{
    public abstract class RankSearcher : IRankSearcher
    {
        private RankInfo[] currentInfo;
        private bool isInit;
        private int lastRank;

        #region Implement IEnumerator

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerator<RankInfo[]> GetEnumerator()
        {
            // Returns the instance itself, and Dispose does nothing. So a second foreach continues
            // from where the first one stopped rather than starting over.
            return this;
        }

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            this.WebContent = string.Empty;
            string url;
            // isInit turns true only after a page is fetched without error. A failed first fetch
            // therefore makes the next call build the search URL again.
            if (this.isInit == false)
                url = this.BuildSearchUrlCore();
            else
            {
                url = this.NextUrl;
                if (string.IsNullOrWhiteSpace(url))
                {
                    // CurrentPage keeps its count here; only Current and CurrentUrl are cleared.
                    this.SendLog("搜索结束");
                    this.currentInfo = new RankInfo[0];
                    this.CurrentUrl = string.Empty;
                    return false;
                }
            }

            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentException("无法确定搜索链接");

            this.SendLog(string.Format("开始访问：{0}", url));
            string refereSearchUrl = this.CurrentUrl;
            // The referer is the previous page URL. Because url is passed by ref, it may come back
            // as the response URL, and that value is then parsed and stored as CurrentUrl.
            string content = this.GetNextWebContent(ref url, refereSearchUrl);

            this.VerifyCaptchaCode(content, url);

            this.WebContent = content;
            this.isInit = true;
            this.CurrentUrl = url;
            this.CurrentPage++;

            var infos = this.ParseRankInfos(content, url);
            // This has to come after CurrentPage is incremented, so results are stamped with the
            // new page number (1 for the first page).
            UpdateRankInfos(infos, this.CurrentPage);
            this.currentInfo = infos;
            this.NextUrl = this.ParseNextUrl(content, url);

            this.SendLog(string.Format("搜索得到结果 {0}条", infos.Length));

            return true;
        }

        public string WebContent { get; set; }

        /// <summary>
        /// lastRank is cleared as well, otherwise a new search would continue numbering from the
        /// old one. Keyword, Cookies and Useragent are kept.
        /// </summary>
        public void Reset()
        {
            this.lastRank = 0;
            this.currentInfo = null;
            this.CurrentPage = 0;
            this.isInit = false;
            this.CurrentUrl = string.Empty;
            this.NextUrl = string.Empty;
            this.WebContent = string.Empty;
        }

        public RankInfo[] Current
        {
            // Returns an empty array, never null, before the first page and after Reset.
            get { return this.currentInfo ?? new RankInfo[0]; }
        }


        object IEnumerator.Current
        {
            get { return this.Current; }
        } 
        #endregion

        #region Implement IRankSearcher

        public string Keyword { get; set; }

        public string Useragent { get; set; }

        public string Cookies { get; set; }

        public int CurrentPage { get; set; }

        public string CurrentUrl { get; set; }

        public string NextUrl { get; set; }

        public virtual string GetOriginUrl(string url)
        {
            return url;
        }

        #endregion

        protected abstract RankInfo[] ParseRankInfos(string webContent, string curUrl);

        protected virtual void VerifyCaptchaCode(string webContent, string curUrl)
        {
        }

        protected abstract string ParseNextUrl(string webContent, string curUrl);

        protected virtual string GetNextWebContent(ref string curUrl, string refere = "")
        {
            return GetWebContentCore(ref curUrl, refere);
        }

        protected string GetWebContentCore(ref string curUrl, string refere = "", string origin = "")
        {
            var param = WebRequestCtrl.GetWebContentParam.Default;
            param.Origin = origin;
            param.Refere = refere;
            param.Useragent = Useragent;
            // Redirects are not followed. The response cookies replace Cookies, and a request
            // error is rethrown out of MoveNext.
            param.AutoRedirect = false;

            using (var result = WebRequestCtrl.GetResponse(curUrl, null, true, this.Cookies, param))
            {
                if (result.Error != null)
                    throw result.Error;

                this.Cookies = result.Cookies;
                var uri = result.GetResponseUri();
                if (uri != null && uri.IsWellFormedOriginalString())
                    curUrl = uri.OriginalString;

                return result.GetWebContentString();
            }
        }


        public event LoggingEventHandler OnLogginEvent;


        private void UpdateRankInfos(RankInfo[] rankInfos, int page)
        {
            if (rankInfos.Length == 0)
                return;

            // Ranks are numbered 1..n in page order only when the parser set none. A parser that
            // sets any rank above zero keeps all its values. Page and PageRank follow the same
            // rule.
            if (Array.TrueForAll(rankInfos, info => info.Rank <= 0))
            {
                rankInfos.Each((info, i) => info.Rank = i + 1);
            }

            if (Array.TrueForAll(rankInfos, info => info.Page <= 0))
                Array.ForEach(rankInfos, info => info.Page = page);

            if (Array.TrueForAll(rankInfos, info => info.PageRank <= 0))
                rankInfos.Each((info, i) => info.PageRank = i + 1);

            Array.ForEach(rankInfos, this.UpdateHost);

            var curDate = DateTime.Now;
            Array.ForEach(rankInfos, info =>
                {
                    // Page-local ranks are offset by the previous page's highest rank. For
                    // example, page 1's ranks 1..10 set lastRank to 10, so page 2's 1..8 become
                    // 11..18 and lastRank becomes 18.
                    info.Rank += this.lastRank;
                    info.Keyword = this.Keyword;
                    info.Date = curDate;
                });

            // Empty pages return early above, so lastRank stays the same and Max never sees an
            // empty sequence.
            this.lastRank = rankInfos.Select(info => info.Rank).Max();
        }

        private void UpdateHost(RankInfo rankInfo)
        {
            if (rankInfo == null)
                return;
            // A Host the parser already set is kept; otherwise it is taken from an absolute Url
            // only.
            if (!string.IsNullOrWhiteSpace(rankInfo.Host))
                return;
            if (!Uri.IsWellFormedUriString(rankInfo.Url, UriKind.Absolute))
                return;

            var uri = new Uri(rankInfo.Url);
            rankInfo.Host = uri.Host;
        }

        private string BuildSearchUrlCore()
        {
            var keyword = this.Keyword;
            if (string.IsNullOrWhiteSpace(keyword))
                throw new ArgumentException("没有定义搜索关键词");

            return this.BuildSearchUrl(keyword);
        }

        protected abstract string BuildSearchUrl(string keyword);


        protected void SendLog(string message, Exception exception = null)
        {
            var eh = this.OnLogginEvent;
            if (eh == null)
                return;

            eh(this, new LoggingEventArgs(message, exception));
        }

        /// <summary>
        /// Console harness that prints each page's results and stops after maxPage pages or when
        /// MoveNext returns false.
        /// </summary>
        protected static void InnerTest(IRankSearcher searcher, string keyword, int maxPage = 5)
        {
            int page = 0;
            searcher.OnLogginEvent += (sender, args) => Console.WriteLine(args.Message);
            searcher.Keyword = keyword;
            while (searcher.MoveNext())
            {
                Array.ForEach(searcher.Current, Console.WriteLine);
                page++;
                if (page >= maxPage)
                    break;
            }
            Console.Beep();
            Console.WriteLine("测试完成");
        }

        protected static void InnerTest<T>(string keyword, int maxPage = 5)
            where T : IRankSearcher
        {
            var searcher = Activator.CreateInstance<T>();
            InnerTest(searcher, keyword, maxPage);
        }

        protected string ParseUrlHost(string url)
        {
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return string.Empty;

            var uri = new Uri(url);
            return uri.Host;
        }
    }
}
