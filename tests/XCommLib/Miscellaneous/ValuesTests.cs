using System;
using System.Collections.Generic;
using System.IO;
using X.CommLib.Miscellaneous;
using Xunit;

namespace Tests.XCommLib.Miscellaneous
{
    public class ValuesTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ValuesTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        [Fact]
        public void ValuesCoreKeepsValuesByNameAndTellsOfChanges()
        {
            var values = new ValuesCore();
            var changed = new List<string>();
            values.OnPropertyValueChangedEvent += (sender, e) => changed.Add(e.PropertyName);

            values["Count"] = "12";
            values.SetProperty("count", 13);
            var copy = new ValuesCore();
            values.CopyTo(copy);

            Assert.Equal(13, copy.GetProperty<int>("COUNT"));
            Assert.Equal(7, values.GetProperty("none", 7));
            Assert.Equal(new[] { "Count", "count" }, changed);
            Assert.Throws<KeyNotFoundException>(() => values.SetProperty("none", 1));
        }

        [Fact]
        public void XmlValuesAreSavedAndLoadedAgain()
        {
            var path = Path.Combine(_dir, "sub", "settings.xml");
            var values = new XMLValuesCore(path, "settings");
            var changed = new List<string>();
            values.OnPropertyValueChangedEvent += (sender, e) => changed.Add(e.PropertyName);

            values["html"] = "a<b href='x'>c</b>";
            values["name"] = "n";
            values.Save();

            var loaded = new XMLValuesCore(path, "settings");
            Assert.Equal("a<b href='x'>c</b>", loaded["html"]);
            Assert.Equal("n", loaded.GetProperty("name", "d"));
            Assert.Equal("d", loaded.GetProperty("none", "d"));
            Assert.Equal(new[] { "html", "name" }, changed);
            Assert.Throws<FileNotFoundException>(() => new XMLValuesCore("settings").Save());
        }

        [Fact]
        public void LocalInfoStoreReadsWhatItStoredWithinTheTime()
        {
            var store = new LocalInfoStore<List<string>>("info.json", _dir);

            store.StoreData(new List<string> { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, store.ReadData(TimeSpan.FromMinutes(1)));

            store.StoreData(new List<string> { "old" }, DateTime.Now.AddHours(-2));
            List<string> data;
            Assert.False(store.ReadData(TimeSpan.FromHours(1), out data));
            Assert.Equal(new[] { "old" }, data);

            store.Clean();
            Assert.Null(store.ReadData(DateTime.MinValue));
        }
    }
}
