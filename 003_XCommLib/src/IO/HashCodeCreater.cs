/*
 * Computes hash bytes for a file, stream or byte array with a HashAlgorithm, using MD5 when none
 * is given, and compares or prints such hashes. The static GetHashcode helpers build a temporary
 * instance and dispose it. An instance used directly owns its algorithm, which Dispose clears.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace X.CommLib.IO
{
    public class HashCodeCreater : IDisposable
    {
        public HashCodeCreater() : this(null) {}

        public HashCodeCreater(HashAlgorithm hashAlgorithm)
        {
            // A null argument selects MD5, so hashes are 16 bytes unless another algorithm is
            // passed.
            Algorithm = hashAlgorithm ?? new MD5CryptoServiceProvider();
        }

        ~HashCodeCreater()
        {
            // Cleanup is managed only, so the finalizer's Dispose(false) clears nothing.
            Dispose(false);
        }

        public HashAlgorithm Algorithm { get; set; }

        public bool AutoCloseHashAlgorithm { get; set; }

        public static byte[] GetHashcode(string localPath, HashAlgorithm hashAlgorithm = null)
        {
            using (var creater = new HashCodeCreater(hashAlgorithm))
            {
                return creater.GetHashCode(localPath);
            }
        }

        public static byte[] GetHashcode(Stream stream, HashAlgorithm hashAlgorithm = null)
        {
            using (var creater = new HashCodeCreater(hashAlgorithm))
            {
                return creater.GetHashCode(stream);
            }
        }

        public static byte[] GetHashcode(byte[] source, HashAlgorithm hashAlgorithm = null)
        {
            using (var creater = new HashCodeCreater(hashAlgorithm))
            {
                return creater.GetHashCode(source);
            }
        }

        public static bool IsSameHashCode(byte[] hashCode1, byte[] hashCode2)
        {
            // Null arrays are not handled and throw when their Length is read; arrays of different
            // length are unequal without looking at any bytes.
            if (hashCode1.Length != hashCode2.Length)
            {
                return false;
            }

            for (int i = 0; i < hashCode1.Length; i++)
            {
                var b1 = hashCode1[i];
                var b2 = hashCode2[i];

                if (b1 != b2)
                {
                    return false;
                }
            }

            return true;
        }

        #region IDisposable 成员

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public byte[] GetHashCode(string filePath)
        {
            // The file is opened for reading and closed when hashing finishes, even if hashing
            // throws.
            using (FileStream fs = File.OpenRead(filePath))
            {
                return GetHashCode(fs);
            }
        }

        public byte[] GetHashCode(Stream stream)
        {
            return Algorithm.ComputeHash(stream);
        }

        public byte[] GetHashCode(byte[] source)
        {
            return Algorithm.ComputeHash(source);
        }

        public static string GetHashCodeString(byte[] hashCode)
        {
            // Each byte becomes two lowercase hex digits, e.g. {0x0A, 0xFF} gives "0aff".
            string[] shaCode = Array.ConvertAll(hashCode, code => code.ToString("x2"));
            return string.Join(string.Empty, shaCode);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                HashAlgorithm hashAlgorithm = Algorithm;
                // Algorithm is set to null before clearing, so later GetHashCode calls on this
                // instance throw; a caller-supplied algorithm is cleared too.
                Algorithm = null;
                if (hashAlgorithm != null)
                {
                    hashAlgorithm.Clear();
                }
            }
        }
    }
}
