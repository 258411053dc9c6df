namespace X.CommLib.Threader
{
    /// <summary>
    /// 任务线程工作者线程状态
    /// </summary>
    public enum TaskThreaderState
    {
        /// <summary>
        /// Stopped is 0, so a default value means stopped.
        /// </summary>
        Stopped,
        Running
    }

    /// <summary>
    /// 任务线程工作者线程状态变化事件处理方法
    /// </summary>
    public delegate void OnTaskThreaderStateChangedEventHandler(object sender, TaskThreaderStateChangedEventArgs e);
}
