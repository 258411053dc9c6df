/*
 * Application-wide UI helpers that set the default DevExpress control font and compose window
 * titles from a caption, the assembly title and the file version. UpdateFormTitle passes a form's
 * current text through BuildAppTitle, so calling it twice on one form adds the suffix twice.
 */
using System.Windows.Forms;
using DevExpress.XtraGrid;
using System.Drawing;

using X.CommLib.Miscellaneous;

using X.CommLib.SoldaLia;
using System.Collections.Generic;
using RankTracker.Ui.Main;

namespace RankTracker.Ui.Utility
{
    public static class Utilities
    {
        public static void SetExpressControlDefaultFont()
        {
            DevExpress.Utils.AppearanceObject.DefaultFont = new Font ( "微软雅黑", 9F );
        }

        public static void UpdateFormTitle(Form form)
        {
            if (form == null)
            {
                return;
            }

            form.Text = BuildAppTitle( form.Text );
        }

        public static string BuildAppTitle(string title = null, bool attachVersion = true)
        {
            var appInfo = new ProductAppInfo ();

            var parts = new List<string> ();

            if (!string.IsNullOrWhiteSpace ( title ))
            {
                parts.Add ( title );
            }

            parts.Add ( appInfo.AssemblyTitle );

            if (attachVersion)
            {
                parts.Add ( string.Format ( "{0}",
                    appInfo.FileVersion ) );
            }

            return string.Join ( " - ", parts );
        }

        public static void OpenUrl(IWin32Window owner, string url, string urlName)
        {
            X.CommLib.SoldaLia.Utilities.OpenUrl ( owner, url, urlName );
        }
    }
}
