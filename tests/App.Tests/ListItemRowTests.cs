/*
 * Each AppendRow adds a row and makes it current, so SetCurrentId names the new row, and index 0
 * leads back to id "1".
 */
using App.Encryption;
using Xunit;

namespace App.Tests
{
    public class ListItemRowTests
    {
        [Fact]
        public void AppendRowAddsARowAndMovesToIt()
        {
            ListItemRow rows = new ListItemRow();
            rows.AppendRow();
            rows.SetCurrentId("1");
            rows.AppendRow();
            rows.SetCurrentId("2");
            Assert.Equal(2, rows.GetRowCount());
            Assert.Equal(1, rows.GetCurrentIndex());
            rows.SetCurrentIndex(0);
            Assert.Equal("1", rows.GetCurrentId());
        }
    }
}
