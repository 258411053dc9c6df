using System;
using System.Collections.Generic;
using System.IO;
using X.CommLib.Miscellaneous;
using Xunit;

namespace Tests.XCommLib.Miscellaneous
{
    public class AppConfigTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "AppConfigTests-" + Guid.NewGuid().ToString("N"));
        private readonly string _config;

        public AppConfigTests()
        {
            Directory.CreateDirectory(_dir);
            File.WriteAllText(Path.Combine(_dir, "app.exe"), "");
            _config = Path.Combine(_dir, "app.exe.config");
            File.WriteAllText(_config, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                "<add key=\"count\" value=\"5\" /><add key=\"on\" value=\"true\" /><add key=\"wait\" value=\"1.5\" />" +
                "</appSettings><connectionStrings><add name=\"db\" connectionString=\"Data Source=a.db\" /></connectionStrings></configuration>");
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void ReaderReadsTypedValuesAndWriterSavesThem()
        {
            var reader = new AppConfigReader(_config);
            Assert.Equal(5, reader.GetAppInt("count", 0));
            Assert.True(reader.GetAppBool("on"));
            // "1.5" is read as seconds.
            Assert.Equal(TimeSpan.FromSeconds(1.5), reader.GetAppTimSpan("wait", TimeSpan.Zero));
            Assert.Equal("none", reader.GetAppString("missing", "none"));
            Assert.Equal("Data Source=a.db", reader.GetConnectionString("db"));
            // SqliteDbTool finds the connection string by name in the same file.
            Assert.Equal("Data Source=a.db", new X.CommLib.DbTools.SqliteDbTool().CreateConnectionFromConfig("db", _config).ConnectionString);

            var writer = new AppConfigWriter(_config);
            var changed = new List<string>();
            // Only set values raise the event, so deleting "on" adds nothing.
            writer.OnPropertyValueChangedEvent += (sender, e) => changed.Add(e.PropertyName);
            writer.SetAppValue("count", 6);
            writer.SetAppValue("name", "text");
            writer.DeleteValue("on");
            // Nothing reaches the file before Save. A new reader is used to see the saved values.
            writer.Save();

            Assert.Equal(new[] { "count", "name" }, changed);
            var saved = new AppConfigReader(_config);
            Assert.Equal(6, saved.GetAppInt("count", 0));
            Assert.Equal("text", saved.GetAppString("name"));
            Assert.DoesNotContain("on", saved.AllKeys);
        }

        [Fact]
        public void RefreshReadsTheFileAgain()
        {
            var reader = new AppConfigReader(_config);
            var writer = new AppConfigWriter(_config);
            writer.SetAppValue("count", "9");
            writer.Save();

            // The reader keeps what it read when created, so the saved value appears only after
            // Refresh.
            Assert.Equal(5, reader.GetAppInt("count", 0));
            reader.Refresh();
            Assert.Equal(9, reader.GetAppInt("count", 0));
        }
    }
}
