using System;
using X.CommLib.DbTools;
using Xunit;

namespace Tests.XCommLib.DbTools
{
    public class SqliteSettingManagerTests
    {
        [Fact]
        public void ValuesOfEachTypeReadBackFromANewManager_MissingOrUnconvertibleGiveTheDefault()
        {
            using (var dir = new TempDir())
            {
                var path = dir.File("settings.db");
                var when = new DateTime(2024, 5, 6, 7, 8, 9, 123, DateTimeKind.Local);
                var settings = new SqliteSettingManager();
                settings.Load(path);
                settings.SetValue("domain", "example.com");
                settings.SetValue("count", 41);
                // A second SetValue replaces the first value.
                settings.SetValue("count", 42);
                settings.SetValue("sub", false);
                settings.SetValue("when", when);
                settings.SetValue("day", DayOfWeek.Friday);

                // A new manager reads from the file, proving the values were written there and not
                // only kept in memory.
                var again = new SqliteSettingManager();
                again.Load(path);
                Assert.Equal("example.com", again.GetValue("domain", "none"));
                Assert.Equal(42, again.GetValue("count", 0));
                Assert.False(again.GetValue("sub", true));
                // Milliseconds and the Local kind must survive the round trip exactly.
                Assert.Equal(when, again.GetValue("when", DateTime.MinValue));
                Assert.Equal(DayOfWeek.Friday, again.GetValue("day", DayOfWeek.Monday));
                Assert.Equal("none", again.GetValue("missing", "none"));
                // A stored value that cannot convert to int gives the default instead of throwing.
                Assert.Equal(7, again.GetValue("domain", 7));
            }
        }
    }
}
