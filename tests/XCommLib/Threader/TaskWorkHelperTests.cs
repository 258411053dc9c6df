using System;
using System.Linq;
using System.Threading;
using X.CommLib.Threader;
using Xunit;

namespace Tests.XCommLib.Threader
{
    public class TaskWorkHelperTests
    {
        [Fact]
        public void WorkRunsOnSeveralTasks_AWorkThatKeepsFailingStopsTheRunWithItsError()
        {
            var helper = new TaskWorkHelper();
            // Three tasks finish in any order, so the results are sorted before comparing.
            var squares = helper.RunTaskWorks((int n, CancellationToken token) => n * n, Enumerable.Range(1, 12), taskNumber: 3);
            Assert.Equal(Enumerable.Range(1, 12).Select(n => n * n), squares.OrderBy(n => n));

            int tries = 0;
            var error = Assert.Throws<AggregateException>(() => helper.RunTaskWorks((int n, CancellationToken token) =>
            {
                if (n == 5)
                {
                    // With maxError 2, item 5 is tried twice, then the run stops with only that
                    // error inside.
                    Interlocked.Increment(ref tries);
                    throw new InvalidOperationException("第5项失败");
                }
                return n;
            }, Enumerable.Range(1, 12), taskNumber: 3, maxError: 2));
            Assert.Equal("第5项失败", error.Flatten().InnerExceptions.Single().Message);
            Assert.Equal(2, tries);
        }

        [Fact]
        public void AStopCheckThatThrowsIsAskedAgainOnlyAfterAPause()
        {
            int checks = 0;
            // The work takes 400 ms and the stop check throws on every call; at most 4 calls over
            // about 800 ms means a throwing check waits before it is asked again.
            new TaskWorkHelper().RunTaskWorks((int n, CancellationToken token) => { Thread.Sleep(400); return n; }, new[] { 1 }, 1,
                needStopFunc: () => { Interlocked.Increment(ref checks); throw new InvalidOperationException("检查失败"); });
            // Lets checks still running after the call returns land in the count.
            Thread.Sleep(400);

            Assert.InRange(checks, 1, 4);
        }
    }
}
