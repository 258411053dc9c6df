using System;
using System.IO;
using System.Text;

namespace X.CommLib.AssemblyLoaders
{
    /// <summary>
    /// 读取程序集中嵌入的资源，资源名为类型的命名空间加文件名
    /// </summary>
    public static class AssemblyResource
    {
        /// <summary>
        /// 打开 <paramref name="type"/> 所在程序集中与其同命名空间的嵌入资源，没有时返回 null
        /// </summary>
        public static Stream LoadAssemblyStream(Type type, string fileName)
        {
            // Resource names are case-sensitive, so fileName must match the embedded file's name
            // exactly.
            return type.Assembly.GetManifestResourceStream(type, fileName);
        }

        /// <summary>
        /// 以 UTF-8 读取嵌入资源的文本
        /// </summary>
        /// <exception cref="FileNotFoundException">资源不存在</exception>
        public static string LoadString(Type type, string fileName)
        {
            using (Stream stream = LoadAssemblyStream(type, fileName))
            {
                // A missing resource becomes FileNotFoundException carrying the full resource
                // name, rather than a null being returned.
                if (stream == null)
                {
                    throw new FileNotFoundException($"{type.Namespace}.{fileName}", fileName);
                }
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
