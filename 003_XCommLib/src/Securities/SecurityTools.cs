using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace X.CommLib.Securities
{

    /// <summary>
    /// Static helpers for RSA (through Chilkat) and Rijndael/AES encryption; string overloads carry
    /// ciphertext as Base64 and default to UTF-8 text.
    /// </summary>
    public static class SecurityTools
    {
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string EncryptByRSA(string source, string key, Encoding encoding = null)
        {
            // A null encoding falls back to UTF-8, so the decrypting side must use the same
            // encoding to get the text back.
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            var bytes = encoding.GetBytes(source);
            var encBytes = EncryptByRSA(bytes, key);
            // Base64 makes the ciphertext safe to keep in text settings; DecrypByRSA expects
            // exactly this form.
            return Convert.ToBase64String(encBytes);
        }


        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] EncryptByRSA(byte[] source, string key)
        {
            // Each call builds and unlocks a fresh component, which is disposed on return, so no
            // key state is shared between calls.
            using (var component = CreateChilkatRsa())
            {
                // The key text must hold a public key; a private key is imported only on the
                // decrypt path.
                component.ImportPublicKey(key);
                // The second argument selects which key Chilkat uses; it is false here and true in
                // DecrypByRSA, and the two paths must stay paired that way.
                return component.EncryptBytes(source, false);
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string DecrypByRSA(string source, string key, Encoding encoding = null)
        {
            // Input must be Base64 as produced by EncryptByRSA; any other text throws
            // FormatException before any decryption is tried.
            var bytes = Convert.FromBase64String(source);
            var decByte = DecrypByRSA(bytes, key);
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            return encoding.GetString(decByte);

        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static byte[] DecrypByRSA(byte[] source, string key)
        {

            using (var component = CreateChilkatRsa())
            {
                // Decrypting needs the private key that matches the public key used for
                // encryption.
                component.ImportPrivateKey(key);

                // True pairs with the false passed in EncryptByRSA; both flags must change
                // together or decryption fails.
                return component.DecryptBytes(source, true);

            }
        }

        /// <summary>
        /// Every RSA path comes through here, so an unlock failure throws before any key is
        /// imported.
        /// </summary>
        static Chilkat.Rsa CreateChilkatRsa()
        {
            Chilkat.Rsa component = new Chilkat.Rsa();
            // The unlock call must succeed before the component is used, so a failure throws
            // instead of returning an unusable component.
            if (component.UnlockComponent("YOUR_CHILKAT_UNLOCK_CODE") == false)
            {
                throw new ApplicationException("生成解密组件时失败");
            }

            return component;
        }


        /// <summary>
        /// 用于加密或解密
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static Stream CreateRijndaelDecrypStream(byte[] key, byte[] iv, Stream stream)
        {
            // Both key and IV must be valid Rijndael sizes; the setters throw on other lengths,
            // for example a 20-byte key.
            var provider = new RijndaelManaged();
            provider.Key = key;
            provider.IV = iv;
            // This is a read-mode stream, so plaintext comes out as the caller reads the wrapped
            // ciphertext stream; disposing it also disposes the inner stream.
            return new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Read);

        }

        /// <summary>
        /// 用于加密或解密
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static Stream CreateRijndaelEncrypStream(byte[] key, byte[] iv, Stream stream)
        {
            var provider = new RijndaelManaged();
            provider.Key = key;
            provider.IV = iv;
            // This is a write-mode stream; the caller must dispose it or call FlushFinalBlock, or
            // the last padded block is never written.
            return new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);

        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string EncrypByRijndael(string source, byte[] key, byte[] iv, Encoding encoding = null)
        {
            // The default is UTF-8; DecrypByRijndael has to use the same encoding to get the text
            // back.
            var bytes = (encoding ?? Encoding.UTF8).GetBytes(source);
            var encBytes = EncrypByRijndael(bytes, key, iv);
            return Convert.ToBase64String(encBytes);
        }


        /// <summary>
        /// 生成IV
        /// </summary>
        /// <returns></returns>
        public static byte[] GenerateRijndaelIV()
        {
            // The IV has the provider's default block size of 16 bytes, and the key generator
            // below makes 32-byte keys.
            var provider = new RijndaelManaged();
            provider.GenerateIV();
            return provider.IV;
        }


        /// <summary>
        /// 生成IV
        /// </summary>
        /// <returns></returns>
        [Obsolete("请使用GenerateRijndaelIV")]
        public static byte[] GenerateIV()
        {
            return GenerateRijndaelIV();
        }


        /// <summary>
        /// 生成Key
        /// </summary>
        /// <returns></returns>
        [Obsolete("请使用GenerateRijndaelKey")]
        public static byte[] GenerateKey()
        {
            return GenerateRijndaelKey();
        }

        /// <summary>
        /// 生成Key
        /// </summary>
        /// <returns></returns>
        public static byte[] GenerateRijndaelKey()
        {
            var provider = new RijndaelManaged();
            provider.GenerateKey();
            return provider.Key;
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static byte[] EncrypByRijndael(byte[] source, byte[] key, byte[] iv)
        {
            // The provider only supplies the transform; the key and IV passed to CreateEncryptor
            // override its own random values.
            using (var provider = new RijndaelManaged())
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // 加密流   

                    using (CryptoStream cs = new CryptoStream(ms, provider.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                    {
                        cs.Write(source, 0, source.Length);
                        // FlushFinalBlock writes the padded final block; without it a 20-byte
                        // input would give 16 bytes instead of 32.
                        cs.FlushFinalBlock();
                    }
                    // ToArray is read after the CryptoStream is disposed, and MemoryStream.ToArray
                    // still works after disposal.
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string DecrypByRijndael(string source, byte[] key, byte[] iv, Encoding encoding = null)
        {

            var bytes = Convert.FromBase64String(source);
            var decBytes = DecrypByRijndael(bytes, key, iv);
            if (encoding == null)
            {
                encoding = Encoding.UTF8;
            }
            return encoding.GetString(decBytes);

        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static byte[] DecrypByRijndael(byte[] source, byte[] key, byte[] iv)
        {
            using (var provider = new RijndaelManaged())
            {
                using (MemoryStream ms = new MemoryStream())
                {

                    // 解密流
                    using (CryptoStream cs = new CryptoStream(ms, provider.CreateDecryptor(key, iv), CryptoStreamMode.Write))
                    {

                        cs.Write(source, 0, source.Length);
                        // Wrong key, IV or damaged data usually surfaces here as a
                        // CryptographicException when padding is removed.
                        cs.FlushFinalBlock();

                    }
                    return ms.ToArray();
                }
            }
        }


        /// <summary>
        /// 序列化并加密安全数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static byte[] EncrypSecurityData(object obj, byte[] key, byte[] iv)
        {
            // The serializer is built from the runtime type, so a null obj throws
            // NullReferenceException here.
            var type = obj.GetType();
            var serializer = new XmlSerializer(type);
            using (MemoryStream ms = new MemoryStream())
            {

                // The serialized XML bytes are encrypted as they are, with no extra framing.
                serializer.Serialize(ms, obj);
                return EncrypByRijndael(ms.ToArray(), key, iv);
            }
        }


        /// <summary>
        /// 解密并反序安全数据
        /// </summary>
        /// <param name="securityData"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static T DecrypSecurityData<T>(byte[] securityData, byte[] key, byte[] iv)
        {
            var type = typeof(T);
            // T must match or be compatible with the type serialized in EncrypSecurityData, or
            // Deserialize throws InvalidOperationException.
            var serializer = new XmlSerializer(type);
            var datas = DecrypByRijndael(securityData, key, iv);
            using (MemoryStream ms = new MemoryStream(datas))
            {

                return (T)serializer.Deserialize(ms);
            }
        }
    }
}
