using System;
using System.Security.Cryptography;
using X.CommLib.Securities;
using Xunit;

namespace Tests.XCommLib.Securities
{
    public class EncryptedDataStoreTests
    {
        [Fact]
        public void DataWrittenEncryptedReadsBackOnlyWithItsKey()
        {
            using (var dir = new TempDir())
            {
                var path = dir.File("data.bin");
                var key = new byte[24];
                // A fixed seed gives the same 24-byte key on every run, so a failure repeats.
                new Random(1).NextBytes(key);
                new EncryptedDataStore {Key = key}.WriteData(path, new[] {"seo", "排名"});

                Assert.Equal(new[] {"seo", "排名"}, new EncryptedDataStore {Key = key}.ReadData<string[]>(path));
                Assert.DoesNotContain("seo", System.IO.File.ReadAllText(path));
                var otherKey = (byte[])key.Clone();
                // Flipping every bit of the first byte yields a key that differs from the written
                // one in that byte only.
                otherKey[0] ^= 0xFF;
                // Any exception passes; the point is that the wrong key never yields the data.
                Assert.ThrowsAny<Exception>(() => new EncryptedDataStore {Key = otherKey}.ReadData<string[]>(path));
            }
        }
    }
}
