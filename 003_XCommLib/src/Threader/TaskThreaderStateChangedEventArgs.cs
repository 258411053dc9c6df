namespace X.CommLib.Threader
{
    /// <summary>
    /// 任务线程工作者线程状态变化事件参数
    /// </summary>
    public class TaskThreaderStateChangedEventArgs
    {
        /// <summary>
        /// 获取或设置 当前线程状态
        /// </summary>
        public TaskThreaderState ThreadState { get; set; }

        /// <summary>
        /// 获取或设置 状态改变的提示消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 初始化 X.CommLib.Threader.TaskThreaderStateChangedEventArgs 类新实例
        /// </summary>
        /// <param name="threadState">线程状态</param>
        /// <param name="message">状态改变的提示消息</param>
        public TaskThreaderStateChangedEventArgs(TaskThreaderState threadState, string message)
        {
            // One args instance is passed to all handlers, and its public setters let one handler
            // change what later handlers see.
            ThreadState = threadState;
            Message = message;
        }
    }
}
