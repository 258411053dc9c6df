/*
 * Uses Word through COM to refresh the tables of contents in an existing document. UpdateToc
 * starts a Word instance, opens the file, updates each table's entries and page numbers, saves,
 * and always ends by passing the instance to CloseApplication. That method quits Word and releases
 * the COM object.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Word;

using X.CommLib.Miscellaneous;

namespace X.CommLib.Office.Words
{
    /// <summary>
    /// Word工具类
    /// </summary>
    public static class WordHelper
    {


        #region 更新目录
        /// <summary>
        /// 跟新Word文档中的"目录"
        /// 注：操作需要依赖不同电脑的Word进行操作
        /// </summary>
        /// <param name="filePath">文档路径</param>
        /// <exception cref="System.Exception">如果例如Word未安装，则会抛异常</exception>
        public static void UpdateToc(string filePath)
        {
            ApplicationClass wordApp = new ApplicationClass();
            // Word stays visible while it works; the finally block quits the instance even when
            // opening or updating fails.
            wordApp.Visible = true;
            try
            {
                object missing = System.Type.Missing;
                object path = filePath;

                Documents wordDocs = wordApp.Documents;
                Document wordDoc = wordDocs.Open(ref path, ref missing, ref missing, ref missing,
                                                       ref missing, ref missing, ref missing, ref missing,
                                                       ref missing, ref missing, ref missing, ref missing,
                                                       ref missing, ref missing, ref missing, ref missing);

                foreach (TableOfContents item in wordDoc.TablesOfContents)
                {
                    // Update rebuilds the entries from the headings, then UpdatePageNumbers
                    // refreshes the numbers; a document without tables of contents is still saved.
                    item.Update();
                    item.UpdatePageNumbers();
                }
                // Saves in place, under the same path and format.
                wordDoc.Save();
            }
            finally
            {
                CloseApplication(wordApp);
            }

        }
        #endregion

        #region 公共方法


        /// <summary>
        /// 关闭程序
        /// </summary>
        /// <param name="application"></param>
        public static void CloseApplication(Application application)
        {
            // A null application is ignored.
            if (application == null)
            {
                return;
            }
            object missing = System.Type.Missing;
            // Quits with every optional argument left missing, then releases the COM object
            // through the shared helper.
            application.Quit(ref missing, ref missing, ref missing);
            ComObjectDisposeHelper.DisposeObject(application);
        }
        #endregion
    }
}
