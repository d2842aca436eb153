/*
 * Drives the audit lookup applet and, through the base class Adjust helper, the adjustment dialog
 * that its commands open. Search runs an unfiltered search and selects rows. In these tests row n
 * holds audit n+1, as the status checks after each command show. Each batch command reports a
 * count of audits it acted on and, where some were refused, a count of those it could not handle.
 * The final database state is read back with StatusOf.
 */
using Xunit;

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// The audit lookup and the adjustment dialog, driven as the console drives them.
    /// </summary>
    public class AuditLookupTests : Database
    {
        /// <summary>
        /// Grid control name used by Select.
        /// </summary>
        private const string m_GRID = "gdAuditLookup";

        public AuditLookupTests()
        {
            Host.Start("Welririx.Inventory.Audits.AuditLookupApplet");
        }

        /// <summary>
        /// Searches with the criteria as they stand, then selects the given rows. The tests call it
        /// before setting any criteria, so the list holds every audit.
        /// </summary>
        private void Search(params int[] rows)
        {
            Host.Invoke("PerformSearch");
            Host.Select(m_GRID, rows);
        }

        [Fact]
        public void SearchesByCriteriaAndRequiringAdjustment()
        {
            // The part filter "p-1" matches P-100 in any letter case and leaves three rows. Row 2
            // is closed audit 8.
            Host.SetValue("ebPartNumber", "p-1");
            Host.Invoke("PerformSearch");
            Assert.Contains("    [2] 8 | C | P-100 | Hex bolt M8 | EAST | B-02 | 2026-11-01 00:00 | 30 | 30 | 30 | E100 | 2026-11-02 10:00", Host.Output);
            Assert.DoesNotContain(Host.Output, l => l.StartsWith("    [3]"));

            // The part filter is cleared so that only the adjustment flag limits the list. It
            // keeps audits 2, 4 and 7, which include both open and closed audits.
            Host.SetValue("ebPartNumber", "");
            Host.SetValue("cbRequiringAdjustment", true);
            Host.Invoke("PerformSearch");
            Assert.Contains(Host.Output, l => l.StartsWith("    [0] 2 | O"));
            Assert.Contains(Host.Output, l => l.StartsWith("    [1] 4 | C"));
            Assert.Contains(Host.Output, l => l.StartsWith("    [2] 7 | C"));
        }

        [Fact]
        public void CancelsSelectedOpenAudits()
        {
            // With nothing selected, the command only shows a message.
            Host.Invoke("CancelSelected");
            AssertShown("MESSAGE Select at least one item.");

            // Rows 0 and 3 are open audit 1 and closed audit 4. Only the open one is cancelled.
            Search(0, 3);
            Host.Invoke("CancelSelected");
            AssertShown("MESSAGE 1 audit(s) cancelled.");
            Assert.Equal("X", StatusOf(1));
            Assert.Equal("C", StatusOf(4));
        }

        [Fact]
        public void RecountsSelectedOpenAudits()
        {
            Search(0, 3);
            Host.Invoke("RecountSelectedAudits");
            // Both counts come back in one message: the reset one and the one refused.
            Assert.Contains(Host.Output, l => l.StartsWith("MESSAGE 1 audit(s) reset for a recount.") && l.Contains("1 audit(s) could not be recounted"));
            Assert.Equal("R", StatusOf(1));
        }

        [Fact]
        public void ClosesSelectedOpenAndResetAudits()
        {
            // Rows 1, 2 and 4 are audits 2, 3 and 5. Audits 2 and 3 close, while cancelled audit 5
            // stays X and is counted as not closed.
            Search(1, 2, 4);
            Host.Invoke("CloseSelectedAudits");
            Assert.Contains(Host.Output, l => l.StartsWith("MESSAGE 2 audit(s) closed.") && l.Contains("1 audit(s) could not be closed"));
            Assert.Equal("C", StatusOf(2));
            Assert.Equal("C", StatusOf(3));
            Assert.Equal("X", StatusOf(5));
        }

        [Fact]
        public void AdjustsSelectedClosedAuditsWithASpecifiedCost()
        {
            Search(0);
            Host.Invoke("AdjustSelected");
            // An open audit alone is refused before the dialog opens.
            AssertShown("MESSAGE Only closed audits can be adjusted.");

            // Audits 1, 4 and 8 are selected with a specified cost of 0.5. Only audit 4 is posted,
            // at that cost, and audit 8 stays closed.
            Search(0, 3, 7);
            Adjust("AdjustSelected", "SPCY", "0.5");
            AssertShown("MESSAGE 1 audit(s) adjusted.");
            Assert.Equal("P", StatusOf(4));
            Assert.Equal(0.5m, Scalar("SELECT unitcost FROM inventory.adjtrn WHERE adtno = 4"));
            Assert.Equal("C", StatusOf(8));
        }

        [Fact]
        public void AdjustmentStopsAtAStockAreaWithoutAccess()
        {
            // Audits 4 and 7 are selected, and the user cannot reach audit 7's area. Neither is
            // adjusted, not even audit 4.
            Search(3, 6);
            Adjust("AdjustSelected", "AVG", "");
            AssertShown("ERROR You have no access to the stock area of this audit.");
            Assert.Equal("C", StatusOf(4));
            Assert.Equal("C", StatusOf(7));
        }

        [Fact]
        public void ClosesAndAdjustsWithACostingMethod()
        {
            Search(1, 2);
            // Open audits 2 and 3 are closed and then adjusted at the LAST cost of 0.45. The
            // negative quantities are the stock removed.
            Adjust("CloseAndAdjustAudits", "LAST", "");
            AssertShown("MESSAGE 2 audit(s) adjusted.");
            Assert.Equal(0.45m, Scalar("SELECT unitcost FROM inventory.adjtrn WHERE adtno = 2"));
            Assert.Equal(-2.0, Scalar("SELECT qty FROM inventory.adjtrn WHERE adtno = 2"));
            Assert.Equal(-100.0, Scalar("SELECT qty FROM inventory.adjtrn WHERE adtno = 3"));
        }

        [Fact]
        public void AdjustmentReportsAuditsWithoutCost()
        {
            Search(3);
            Adjust("AdjustSelected", "STD", "");
            // The message keeps its raw break tags and lists audit 4, which has no standard cost.
            // The audit stays closed.
            AssertShown("MESSAGE 0 audit(s) adjusted.</br></br>These audits were not adjusted, as they have no unit cost: </br>4 </br> ");
            Assert.Equal("C", StatusOf(4));
        }

        [Fact]
        public void ClosingTheDialogAdjustsNothing()
        {
            Search(3);
            Host.Invoke("AdjustSelected");
            // Closing the dialog returns to the lookup applet without saving.
            Host.Close();
            Assert.Equal("C", StatusOf(4));
            Assert.Equal("Welririx.Inventory.Audits.AuditLookupApplet", Host.Current.GetType().FullName);
        }
    }
}
