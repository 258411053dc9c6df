/*
 * Manual harness that fills an EngineListControl with mocked engines and a test ConfigStore, then
 * shows it in a modal TestForm. The Moq mocks stub area, name, icons, config control and config,
 * so the tree can be viewed without real engines.
 */
using System;
using RankTracker.Core.Engine;
using Moq;
using System.Drawing;
using RankTracker.Core.Properties;
using X.CommLib.Ctrl.Forms;
using System.Windows.Forms;

namespace RankTracker.Ui.Engine {
    class TestEngineListControl {
        internal static void Test() {
            var configStore = RankTracker.Ui.Datas.ConfigStore.TestCreateConfigStore();
            var engines = TestCreateEngines();
            EngineListControl engineListControl = new EngineListControl();
            engineListControl.InitEngineList(engines, configStore);

            TestForm form = new TestForm() {
                Size = new Size(300, 400),
                Font = new Font("微软雅黑", 9f),
            };
            form.AttachTestPanel(engineListControl);
            // Brings the form to the top once it has loaded.
            form.Load += (sender, args) => form.TopWindow();
            form.ShowDialog();
        }


        /// <summary>
        /// A real DemoEngine configured through SetConfig, mixed in with the mocks.
        /// </summary>
        public static IEngine TestCreateEngine() {
            var engine = new Engines.DemoEngine();
            var config = "";

            engine.SetConfig(config);
            return engine;
        }

        public static IEngine[] TestCreateEngines() {
            // Six mocks share one area and one mock has another, so the tree shows one area with
            // six engines, one with a single engine, and one for the DemoEngine.
            return new IEngine[] {
                TestCreateEngine("百度", "中国"),
                TestCreateEngine("好搜1", "中国"),
                TestCreateEngine("好搜2", "中国"),
                TestCreateEngine("好搜3", "中国"),
                TestCreateEngine("好搜4", "中国"),
                TestCreateEngine("好搜5", "中国"),
                TestCreateEngine("谷歌", "美国"),
                TestCreateEngine(),

            };
        }

        private static IEngine TestCreateEngine(string name, string area) {

            // EngineId has no setup, so the mock returns Moq's default for it. The initial check
            // state depends on whether WorkEngines contains that value.
            var mock = new Mock<IEngine>();
            mock.SetupGet(engine => engine.Area).Returns(area);
            mock.SetupGet(engine => engine.EngineName).Returns(name);
            mock.SetupGet(engine => engine.SmallIcon).Returns(Resources.search16);
            mock.SetupGet(engine => engine.Icon).Returns(Resources.search540);
            // Returns(value) hands back the same EngineControl instance on every CreateControl
            // call.
            mock.Setup(engine => engine.CreateControl()).Returns(new EngineControl() { Logo = Resources.search540 });
            mock.Setup(engine => engine.Config).Returns(new Config());

            return mock.Object;
        }

    }
}
