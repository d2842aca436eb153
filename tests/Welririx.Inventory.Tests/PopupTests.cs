/*
 * Checks that the part, stock area and location popups write their chosen value back into the
 * screen that opened them. This is tested for each of the three lookup applets and for the audit
 * viewer. Choose opens a popup with an optional source field, searches it and selects a row, and
 * the tests then check the newest value line for each field.
 */
using Xunit;

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// The part, stock area and location popups fill the criteria of the screen that opens them.
    /// </summary>
    public class PopupTests : Database
    {
        /// <summary>
        /// The source id is passed with the open command, or null where none is given. The
        /// selection fills the opener's field.
        /// </summary>
        private void Choose(string open, string sourceId, int row)
        {
            Host.Invoke(open, sourceId);
            Host.Invoke("PerformSearch");
            Host.Select("gdPopup", row);
        }

        [Theory]
        [InlineData("Welririx.Inventory.Audits.AuditLookupApplet")]
        [InlineData("Welririx.Inventory.Audits.AuditCompletionApplet")]
        [InlineData("Welririx.Inventory.Audits.AuditGenerationApplet")]
        public void PopupsFillTheLookupCriteria(string applet)
        {
            Host.Start(applet);
            // "p-2" filters the part popup, so row 0 is P-200. "EA" later narrows the stock area
            // popup to EAST in the same way.
            Host.SetValue("ebPartNumber", "p-2");
            Choose("OpenPartPopup", "ebPartNumber", 0);
            Host.SetValue("ebStockArea", "EA");
            Choose("OpenStockAreaPopup", null, 0);
            Choose("StockLocationPopup", null, 0);
            // The location popup is opened once more and closed without a choice. A-01 stays, and
            // the applet that opened it is current again.
            Host.Invoke("StockLocationPopup");
            Host.Close();

            Assert.Equal("  ebPartNumber = P-200", Last("  ebPartNumber"));
            Assert.Equal("  ebStockArea = EAST", Last("  ebStockArea"));
            Assert.Equal("  ebStockLocation = A-01", Last("  ebStockLocation"));
            Assert.Equal(applet, Host.Current.GetType().FullName);
        }

        [Fact]
        public void PopupsFillTheViewer()
        {
            Host.Start("Welririx.Inventory.Audits.AuditInfoViewerApplet", 1);
            // The part field is cleared, and row 2 of the popup fills a description of Flat
            // washer.
            Host.SetValue("ebPartNumber", "");
            Choose("OpenPartPopup", "ebPartNumber", 2);
            Choose("OpenStockAreaPopup", null, 0);
            Choose("StockLocationPopup", null, 4);

            Assert.Equal("  ebPartDescription = Flat washer", Last("  ebPartDescription"));
            Assert.Equal("  ebStockArea = EAST", Last("  ebStockArea"));
            Assert.Equal("  ebStockLocation = C-01", Last("  ebStockLocation"));
        }
    }
}
