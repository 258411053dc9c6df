/*
 * Merges keyword lines from several text files into an existing keyword array, dropping blank
 * lines and duplicates that differ only in letter case. Each file's charset is detected before it
 * is read, so files in different encodings can be combined.
 */
using System;
using System.IO;
using System.Collections.Generic;

using X.CommLib;
using System.Windows.Forms;

using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using System.Linq;
using X.CommLib.Office;

namespace RankTracker.Ui.Utility
{
    /// <summary>
    /// 用来导入各种类型的文件
    /// </summary>
    public static class FilImporter
    {
        /// <summary>
        /// 从多个文件中导入关键词序列，自动消除导入中可能产生的重复项
        /// </summary>
        public static string[] AppendLines(string[] lines, params string[] listFiles)
        {
            // The set ignores case, so "Abc" and "abc" count once, and the spelling seen first is
            // kept.
            var listKeywords = new HashSet<string> ( lines, StringComparer.OrdinalIgnoreCase );

            foreach (var f in listFiles)
            {
                var encodingPage = new FileCharsetDetector ().GetFileCharset ( f, null );

                var arrReas = File.ReadAllLines ( f, encodingPage );

                var items = Array.ConvertAll ( arrReas, item => item.Trim () );

                items = Array.FindAll ( items, item => item.Length > 0 );

                Array.ForEach ( items, item => listKeywords.Add ( item ) );
            }

            // Entries from the input array are not filtered, so an empty one is removed here.
            listKeywords.Remove ( string.Empty );

            return listKeywords.ToArray ();
        }
    }
}
