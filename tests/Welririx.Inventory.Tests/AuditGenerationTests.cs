/*
 * Drives the audit generation applet. A search fills the stock item grid, GenerateSelected or
 * GenerateAll creates open audits, and the summary page reports the count and the stock areas the
 * user cannot reach. The first generated audit gets key 9, so NewAudits counts open audits above
 * key 8 as the ones a test created. One test registers a criteria formula event to show that a
 * search through a date keeps only the items for which the event answers true.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Xunit;

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// Audit generation: stock items searched, audits generated, the summary page and restart.
    /// </summary>
    public class AuditGenerationTests : Database
    {
        private const string m_GRID = "gdAuditGenerateLookup";

        public AuditGenerationTests()
        {
            Host.Start("Welririx.Inventory.Audits.AuditGenerationApplet");
        }

        /// <summary>
        /// The stock key is joined into the SQL text as an integer. The count covers open audits
        /// above key 8 only.
        /// </summary>
        private static long NewAudits(int stockKey)
        {
            return (long)Scalar("SELECT COUNT(*) FROM inventory.stkadt WHERE adtno > 8 AND status = 'O' AND stkkey = " + stockKey);
        }

        [Fact]
        public void GeneratesSelectedAndListsAreasWithoutAccess()
        {
            // Adds a stock area whose name holds markup, plus two items in it. The summary later
            // shows this name HTML-encoded.
            Scalar("INSERT INTO inventory.stkarea VALUES ('<b>N</b>', '', 0); INSERT INTO inventory.stkinfo (prtno, stkarea) VALUES ('P-300', '<b>N</b>'), ('P-400', '<b>N</b>')");
            Host.Invoke("PerformSearch");
            // Four rows are selected, but only one audit is generated: stock key 2 gets one and
            // stock key 4 none. WEST and the new area are listed as areas without access.
            Host.Select(m_GRID, 1, 3, 5, 6);
            Host.Invoke("GenerateSelected");
            AssertShown("VIEW Inventory/Audits/PostAuditGeneration.aspx");
            AssertShown("  ttFinishMsg: 1 audit(s) generated.");
            AssertShown("  lbNoSAPermission = These are the list of stock areas, which you do not have access to: <br />WEST<br />&lt;b&gt;N&lt;/b&gt;");
            Assert.Equal(1L, NewAudits(2));
            Assert.Equal(0L, NewAudits(4));
            // The generated audit records the item's quantity on hand, 50.
            Assert.Equal(50.0, Scalar("SELECT qtyonhand FROM inventory.stkadt WHERE adtno = 9"));

            Host.Invoke("RestartProcess");
            // Last returns the newest VIEW line, so this checks the page shown after the restart.
            Assert.Equal("VIEW Inventory/Audits/AuditScheduleLookup.ascx", Last("VIEW"));
        }

        [Fact]
        public void GeneratesAllThroughADateInAStockArea()
        {
            // With Generate Through ticked, both the date and the stock area are required. The
            // empty search yields two validation messages and no search.
            Host.SetValue("cbGenerateThrough", true);
            Host.Invoke("PerformSearch");
            AssertShown("VALIDATION AuditScheduleLookup_ebGenerateThroughDate: Enter a date.");
            AssertShown("VALIDATION AuditScheduleLookup_ebStockArea: Enter a stock area.");

            Host.SetValue("ebGenerateThroughDate", "2026-12-31");
            Host.SetValue("ebStockArea", "EAST");
            Host.Invoke("PerformSearch");
            // GenerateAll works on every row found, not only selected ones. EAST through this date
            // gives one audit each for stock keys 3 and 5 and nothing else.
            Host.Invoke("GenerateAll");
            AssertShown("  ttFinishMsg: 2 audit(s) generated.");
            Assert.Equal(1L, NewAudits(3));
            Assert.Equal(1L, NewAudits(5));
            Assert.Equal(2L, Scalar("SELECT COUNT(*) FROM inventory.stkadt WHERE adtno > 8"));
        }

        [Fact]
        public void GenerateThroughKeepsWhatTheCriteriaEventAnswers()
        {
            // Event 90 receives the through date in args[0] and the stock item in args[1]. It
            // answers true only for stock key 5 and a year after 2026.
            ServerApplication.RegisterSpecificEvent(90, (IAccessUserBase user, ref object value, object[] args) =>
            {
                value = ((DateTime)args[0]).Year > 2026 && ((IStockInformation)args[1]).StockInformationKey == 5;
                return Result.Success;
            });
            // Stock key 5 uses formula 90. Stock key 3 uses 91, for which this test registers
            // nothing.
            Scalar("UPDATE inventory.stkinfo SET adtcritfrmla = 90 WHERE stkkey = 5; UPDATE inventory.stkinfo SET adtcritfrmla = 91 WHERE stkkey = 3");
            Host.SetValue("cbGenerateThrough", true);
            Host.SetValue("ebStockArea", "EAST");
            Host.SetValue("ebGenerateThroughDate", "2026-12-31");
            Host.Invoke("PerformSearch");
            // With a date in 2026 the handler answers false, so the grid header is the last line
            // and no rows follow.
            Assert.Equal("  gdAuditGenerateLookup: Stock key | Part | Description | Area | Location | Criteria", Host.Output[Host.Output.Count - 1]);

            Host.SetValue("ebGenerateThroughDate", "2027-01-31");
            Host.Invoke("PerformSearch");
            // A date in 2027 makes the handler answer true for key 5. Its row is the only one and
            // shows criteria 90.
            Assert.Equal("    [0] 5 | P-100 | Hex bolt M8 | EAST | B-02 | 90", Host.Output[Host.Output.Count - 1]);
        }
    }
}
