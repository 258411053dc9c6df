// Stand-in for DevExpress WinForms (DevExpress.XtraWizard): a wizard of pages on a panel, with
// Back / Next (Finish on the last page) / Cancel buttons, on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    /// <summary>
    /// Shows one page at a time under a title band. Next and Back ask the page's PageValidating
    /// first and stay on an invalid page with its error; pages whose Visible is false are skipped.
    /// Finish and Cancel close the form with OK and Cancel.
    /// </summary>
    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 58, BackColor = SystemColors.Window };
        private readonly Label titleLabel = new Label { Location = new Point(20, 10), AutoSize = true };
        private readonly Label descriptionLabel = new Label { Location = new Point(36, 32), AutoSize = true };
        private readonly Panel buttonBar = new Panel { Dock = DockStyle.Bottom, Height = 48 };
        private readonly Panel pageHost = new Panel { Dock = DockStyle.Fill };
        private readonly SimpleButton btnPrevious = new SimpleButton { Size = new Size(96, 28) };
        private readonly SimpleButton btnNext = new SimpleButton { Size = new Size(96, 28) };
        private readonly SimpleButton btnCancel = new SimpleButton { Size = new Size(96, 28) };
        private BaseWizardPage selectedPage;
        private string nextText = "Next >";
        private string finishText = "Finish";

        public WizardControl()
        {
            header.Controls.Add(titleLabel);
            header.Controls.Add(descriptionLabel);
            header.Paint += (sender, e) => e.Graphics.DrawLine(SystemPens.ControlDark, 0, header.Height - 1, header.Width, header.Height - 1);
            buttonBar.Controls.AddRange(new Control[] { btnPrevious, btnNext, btnCancel });
            buttonBar.Paint += (sender, e) => e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, buttonBar.Width, 0);
            buttonBar.Resize += (sender, e) => LayoutButtons();
            base.Controls.Add(pageHost);
            base.Controls.Add(header);
            base.Controls.Add(buttonBar);
            PreviousText = "< Back";
            CancelText = "Cancel";
            btnPrevious.Click += (sender, e) => MovePage(Direction.Backward);
            btnNext.Click += (sender, e) => NextOrFinish();
            btnCancel.Click += (sender, e) => CloseForm(DialogResult.Cancel);
        }

        public WizardAppearanceCollection Appearance { get; } = new WizardAppearanceCollection();

        /// <summary>Pages in the order the wizard walks them.</summary>
        public List<BaseWizardPage> Pages { get; } = new List<BaseWizardPage>();

        /// <summary>The pages (the designer adds them here as well as to Pages).</summary>
        public new ControlCollection Controls => pageHost.Controls;

        public string NextText
        {
            get { return nextText; }
            set { nextText = value; UpdateButtons(); }
        }

        public string FinishText
        {
            get { return finishText; }
            set { finishText = value; UpdateButtons(); }
        }

        public string PreviousText
        {
            get { return btnPrevious.Text; }
            set { btnPrevious.Text = value; }
        }

        public string CancelText
        {
            get { return btnCancel.Text; }
            set { btnCancel.Text = value; }
        }

        public string HelpText { get; set; }

        public BaseWizardPage SelectedPage
        {
            get { return selectedPage; }
            set { ShowPage(value); }
        }

        public event WizardCommandButtonClickEventHandler NextClick;

        public event WizardCommandButtonClickEventHandler PrevClick;

        public event CancelEventHandler FinishClick;

        public event CancelEventHandler CancelClick;

        public event CustomizeCommandButtonsEventHandler CustomizeCommandButtons;

        private BaseWizardPage[] WalkedPages => Pages.Where(page => page.Visible).ToArray();

        private bool IsLastPage => selectedPage != null && WalkedPages.LastOrDefault() == selectedPage;

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit()
        {
            if (selectedPage == null) ShowPage(WalkedPages.FirstOrDefault());
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (selectedPage == null) ShowPage(WalkedPages.FirstOrDefault());
            PerformLayout();
        }

        private void ShowPage(BaseWizardPage page)
        {
            if (page == null) return;
            selectedPage = page;
            foreach (var other in Pages)
            {
                if (other == page) continue;
                other.ShowOnScreen(false);
            }
            if (page.Parent != pageHost) pageHost.Controls.Add(page);
            page.Dock = DockStyle.Fill;
            page.ShowOnScreen(true);
            titleLabel.Text = page.Text;
            titleLabel.Font = new Font(Font, FontStyle.Bold);
            descriptionLabel.Text = page.DescriptionText;
            page.OnPageInit();
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            if (selectedPage == null) return;
            var pages = WalkedPages;
            btnPrevious.Visible = true;
            btnPrevious.Enabled = selectedPage.AllowBack && Array.IndexOf(pages, selectedPage) > 0;
            btnNext.Text = IsLastPage ? finishText : nextText;
            CustomizeCommandButtons?.Invoke(this, new CustomizeCommandButtonsEventArgs(selectedPage, btnPrevious, btnNext, btnCancel));
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            var x = buttonBar.ClientSize.Width - 12;
            var y = (buttonBar.ClientSize.Height - btnNext.Height) / 2;
            foreach (var button in new[] { btnCancel, btnNext, btnPrevious })
            {
                x -= button.Width;
                button.Location = new Point(x, y);
                x -= button == btnCancel ? 16 : 6;
            }
        }

        private void NextOrFinish()
        {
            if (!IsLastPage)
            {
                MovePage(Direction.Forward);
                return;
            }
            if (!Validate(Direction.Forward)) return;
            var args = new CancelEventArgs();
            FinishClick?.Invoke(this, args);
            if (!args.Cancel) CloseForm(DialogResult.OK);
        }

        private void MovePage(Direction direction)
        {
            var args = new WizardCommandButtonClickEventArgs(selectedPage);
            (direction == Direction.Forward ? NextClick : PrevClick)?.Invoke(this, args);
            if (args.Handled || !Validate(direction)) return;
            var pages = WalkedPages;
            var index = Array.IndexOf(pages, selectedPage) + (direction == Direction.Forward ? 1 : -1);
            if (index >= 0 && index < pages.Length) ShowPage(pages[index]);
        }

        /// <summary>Asks the page; an invalid page shows its error text and stays.</summary>
        private bool Validate(Direction direction)
        {
            var args = new WizardPageValidatingEventArgs(direction);
            selectedPage.OnPageValidating(args);
            if (args.Valid) return true;
            if (!string.IsNullOrEmpty(args.ErrorText))
                MessageBox.Show(FindForm(), args.ErrorText, FindForm()?.Text ?? string.Empty, MessageBoxButtons.OK, args.ErrorIconType);
            return false;
        }

        private void CloseForm(DialogResult result)
        {
            if (result == DialogResult.Cancel)
            {
                var args = new CancelEventArgs();
                CancelClick?.Invoke(this, args);
                if (args.Cancel) return;
            }
            var form = FindForm();
            if (form == null) return;
            form.DialogResult = result;
            if (!form.Modal) form.Close();
        }
    }

    public class WizardAppearanceCollection
    {
        public AppearanceObject AeroWizardTitle { get; } = new AppearanceObject();
        public AppearanceObject ExteriorPage { get; } = new AppearanceObject();
        public AppearanceObject Page { get; } = new AppearanceObject();
        public AppearanceObject PageTitle { get; } = new AppearanceObject();
    }

    /// <summary>A wizard page: Text is its title; Visible false leaves it out of the walk.</summary>
    public class BaseWizardPage : Panel
    {
        private bool visible = true;

        public BaseWizardPage()
        {
            base.Visible = false;
        }

        public new bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public string DescriptionText { get; set; }

        public bool AllowBack { get; set; } = true;

        public event WizardPageValidatingEventHandler PageValidating;

        public event EventHandler PageInit;

        internal void ShowOnScreen(bool show)
        {
            base.Visible = show;
        }

        internal void OnPageValidating(WizardPageValidatingEventArgs e)
        {
            PageValidating?.Invoke(this, e);
        }

        internal virtual void OnPageInit()
        {
            PageInit?.Invoke(this, EventArgs.Empty);
        }
    }

    public class WizardPage : BaseWizardPage
    {
    }

    public class WelcomeWizardPage : BaseWizardPage
    {
    }

    /// <summary>Last page: shows FinishText, then ProceedText.</summary>
    public class CompletionWizardPage : BaseWizardPage
    {
        private readonly Label textLabel = new Label { Dock = DockStyle.Fill, Padding = new Padding(30, 16, 30, 16) };
        private string finishText = string.Empty;
        private string proceedText = string.Empty;

        public CompletionWizardPage()
        {
            Controls.Add(textLabel);
        }

        public string FinishText
        {
            get { return finishText; }
            set { finishText = value ?? string.Empty; UpdateText(); }
        }

        public string ProceedText
        {
            get { return proceedText; }
            set { proceedText = value ?? string.Empty; UpdateText(); }
        }

        private void UpdateText()
        {
            textLabel.Text = finishText + Environment.NewLine + Environment.NewLine + proceedText;
        }
    }

    public delegate void WizardPageValidatingEventHandler(object sender, WizardPageValidatingEventArgs e);

    public class WizardPageValidatingEventArgs : EventArgs
    {
        public WizardPageValidatingEventArgs(Direction direction)
        {
            Direction = direction;
        }

        public Direction Direction { get; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
        public MessageBoxIcon ErrorIconType { get; set; } = MessageBoxIcon.Error;
    }

    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public WizardCommandButtonClickEventArgs(BaseWizardPage page)
        {
            Page = page;
        }

        public BaseWizardPage Page { get; }
        public bool Handled { get; set; }
    }

    public delegate void CustomizeCommandButtonsEventHandler(object sender, CustomizeCommandButtonsEventArgs e);

    public class CustomizeCommandButtonsEventArgs : EventArgs
    {
        public CustomizeCommandButtonsEventArgs(BaseWizardPage page, BaseButton prevButton, BaseButton nextButton, BaseButton cancelButton)
        {
            Page = page;
            PrevButton = prevButton;
            NextButton = nextButton;
            CancelButton = cancelButton;
        }

        public BaseWizardPage Page { get; }
        public BaseButton PrevButton { get; }
        public BaseButton NextButton { get; }
        public BaseButton CancelButton { get; }
    }
}
