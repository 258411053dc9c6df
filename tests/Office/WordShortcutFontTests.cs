using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using X.CommLib.IO;
using X.CommLib.Office;
using X.CommLib.Office.Words;
using Xunit;

namespace Tests.Office
{
    public class WordShortcutFontTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own empty folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "WordShortcutFontTests-" + Guid.NewGuid().ToString("N"));

        public WordShortcutFontTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes the nested folders that tests create,
            // such as "links".
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void UpdateToc_SavesTheDocumentInPlace()
        {
            // The non-ASCII file name checks that paths outside ASCII are handled.
            var path = Path.Combine(_dir, "说明.docx");
            const string body = "<w:document><w:p><w:r><w:instrText> TOC \\o \"1-3\" </w:instrText></w:r></w:p></w:document>";
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
            {
                writer.Write(body);
            }
            // The timestamp is set a day before the threshold checked below, so the assertion can
            // only pass if UpdateToc writes the file again.
            File.SetLastWriteTimeUtc(path, new DateTime(2020, 1, 1));

            WordHelper.UpdateToc(path);

            Assert.True(File.GetLastWriteTimeUtc(path) > new DateTime(2020, 1, 2));
            using (var zip = ZipFile.OpenRead(path))
            using (var reader = new StreamReader(zip.GetEntry("word/document.xml").Open()))
            {
                // The file is rewritten, yet the document part reads back byte for byte unchanged.
                Assert.Equal(body, reader.ReadToEnd());
            }
            Assert.Throws<FileNotFoundException>(() => WordHelper.UpdateToc(Path.Combine(_dir, "missing.docx")));
        }

        [Fact]
        public void Shortcut_SavedThenLoaded_KeepsItsFields()
        {
            // The "links" folder is not created beforehand, so Save has to create any missing
            // folder itself.
            var path = Path.Combine(_dir, "links", "RankTracker.lnk");
            new Shortcut
            {
                TargetPath = @"C:\Program Files\RankTracker\RankTracker.exe",
                Arguments = "/silent",
                WorkingDirectory = @"C:\Program Files\RankTracker",
                WindowStyle = Shortcut.WindowStyles.Maximized,
                Description = "排名查询",
            }.Save(path);

            var loaded = Shortcut.LoadFromFile(path);

            Assert.Equal(path, loaded.FullName);
            Assert.Equal(@"C:\Program Files\RankTracker\RankTracker.exe", loaded.TargetPath);
            Assert.Equal("/silent", loaded.Arguments);
            Assert.Equal(@"C:\Program Files\RankTracker", loaded.WorkingDirectory);
            Assert.Equal(Shortcut.WindowStyles.Maximized, loaded.WindowStyle);
            Assert.Equal("排名查询", loaded.Description);
            // A hotkey that was never set reads back as an empty string, not null.
            Assert.Equal(string.Empty, loaded.Hotkey);
            Assert.Throws<FileNotFoundException>(() => Shortcut.LoadFromFile(Path.Combine(_dir, "none.lnk")));
        }

        [Fact]
        public void FontIsInstalled_FindsAMachineFontOnly()
        {
            var fontHelper = new FontHelper();
            // First throws if no .ttf exists under /usr/share/fonts, so the machine must have at
            // least one.
            var fontFile = Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories).First();

            var family = fontHelper.LoadFontFile(fontFile);

            Assert.True(fontHelper.FontIsInstalled(family));
            // The upper-cased name still matches, so the lookup by name ignores case.
            Assert.True(fontHelper.FontIsInstalled(family.Name.ToUpperInvariant()));
            Assert.False(fontHelper.FontIsInstalled("No Such Font " + Guid.NewGuid()));
        }

        [Fact]
        public void InstallZipFont_CopiesEachFontIntoWindirFontsAndAddsIt()
        {
            var windir = Path.Combine(_dir, "Windows");
            Directory.CreateDirectory(Path.Combine(windir, "Fonts"));
            var fontFile = Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories).First();
            var zipPath = Path.Combine(_dir, "fonts.zip");
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
                zip.CreateEntryFromFile(fontFile, "fonts/" + Path.GetFileName(fontFile));
            var fontHelper = new FontHelper();
            var failures = new List<X.CommLib.Threader.LoggingEventArgs>();
            // Any logging event counts as a failure here, and the test expects none.
            fontHelper.OnLogginEvent += (sender, e) => failures.Add(e);

            // Pointing windir at the temp folder makes the copy land there. It is cleared in
            // finally so later tests never see it.
            Environment.SetEnvironmentVariable("windir", windir);
            try
            {
                fontHelper.InstallZipFont(zipPath);
            }
            finally
            {
                Environment.SetEnvironmentVariable("windir", null);
            }

            Assert.Empty(failures);
            Assert.True(File.Exists(Path.Combine(windir, "Fonts", Path.GetFileName(fontFile))));
        }

        [Fact]
        public void ChineseCharsetScaner_ReturnsEachRunOfChineseText()
        {
            // Spaces, ASCII and punctuation end a run, so the two words come back separately and
            // in order. Null gives an empty result, not an exception.
            Assert.Equal(new[] { "百度", "排名" }, ChineseCharsetScaner.Seacn("www.百度.com 排名:3"));
            Assert.Empty(ChineseCharsetScaner.Seacn(null));
        }
    }
}
