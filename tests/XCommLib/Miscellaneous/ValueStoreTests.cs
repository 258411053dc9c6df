using System;
using X.CommLib.Miscellaneous;
using Xunit;

namespace Tests.XCommLib.Miscellaneous
{
    public class ValueStoreTests
    {
        [Fact]
        public void JsonDatasSavesAndLoadsTypedValues()
        {
            using (var dir = new TempDir())
            {
                var path = dir.File("sub/values.json");
                var when = new DateTime(2024, 1, 2, 3, 4, 5);
                var json = new JsonDatas();
                json.Initialize(path);
                json.SetValue("name", "排名");
                json.SetValue("count", 3);
                json.SetValue("when", when);
                json.SetValue("list", new System.Collections.Generic.List<int> { 1, 2 });
                json.Save();

                var loaded = new JsonDatas();
                loaded.LoadFromFile(path);
                // Key lookup ignores case.
                Assert.Equal("排名", loaded.GetValue("NAME", ""));
                Assert.Equal(3, loaded.GetValue("count", 0));
                Assert.Equal(when, loaded.GetValue("when", DateTime.MinValue));
                Assert.Equal(-1, loaded.GetValue("missing", -1));
                // The list comes back as a typed List<int>.
                Assert.Equal(new[] { 1, 2 }, loaded.GetValue<System.Collections.Generic.List<int>>("list"));
                // Type metadata written into the file is not exposed as a value key.
                Assert.DoesNotContain("$type", loaded.Keys);
                // A "$type" naming another type must not turn the value into that type.
                loaded.LoadFromJson("{\"text\": {\"$type\": \"System.Text.StringBuilder, mscorlib\"}}");
                Assert.IsNotType<System.Text.StringBuilder>(loaded["text"]);
            }
        }

        [Fact]
        public void XmlValuesCoreSavesAndLoadsValuesAsText()
        {
            using (var dir = new TempDir())
            {
                var path = dir.File("sub/settings.xml");
                var core = new XMLValuesCore(path, "settings");
                string changed = null;
                core.OnPropertyValueChangedEvent += (sender, e) => changed = e.PropertyName;
                // Markup and quotes must survive saving and loading as plain text.
                core["domain"] = "<a href='x'>example.com</a>";
                core.Save();
                Assert.Equal("domain", changed);

                var loaded = new XMLValuesCore(path, "settings");
                Assert.Equal("<a href='x'>example.com</a>", loaded["domain"]);
                Assert.Equal("none", loaded.GetProperty("missing", "none"));
                // Without a file path, Save throws FileNotFoundException.
                Assert.Throws<System.IO.FileNotFoundException>(() => new XMLValuesCore("settings").Save());
                // A relative path writes into the current directory, so the file is deleted at the
                // end.
                loaded.Save("XmlValuesCoreTests.xml");
                Assert.Equal("<a href='x'>example.com</a>", new XMLValuesCore("XmlValuesCoreTests.xml", "settings")["domain"]);
                System.IO.File.Delete("XmlValuesCoreTests.xml");
            }
        }

        [Fact]
        public void LocalInfoStoreReadsDataBackOnlyWhileItIsFresh()
        {
            using (var dir = new TempDir())
            {
                var store = new LocalInfoStore<string[]>("keywords", dir.Path);
                // The data is stamped two hours old. A three-hour limit accepts it; a one-hour
                // limit gives null.
                store.StoreData(new[] {"seo", "排名"}, DateTime.Now.AddHours(-2));

                Assert.Equal(new[] {"seo", "排名"}, store.ReadData(TimeSpan.FromHours(3)));
                Assert.Null(store.ReadData(TimeSpan.FromHours(1)));
                store.Clean();
                // After Clean, the given default is returned.
                Assert.Equal(new[] {"none"}, store.ReadData(new[] {"none"}));
            }
        }
    }
}
