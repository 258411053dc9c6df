using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using X.CommLib.IO;
using Xunit;

namespace Tests.XCommLib.IO
{
    public class IOHelperTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "IOHelperTests-" + Guid.NewGuid().ToString("N"));

        public IOHelperTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        private string Write(string relativePath, string content)
        {
            var path = Path.Combine(_dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        [Fact]
        public void CopierCopiesTreeOverReadOnlyFilesAndDeleterRemovesIt()
        {
            var source = Path.Combine(_dir, "source");
            var target = Path.Combine(_dir, "target");
            Write("source/a.txt", "new a");
            Write("source/sub/b.txt", "b");
            var old = Write("target/a.txt", "old");
            Write("target/only.txt", "kept");
            new FileInfo(old).IsReadOnly = true;

            new DirectoryCopier(source).CopyTo(target);

            Assert.Equal("new a", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
            Assert.True(File.Exists(Path.Combine(target, "only.txt")));
            Assert.Throws<FileNotFoundException>(() => new DirectoryCopier(Path.Combine(_dir, "none")).CopyTo(target));

            new FileInfo(Path.Combine(target, "sub", "b.txt")).IsReadOnly = true;
            DirectoryDeleter.Delete(target);
            Assert.False(Directory.Exists(target));
        }

        [Fact]
        public void DirectoryHelperCreatesParentsAndComparesFiles()
        {
            var file = Path.Combine(_dir, "x", "y", "f.txt");
            Assert.Equal(Path.Combine(_dir, "x", "y"), DirectoryHelper.CreateDirectoryFromFilePath(file).FullName);
            Assert.True(DirectoryHelper.IsEmpty(Path.Combine(_dir, "x", "y")));
            Assert.Null(DirectoryHelper.CreateDirectoryFromFilePath("f.txt"));
            Assert.Equal("/a/b", DirectoryHelper.CleanLastPathSeparator("/a/b/\\"));

            var one = Write("one.txt", "same");
            var two = Write("two.txt", "same");
            var other = Write("other.txt", "sane");
            Assert.True(DirectoryHelper.IsSameFile(one, two));
            Assert.False(DirectoryHelper.IsSameFile(one, other));
            Assert.False(DirectoryHelper.IsEmpty(_dir));
        }

        [Fact]
        public void SizesAreCountedAndFormattedLikeTheShell()
        {
            Write("d/a.bin", new string('a', 1000));
            Write("d/sub/b.bin", new string('b', 536));

            Assert.Equal(1536, new DirectorySize(Path.Combine(_dir, "d")).CountSize());
            Assert.Equal("1.50 KB", new DirectorySize(Path.Combine(_dir, "d")).CountFormatSize());
            Assert.Equal("1000 bytes", new FileSize(Path.Combine(_dir, "d", "a.bin")).CountFormatSize());
            Assert.Equal("22.9 KB", FileSize.GetFormatSize(23506));
            Assert.Equal("2.28 MB", FileSize.GetFormatSize(2400016));
            Assert.Equal(0, new FileSize(Path.Combine(_dir, "none")).TryCountSize());
            Assert.Throws<FileNotFoundException>(() => new DirectorySize(Path.Combine(_dir, "none")).CountSize());
        }

        [Fact]
        public void HashStringKeepsLeadingZerosOfEachByte()
        {
            var md5 = HashCodeCreater.GetHashcode(Encoding.ASCII.GetBytes("abc"));

            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", HashCodeCreater.GetHashCodeString(md5));
            Assert.True(HashCodeCreater.IsSameHashCode(md5, HashCodeCreater.GetHashcode(Write("abc.txt", "abc"))));
        }

        [Fact]
        public void PathNameFormaterReplacesInvalidCharacters()
        {
            Assert.Equal("a_b", PathNameFormater.GetValidFileName("a/b"));
            Assert.Equal(Path.Combine("dir", "a_b"), PathNameFormater.GetValidPathName("dir", "a/b"));
            Assert.Equal(string.Empty, PathNameFormater.GetValidPath(null));
        }

        [Fact]
        public void SymbolicLinksPointAtFilesAndDirectories()
        {
            var target = Write("t/target.txt", "target");
            var fileLink = Path.Combine(_dir, "file-link");
            var dirLink = Path.Combine(_dir, "dir-link");

            SymbolicLinkHelper.CreateSymbolicLink(fileLink, target);
            SymbolicLinkHelper.CreateSymbolicLink(dirLink, Path.GetDirectoryName(target));

            Assert.Equal("target", File.ReadAllText(fileLink));
            Assert.True(File.Exists(Path.Combine(dirLink, "target.txt")));
            Assert.True(SymbolicLinkHelper.IsSymbolicLink(fileLink));
            Assert.False(SymbolicLinkHelper.IsSymbolicLink(target));
            Assert.Throws<Win32Exception>(() => SymbolicLinkHelper.CreateSymbolicLink(fileLink, target));
            Assert.Throws<FileNotFoundException>(() => SymbolicLinkHelper.CreateSymbolicLink(fileLink + "2", target + "2"));
        }
    }
}
