using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using X.CommLib.Office;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 对象的详细输出：描述、属性列表、JSON、二进制及加密的保存与读取，以及类型转换
    /// </summary>
    public class ObjectDetailOutput
    {
        private readonly object _value;

        public ObjectDetailOutput(object value)
        {
            _value = value;
        }

        /// <summary>
        /// 获取对象的描述：枚举值取其 <see cref="DescriptionAttribute"/>，其它对象取类型的描述，没有描述时返回对象的文本
        /// </summary>
        public string GetDescription()
        {
            if (_value == null)
            {
                return string.Empty;
            }
            Type type = _value.GetType();
            MemberInfo member = type.IsEnum ? (MemberInfo)type.GetField(_value.ToString()) : type;
            var attribute = member?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? _value.ToString();
        }

        /// <summary>
        /// 输出对象的类型及公共属性的值，不输出 <paramref name="hiddenKeys"/> 中的属性（不区分大小写）
        /// </summary>
        public string ToString(string[] hiddenKeys)
        {
            if (_value == null)
            {
                return string.Empty;
            }
            var builder = new StringBuilder();
            Type type = _value.GetType();
            builder.AppendLine($"[{type.Name}]");
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0 || hiddenKeys.Any(key => key.Same(property.Name, true)))
                {
                    continue;
                }
                builder.AppendLine($"{property.Name} = {property.GetValue(_value)}");
            }
            return builder.ToString();
        }

        public override string ToString()
        {
            return ToString(new string[0]);
        }

        /// <summary>
        /// 输出对象的类型及公共属性的值
        /// </summary>
        public static string ToString(object value)
        {
            return new ObjectDetailOutput(value).ToString(new string[0]);
        }

        /// <summary>
        /// 将值转换为指定类型，值为空或无法转换时返回 <paramref name="defaultValue"/>
        /// </summary>
        public static T Convert<T>(object value, T defaultValue)
        {
            if (value == null || value is DBNull)
            {
                return defaultValue;
            }
            if (value is T typedValue)
            {
                return typedValue;
            }
            try
            {
                return (T)ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException
                                      || e is ArgumentException || e is NotSupportedException || e is JsonException)
            {
                return defaultValue;
            }
        }

        private static object ChangeType(object value, Type type)
        {
            if (value is JToken token)
            {
                return token.ToObject(type);
            }
            if (type.IsEnum)
            {
                return value is string text ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
            }
            if (type == typeof(DateTime) && value is string dateText)
            {
                return DateTime.Parse(dateText, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(value);
            }
            throw new InvalidCastException($"{value.GetType()} -> {type}");
        }

        #region JSON

        /// <summary>
        /// 将对象保存为 JSON 文本
        /// </summary>
        public string SaveToJsonString()
        {
            return JsonConvert.SerializeObject(_value, Formatting.Indented);
        }

        /// <summary>
        /// 将对象保存为 JSON 文件，<paramref name="encoding"/> 为空时使用 UTF-8
        /// </summary>
        public void SaveToJsonFile(string path, Encoding encoding)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            File.WriteAllText(path, SaveToJsonString(), encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// 从 JSON 文本读取对象
        /// </summary>
        public static T LoadFromJsonString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 从 JSON 文件读取对象，<paramref name="encoding"/> 为空时自动识别
        /// </summary>
        public static T LoadFromJsonFile<T>(string path, Encoding encoding)
        {
            string json = encoding == null ? File.ReadAllText(path) : File.ReadAllText(path, encoding);
            return LoadFromJsonString<T>(json);
        }

        #endregion

        #region 二进制与加密

        /// <summary>
        /// 将可序列化的对象以二进制格式写入流
        /// </summary>
        public void SaveToBinaryStream(Stream stream)
        {
            new BinaryFormatter().Serialize(stream, _value);
        }

        /// <summary>
        /// 将可序列化的对象以二进制格式保存到文件
        /// </summary>
        public void SaveToBinaryFile(string path)
        {
            using (var stream = File.Create(path))
            {
                SaveToBinaryStream(stream);
            }
        }

        /// <summary>
        /// 从流中读取二进制格式的对象
        /// </summary>
        public static T LoadFromBinaryStream<T>(Stream stream)
        {
            return (T)new BinaryFormatter().Deserialize(stream);
        }

        /// <summary>
        /// 将可序列化的对象加密后写入流，流保持打开
        /// </summary>
        public void SaveToEncryptedStream(Stream stream, byte[] key, byte[] iv, SymmetricAlgorithm provider)
        {
            var cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(key, iv), CryptoStreamMode.Write);
            SaveToBinaryStream(cryptoStream);
            cryptoStream.FlushFinalBlock();
        }

        /// <summary>
        /// 从加密的流中读取对象
        /// </summary>
        public static T LoadEncryptedStream<T>(Stream stream, byte[] key, byte[] iv, SymmetricAlgorithm provider)
        {
            using (var cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(key, iv), CryptoStreamMode.Read))
            {
                return LoadFromBinaryStream<T>(cryptoStream);
            }
        }

        #endregion
    }
}
