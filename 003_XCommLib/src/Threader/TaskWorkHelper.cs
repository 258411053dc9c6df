/*
 * Runs work on a set of tasks that share one cancellation token, retrying failed calls and
 * reporting progress. One family of methods runs a list of loop functions, each wrapped by
 * TaskRunWrapper. The other spreads the items of a source sequence over several tasks that pull
 * from a shared queue and collect results. In both, a continuation cancels the token when all
 * tasks have ended, and an optional monitor thread polls a stop predicate and cancels the token
 * when it returns true. WaitTaskFinished waits for the tasks, cancels the rest on the first fault
 * and throws the gathered exceptions as one AggregateException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using X.CommLib.Logs;
using X.CommLib.Properties;

namespace X.CommLib.Threader
{
    /// <summary>
    /// 任务实现帮助类
    /// </summary>
    /// <remarks>
    /// 本系列方法特点：
    /// 1：支持取消
    /// 2：支持错误重试
    /// 3：提供进度改变通知
    /// </remarks>
    public class TaskWorkHelper : NormalLogginger
    {
        /// <summary>
        /// 任务中发生进度变更事件
        /// </summary>
        public event EventHandler<TaskWorkProgressChangedEventArgs> OnProgressChanged;

        /// <summary>
        /// 已完成的数据量
        /// </summary>
        private int _finishedCount;

        /// <summary>
        /// 一个任务包装器
        /// </summary>
        /// <param name="func">需要循环执行的函数</param>
        /// <param name="cancellationToken">取消任务的标记</param>
        /// <param name="maxError">最大允许错误</param>
        /// <remarks>
        /// 该函数可以保证func执行完成之前，尽可能不会发生错误而退出，保证func完成
        /// </remarks>
        public static void TaskRunWrapper(Func<CancellationToken, bool> func, CancellationToken cancellationToken,
            int maxError = 5)
        {
            // Errors are counted over all attempts, not only consecutive ones. Once the count
            // reaches maxError, an AggregateException of every error is thrown. With the default
            // 5, the fifth failure ends the loop; a maxError of 0 or 1 ends it on the first
            // failure.
            var errors = new List<Exception>();
            while (true)
            {
                try
                {
                    //直接return的话是不会发生错误继续执行
                    if (func(cancellationToken))
                    {
                        // Only a true result ends the loop. A false result calls func again
                        // straight away without counting as an error.
                        break;
                    }
                }
                catch (OperationCanceledException)
                {
                    //不在该函数的处理范围内
                    throw;
                }
                catch (Exception err)
                {
                    errors.Add(err);
                    if (errors.Count >= maxError)
                    {
                        throw new AggregateException(errors);
                    }
                }
            }
        }

        /// <summary>
        /// 创建任务工作并且任务序列
        /// </summary>
        /// <typeparam name="TInput">输入参数的类型</typeparam>
        /// <typeparam name="TResult">输出结果的类型</typeparam>
        /// <param name="func">工作任务函数</param>
        /// <param name="sources">数据源</param>
        /// <param name="taskNumber">任务数量</param>
        /// <param name="maxError">最大错误次数</param>
        /// <param name="needStopFunc">判定任务是否应该取消</param>
        /// <returns>返回一个结果的序列</returns>
        public IEnumerable<Task<IEnumerable<TResult>>> CreateTaskWorks<TInput, TResult>(
            Func<TInput, CancellationToken, TResult> func,
            IEnumerable<TInput> sources,
            int taskNumber = 5,
            int maxError = 4, Func<bool> needStopFunc = null)
        {
            // The tasks start before this method returns and are not waited for. The token source
            // is not handed back, so needStopFunc is the caller's way to cancel them.
            var tokenSource = new CancellationTokenSource();
            return CreateTaskWorksCore(func, sources, tokenSource, taskNumber, maxError, needStopFunc);
        }

        /// <summary>
        /// 运行任务工作
        /// </summary>
        /// <typeparam name="TInput">输入参数的类型</typeparam>
        /// <typeparam name="TResult">输出结果的类型</typeparam>
        /// <param name="func">工作任务函数</param>
        /// <param name="sources">数据源</param>
        /// <param name="taskNumber">任务数量</param>
        /// <param name="maxError">最大错误次数</param>
        /// <param name="needStopFunc">判定任务是否应该取消</param>
        /// <returns>返回一个结果的序列</returns>
        public IEnumerable<TResult> RunTaskWorks<TInput, TResult>(Func<TInput, CancellationToken, TResult> func,
            IEnumerable<TInput> sources,
            int taskNumber = 5, int maxError = 4, Func<bool> needStopFunc = null)
        {
            var tokenSource = new CancellationTokenSource();
            var taskList = CreateTaskWorksCore(func, sources, tokenSource, taskNumber, maxError, needStopFunc);

            // Results are joined task by task in list order, with each task's results in the order
            // it took items. The output order therefore need not match the source order.
            var result = WaitTaskFinished(taskList, tokenSource);
            taskList.ForEach(task => { task.Dispose(); });
            return result;
        }

        /// <summary>
        /// 运行任务工作
        /// </summary>
        /// <param name="func">工作任务函数</param>
        /// <param name="taskNumber">任务数量</param>
        /// <param name="maxError">最大错误次数</param>
        /// <param name="needStopFunc">判定任务是否应该取消</param>
        public void RunTaskWorks(Func<CancellationToken, bool> func, int taskNumber = 5, int maxError = 4,
            Func<bool> needStopFunc = null)
        {
            if (taskNumber <= 0)
            {
                throw new ArgumentException(string.Format(Resources.TaskWorkHelper_RunTaskWorks_WrongTaskNumber,
                    taskNumber), nameof(taskNumber));
            }

            // The same function is started taskNumber times, each on its own task.
            var funcs = Enumerable.Repeat(func, taskNumber);

            RunTaskWorks(funcs, maxError, needStopFunc);
        }

        /// <summary>
        /// 运行任务工作
        /// </summary>
        /// <param name="funcs">工作任务函数序列</param>
        /// <param name="maxError">最大错误次数</param>
        /// <param name="needStopFunc">判定任务是否应该取消</param>
        public void RunTaskWorks(IEnumerable<Func<CancellationToken, bool>> funcs, int maxError = 4,
            Func<bool> needStopFunc = null)
        {
            // An empty sequence is rejected here because ContinueWhenAll below does not accept an
            // empty task array.
            if (!funcs.Any())
            {
                throw new ArgumentException(Resources.TaskWorkHelper_RunTaskWorks_NoSpecifiedWorkFunction, nameof(funcs));
            }

            var tokenSource = new CancellationTokenSource();
            var cancellationToken = tokenSource.Token;
            var taskFactory = new TaskFactory(cancellationToken);
            var taskList =
                funcs.ToList()
                    .ConvertAll(
                        func =>
                            taskFactory.StartNew(() => { TaskRunWrapper(func, cancellationToken, maxError); },
                                cancellationToken));
            // When all wrapper tasks have ended, the token is cancelled, which also lets the
            // monitor thread exit. The continuation is registered with the same token, so it is
            // itself cancelled if the token was cancelled earlier.
            taskFactory.ContinueWhenAll(taskList.ToArray(), finishedTasks => { tokenSource.Cancel(); }, cancellationToken);
            StartTaskMonitor(needStopFunc, taskList, cancellationToken, tokenSource);
            // A faulted task makes WaitTaskFinished cancel the token, so the other tasks stop once
            // their functions observe it.
            WaitTaskFinished(taskList.ToList(), tokenSource);

            taskList.ForEach(task => { task.Dispose(); });
        }

        /// <summary>
        /// 等待任务完成
        /// </summary>
        /// <param name="taskList">等待的任务列表</param>
        /// <param name="tokenSource">取消任务令牌</param>
        public void WaitTaskFinished(List<Task> taskList, CancellationTokenSource tokenSource)
        {
            var exceptionList = new List<Exception>();
            while (taskList.Count > 0)
            {
                var tasks = taskList.ToArray();
                // WaitAny returns the index of a finished task without throwing for faults. Each
                // task is therefore examined and removed one at a time, in completion order.
                var index = Task.WaitAny(tasks);
                var currentTask = tasks[index];
                // Cancelled tasks are removed without recording an exception. A run stopped by
                // needStopFunc therefore ends without throwing unless a task also faulted.
                if (currentTask.IsFaulted)
                {
                    var aggregateException = currentTask.Exception;
                    if (aggregateException != null)
                    {
                        exceptionList.AddRange(aggregateException.InnerExceptions);
                    }
                    else
                    {
                        exceptionList.Add(aggregateException);
                    }

                    //发生错误的情况下，直接取消剩余的任务
                    tokenSource.Cancel();
                }

                taskList.Remove(currentTask);
            }

            var error = ArrangeException(exceptionList);
            if (error != null)
            {
                throw error;
            }
        }

        /// <summary>
        /// Flattens one level of AggregateException. ExecutTaskWorkFunc wraps a failure as
        /// AggregateException(err), the task wraps that again, and WaitTaskFinished takes the
        /// task's inner exceptions. Here the remaining wrapper is opened, so err itself ends up in
        /// the result. An empty list gives null, meaning no error.
        /// </summary>
        private AggregateException ArrangeException(ICollection<Exception> exceptionList)
        {
            if (exceptionList.Count == 0)
            {
                return null;
            }
            var exceptions = new List<Exception>();
            foreach (var exception in exceptionList)
            {
                var aggException = exception as AggregateException;
                if (aggException == null)
                {
                    exceptions.Add(exception);
                }
                else
                {
                    exceptions.AddRange(aggException.InnerExceptions);
                }
            }

            if (exceptions.Count != 0)
            {
                return new AggregateException(exceptions.ToArray());
            }

            return null;
        }

        private List<Task<IEnumerable<TResult>>> CreateTaskWorksCore<TInput, TResult>(
            Func<TInput, CancellationToken, TResult> func,
            IEnumerable<TInput> sources, CancellationTokenSource tokenSource,
            int taskNumber = 5, int maxError = 4, Func<bool> needStopFunc = null)
        {
            if (taskNumber <= 0)
            {
                throw new ArgumentException(string.Format(Resources.TaskWorkHelper_RunTaskWorks_WrongTaskNumber,
                    taskNumber), nameof(taskNumber));
            }

            // The task count is capped by the number of items: 3 items with taskNumber 5 give 3
            // tasks, and an empty source gives none. sources is enumerated again when it is copied
            // into the queue.
            taskNumber = Math.Min(sources.Count(), taskNumber);
            var taskIndexes = Enumerable.Range(0, taskNumber).ToArray();
            var inputSource = new Queue<TInput>(sources);
            var cancellationToken = tokenSource.Token;
            var amount = inputSource.Count();
            // The progress counter lives on the instance and is reset for each call.
            _finishedCount = 0;
            var taskFactory = new TaskFactory(cancellationToken);
            var resultTasks = Array.ConvertAll(taskIndexes, index =>
                taskFactory.StartNew(() =>
                    TaskWorkCore(func, inputSource, amount, maxError, cancellationToken),
                    cancellationToken));

            var taskList = new List<Task<IEnumerable<TResult>>>(resultTasks);
            // With an empty source there are no tasks, and the cancelling continuation is skipped
            // because ContinueWhenAll rejects an empty array.
            if (taskList.Count > 0)
            {
                taskFactory.ContinueWhenAll(taskList.ToArray(), stopTasks => { tokenSource.Cancel(); }, cancellationToken);
            }
            // The monitor takes tasks typed as plain Task, so the same routine serves both
            // families.
            var progressTasks = taskList.ConvertAll(task => (Task)task);
            StartTaskMonitor(needStopFunc, progressTasks, cancellationToken, tokenSource);
            return taskList;
        }

        private TResult ExecutTaskWorkFunc<TInput, TResult>(Func<TInput, CancellationToken, TResult> func, TInput input,
            int maxError, CancellationToken cancellationToken)
        {
            // Retries the same input until it succeeds or maxError attempts have failed. Only the
            // last exception is then wrapped and thrown, so with maxError 4 the fourth failure
            // ends the item and the earlier errors are dropped. Cancellation passes straight
            // through.
            var errors = new List<Exception>(maxError);
            while (true)
            {
                try
                {
                    return func(input, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception err)
                {
                    errors.Add(err);
                    if (errors.Count >= maxError)
                    {
                        throw new AggregateException(err);
                    }
                }
            }
        }

        private void SendProgressChangedEvent(int current, int amount)
        {
            if (OnProgressChanged == null)
            {
                return;
            }
            // Percentage falls back to 100 when amount is 0 or current lies outside 0..amount. For
            // 3 of 8 it is 37.5; ProgressPercentage becomes 38 through Convert.ToInt32, and the
            // double itself is passed as UserState.
            var per = 100d;
            if (amount > 0 && current >= 0 && current <= amount)
            {
                per = 100 * current / (double)amount;
            }
            var arg = new TaskWorkProgressChangedEventArgs(Convert.ToInt32(per), per)
            {
                Percentage = per,
                Current = current,
                Amount = amount
            };
            OnProgressChanged(this, arg);
        }

        private void StartTaskMonitor(Func<bool> needStopFunc, List<Task> taskList, CancellationToken cancellationToken,
            CancellationTokenSource tokenSource)
        {
            if (needStopFunc == null)
            {
                return;
            }
            // Polls every 300 ms on a background thread. It exits when needStopFunc returns true
            // (after cancelling the token), when the token is already cancelled, or when all tasks
            // have ended. The zero timeout makes WaitAll a check that does not block.
            var thread = new Thread(() =>
                                        {
                                            while (true)
                                            {
                                                try
                                                {
                                                    if (needStopFunc())
                                                    {
                                                        tokenSource.Cancel();
                                                        break;
                                                    }
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        break;
                                                    }

                                                    if (Task.WaitAll(taskList.ToArray(), 0))
                                                    {
                                                        break;
                                                    }
                                                    Thread.Sleep(300);
                                                }
                                                catch (Exception err)
                                                {
                                                    // Errors from the predicate or the check are logged,
                                                    // and polling continues unless the token has been
                                                    // cancelled.
                                                    PostLoggingMessage(string.Format("后台监控线程发生错误，{0}", err.Message), err);
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        break;
                                                    }
                                                    Thread.Sleep(300);
                                                }
                                            }
                                        })
            {
                IsBackground = true
            };
            thread.Start();
        }

        private IEnumerable<TResult> TaskWorkCore<TInput, TResult>(Func<TInput, CancellationToken, TResult> func,
            Queue<TInput> inputSource, int amount, int maxError, CancellationToken cancellationToken)
        {
            var resultList = new List<TResult>();
            while (true)
            {
                TInput inputData;
                // The queue is shared by all tasks of the call, so testing for emptiness and
                // taking an item happen under one lock.
                lock (inputSource)
                {
                    if (inputSource.Count == 0)
                    {
                        break;
                    }
                    inputData = inputSource.Dequeue();
                }
                // Cancellation is checked before and after each item with the task's own token. A
                // cancelled task therefore ends in the Canceled state, and the results it
                // collected are not returned.
                cancellationToken.ThrowIfCancellationRequested();
                var result = ExecutTaskWorkFunc(func, inputData, maxError, cancellationToken);
                resultList.Add(result);
                lock (inputSource)
                {
                    // The counter and the event are updated under the queue lock. Handlers
                    // therefore see counts in increasing order, one call at a time, on a worker
                    // thread.
                    SendProgressChangedEvent(++_finishedCount, amount);
                }
                cancellationToken.ThrowIfCancellationRequested();
            }
            return resultList;
        }

        private IEnumerable<TResult> WaitTaskFinished<TResult>(List<Task<IEnumerable<TResult>>> taskList,
            CancellationTokenSource tokenSource)
        {
            var progressList = taskList.ToList().ConvertAll(task => (Task)task);
            WaitTaskFinished(progressList, tokenSource);

            var resultList = new List<TResult>();
            foreach (var task in taskList)
            {
                // Cancelled tasks are skipped because reading Result would throw. Faulted tasks
                // cannot reach here, since WaitTaskFinished has already thrown for them.
                if (!task.IsCanceled)
                {
                    resultList.AddRange(task.Result);
                }
            }
            return resultList;
        }
    }

    /// <summary>
    /// 任务完成进度变更事件参数
    /// </summary>
    public class TaskWorkProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Forwards both values to ProgressChangedEventArgs; SendProgressChangedEvent passes the
        /// rounded percentage and the exact double.
        /// </summary>
        public TaskWorkProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {

        }

        /// <summary>
        /// 获取或设置 当前进度百分比
        /// </summary>
        /// <remarks>
        /// Percentage = (Current / Amount) * 100;
        /// </remarks>
        public double Percentage { get; set; }

        /// <summary>
        /// 完成量
        /// </summary>
        public int Current { get; set; }

        /// <summary>
        /// 任务总量
        /// </summary>
        public int Amount { get; set; }
    }
}
