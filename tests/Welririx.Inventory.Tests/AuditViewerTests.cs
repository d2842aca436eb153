/*
 * Opens the audit info viewer on one audit key at a time. Each test checks the action list the
 * viewer prints, the record after updates and status commands, and the adjustments made through
 * the base class Adjust helper. Actions returns the last btnAction line, so it reflects the newest
 * render after a new View or a status change. The last test reaches the viewer from the completion
 * lookup instead, to check next and previous against that grid.
 */
using Xunit;

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// The audit viewer: action items, update, status actions, adjustments, next/previous and zoom.
    /// </summary>
    public class AuditViewerTests : Database
    {
        private void View(int auditKey)
        {
            // Each call starts a fresh applet for the key given, replacing the current one.
            Host.Start("Welririx.Inventory.Audits.AuditInfoViewerApplet", auditKey);
        }

        private string Actions()
        {
            return Last("  btnAction: ");
        }

        [Fact]
        public void ActionItemsFollowStatusAndRight()
        {
            // Closed audit 4 offers only Adjust. Open audit 1 offers four actions, and audit 7
            // offers none to jsmith.
            View(4);
            Assert.Equal("  btnAction: Adjust (OnAdjustAudit)", Actions());
            View(1);
            Assert.Equal("  btnAction: Cancel (OnCancelAudit), Recount (OnRecountAudit), Close (OnCloseAudit), Close and adjust (OnCloseAdjustAudit)", Actions());
            View(7);
            Assert.Equal("  btnAction: ", Actions());

            // SignIn builds a new host for bjones, so the viewer must be opened again. For this
            // user the same audit offers all five actions, so the list depends on the user's
            // rights as well as on the status.
            SignIn("bjones");
            View(7);
            Assert.Equal("  btnAction: Cancel (OnCancelAudit), Recount (OnRecountAudit), Close (OnCloseAudit), Adjust (OnAdjustAudit), Close and adjust (OnCloseAdjustAudit)", Actions());
        }

        [Fact]
        public void UpdatesTheAuditAndItsLocation()
        {
            View(2);
            Host.SetValue("HTMLComments", "counted twice");
            Host.SetValue("ebCountedQty", "49");
            // The location is stored on stock item 2, not on the audit row.
            Host.SetValue("ebStockLocation", "A-09");
            Host.Invoke("UpdateStockAudit");
            AssertShown("COMMAND record updated");
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM inventory.stkadt WHERE adtno = 2 AND comments = 'counted twice' AND cntqty = 49"));
            Assert.Equal("A-09", Scalar("SELECT locname FROM inventory.stkinfo WHERE stkkey = 2"));
        }

        [Fact]
        public void CancelsRecountsAndCloses()
        {
            View(1);
            Host.Invoke("OnCancelAudit");
            Assert.Equal("X", StatusOf(1));
            // One viewer instance runs recount and then close on audit 2. After the close, only
            // Adjust remains.
            View(2);
            Host.Invoke("OnRecountAudit");
            Assert.Equal("R", StatusOf(2));
            Host.Invoke("OnCloseAudit");
            Assert.Equal("C", StatusOf(2));
            Assert.Equal("  btnAction: Adjust (OnAdjustAudit)", Actions());
        }

        [Fact]
        public void AdjustsAndReportsNoCostAndZeroAdjustment()
        {
            View(4);
            // STD gives audit 4 no cost, so nothing changes. The dialog is then reopened and posts
            // with the AVG cost of 0.4.
            Adjust("OnAdjustAudit", "STD", "");
            AssertShown("ERROR The audit was not adjusted: there is no unit cost.");
            Adjust("OnAdjustAudit", "AVG", "");
            Assert.Equal("P", StatusOf(4));
            Assert.Equal(0.4m, Scalar("SELECT unitcost FROM inventory.adjtrn WHERE adtno = 4"));

            View(8);
            // A specified cost of 1 on audit 8 still gives a zero adjustment, so the audit stays
            // closed.
            Adjust("OnAdjustAudit", "SPCY", "1");
            AssertShown("ERROR The audit was not adjusted: the adjustment would be 0.");
            Assert.Equal("C", StatusOf(8));
        }

        [Fact]
        public void ClosesAndAdjustsThenZoomsToTheTransaction()
        {
            View(2);
            Adjust("OnCloseAdjustAudit", "SPCY", "0.5");
            Assert.Equal("P", StatusOf(2));
            // The new transaction number is read from the audit row and must appear in the viewer.
            object number = Scalar("SELECT adjtrnno FROM inventory.stkadt WHERE adtno = 2");
            AssertShown("  ebAdjustmentTransaction = " + number);

            // The argument names the field holding the number. The transaction viewer shows
            // quantity -2 and the cost with four decimals.
            Host.Invoke("OnZoomAdjustmentTransaction", "ebAdjustmentTransaction");
            AssertShown("VIEW Inventory/Transactions/TransactionInfoViewer.aspx");
            AssertShown("  ebTransactionNumber = " + number);
            AssertShown("  ebQuantity = -2");
            AssertShown("  ebUnitCost = 0.5000");
        }

        [Fact]
        public void NextAndPreviousFollowTheLookupGrid()
        {
            Host.Start("Welririx.Inventory.Audits.AuditCompletionApplet");
            Host.Invoke("PerformSearch");
            // Row 1 is audit 2. Next moves to audit 3, and two Previous calls after the second
            // Next land on audit 1.
            Host.Select("gdAuditCompletionLookup", 1);
            Host.Invoke("OnZoomAudit");
            Host.Next();
            Assert.Equal("  ebAuditNumber = 3", Last("  ebAuditNumber"));
            Host.Next();
            Host.Previous();
            Host.Previous();
            Assert.Equal("  ebAuditNumber = 1", Last("  ebAuditNumber"));
        }
    }
}
