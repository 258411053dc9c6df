using System;
using X.CommLib.Logs;
using Xunit;

namespace Tests.XCommLib.Logs
{
    public class LogHelperTests
    {
        [Fact]
        public void ErrorBlockStartsOnItsOwnLine()
        {
            var lines = LogHelper.GetLogFormatString(this, "message", new InvalidOperationException("boom"))
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            Assert.EndsWith("\tLogHelperTests\t[" + Environment.CurrentManagedThreadId + "]: message", lines[0]);
            Assert.Equal(new string('=', 32), lines[1]);
            Assert.Equal("  > System.InvalidOperationException: boom", lines[2]);
        }
    }
}
