// Stand-in for DevExpress WinForms (DevExpress.XtraEditors): the editors, forms and containers the
// RankTracker UI is built with, each on the matching System.Windows.Forms control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        public XtraForm()
        {
            if (AppearanceObject.DefaultFont != null) Font = AppearanceObject.DefaultFont;
            Appearance.Attach(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl()
        {
            if (AppearanceObject.DefaultFont != null) Font = AppearanceObject.DefaultFont;
            Appearance.Attach(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
        public static DialogResult Show(IWin32Window owner, string text) => MessageBox.Show(owner, text);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(owner, text, caption, buttons);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }

    /// <summary>
    /// Push button that draws its text on one centred line (Mono's own button drops a line taller
    /// than the button's inner area, as a 9pt CJK line in a 23 px button).
    /// </summary>
    public class BaseButton : Button
    {
        private bool hot;
        private bool pressed;

        protected override void OnMouseEnter(EventArgs e)
        {
            hot = true;
            base.OnMouseEnter(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = e.Button == MouseButtons.Left;
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            base.OnMouseUp(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var state = !Enabled ? PushButtonState.Disabled : pressed && hot ? PushButtonState.Pressed
                : hot ? PushButtonState.Hot : IsDefault || Focused ? PushButtonState.Default : PushButtonState.Normal;
            ButtonRenderer.DrawButton(e.Graphics, ClientRectangle, state);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            if (Focused && ShowFocusCues) ControlPaint.DrawFocusRectangle(e.Graphics, Rectangle.Inflate(ClientRectangle, -4, -4));
        }
    }

    public class SimpleButton : BaseButton
    {
    }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    /// <summary>Label that sizes itself to its text; with LineVisible it draws a line after the text.</summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode;
        private bool lineVisible;

        public LabelControl()
        {
            AutoSize = true;
            Appearance.Attach(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public new LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; AutoSize = value != LabelAutoSizeMode.None; }
        }

        public bool LineVisible
        {
            get { return lineVisible; }
            set { lineVisible = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!lineVisible) return;
            var textWidth = string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, Font).Width + 4;
            var y = ClientSize.Height / 2;
            if (textWidth < ClientSize.Width)
                e.Graphics.DrawLine(SystemPens.ControlDark, textWidth, y, ClientSize.Width, y);
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
    }

    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit();
        }

        public RepositoryItemTextEdit Properties { get; }

        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }
    }

    /// <summary>Multi-line text box: one keyword a line.</summary>
    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            ScrollBars = ScrollBars.Vertical;
            WordWrap = false;
        }

        public bool UseOptimizedRendering { get; set; }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; }
    }

    public enum SplitFixedPanel { None, Panel1, Panel2 }

    public enum SplitPanelVisibility { Both, Panel1, Panel2 }

    /// <summary>
    /// Two panels with a splitter. Horizontal puts them side by side; SplitterPosition is the size of
    /// the fixed panel (Panel2 when FixedPanel is Panel2, else Panel1).
    /// </summary>
    public class SplitContainerControl : SplitContainer, ISupportInitialize
    {
        private bool horizontal = true;
        private SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;
        private SplitPanelVisibility panelVisibility;
        private int splitterPosition = 100;
        private bool applying;

        public bool Horizontal
        {
            get { return horizontal; }
            set { horizontal = value; Orientation = value ? Orientation.Vertical : Orientation.Horizontal; ApplyPosition(); }
        }

        public new SplitFixedPanel FixedPanel
        {
            get { return fixedPanel; }
            set { fixedPanel = value; ApplyPosition(); }
        }

        public SplitPanelVisibility PanelVisibility
        {
            get { return panelVisibility; }
            set
            {
                panelVisibility = value;
                Panel1Collapsed = value == SplitPanelVisibility.Panel2;
                Panel2Collapsed = value == SplitPanelVisibility.Panel1;
                ApplyPosition();
            }
        }

        public int SplitterPosition
        {
            get { return splitterPosition; }
            set { splitterPosition = value; ApplyPosition(); }
        }

        private int Length => horizontal ? Width : Height;

        private void ApplyPosition()
        {
            if (panelVisibility != SplitPanelVisibility.Both) return;
            var distance = fixedPanel == SplitFixedPanel.Panel2 ? Length - splitterPosition - SplitterWidth : splitterPosition;
            distance = Math.Max(Panel1MinSize, Math.Min(distance, Length - Panel2MinSize - SplitterWidth));
            if (distance <= 0 || distance == SplitterDistance) return;
            applying = true;
            SplitterDistance = distance;
            applying = false;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplyPosition();
        }

        public SplitContainerControl()
        {
            SplitterMoved += (sender, e) =>
            {
                if (!applying && panelVisibility == SplitPanelVisibility.Both)
                    splitterPosition = fixedPanel == SplitFixedPanel.Panel2 ? Length - SplitterDistance - SplitterWidth : SplitterDistance;
            };
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { ApplyPosition(); }
    }

    /// <summary>Shared appearance settings for editors; the stand-in keeps them only.</summary>
    public class StyleController : Component, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDropDownHeader { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor (or of a grid column's in-place editor).</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox owner;

        internal RepositoryItemCheckEdit(CheckBox owner)
        {
            this.owner = owner;
        }

        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBox owner;
        private TextEditStyles textEditStyle;

        internal RepositoryItemComboBox(ComboBox owner)
        {
            this.owner = owner;
        }

        public ComboBox.ObjectCollection Items => owner.Items;

        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        public TextEditStyles TextEditStyle
        {
            get { return textEditStyle; }
            set { textEditStyle = value; owner.DropDownStyle = value == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }
    }

    /// <summary>Progress bar shown in a grid cell; the value is a percentage (0-100).</summary>
    public class RepositoryItemProgressBar : RepositoryItem
    {
        public event CustomDisplayTextEventHandler CustomDisplayText;

        internal string GetDisplayText(object value)
        {
            var args = new CustomDisplayTextEventArgs(value, value == null || value is DBNull ? string.Empty : value + "%");
            CustomDisplayText?.Invoke(this, args);
            return args.DisplayText;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Delete, OK, Plus, Minus }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; set; }
    }

    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; }
        public string DisplayText { get; set; }
    }
}
