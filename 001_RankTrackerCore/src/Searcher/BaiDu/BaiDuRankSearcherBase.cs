using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.XPath;
using X.CommLib.Net.Miscellaneous;

namespace RankTracker.Core.Searcher.BaiDu
{
    /// <summary>
    /// 百度各搜索器的共同部分：结果链接是百度的 /link?url= 跳转链接
    /// </summary>
    public abstract class BaiDuRankSearcherBase : RankSearcher
    {
        /// <summary>
        /// 请求百度的 /link?url= 跳转链接（不跟随跳转），返回它跳转到的地址。其它链接原样返回
        /// </summary>
        public override string GetOriginUrl(string url)
        {
            // Relative or malformed strings cannot be Baidu jump links, so they come back
            // unchanged and no request is made.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return url;

            var uri = new Uri(url);
            // Only the /link path on a host HostIsSubDomain accepts for baidu.com is a jump link;
            // other result URLs are returned as they are.
            if (!Url.HostIsSubDomain(uri.Host, new[] { "baidu.com" }) || !uri.AbsolutePath.Equals("/link", StringComparison.OrdinalIgnoreCase))
                return url;

            var originUrl = url;
            // originUrl is passed by ref; whatever GetWebContentCore leaves in it is returned.
            this.GetWebContentCore(ref originUrl, this.CurrentUrl);
            return originUrl;
        }

        /// <summary>
        /// 取出页面中每个结果（resultXpath）的标题链接（linkXpath，href 为跳转链接）与显示网址（class 含 c-showurl）的主机名
        /// </summary>
        protected static RankInfo[] ParseResults(string webContent, string curUrl, string resultXpath, string linkXpath)
        {
            var rankInfos = new List<RankInfo>();
            var doc = HtmlDocumentHelper.CreateNavigator(webContent);
            foreach (XPathNavigator node in doc.Select(resultXpath))
            {
                var linkNode = node.SelectSingleNode(linkXpath);
                if (linkNode == null)
                    continue;

                // The href is HTML-decoded first, turning &amp; back into &, then resolved against
                // the current page.
                var url = Url.CombinFullUrl(curUrl, HttpUtility.HtmlDecode(linkNode.GetAttribute("href", string.Empty)));
                var showUrlNode = node.SelectSingleNode(".//*[contains(@class, 'c-showurl')]");
                // A result with no show-url element still counts, with an empty host.
                var host = showUrlNode == null ? string.Empty : ParseShowUrlHost(HttpUtility.HtmlDecode(showUrlNode.Value));
                var title = HttpUtility.HtmlDecode(linkNode.Value).Trim();
                rankInfos.Add(new RankInfo { Title = title, Url = url, Host = host });
            }

            return rankInfos.ToArray();
        }

        /// <summary>
        /// 下一页链接（xpath 取 href），没有时返回 null，搜索结束
        /// </summary>
        protected static string ParseNextUrl(string webContent, string curUrl, string xpath)
        {
            var nextUrl = HtmlDocumentHelper.GetNodeValue(webContent, xpath);
            if (string.IsNullOrWhiteSpace(nextUrl))
                return null;

            return Url.CombinFullUrl(curUrl, HttpUtility.HtmlDecode(nextUrl));
        }

        /// <summary>
        /// 显示网址（如 "www.example.com/a/b..."）中的主机名
        /// </summary>
        protected static string ParseShowUrlHost(string showUrl)
        {
            var host = (showUrl ?? string.Empty).Trim();
            var index = host.IndexOf("://", StringComparison.Ordinal);
            if (index >= 0)
                host = host.Substring(index + 3);
            index = host.IndexOfAny(new[] { '/', ' ', '\u00a0' });
            return (index >= 0 ? host.Substring(0, index) : host).Trim();
        }
    }
}
