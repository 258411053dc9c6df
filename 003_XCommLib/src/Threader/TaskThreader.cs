/*
 * Runs one thread function on a fixed number of threads that share a single work parameter. Start,
 * errors and exit are reported through logging events, and the overall Running and Stopped state
 * through a state event. StartThreads fills the shared parameter and starts the threads under the
 * list lock. Each thread runs ThreadCore, which calls the function, pauses and retries after
 * errors until the shared error count reaches the limit, and finally removes itself from the list.
 * StopThreads sets NeedStop, waits for each thread and aborts any that do not finish in time,
 * while the static WaitTime helpers let the thread function pause and still react to NeedStop.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace X.CommLib.Threader
{
    /// <summary>
    /// 一个简单的线程工作类
    /// </summary>
    /// <remarks>
    /// 特点：
    /// 1：线程起停过程中自动发出状态通知消息
    /// 2：自动捕获线程中异常并且发送异常消息
    /// 3：便于调试，可以根据调试信息的需要随时修改线程函数
    /// 4：线程异常可自动切换为等待超时，错误信息中带有错误等待时间
    /// 5：发生错误过多可以终止线程执行
    /// </remarks>
    /// <typeparam name="T">指定线程参数的类型</typeparam>
    public class TaskThreader<T>
    {
        /// <summary>
        /// Error limit checked by ThreadNeedStop. A negative value means errors never stop a
        /// thread; otherwise a thread stops once the shared error count reaches this value, so the
        /// default 0 stops on the first error.
        /// </summary>
        private readonly int _maxError;
        private readonly TaskThreadFunc _threadFunc;
        /// <summary>
        /// Threads started by StartThreads. Each thread removes itself when it exits, and all
        /// access goes through a lock on this list.
        /// </summary>
        private readonly List<Thread> _threaders = new List<Thread>();
        /// <summary>
        /// One instance is handed to every thread, so NeedStop, ErrorCount and LastError are shared
        /// by all threads of a run.
        /// </summary>
        private readonly TaskThreaderWorkParameter<T> _workParameter = new TaskThreaderWorkParameter<T>();

        /// <summary>
        /// 创建一个任务线程工作类
        /// </summary>
        /// <param name="threadFunc">线程函数</param>
        /// <param name="maxError">最大错误允许数量</param>
        public TaskThreader(TaskThreadFunc threadFunc, int maxError = 0)
        {
            if (threadFunc == null)
            {
                throw new ArgumentNullException(nameof(threadFunc));
            }
            _threadFunc = threadFunc;
            _maxError = maxError;
        }

        /// <summary>
        /// 日志信息发生变化
        /// </summary>
        public event LoggingEventHandler OnLoggingEvent;

        /// <summary>
        /// 任务线程工作状态发生变化
        /// </summary>
        public event OnTaskThreaderStateChangedEventHandler OnTaskThreaderStateChangedEvent;

        /// <summary>
        /// 发生的错误后需要等待的时间
        /// </summary>
        public TimeSpan ErrorWaitTime { get; set; }

        /// <summary>
        /// 获取线程是否正在执行中
        /// </summary>
        public bool IsRunning
        {
            get
            {
                lock (_threaders)
                {
                    foreach (var th in _threaders)
                    {
                        if (th.IsAlive)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取或设置 线程名称
        /// </summary>
        public string ThreadName { get; set; }

        /// <summary>
        /// 线程状态
        /// </summary>
        public TaskThreaderState ThreadState
        {
            get
            {
                if (!IsRunning)
                {
                    return TaskThreaderState.Stopped;
                }

                return TaskThreaderState.Running;
            }
        }

        /// <summary>
        /// 线程等待指定时间
        /// </summary>
        /// <remarks>
        /// 等待时间会随机在一个范围内浮动，传进来的等待时间是最大可能等待时间
        /// </remarks>
        /// <param name="waitTime">等待时间，单位：ms</param>
        /// <param name="parameter">线程工作参数</param>
        public static void WaitTime(int waitTime, TaskThreaderWorkParameter<T> parameter)
        {
            // Minimum and maximum are the same here, so the wait is exactly waitTime with no
            // random part.
            WaitTime(waitTime, waitTime, parameter);
        }

        /// <summary>
        /// 线程等待指定时间
        /// </summary>
        /// <remarks>
        /// 等待时间会随机在一个范围内浮动，传进来的等待时间是最大可能等待时间
        /// </remarks>
        /// <param name="waitTime">等待时间，单位：ms</param>
        /// <param name="parameter">线程工作参数</param>
        public static void WaitTime(TimeSpan waitTime, TaskThreaderWorkParameter<T> parameter)
        {
            WaitTime(waitTime, waitTime, parameter);
        }

        /// <summary>
        /// 线程等待指定时间
        /// </summary>
        /// <param name="minWaitTime">最小值</param>
        /// <param name="maxWaitTime">最大值</param>
        /// <param name="parameter">线程工作参数</param>
        public static void WaitTime(TimeSpan minWaitTime, TimeSpan maxWaitTime, TaskThreaderWorkParameter<T> parameter)
        {
            // Swapped arguments are accepted by exchanging them, so (3 s, 1 s) behaves like (1 s,
            // 3 s).
            if (minWaitTime > maxWaitTime)
            {
                var tempTime = minWaitTime;
                minWaitTime = maxWaitTime;
                maxWaitTime = tempTime;
            }

            if (minWaitTime == TimeSpan.Zero && maxWaitTime == TimeSpan.Zero)
            {
                return;
            }

            TimeSpan waitTime;
            if (minWaitTime == maxWaitTime)
            {
                waitTime = maxWaitTime;
            }
            else
            {
                var rand = new Random(Guid.NewGuid().GetHashCode());
                // Picks a uniform point in the range: for 1000 ms and 3000 ms with NextDouble
                // 0.25, the wait is 1000 + 2000 × 0.25 = 1500 ms. The generator is seeded from the
                // hash of a new Guid rather than from the clock.
                waitTime = minWaitTime + TimeSpan.FromMilliseconds((maxWaitTime - minWaitTime).TotalMilliseconds * rand.NextDouble());
            }

            var endTime = DateTime.Now + waitTime;

            // The loop ends at endTime or as soon as NeedStop is set. Math.Max keeps the sleep
            // length from going negative when endTime has just passed.
            while (DateTime.Now < endTime && !parameter.NeedStop)
            {
                //等待，至多500毫秒Sleep间隔以便及时响应停止请求
                Thread.Sleep(Math.Max(0, Math.Min(500, (int)(endTime - DateTime.Now).TotalMilliseconds)));
            }
        }

        /// <summary>
        /// 线程等待指定时间
        /// </summary>
        /// <param name="minTime">最小值，单位：ms</param>
        /// <param name="maxTime">最大值，单位：ms</param>
        /// <param name="parameter">线程工作参数</param>
        public static void WaitTime(int minTime, int maxTime, TaskThreaderWorkParameter<T> parameter)
        {
            WaitTime(TimeSpan.FromMilliseconds(minTime), TimeSpan.FromMilliseconds(maxTime), parameter);
        }

        /// <summary>
        /// 等待工作线程工作完成
        /// </summary>
        public void Join()
        {
            List<Thread> currentThreads;
            lock (_threaders)
            {
                // Joins a snapshot of the list, because exiting threads remove themselves from
                // _threaders while this method waits.
                currentThreads = new List<Thread>(_threaders);
            }

            while (currentThreads.Count > 0)
            {
                var thread = currentThreads[0];
                thread.Join();
                currentThreads.Remove(thread);
            }
        }

        /// <summary>
        /// 触发工作线程状态改变事件
        /// </summary>
        /// <param name="state">线程状态</param>
        /// <param name="message">状态说明消息</param>
        public void SendTaskThreaderStateChangeEvent(TaskThreaderState state, string message)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot lead to invoking null.
            var handler = OnTaskThreaderStateChangedEvent;
            if (handler == null)
            {
                return;
            }
            handler(this, new TaskThreaderStateChangedEventArgs(state, message));
        }

        /// <summary>
        /// 启动工作线程
        /// </summary>
        /// <param name="parameter">工作参数</param>
        /// <param name="maxThreader">线程最大数量</param>
        /// <param name="state">线程状态，默认为STA或者null</param>
        /// <param name="isBackground">是否作为后台线程,如果作为后台线程，当前线程结束的时候后台线程会自动被强制关闭</param>
        public void StartThreads(T parameter, int maxThreader = 1, ApartmentState? state = ApartmentState.STA,
            bool isBackground = true)
        {
            lock (_threaders)
            {
                // A restart is refused while any thread from the previous run is still in the
                // list. Threads remove themselves on exit, so StartThreads can be called again
                // once all of them have finished.
                if (_threaders.Count > 0)
                {
                    throw new NotSupportedException("当前工作线程正在运行，无法再次启动");
                }
                if (maxThreader <= 0)
                {
                    throw new ArgumentException("不能指定小于等于0的工作线程数", nameof(maxThreader));
                }

                // NeedStop is reset here because a previous StopThreads leaves it set to true.
                _workParameter.NeedStop = false;
                _workParameter.Parameter = parameter;

                for (var i = 0; i < maxThreader; ++i)
                {
                    var th = new Thread(ThreadCore)
                    {
                        IsBackground = isBackground
                    };
                    if (state != null)
                    {
                        th.SetApartmentState(state.Value);
                    }

                    // The list lock is held while threads start. A thread that finishes at once
                    // therefore blocks in ThreadIsStoped until it has been added and the Running
                    // event has been sent, so Stopped never comes before Running.
                    th.Start(_workParameter);
                    _threaders.Add(th);
                }
                SendTaskThreaderStateChangeEvent(TaskThreaderState.Running, "工作启动");
            }
        }

        /// <summary>
        /// 停止工作线程
        /// </summary>
        /// <param name="asynchronous">true，线程异步停止，不等待工作线程停止</param>
        /// <param name="waitTime">等待线程终止的最大时间</param>
        public void StopThreads(bool asynchronous = false, TimeSpan? waitTime = null)
        {
            WaitCallback method = param =>
            {
                _workParameter.NeedStop = true;

                List<Thread> currentThreads;
                lock (_threaders)
                {
                    //一定要使用Copy出来的链表来对原链表进行操作不然会因为链表foreach抛异常
                    currentThreads = new List<Thread>(_threaders);
                }
                while (currentThreads.Count > 0)
                {
                    var th = currentThreads[0];
                    currentThreads.RemoveAt(0);
                    // Each thread gets its own wait of waitTime, 5 seconds by default, so stopping
                    // three hung threads can take up to 15 seconds before all are aborted.
                    var defWaitTime = waitTime ?? TimeSpan.FromSeconds(5);
                    if (th.IsAlive)
                    {
                        if (th.Join(defWaitTime) == false)
                        {
                            // The reason string becomes the ThreadAbortException state and shows
                            // up in the thread's log message through SendThreadAbortMessage.
                            th.Abort("强制中止");
                        }
                    }
                }
            };

            if (asynchronous)
            {
                // Asynchronous mode runs the same stop routine on a thread-pool thread and returns
                // at once. NeedStop is then set on that thread, possibly after this call has
                // returned.
                ThreadPool.QueueUserWorkItem(method);
            }
            else
            {
                method(null);
            }
        }

        /// <summary>
        /// 线程核心
        /// </summary>
        /// <param name="parameter">线程参数</param>
        protected void ThreadCore(object parameter)
        {
            var p = (TaskThreaderWorkParameter<T>)parameter;
            var threadName = GetThreadName(Thread.CurrentThread.ManagedThreadId);
            //发送工作线程开始消息
            SendThreadStartMessage(threadName);

            var lastMsg = string.Empty;
            try
            {
                // The function is expected to run its own loop. A normal return ends the thread,
                // so the function is called again only after an exception that does not reach the
                // error limit.
                while (!p.NeedStop)
                {
                    try
                    {
                        //调用任务线程的核心工作函数
                        _threadFunc(p);
                        break;
                    }
                    catch (ThreadAbortException err)
                    {
                        // An abort ends the loop without counting as an error, and its message is
                        // kept in lastMsg for the final log entry.
                        lastMsg = SendThreadAbortMessage(threadName, err);
                        break;
                    }
                    catch (Exception err)
                    {
                        //发送线程错误消息
                        SendErrorMessage(threadName, err);
                        p.AttachException(err);

                        //取出当前线程错误数
                        var curErrCount = p.ErrorCount;
                        // The count checked is the shared one, so errors from every thread of this
                        // run add up toward _maxError.
                        if (!ThreadNeedStop(curErrCount, _maxError))
                        {
                            //发送错误暂停消息
                            SendErrorMessage(threadName, err, ErrorWaitTime, p);
                        }
                        else
                        {
                            //发送线程错误中止消息
                            lastMsg = SendErrorStopMessage(threadName, err, curErrCount);
                            break;
                        }
                    }
                }
            }
            finally
            {
                // The finally block runs on normal exit, on abort and on error stop alike, so the
                // exit log entry and the removal from the list happen in each case.
                SendQuiteMessage(threadName, lastMsg);
                ThreadIsStoped(Thread.CurrentThread);
            }
        }

        /// <summary>
        /// 获取线程名
        /// </summary>
        /// <param name="threadId">线程id</param>
        /// <returns>线程名称</returns>
        private string GetThreadName(int threadId)
        {
            return $"{ThreadName ?? "工作线程"}({threadId})";
        }

        private void SendErrorMessage(string threadName, Exception err, TimeSpan errorWaitTime,
            TaskThreaderWorkParameter<T> parameter)
        {
            // Convert.ToInt32 rounds to the nearest whole second, with halves going to even. For
            // example, 2.5 s gives 2, and anything under 0.5 s gives 0, which is then replaced by
            // the 10 second default.
            var optimizedWaitTime = Convert.ToInt32(errorWaitTime.TotalSeconds);
            if (optimizedWaitTime <= 0)
            {
                optimizedWaitTime = 10;
            }

            string message =
                $"{threadName}因发生错误错误进行{optimizedWaitTime}秒暂停，错误原因：{(err?.Message ?? "未知")}";

            SendLoggingEvent(message);
            //暂停指定的时间
            WaitTime(optimizedWaitTime * 1000, parameter);
        }

        private void SendErrorMessage(string threadname, Exception err)
        {
            var message = $"{threadname}发生错误，{(err?.Message ?? "未知")}";
            SendLoggingEvent(message, err);
        }

        private string SendErrorStopMessage(string threadName, Exception err, int errCount)
        {
            var message = $"{threadName}因发生{errCount}次错误，被中止工作，最后一次错误原因：{(err?.Message ?? "未知")}";
            SendLoggingEvent(message);
            return message;
        }

        private void SendLoggingEvent(LoggingType loggingType, string message, Exception error = null)
        {
            OnLoggingEvent?.Invoke(this, new LoggingEventArgs(loggingType, message, error));
        }

        private void SendLoggingEvent(string message, Exception error = null)
        {
            SendLoggingEvent(LoggingType.Log, message, error);
        }

        private void SendQuiteMessage(string threadName, string lastMsg)
        {
            string msg;
            if (string.IsNullOrEmpty(lastMsg))
            {
                // lastMsg is set only when the thread was aborted or stopped by errors. An empty
                // value means the function returned normally or NeedStop was already set before
                // the first call.
                msg = $"{threadName}工作完成";
            }
            else
            {
                msg = $"{lastMsg}";
            }

            SendLoggingEvent(msg);
        }

        private string SendThreadAbortMessage(string threadName, ThreadAbortException err)
        {
            var ex = err.ExceptionState as Exception;
            // For a string state, such as the one StopThreads passes, the text is appended to the
            // message. A null state formats as an empty string, and only the base message is used.
            var errMsg = ex != null ? ex.Message : $"{err.ExceptionState}";

            var msgBase = $"{threadName}被强制中止。";
            var msg = errMsg.Length == 0 ? msgBase : $"{msgBase}{errMsg}";
            SendLoggingEvent(msg, err);

            return msg;
        }

        private void SendThreadStartMessage(string threadName)
        {
            SendLoggingEvent($"{threadName}启动");
        }

        private void ThreadIsStoped(Thread thread)
        {
            var needTriggerEvent = false;
            lock (_threaders)
            {
                // Only the thread whose removal empties the list raises Stopped. The event is
                // raised after the lock is released, on that exiting thread.
                if (_threaders.Remove(thread) && _threaders.Count == 0)
                {
                    needTriggerEvent = true;
                }
            }

            if (needTriggerEvent)
            {
                SendTaskThreaderStateChangeEvent(TaskThreaderState.Stopped, "工作停止");
            }
        }

        private bool ThreadNeedStop(int errCount, int maxError)
        {
            if (maxError < 0)
            {
                return false;
            }
            return errCount >= maxError;
        }

        /// <summary>
        /// 线程函数
        /// </summary>
        /// <param name="parameter">线程参数</param>
        public delegate void TaskThreadFunc(TaskThreaderWorkParameter<T> parameter);
    }
}
