/*
 * Strips every XML comment from a configuration file in place. The file is loaded, each node
 * matched by //comment() is detached from its parent, including comments outside the root element,
 * and the document is saved back to the same path. A log message is posted before and after.
 */
using X.CommLib.Logs;
using X.CommLib.Miscellaneous;
using System.Xml;
using System.Xml.XPath;

namespace X.CommLib.PublishTools
{
    public class ConfigFileCleraner : NormalLogginger
    {
        /// <summary>
        /// 清除配置文件中的版本注释
        /// </summary>
        /// <param name="configPath"></param>
        public void Clean(string configPath)
        {
            PostLoggingMessage(string.Format(@"准备清理配置文件：{0}", configPath));
            // Create an XmlDocument object.
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(configPath);

            XmlNodeList nodeLt = xmldoc.SelectNodes("//comment()");
            if (null != nodeLt)
            {
                foreach (XmlComment comment in nodeLt)
                {
                    var node = comment.ParentNode;
                    if (null != node)
                    {
                        node.RemoveChild(comment);
                    }
                }
            }
            xmldoc.Save(configPath);
            PostLoggingMessage(@"配置文件清理完成");
        }
    }
}
