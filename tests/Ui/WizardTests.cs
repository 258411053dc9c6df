using System;
using System.ComponentModel;
using System.Reflection;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using System.Linq;
using RankTracker.Ui.Engine;
using RankTracker.Ui.Engine.Engines.BaiDu;
using RankTracker.Ui.Guide;
using Xunit;

namespace Tests.Ui
{
    public class WizardTests
    {
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// GetField with NonPublic does not find private fields declared on a base class. Pass
        /// declaringType for those.
        /// </summary>
        static T Field<T>(object owner, string name, Type declaringType = null)
        {
            return (T)(declaringType ?? owner.GetType()).GetField(name, Private).GetValue(owner);
        }

        static void Call(object owner, string name, object e)
        {
            // Handlers are invoked with the owner as sender.
            owner.GetType().GetMethod(name, Private).Invoke(owner, new[] { owner, e });
        }

        static WizardPageValidatingEventArgs Validate(ProjectGuideForm form, string page)
        {
            // Forward is the direction of pressing Next.
            var e = new WizardPageValidatingEventArgs(Direction.Forward);
            Call(form, page, e);
            return e;
        }

        [Fact]
        public void FinishSavesHostOfTypedUrlKeywordsAndCheckedEngines()
        {
            using (var s = new UiTestStores())
            using (var form = new ProjectGuideForm { ConfigStore = s.Config })
            {
                form.Show();
                // A full URL is typed here; Finish must keep only its host.
                Field<TextEdit>(form, "domainTextEdit").Text = "http://www.target.example/news/1.html";
                // The blank line must be dropped and "seo " trimmed.
                Field<MemoEdit>(form, "keywordListMemoEdit").Lines = new[] { "排名", " ", "seo " };
                var engines = Field<EngineListControl>(form, "engineListControl");
                // With every engine checked, the saved list must be as long as the full engine
                // list.
                Call(engines, "SelectAllSimpleButtonClick", EventArgs.Empty);

                // The domain page is validated first, as the wizard does before moving on.
                Assert.True(Validate(form, "DomainWizardPagePageValidating").Valid);
                Call(form, "WizardControlFinishClick", new CancelEventArgs());

                Assert.Equal("www.target.example", s.Config.Domain);
                Assert.Equal(new[] { "排名", "seo" }, s.Config.GetKeywrods());
                Assert.Equal(EngineFactory.LoadEngines(s.Config).Length, s.Config.WorkEngines.Length);
            }
        }

        [Fact]
        public void FilesDroppedOnTheKeywordListAreImported()
        {
            using (var s = new UiTestStores())
            using (var form = new ProjectGuideForm { ConfigStore = s.Config })
            {
                form.Show();
                var file = System.IO.Path.Combine(s.Dir, "keywords.txt");
                System.IO.File.WriteAllText(file, "玩具\r\n积木\r\n");
                var memo = Field<MemoEdit>(form, "keywordListMemoEdit");
                memo.Lines = new[] { "玩具" };
                var data = new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.FileDrop, new[] { file });
                var e = new System.Windows.Forms.DragEventArgs(data, 0, 0, 0, System.Windows.Forms.DragDropEffects.Copy, System.Windows.Forms.DragDropEffects.Copy);

                // OnDragDrop is protected, so it is invoked by reflection to raise the memo's drop
                // handling.
                typeof(System.Windows.Forms.Control).GetMethod("OnDragDrop", Private).Invoke(memo, new object[] { e });

                // The memo already holds the first keyword and the file repeats it, yet each
                // appears once. Empty lines are ignored because the file ends with a line break.
                Assert.Equal(new[] { "玩具", "积木" }, memo.Lines.Where(line => line.Length > 0).OrderBy(line => line));
            }
        }

        [Fact]
        public void ConfigDialogShowsTheEnginesSettingsAndWritesThemBack()
        {
            var engine = new BaiDuEngine();
            // An empty string gives the default settings, where decoding jump URLs is on.
            engine.SetConfig("");
            using (var form = new EngineConfigForm())
            {
                form.Setup(engine);
                var control = Field<System.Windows.Forms.Panel>(form, "configPanel").Controls.OfType<BaiDuControl>().Single();
                Assert.True(Field<CheckEdit>(control, "decodeJumpUrlCheckEdit").Checked);
                Field<CheckEdit>(control, "Pre50PageCheckEdit").Checked = true;
                // This control is declared on the EngineControl base class, hence the declaring
                // type.
                Field<System.Windows.Forms.NumericUpDown>(control, "maxPageNumericUpDown", typeof(EngineControl)).Value = 3;

                // OK writes the control values back into the engine's config and closes with
                // DialogResult.OK.
                Call(form, "OkSimpleButtonClick", EventArgs.Empty);

                var config = (BaiDuConfig)engine.Config;
                Assert.True(config.Pre50Page);
                Assert.Equal(3, config.MaxPage);
                Assert.Equal(System.Windows.Forms.DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void PagesRefuseEmptyDomainKeywordsAndEngines()
        {
            using (var s = new UiTestStores())
            using (var form = new ProjectGuideForm { ConfigStore = s.Config })
            {
                form.Show();
                // Lines of only spaces count as no keywords. The domain is left empty and no
                // engine is checked.
                Field<MemoEdit>(form, "keywordListMemoEdit").Lines = new[] { "  ", "" };

                Assert.Equal("请设置有效的域名", Validate(form, "DomainWizardPagePageValidating").ErrorText);
                Assert.Equal("请设置有效的搜索关键词", Validate(form, "KeywordWizardPagePageValidating").ErrorText);
                var engine = Validate(form, "EngineWizardPagePageValidating");
                Assert.False(engine.Valid);
                Assert.Equal("请选择搜索引擎", engine.ErrorText);
            }
        }
    }
}
