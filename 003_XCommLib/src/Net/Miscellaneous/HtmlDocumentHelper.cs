using System;
using System.Web;
using System.Xml.XPath;
using HtmlAgilityPack;

namespace X.CommLib.Net.Miscellaneous
{
    /// <summary>
    /// 用 HtmlAgilityPack 解析网页，以 XPath 读取节点
    /// </summary>
    public static class HtmlDocumentHelper
    {
        /// <summary>
        /// 解析网页，返回指向文档根的 XPathNavigator。节点的 Value 保留实体，由调用者解码
        /// </summary>
        public static XPathNavigator CreateNavigator(string html)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(html ?? string.Empty);
            return doc.CreateNavigator();
        }

        /// <summary>
        /// 把迭代器中的节点逐个复制出来，遍历结束后仍可使用
        /// </summary>
        public static XPathNavigator[] CopyNodeToArray(XPathNodeIterator iterator)
        {
            var nodes = new XPathNavigator[iterator.Count];
            var i = 0;
            foreach (XPathNavigator node in iterator)
                nodes[i++] = node.Clone();
            return nodes;
        }

        /// <summary>
        /// 返回 xpath 选中的第一个节点的值，没有节点时返回 null
        /// </summary>
        public static string GetNodeValue(string html, string xpath)
        {
            var node = CreateNavigator(html).SelectSingleNode(xpath);
            return node == null ? null : node.Value;
        }

        /// <summary>
        /// 返回指定名称的 input 的 value（已解码），没有该 input 时返回 null
        /// </summary>
        public static string ParseInputValueByName(string html, string name)
        {
            foreach (XPathNavigator node in CreateNavigator(html).Select("//input[@name]"))
            {
                if (node.GetAttribute("name", string.Empty) == name)
                    return HttpUtility.HtmlDecode(node.GetAttribute("value", string.Empty));
            }
            return null;
        }
    }
}
