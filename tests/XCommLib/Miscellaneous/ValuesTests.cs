using System.Collections.Generic;
using X.CommLib.Miscellaneous;
using Xunit;

namespace Tests.XCommLib.Miscellaneous
{
    public class ValuesTests
    {
        [Fact]
        public void ValuesCoreKeepsValuesByNameAndTellsOfChanges()
        {
            var values = new ValuesCore();
            var changed = new List<string>();
            values.OnPropertyValueChangedEvent += (sender, e) => changed.Add(e.PropertyName);

            // "Count" and "count" name one entry, so 13 replaces "12". The event reports each name
            // as the caller passed it.
            values["Count"] = "12";
            values.SetProperty("count", 13);
            var copy = new ValuesCore();
            values.CopyTo(copy);

            Assert.Equal(13, copy.GetProperty<int>("COUNT"));
            Assert.Equal(7, values.GetProperty("none", 7));
            Assert.Equal(new[] { "Count", "count" }, changed);
            // SetProperty only changes an existing name, while the indexer above created one.
            Assert.Throws<KeyNotFoundException>(() => values.SetProperty("none", 1));
        }
    }
}
