using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using X.CommLib.Threader;
using Xunit;

namespace Tests.XCommLib.Threader
{
    public class ThreaderTests
    {
        [Fact]
        public void TaskThreaderRunsEachThreadAndStopsAfterTooManyErrors()
        {
            int runs = 0;
            // The expected 30 is 10 × 3, the two StartThreads arguments.
            var threader = new TaskThreader<int>(p => Interlocked.Add(ref runs, p.Parameter));
            var states = new List<TaskThreaderState>();
            // Locked because the event may be raised from worker threads.
            threader.OnTaskThreaderStateChangedEvent += (sender, e) => { lock (states) states.Add(e.ThreadState); };

            threader.StartThreads(10, 3);
            threader.Join();

            Assert.Equal(30, runs);
            // Exactly Running then Stopped, with no other state between.
            Assert.Equal(new[] { TaskThreaderState.Running, TaskThreaderState.Stopped }, states.ToArray());
            Assert.False(threader.IsRunning);

            var failing = new TaskThreader<int>(p => { throw new InvalidOperationException("boom"); }, 1) { ThreadName = "w" };
            var messages = new List<string>();
            failing.OnLoggingEvent += (sender, e) => messages.Add(e.Message);
            failing.StartThreads(0, 1, null);
            failing.Join();

            // The log must name one error and carry the thrown message.
            Assert.Contains(messages, m => m.Contains("因发生1次错误") && m.Contains("boom"));
        }

        [Fact]
        public void SimpleThreadReturnsResultsAndErrorsOfItsThread()
        {
            int caller = Thread.CurrentThread.ManagedThreadId;

            // A different thread id shows the work ran off the caller's thread.
            Assert.NotEqual(caller, SimpleThread.RunThread(() => Thread.CurrentThread.ManagedThreadId));
            // The error reaches the caller with its own type and message.
            Assert.Equal("boom", Assert.Throws<InvalidOperationException>(
                () => SimpleThread.RunThread(() => { throw new InvalidOperationException("boom"); })).Message);

            int tries = 0;
            int result;
            // The function succeeds on its third call, retried 1 ms apart within 5 s; result holds
            // the value from that last call, 3.
            Assert.True(SimpleThread.RunFunctionWithReturn((out int value) => { value = ++tries; return tries == 3; },
                out result, TimeSpan.FromSeconds(5), TimeSpan.FromMilliseconds(1)));
            Assert.Equal(3, result);
            // A zero timeout with a function that never succeeds must return false, not hang.
            Assert.False(SimpleThread.RunFunctionWithReturn(() => false, TimeSpan.Zero));
        }

        [Fact]
        public void TaskWorksReturnResultsAndCountItemsWhenDone()
        {
            var helper = new TaskWorkHelper();
            var done = new List<int>();
            var doneBeforeWork = new List<int>();
            helper.OnProgressChanged += (sender, e) => done.Add(e.Current);

            var results = helper.RunTaskWorks((int x, CancellationToken token) =>
            {
                // With one task, counts of 0, 1, 2 show progress is raised after each item ends
                // and before the next starts.
                doneBeforeWork.Add(done.Count);
                return x * 2;
            }, new[] { 1, 2, 3 }, 1);

            Assert.Equal(new[] { 2, 4, 6 }, results);
            Assert.Equal(new[] { 0, 1, 2 }, doneBeforeWork);
            Assert.Equal(new[] { 1, 2, 3 }, done);
        }

        [Fact]
        public void TaskWorksWithNoSourcesReturnNothing()
        {
            // No sources give an empty result, not null.
            Assert.Empty(new TaskWorkHelper().RunTaskWorks((int x, CancellationToken token) => x, new int[0]));
        }

        [Fact]
        public void TaskWorksDisposeTheirTasks()
        {
            var scheduler = new RecordingScheduler();
            // Running the call on the recording scheduler lets the test see the tasks it queues.
            Task.Factory.StartNew(() => new TaskWorkHelper().RunTaskWorks(token => true, 2),
                CancellationToken.None, TaskCreationOptions.None, scheduler).Wait();

            int disposed = scheduler.Tasks.Count(task =>
            {
                // A disposed Task throws ObjectDisposedException from AsyncWaitHandle; a live one
                // returns a handle, so the outer task is not counted.
                try { return ((IAsyncResult)task).AsyncWaitHandle == null; }
                catch (ObjectDisposedException) { return true; }
            });
            // Both tasks queued by the call must be disposed.
            Assert.Equal(2, disposed);
        }

        /// <summary>Runs tasks on the thread pool and keeps every task queued to it.</summary>
        private class RecordingScheduler : TaskScheduler
        {
            public readonly List<Task> Tasks = new List<Task>();

            protected override void QueueTask(Task task)
            {
                lock (Tasks) Tasks.Add(task);
                ThreadPool.QueueUserWorkItem(_ => TryExecuteTask(task));
            }

            /// <summary>
            /// Refusing inline runs makes every task pass through QueueTask and be recorded.
            /// </summary>
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => false;

            protected override IEnumerable<Task> GetScheduledTasks() => Tasks;
        }
    }
}
