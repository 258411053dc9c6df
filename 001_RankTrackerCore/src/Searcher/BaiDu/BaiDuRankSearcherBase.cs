using System;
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
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return url;

            var uri = new Uri(url);
            if (!Url.HostIsSubDomain(uri.Host, new[] { "baidu.com" }) || !uri.AbsolutePath.Equals("/link", StringComparison.OrdinalIgnoreCase))
                return url;

            var originUrl = url;
            this.GetWebContentCore(ref originUrl, this.CurrentUrl);
            return originUrl;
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
