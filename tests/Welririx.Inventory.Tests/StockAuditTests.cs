/*
 * Calls the business components directly and checks their results, codes and the rows they leave
 * in the inventory tables. The components are created by name through
 * ServerApplication.NewComponent for the signed-in user. Load builds an audit, sets its key and
 * loads it, failing the test if no row is found. Adjustment builds an adjustment transaction with
 * a given unit cost. Some refusals still report IsSuccess, so the tests compare the exact codes
 * returned.
 */
using System;
using Welririx.Core;
using Xunit;

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// The rules of the business components, called as the applets call them.
    /// </summary>
    public class StockAuditTests : Database
    {
        /// <summary>
        /// The component starts empty; only the key is set before LoadByKey fills it.
        /// </summary>
        private IStockAudit Load(int auditKey)
        {
            IStockAudit audit = (IStockAudit)ServerApplication.NewComponent("Welririx.Inventory.StockAudit", null, User);
            audit.AuditKey = auditKey;
            Assert.False(audit.LoadByKey().IsNoDataFound);
            return audit;
        }

        /// <summary>
        /// Only the unit cost is set. AddAuditAdjustment then works out the quantity from the
        /// audit.
        /// </summary>
        private IStockAdjustmentTransaction Adjustment(decimal unitCost)
        {
            IStockAdjustmentTransaction adt = (IStockAdjustmentTransaction)ServerApplication.NewComponent("Welririx.Inventory.StockAdjustmentTransaction", null, User);
            adt.UnitCost = unitCost;
            return adt;
        }

        [Fact]
        public void CloseAuditClosesOpenAndResetAuditsOnly()
        {
            // Stock item 2's lots sum to 50, as the adjustment test shows, so adding 7 makes the
            // quantity at audit time 57.
            Scalar("INSERT INTO inventory.prtltsk (stkkey, qty) VALUES (2, 7)");
            Assert.Equal(0, Load(2).CloseAudit().Code);
            Assert.Equal("C", StatusOf(2));
            Assert.Equal(57.0, Scalar("SELECT qtyatadttm FROM inventory.stkadt WHERE adtno = 2"));
            Assert.Equal(0, Load(3).CloseAudit().Code);
            Assert.Equal("C", StatusOf(3));

            // Cancelled audit 5 is not closed and stays X, though the result reports success with
            // code 2706999.
            Result refused = Load(5).CloseAudit();
            Assert.True(refused.IsSuccess);
            Assert.Equal(2706999, refused.Code);
            Assert.Equal("X", StatusOf(5));
        }

        [Fact]
        public void RecountAuditResetsOpenAuditsOnly()
        {
            // Recount clears count, employee, time and hours and sets R. Audit 3, already reset,
            // and closed audit 4 both get code 2706999, and audit 4 stays C.
            Assert.Equal(0, Load(2).RecountAudit().Code);
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM inventory.stkadt WHERE adtno = 2 AND status = 'R' AND cntqty = 0 AND cmpltby = '' AND cmpltdate IS NULL AND cmplthrs = 0"));

            Assert.Equal(2706999, Load(3).RecountAudit().Code);
            Assert.Equal(2706999, Load(4).RecountAudit().Code);
            Assert.Equal("C", StatusOf(4));
        }

        [Fact]
        public void AddAuditAdjustmentPostsTheDifferenceToTheStock()
        {
            IStockAudit audit = Load(4);
            IStockAdjustmentTransaction adt = Adjustment(0.4m);

            // Audit 4's difference of -5 is posted at cost 0.4. The audit becomes POSTED in memory
            // and P in the table, stores the transaction number, and item 2's lots drop from 50 to
            // 45.
            Assert.True(adt.AddAuditAdjustment(audit).IsSuccess);
            Assert.True(adt.TransactionNumber > 2);
            Assert.Equal(Status.POSTED, audit.Status);
            Assert.Equal("P", StatusOf(4));
            Assert.Equal(adt.TransactionNumber, Scalar("SELECT adjtrnno FROM inventory.stkadt WHERE adtno = 4"));
            Assert.Equal(-5.0, Scalar("SELECT qty FROM inventory.adjtrn WHERE adtno = 4"));
            Assert.Equal(45.0, Scalar("SELECT SUM(qty) FROM inventory.prtltsk WHERE stkkey = 2"));
        }

        [Fact]
        public void AddAuditAdjustmentRefusesZeroAdjustmentAndNoCost()
        {
            // Audit 8's zero difference and audit 4's zero cost are refused with different codes.
            // The adjustment table keeps only its one sample row, so neither refusal wrote
            // anything.
            Assert.Equal(67996, Adjustment(1m).AddAuditAdjustment(Load(8)).Code);
            Assert.Equal(2538008, Adjustment(0m).AddAuditAdjustment(Load(4)).Code);
            Assert.Equal(1L, Scalar("SELECT COUNT(*) FROM inventory.adjtrn"));
            Assert.Equal("C", StatusOf(4));
        }

        [Fact]
        public void QuantityAtAuditTimeLeavesOutLaterAdjustments()
        {
            IStockAudit audit = Load(6);
            // Audit 6's quantity at its completion time is 195. Setting an earlier completion time
            // and recomputing gives 200.
            Assert.True(audit.SetCalculatedQuantityForCompletedAudit().IsSuccess);
            Assert.Equal(195.0, audit.CalculatedQuantityAtAuditDateTime);

            audit.CompletedDateTime = new DateTime(2026, 10, 4);
            audit.SetCalculatedQuantityForCompletedAudit();
            Assert.Equal(200.0, audit.CalculatedQuantityAtAuditDateTime);
        }

        [Fact]
        public void UnitCostFollowsTheCostingMethod()
        {
            IStockInformation info = Load(1).StockInformation;
            // The cost depends on the costing abbreviation. For audit 1's item SPCY gives 0, since
            // a specified cost comes from the caller.
            Assert.Equal(1.25m, info.GetUnitCostForCostingAbbreviation("AVG"));
            Assert.Equal(1.20m, info.GetUnitCostForCostingAbbreviation("STD"));
            Assert.Equal(0m, info.GetUnitCostForCostingAbbreviation("SPCY"));
        }

        [Fact]
        public void StockAreaAccessFollowsTheUsersAccessPaths()
        {
            // The area of audit 4 is reachable and that of audit 7 is not. Loading area NORTH by
            // ID reports no data.
            Assert.True(Load(4).StockArea.HasStockAreaAccess());
            Assert.False(Load(7).StockArea.HasStockAreaAccess());

            IStockArea area = (IStockArea)ServerApplication.NewComponent("Welririx.Inventory.StockArea", null, User);
            area.StockArea = "NORTH";
            Assert.True(area.LoadByID().IsNoDataFound);
        }

        [Fact]
        public void NamedTransactionRollsBackAndCommitsUnderItsName()
        {
            IStockAudit audit = Load(1);
            // Changes made inside the named transaction are not committed, so the table still
            // shows O. The rollback by the same name succeeds.
            audit.BeginTransaction("Cancel");
            audit.Status = Status.Cancelled;
            audit.Update();
            Assert.Equal("O", StatusOf(1));
            Assert.True(audit.RollBackTransaction("Cancel").IsSuccess);
            Assert.Equal("O", StatusOf(1));

            // The component still holds Cancelled, so this Update writes it again. Committing
            // under another name leaves O, and only the commit under "Cancel" writes X.
            audit.BeginTransaction("Cancel");
            audit.Update();
            audit.CommitTransaction("Other");
            Assert.Equal("O", StatusOf(1));
            audit.CommitTransaction("Cancel");
            Assert.Equal("X", StatusOf(1));
        }
    }
}
