using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;

namespace X.CommLib.Net.Miscellaneous
{
    /// <summary>
    /// 链接的拼接与解析
    /// </summary>
    public static class Url
    {
        /// <summary>
        /// 以当前页面地址解析 href，相对链接得到完整地址，完整链接原样返回
        /// </summary>
        public static string BuildFullUrl(string currentUrl, string href)
        {
            if (string.IsNullOrWhiteSpace(currentUrl))
                return href;
            return new Uri(new Uri(currentUrl), href ?? string.Empty).AbsoluteUri;
        }

        /// <summary>
        /// 以当前页面地址解析 href，同 BuildFullUrl
        /// </summary>
        public static string CombinFullUrl(string currentUrl, string href)
        {
            return BuildFullUrl(currentUrl, href);
        }

        /// <summary>
        /// 拼接 基址 + 路径 + 查询参数（UTF-8 编码）
        /// </summary>
        public static string CombinFullUrl(string baseUrl, string path, NameValueCollection query)
        {
            return CombinFullUrl(baseUrl, path, query, string.Empty, Encoding.UTF8);
        }

        /// <summary>
        /// 拼接 基址 + 路径 + 查询参数 + 锚点，查询参数的值按 encoding 编码。路径为空时用基址本身
        /// </summary>
        public static string CombinFullUrl(string baseUrl, string path, NameValueCollection query, string fragment, Encoding encoding)
        {
            var url = string.IsNullOrEmpty(path) ? baseUrl : BuildFullUrl(baseUrl, path);
            var builder = new StringBuilder(url);
            if (query != null && query.Count > 0)
            {
                var pairs = from key in query.AllKeys
                            from value in query.GetValues(key) ?? new string[] { null }
                            select key == null
                                ? HttpUtility.UrlEncode(value ?? string.Empty, encoding)
                                : HttpUtility.UrlEncode(key, encoding) + "=" + HttpUtility.UrlEncode(value ?? string.Empty, encoding);
                builder.Append(url.Contains("?") ? "&" : "?").Append(string.Join("&", pairs));
            }
            if (!string.IsNullOrEmpty(fragment))
                builder.Append('#').Append(fragment.TrimStart('#'));
            return builder.ToString();
        }

        /// <summary>
        /// 新建一个空的查询参数集合
        /// </summary>
        public static NameValueCollection CreateQueryCollection()
        {
            return new NameValueCollection();
        }

        /// <summary>
        /// 解析链接中的查询参数（UTF-8）
        /// </summary>
        public static NameValueCollection ParseQueryString(string url)
        {
            string path;
            NameValueCollection query;
            ParseUrl(url, out path, out query, Encoding.UTF8);
            return query;
        }

        /// <summary>
        /// 把链接拆成 ? 之前的地址和查询参数，锚点丢弃
        /// </summary>
        public static void ParseUrl(string fullUrl, out string url, out NameValueCollection query, Encoding encoding)
        {
            fullUrl = fullUrl ?? string.Empty;
            var hashIndex = fullUrl.IndexOf('#');
            if (hashIndex >= 0)
                fullUrl = fullUrl.Substring(0, hashIndex);

            var index = fullUrl.IndexOf('?');
            url = index < 0 ? fullUrl : fullUrl.Substring(0, index);
            query = HttpUtility.ParseQueryString(index < 0 ? string.Empty : fullUrl.Substring(index + 1), encoding);
        }

        /// <summary>
        /// host 是否为 domains 中某个域名本身或其子域名，不区分大小写
        /// </summary>
        public static bool HostIsSubDomain(string host, string[] domains)
        {
            if (string.IsNullOrWhiteSpace(host))
                return false;
            return domains.Any(domain =>
                host.Equals(domain, StringComparison.OrdinalIgnoreCase) ||
                host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase));
        }
    }
}
