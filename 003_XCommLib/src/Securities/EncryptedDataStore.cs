/*
 * Serializes an object, encrypts it with a symmetric algorithm and writes it to a file as a
 * DataInfo record holding the ciphertext, the IV and optionally the key; reading reverses these
 * steps. WriteData builds the record through GenerateDataInfo and saves it, and ReadData loads the
 * record and decrypts it through DecodeData. Both share the Key property. When Key is empty, a
 * write generates a random key and stores it back into Key, and a read falls back to the key
 * stored in the record.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using X.CommLib.Miscellaneous;

namespace X.CommLib.Securities
{
    /// <summary>
    /// 加密的数据存储类
    /// </summary>
    /// <remarks>
    /// 需要存储的数据都是要经过可序列化的才能使用这里的方法
    /// </remarks>
    public class EncryptedDataStore
    {
        /// <summary>
        /// 加密的密钥
        /// </summary>
        /// <remarks>
        /// 为空时会采用随机的密钥，该数据在读写的时候记录
        /// </remarks>
        public byte[] Key { set; get; }

        /// <summary>
        /// 对称加密算法提供器
        /// </summary>
        public SymmetricAlgorithm Provider { get; set; }

        /// <summary>
        /// 指示是否保存密钥
        /// </summary>
        /// <remarks>
        /// 该选项为true的时候DataInfo会保存key的值，否则只会保存随机数
        /// </remarks>
        public bool SaveKey { get; set; }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="filePath">数据文件的路径</param>
        /// <returns>返回对应类型的对象</returns>
        /// <exception cref="FormatException">数据文件不正确</exception>
        /// <exception cref="CryptographicException">密钥与数据不匹配</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">反序列化发生错误</exception>
        public T ReadData<T>(string filePath)
        {
            using (var fileStream = File.OpenRead(filePath))
            {
                var dataInfo = ObjectDetailOutput.LoadFromBinaryStream<DataInfo>(fileStream);
                return DecodeData<T>(dataInfo);
            }
        }

        /// <summary>
        /// 将数据写入文件中
        /// </summary>
        /// <param name="filePath">数据文件的路径</param>
        /// <param name="obj">指定的可序列化的非null对象</param>
        /// <exception cref="CryptographicException">加密发生错误</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">序列化发生错误</exception>
        public void WriteData(string filePath, object obj)
        {
            var dataInfo = GenerateDataInfo(obj);
            var o = new ObjectDetailOutput(dataInfo);
            o.SaveToBinaryFile(filePath);
        }

        private T DecodeData<T>(DataInfo dataInfo)
        {
            var provider = GetProvider();
            // When Provider is not set, GetProvider returned a new TripleDES instance owned by
            // this method, so that instance is disposed at the end. A Provider supplied by the
            // caller is not disposed here.
            using var ownProvider = Provider == null ? provider : null;
            // A non-empty Key property wins over the key in the record, which is used only when
            // Key is null or empty. A file written with SaveKey false can therefore only be read
            // when Key holds the key used to write it.
            var key = GenerateKey(dataInfo);
            var iv = dataInfo.Iv;
            using (var memStream = new MemoryStream(dataInfo.Data, false))
            {
                return ObjectDetailOutput.LoadEncryptedStream<T>(memStream, key, iv, provider);
            }
        }

        private DataInfo GenerateDataInfo(object obj)
        {
            var provider = GetProvider();
            using var ownProvider = Provider == null ? provider : null;
            var key = GenerateKey(provider);
            var iv = GenerateIv(provider);

            byte[] data;
            using (var memStream = new MemoryStream())
            {
                var o = new ObjectDetailOutput(obj);
                o.SaveToEncryptedStream(memStream, key, iv, provider);
                data = memStream.ToArray();
            }
            return new DataInfo
            {
                Key = SaveKey ? key : new byte[0],
                Iv = iv,
                Data = data
            };
        }

        private byte[] GenerateIv(SymmetricAlgorithm provider)
        {
            // A fresh IV is generated for every write, so writing the same object twice gives
            // different ciphertext.
            provider.GenerateIV();
            return provider.IV;
        }

        private byte[] GenerateKey(SymmetricAlgorithm provider)
        {
            var key = Key;
            if (key == null || key.Length == 0)
            {
                provider.GenerateKey();
                // The generated key is written back to Key, so later writes and reads on this
                // instance reuse it.
                key = Key = provider.Key;
            }
            return key;
        }

        private byte[] GenerateKey(DataInfo dataInfo)
        {
            var key = Key;
            if (key == null || key.Length == 0)
            {
                key = dataInfo.Key;
            }
            return key;
        }

        private SymmetricAlgorithm GetProvider()
        {
            return Provider ?? new TripleDESCryptoServiceProvider();
        }

        /// <summary>
        /// 加密数据信息
        /// </summary>
        [Serializable]
        public class DataInfo
        {
            public byte[] Data;
            public byte[] Iv;
            public byte[] Key;
        }
    }
}
