using System;

namespace X.CommLib.Threader
{
    /// <summary>
    /// 任务线程工作参数
    /// </summary>
    /// <typeparam name="T">任务参数的类型</typeparam>
    public class TaskThreaderWorkParameter<T>
    {
        /// <summary>
        /// 获取或设置是否需要线程终止
        /// </summary>
        public bool NeedStop { get; set; }

        /// <summary>
        /// 获取线程错误次数
        /// </summary>
        /// <remarks>
        /// 错误次数仅供统计用
        /// </remarks>
        public int ErrorCount { get; set; }

        /// <summary>
        /// 获取线程的最后错误信息
        /// </summary>
        /// <remarks>
        /// 错误信息仅供统计使用.
        /// 本身不需要任何修改线程内的错误数据，线程自动会识别错误继续降低错误重试率保证可以一直正常运行
        /// </remarks>
        public Exception LastError { get; set; }

        /// <summary>
        /// 工作线程的参数
        /// </summary>
        public T Parameter { get; set; }

        /// <summary>
        /// Every worker thread of a TaskThreader calls this on the same shared instance, and no
        /// lock is taken here. ErrorCount is never reset in this type.
        /// </summary>
        internal void AttachException(Exception error)
        {
            LastError = error;
            ErrorCount++;
        }
    }
}
