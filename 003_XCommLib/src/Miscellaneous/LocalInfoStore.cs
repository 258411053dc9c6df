/*
 * Persists one value of type T to a JSON file together with the time it was stored, and reads it
 * back either regardless of age or only if it is newer than a cutoff. StoreData wraps the value
 * and the time in InnerData and hands them to ObjectDetailOutput for writing. Every read goes
 * through ReadInnerData, which gives null when the file is missing. The TimeSpan overloads turn an
 * age into a cutoff by subtracting it from the current local time.
 */
using System;
using System.IO;
using X.CommLib.Logs;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// 本地信息存储，使用 Json 进行数据的存储
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LocalInfoStore<T> : NormalLogginger
    {
        public LocalInfoStore(string localName = null, string localDir = null)
        {
            // By default the file is named after T, for example Settings for
            // LocalInfoStore<Settings>, inside a folder called LocalInfoStore; names are trimmed
            // and get no extension.
            localName = string.IsNullOrWhiteSpace(localName) ? typeof(T).Name : localName.Trim();
            localDir = string.IsNullOrWhiteSpace(localDir) ? "LocalInfoStore" : localDir.Trim();

            // 如果不是绝对路径，则将变为临时路径
            localDir = Path.IsPathRooted(localDir) ? localDir : Path.Combine(Path.GetTempPath(), localDir);

            // A relative folder ends up under the temp path, giving for example the temp folder,
            // then LocalInfoStore, then Settings.
            this.StorePath = Path.Combine(localDir, localName);
        }

        /// <summary>
        /// 获取或设置存储路径
        /// </summary>
        public string StorePath { get; set; }

        /// <summary>
        /// 读取数据（存储时间需>当前时间 - 超时时间），可使用 <see cref="TimeSpan.Zero"/>以获取未超时数据
        /// </summary>
        /// <param name="outTime">超时时间</param>
        /// <param name="defaultData">默认数据</param>
        /// <returns></returns>
        public T ReadData(TimeSpan outTime, T defaultData = default(T))
        {
            var now = DateTime.Now;
            // With an outTime of 10 minutes the cutoff is 10 minutes ago, so data stored 5 minutes
            // ago is returned and data stored 15 minutes ago gives defaultData.
            return ReadData(now.AddTicks(-1 * outTime.Ticks), defaultData);
        }

        /// <summary>
        /// 在指定的时间读取之前储可使用<see cref="DateTime.MinValue"/> 以获取最新的存储数据
        /// </summary>
        /// <param name="expiryTime"></param>
        /// <param name="defaultData"></param>
        /// <returns></returns>
        public T ReadData(DateTime expiryTime, T defaultData = default(T))
        {
            T data;
            // A stale value is discarded here even though the out overload has already filled it
            // in.
            if (!ReadData(expiryTime, out data))
            {
                return defaultData;
            }

            return data;
        }

        /// <summary>
        /// 读取数据（存储时间需>当前时间 - 超时时间）
        /// </summary>
        /// <param name="outTime">超时时间</param>
        /// <param name="data">读取得到的当数据</param>
        /// <returns></returns>
        public bool ReadData(TimeSpan outTime, out T data)
        {
            var expiryTime = DateTime.Now.AddTicks(-1 * outTime.Ticks);

            return ReadData(expiryTime, out data);
        }

        /// <summary>
        /// 清理
        /// </summary>
        public void Clean()
        {
            var jsonPath = StorePath;
            if (!string.IsNullOrEmpty(jsonPath) && File.Exists(jsonPath))
            {
                File.Delete(jsonPath);
            }
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="expiryTime">某一时刻读取之前存储的数据</param>
        /// <param name="data">读取得到的数据，不管存储内容存储的时间是在规定时间内或者外都将赋值</param>
        /// <returns >存储的数据是否在规定时间内，存储的时间如果在规定时间内则返回 True，存储的时间超出规定时间范围则返回 False</returns>
        public bool ReadData(DateTime expiryTime, out T data)
        {
            var innerData = ReadInnerData();
            data = innerData != null ? innerData.Data : default(T);
            // The cutoff is inclusive, so data stored exactly at expiryTime counts as current; a
            // missing file gives default(T) and false.
            return innerData != null && innerData.StoreTime >= expiryTime;
        }

        /// <summary>
        /// 读取数据，无视过期与否
        /// </summary>
        /// <param name="defaultData"></param>
        /// <returns></returns>
        public T ReadData(T defaultData = default(T))
        {
            var innerData = ReadInnerData();
            if (innerData != null)
            {
                return innerData.Data;
            }

            return defaultData;
        }

        public void StoreData(T data)
        {
            // Stamped with local time, matching the DateTime.Now cutoffs used by the reading
            // overloads.
            StoreData(data, DateTime.Now);
        }

        /// <summary>
        /// 存储一个数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="storeTime"></param>
        public void StoreData(T data, DateTime storeTime)
        {
            var innerData = new InnerData
            {
                Data = data,
                StoreTime = storeTime
            };

            // StoreTime travels with the data so that later reads can judge its age;
            // ObjectDetailOutput writes the file at StorePath.
            var objDetailOut = new ObjectDetailOutput(innerData);
            objDetailOut.SaveToJsonFile(StorePath, null);
        }


        /// <summary>
        /// 保存数据的实体
        /// </summary>
        public class InnerData
        {
            public T Data { get; set; }
            public DateTime StoreTime { get; set; }
        }

        /// <summary>
        /// 读取原始内部数据，以进行更多操作，如果无法获取数据则返回 null
        /// </summary>
        /// <returns></returns>
        private InnerData ReadInnerData()
        {
            var jsonPath = StorePath;
            // Only existence is checked here, and reading and parsing are left to
            // ObjectDetailOutput.LoadFromJsonFile.
            if (!File.Exists(jsonPath))
            {
                return null;
            }

            return ObjectDetailOutput.LoadFromJsonFile<InnerData>(jsonPath, null);
        }
    }
}
