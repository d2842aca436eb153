/*
 * Drives the audit completion applet through the host that the base class builds. The constructor
 * starts the applet and runs a search, so each test begins with a filled lookup grid. Tests edit
 * grid cells by row and property path, invoke commands by name, and then check the output lines
 * and the inventory.stkadt rows that Scalar reads back. Count fills one row and completes it, so
 * the completion tests differ only in row and employee.
 */
using Xunit;

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// Audit completion: counts entered in the grid, zoom and the last completed audit.
    /// </summary>
    public class AuditCompletionTests : Database
    {
        /// <summary>
        /// Grid control name passed to every Edit and Select call. It must match the applet's
        /// lookup grid.
        /// </summary>
        private const string m_GRID = "gdAuditCompletionLookup";

        public AuditCompletionTests()
        {
            Host.Start("Welririx.Inventory.Audits.AuditCompletionApplet");
            // The search runs before any test, so rows 0 to 2 exist to edit and select.
            Host.Invoke("PerformSearch");
        }

        /// <summary>
        /// Fills count, employee, completion time and hours on one row, then invokes CompleteAudit.
        /// The count is always 97, which the tests later find in the database and the viewer.
        /// </summary>
        private void Count(int row, string employee)
        {
            Host.Edit(m_GRID, row, "StockAudit.CountQuantity", "97");
            Host.Edit(m_GRID, row, "StockAudit.CompletedBy.EmployeeID", employee);
            Host.Edit(m_GRID, row, "StockAudit.CompletedDateTime", "2026-12-10 15:00");
            Host.Edit(m_GRID, row, "StockAudit.CompletionHours", "2.5");
            Host.Invoke("CompleteAudit");
        }

        [Fact]
        public void ListsOpenAndResetAuditsOnly()
        {
            // Grid lines are indented, then show the row index in brackets, the audit key and the
            // status. Row 2 holding audit 3 with status R shows that reset audits are listed, and
            // the missing row [3] shows that no other audit is.
            Assert.Contains(Host.Output, l => l.StartsWith("    [2] 3 | R"));
            Assert.DoesNotContain(Host.Output, l => l.StartsWith("    [3]"));
        }

        [Fact]
        public void CompletesAnAuditAndViewsIt()
        {
            Count(0, "E200");
            AssertShown("  lblCompletedAudit = Audit 1 completed.");
            // After completion the audit keeps status 'O'. Only the count, employee, time and
            // hours are stored.
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM inventory.stkadt WHERE adtno = 1 AND status = 'O' AND cntqty = 97 " +
                "AND cmpltby = 'E200' AND cmpltdate = '2026-12-10 15:00' AND cmplthrs = 2.5"));

            // The viewer opens on the audit just completed and shows the count entered in the
            // grid.
            Host.Invoke("OnViewCompletedAudit");
            AssertShown("VIEW Inventory/Audits/StockAuditViewer.aspx");
            AssertShown("  ebCountedQty = 97");
        }

        [Fact]
        public void UnknownEmployeeCompletesNothing()
        {
            Count(0, "E999");
            AssertShown("MESSAGE Employee E999 does not exist.");
            // The unknown employee stops the save, so audit 1 keeps a null count.
            Assert.Equal(System.DBNull.Value, Scalar("SELECT cntqty FROM inventory.stkadt WHERE adtno = 1"));
        }

        [Fact]
        public void ARowTheDatabaseRefusesIsShownWhenALaterRowSaves()
        {
            // The check constraint makes the database refuse 24 or more hours. Row 0 (audit 1) is
            // edited with 30 hours but not completed, and CompleteAudit then runs from row 2. The
            // error line appears, audit 1 keeps a null count and audit 3 is still saved with 97.
            Scalar("ALTER TABLE inventory.stkadt ADD CHECK (cmplthrs < 24)");
            Host.Edit(m_GRID, 0, "StockAudit.CountQuantity", "97");
            Host.Edit(m_GRID, 0, "StockAudit.CompletedDateTime", "2026-12-10 15:00");
            Host.Edit(m_GRID, 0, "StockAudit.CompletionHours", "30");
            Count(2, "E100");
            Assert.Contains(Host.Output, l => l.StartsWith("ERROR "));
            Assert.Equal(System.DBNull.Value, Scalar("SELECT cntqty FROM inventory.stkadt WHERE adtno = 1"));
            Assert.Equal(97.0, Scalar("SELECT cntqty FROM inventory.stkadt WHERE adtno = 3"));
        }

        [Fact]
        public void ZoomsToTheSelectedAuditAndSearchesOnReturn()
        {
            Host.Select(m_GRID, 1);
            Host.Invoke("OnZoomAudit");
            AssertShown("  ebAuditNumber = 2");
            Host.Invoke("OnCloseAudit");
            // Only output after this point is checked. Once audit 2 is closed, the search on
            // return moves audit 3 from row 2 up to row 1.
            Host.Output.Clear();
            Host.Close();
            Assert.DoesNotContain(Host.Output, l => l.StartsWith("    [2] 3 | R"));
            Assert.Contains(Host.Output, l => l.StartsWith("    [1] 3 | R"));
        }
    }
}
