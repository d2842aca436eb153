using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock adjustment transaction (inventory.adjtrn): the difference between an audit's
    /// count and the quantity at audit time, added to the stock quantity.
    /// </summary>
    public class StockAdjustmentTransaction : BusinessComponent, IStockAdjustmentTransaction
    {
        #region Properties

        public int TransactionNumber { get; set; }
        public decimal UnitCost { get; set; }
        public int AuditKey { get; private set; }
        public int StockInformationKey { get; private set; }
        public double Quantity { get; private set; }
        public DateTime TransactionDate { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the transaction of TransactionNumber; NoDataFound when there is none.
        /// </summary>
        public Result LoadByKey()
        {
            DataRow row;
            Result res = LoadRow("SELECT * FROM inventory.adjtrn WHERE trnno = @p0", out row, TransactionNumber);

            if (row != null)
            {
                AuditKey = (int)row["adtno"];
                StockInformationKey = (int)row["stkkey"];
                Quantity = Converter.CastToDouble(row["qty"]);
                UnitCost = (decimal)row["unitcost"];
                TransactionDate = (DateTime)row["trndate"];
            }

            return res;
        }

        /// <summary>
        /// Posts the adjustment of an audit: a transaction of the count less the quantity at audit
        /// time at UnitCost, the quantity added to the stock, and the audit POSTED with the
        /// transaction number. A zero adjustment gives 67996, no unit cost 2538008.
        /// </summary>
        public Result AddAuditAdjustment(IStockAudit audit)
        {
            double quantity = audit.CountQuantity - audit.CalculatedQuantityAtAuditDateTime;

            if (quantity == 0)
                return new Result(67996, ResultSeverity.Error, "The adjustment would be 0");

            if (UnitCost == 0)
                return new Result(2538008, ResultSeverity.Error, "No unit cost for the adjustment");

            DataTable table;
            Result res = ExecSQL("WITH t AS (INSERT INTO inventory.adjtrn (adtno, stkkey, qty, unitcost, trndate) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4) RETURNING trnno, stkkey, qty), " +
                "s AS (INSERT INTO inventory.prtltsk (stkkey, qty) SELECT stkkey, qty FROM t), " +
                "a AS (UPDATE inventory.stkadt SET status = 'P', adjtrnno = (SELECT trnno FROM t) WHERE adtno = @p0) " +
                "SELECT trnno FROM t", out table,
                audit.AuditKey, audit.StockInformation.StockInformationKey, quantity, UnitCost, DateTime.Now);

            if (res.IsSuccess)
            {
                TransactionNumber = (int)table.Rows[0][0];
                audit.Status = Status.POSTED;
                audit.AdjustmentTransaction.TransactionNumber = TransactionNumber;
            }

            return res;
        }

        #endregion
    }
}
