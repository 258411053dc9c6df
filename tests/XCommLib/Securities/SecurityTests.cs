using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using X.CommLib.Securities;
using Xunit;

namespace Tests.XCommLib.Securities
{
    public class SecurityTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps test instances that run at once from sharing a folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SecurityTests-" + Guid.NewGuid().ToString("N"));

        public SecurityTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Recursive delete also removes the files the tests wrote.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void RsaEndsAtTheRefusedUnlock()
        {
            var key = new RSACryptoServiceProvider(1024);

            // Both RSA calls must end in ApplicationException with this exact message, whether
            // given public-only or full key XML.
            Assert.Equal("生成解密组件时失败", Assert.Throws<ApplicationException>(
                () => SecurityTools.EncryptByRSA("text", key.ToXmlString(false))).Message);
            // 128 bytes is the block size of the 1024-bit key (1024 / 8).
            Assert.Equal("生成解密组件时失败", Assert.Throws<ApplicationException>(
                () => SecurityTools.DecrypByRSA(Convert.ToBase64String(new byte[128]), key.ToXmlString(true))).Message);
        }

        [Fact]
        public void RijndaelGivesBackTextAndObjects()
        {
            var key = SecurityTools.GenerateRijndaelKey();
            var iv = SecurityTools.GenerateRijndaelIV();

            // Non-ASCII text checks that the round trip keeps characters beyond ASCII.
            var encrypted = SecurityTools.EncrypByRijndael("中文 text", key, iv);
            Assert.NotEqual("中文 text", encrypted);
            Assert.Equal("中文 text", SecurityTools.DecrypByRijndael(encrypted, key, iv));

            var data = SecurityTools.EncrypSecurityData(new List<string> { "a", "b" }, key, iv);
            Assert.Equal(new[] { "a", "b" }, SecurityTools.DecrypSecurityData<List<string>>(data, key, iv));

            using (var stream = new MemoryStream())
            {
                // The reader is built only after the writer is disposed, so the buffer holds
                // everything the writer emits on close.
                using (var writer = SecurityTools.CreateRijndaelEncrypStream(key, iv, stream))
                {
                    writer.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
                // MemoryStream.ToArray works even if closing the writer closed the stream, so the
                // reader gets a fresh stream over the bytes.
                var reader = SecurityTools.CreateRijndaelDecrypStream(key, iv, new MemoryStream(stream.ToArray()));
                var buffer = new byte[8];
                // Asking for 8 bytes must give back only the 3 written, with nothing extra.
                Assert.Equal(3, reader.Read(buffer, 0, 8));
                Assert.Equal(new byte[] { 1, 2, 3 }, new[] { buffer[0], buffer[1], buffer[2] });
            }
        }

        [Fact]
        public void EncryptedDataStoreKeepsItsRandomKeyInTheFileWhenAsked()
        {
            var path = Path.Combine(_dir, "with-key.dat");
            new EncryptedDataStore { SaveKey = true, Provider = new RijndaelManaged() }.WriteData(path, new List<int> { 1, 2 });

            // This store has no key set, so the read can only succeed with the key saved in the
            // file.
            Assert.Equal(new[] { 1, 2 }, new EncryptedDataStore { Provider = new RijndaelManaged() }.ReadData<List<int>>(path));

            // A store with no key or provider set must still read back what it wrote, over the
            // same file.
            var store = new EncryptedDataStore();
            store.WriteData(path, new List<int> { 3 });
            Assert.Equal(new[] { 3 }, store.ReadData<List<int>>(path));
        }
    }
}
