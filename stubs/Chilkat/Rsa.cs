// Stand-in for Chilkat.Rsa of the Chilkat .NET library, with the members X.CommLib calls.
// UnlockComponent is that library's licence check: this stand-in always refuses it, and a component
// that was not unlocked does nothing (imports answer false, encrypting and decrypting answer null).
using System;
using System.Security.Cryptography;

namespace Chilkat
{
    public class Rsa : IDisposable
    {
        private readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider();
        private bool _unlocked;

        /// <summary>No licence can be checked here, so every unlock code is refused.</summary>
        public bool UnlockComponent(string unlockCode)
        {
            _unlocked = false;
            return _unlocked;
        }

        /// <summary>Imports a key in XML (RSAKeyValue) form.</summary>
        public bool ImportPublicKey(string keyXml)
        {
            return ImportKey(keyXml);
        }

        public bool ImportPrivateKey(string keyXml)
        {
            return ImportKey(keyXml);
        }

        /// <summary>Encrypts with the public key (PKCS#1 v1.5); encrypting with the private key is a signature, not served here.</summary>
        public byte[] EncryptBytes(byte[] data, bool usePrivateKey)
        {
            return _unlocked && !usePrivateKey ? _rsa.Encrypt(data, false) : null;
        }

        /// <summary>Decrypts with the private key (PKCS#1 v1.5).</summary>
        public byte[] DecryptBytes(byte[] data, bool usePrivateKey)
        {
            return _unlocked && usePrivateKey ? _rsa.Decrypt(data, false) : null;
        }

        public void Dispose()
        {
            _rsa.Dispose();
        }

        private bool ImportKey(string keyXml)
        {
            if (!_unlocked)
            {
                return false;
            }
            _rsa.FromXmlString(keyXml);
            return true;
        }
    }
}
