// Stand-in for DevExpress WinForms (DevExpress.Utils, DevExpress.LookAndFeel, DevExpress.XtraPrinting.Native):
// appearance settings, display formats and the helpers the RankTracker UI calls, on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Font and colour of a control; a change is applied to the owning control at once.</summary>
    public class AppearanceObject
    {
        private Font font;
        private Color foreColor;

        /// <summary>Font the stand-in forms and user controls start with (null: Windows Forms' default).</summary>
        public static Font DefaultFont { get; set; }

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public Font Font
        {
            get { return font ?? DefaultFont ?? Control.DefaultFont; }
            set { font = value; Options.UseFont = value != null; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); }
        }

        internal event EventHandler Changed;

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Makes the control follow this appearance.</summary>
        internal void Attach(Control control)
        {
            Changed += (sender, args) =>
            {
                if (font != null) control.Font = font;
                if (!foreColor.IsEmpty) control.ForeColor = foreColor;
            };
        }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
    }

    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>Display format of a grid column: FormatString applied to formattable values.</summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; } = string.Empty;

        internal string Format(object value)
        {
            if (value == null || value is DBNull) return string.Empty;
            var formattable = value as IFormattable;
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && formattable != null)
                return formattable.ToString(FormatString, null);
            return value.ToString();
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>Skin settings of the application; the stand-in draws with the Windows Forms look.</summary>
    public class DefaultLookAndFeel : Component
    {
    }
}

namespace DevExpress.XtraPrinting.Native
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source) action(item);
        }
    }
}
