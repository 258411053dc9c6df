/*
 * Adds grid context-menu entries, "copy current row" and "open link", plus double-click-to-open,
 * for a DevExpress grid bound through a BindingSource. Every menu Opening event re-evaluates
 * state: the popup is cancelled unless the mouse is over a row cell, and each item is enabled only
 * when the current DataRow (or a valid URL in it) exists. Rows come from BindingSource.Current as
 * a DataRowView, and URLs are read from a configurable column that may hold several addresses
 * separated by semicolons.
 */
namespace RankTracker.Ui.Main
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using Annotations;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using X.CommLib.Ctrl.Forms;
    using Utilities = Utility.Utilities;

    public class ContextMenuHelper
    {
        public static void BuildNormalContextMenuItems(GridControl owner, ContextMenuStrip menuStrip, BindingSource bindingSource, [NotNull] string urlColumn = "url")
        {
            var font = owner.Font;

            // An existing menu on the grid is kept, so the items are added to the passed strip,
            // which may not be the one shown.
            if (owner.ContextMenuStrip == null)
                owner.ContextMenuStrip = menuStrip;

            // 是否能弹出菜单
            menuStrip.Opening += (sender, args) => CanPopup(owner, args);

            CreateCopyRowInfoMenuItem(owner, menuStrip, font, bindingSource);

            // 双击打开链接
            owner.DoubleClick += (sender, args) => OpenCurrentUrl(owner, bindingSource, urlColumn);
            // Both items are inserted at index 0, so this one, added last, appears above the copy
            // item.
            CreateOpenUrlMenuItem(owner, menuStrip, font, bindingSource, urlColumn);
        }

        private static void CanPopup(GridControl owner, CancelEventArgs args)
        {
            if (owner == null || owner.MainView == null) return;
            // A null result, from a hit that is not a GridHitInfo, also cancels the popup.
            args.Cancel = ClickInRowCell(owner) != true;
        }

        /// <summary>
        /// Uses the current screen mouse position, not an event location, so the result depends on
        /// when it is called.
        /// </summary>
        private static bool? ClickInRowCell(GridControl owner)
        {
            var pos = Control.MousePosition;
            var p = owner.PointToClient(pos);

            var hitInfo = owner.MainView.CalcHitInfo(p) as GridHitInfo;

            return hitInfo?.InRowCell;
        }

        private static void CreateCopyRowInfoMenuItem(GridControl owner, ToolStripDropDown menuStrip, Font font, BindingSource bindingSource)
        {
            // 复制行信息
            var menuItem = new ToolStripMenuItem { Text = @"复制当前行", Font = font };
            menuStrip.Items.Insert(0, menuItem);

            // The view is captured now, so replacing MainView later leaves the item copying from
            // the old view.
            var view = owner.MainView;
            menuItem.Click += (sender, args) => view.CopyToClipboard();

            menuStrip.Opening += (sender, args) => { menuItem.Enabled = GetCurrentDataRow(bindingSource) != null; };
        }

        private static void CopyCurrentRow(Control owner, BindingSource bindingSource)
        {
            try
            {
                var dr = GetCurrentDataRow(bindingSource);
                if (dr == null)
                    return;

                var sb = new StringBuilder();
                foreach (DataColumn col in dr.Table.Columns)
                {
                    sb.AppendLine($@"{col.Caption}:{dr[col]}");
                }
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                MessageBoxHelper.ShowError(owner, null, @"复制当前行信息出错", ex);
            }
        }

        private static void CreateOpenUrlMenuItem(GridControl owner, ContextMenuStrip menuStrip, Font font, BindingSource bindingSource, string urlColumn)
        {
            // Bold copy of the grid font marks this as the default action, matching double-click.
            var menuItem = new ToolStripMenuItem { Text = @"打开链接", Font = new Font(font.Name, font.Size, FontStyle.Bold) };
            menuStrip.Items.Insert(0, menuItem);

            // 打开当前链接
            menuItem.Click += (sender, args) => OpenCurrentUrl(owner, bindingSource, urlColumn);

            menuStrip.Opening += (sender, args) => { menuItem.Enabled = GetCurrentUrls(bindingSource, urlColumn).Any(); };
        }

        private static void OpenCurrentUrl(GridControl owner, BindingSource bindingSource, string urlColumn)
        {
            // Both the double-click and the menu item pass through this check on the live mouse
            // position.
            if (ClickInRowCell(owner) != true) return;

            var urls = GetCurrentUrls(bindingSource, urlColumn);
            if (!urls.Any()) return;

            // Each URL is opened separately, so one cell can open several links.
            Array.ForEach(urls, url => { Utilities.OpenUrl(owner, url, "链接"); });
        }

        private static string[] GetCurrentUrls(BindingSource bindingSource, [NotNull] string urlColumn = "url")
        {
            var urls = new string[0];

            var dr = GetCurrentDataRow(bindingSource);

            if (dr == null || !dr.Table.Columns.Contains(urlColumn))
                return urls;

            var urlStr = dr[urlColumn] as string;
            if (string.IsNullOrWhiteSpace(urlStr))
                return urls;

            return
                urlStr.Split(new[] { ';' }).Select(url => url.Trim()).Where(url => Uri.IsWellFormedUriString(url, UriKind.Absolute)).ToArray();
        }

        private static DataRow GetCurrentDataRow(BindingSource bindingSource)
        {
            // Returns null when nothing is current or the bound items are not DataRowViews, which
            // disables both items.
            var drv = bindingSource.Current as DataRowView;
            return drv?.Row;
        }
    }
}
