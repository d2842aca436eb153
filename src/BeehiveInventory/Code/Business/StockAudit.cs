/*
 * Keeps one audit row in memory, loads it together with its stock item and part, and writes it
 * back through Add or Update. The stock area, stock item and adjustment transaction are created on
 * first access through ServerApplication.NewComponent with this audit and the current user, and
 * Clear drops them. RecountAudit moves an Open audit to WorkInProgress and clears its completion
 * fields. CloseAudit, from either status, first computes the quantity at audit time and then
 * stores Closed. In memory, NullDefault.DateTimeDefault stands for an empty date: Date turns
 * database values into it and DBDate turns it back into DBNull.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock audit (inventory.stkadt): generated for a stock item, counted, closed or
    /// recounted, cancelled, and adjusted by a stock adjustment transaction.
    /// </summary>
    public class StockAudit : BusinessComponent, IStockAudit
    {
        #region Members

        /// <summary>
        /// Result code that CloseAudit and RecountAudit return, as a Warning, when the current
        /// status does not allow the call.
        /// </summary>
        private const long m_INVALID_STATUS = 2706999;
        /// <summary>
        /// These three fields are filled lazily by the matching properties and reset to null by
        /// Clear, so the next access builds a new component.
        /// </summary>
        private StockArea m_stockArea;
        private StockInformation m_stockInformation;
        private StockAdjustmentTransaction m_adjustmentTransaction;

        #endregion

        #region Properties

        public int AuditKey { get; set; }
        public Status Status { get; set; }
        public DateTime ScheduledDate { get; set; }
        public double QuantityOnHand { get; set; }
        public double CountQuantity { get; set; }
        /// <summary>
        /// Starts non-null so LoadByKey can set EmployeeID directly; Clear and RecountAudit replace
        /// it with a new, empty Employee.
        /// </summary>
        public Employee CompletedBy { get; private set; } = new Employee();
        public DateTime CompletedDateTime { get; set; }
        public double CompletionHours { get; set; }
        public double CalculatedQuantityAtAuditDateTime { get; private set; }
        public string AddedBy { get; set; }
        public DateTime AddedDateTime { get; set; }
        public string Comments { get; set; }

        public IStockArea StockArea
        {
            get { return m_stockArea ?? (m_stockArea = (StockArea)ServerApplication.NewComponent("Welririx.Inventory.StockArea", this, CurrentUser)); }
        }

        public IStockInformation StockInformation
        {
            get { return m_stockInformation ?? (m_stockInformation = (StockInformation)ServerApplication.NewComponent("Welririx.Inventory.StockInformation", this, CurrentUser)); }
        }

        public IStockAdjustmentTransaction AdjustmentTransaction
        {
            get { return m_adjustmentTransaction ?? (m_adjustmentTransaction = (StockAdjustmentTransaction)ServerApplication.NewComponent("Welririx.Inventory.StockAdjustmentTransaction", this, CurrentUser)); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the audit of AuditKey with its stock item; NoDataFound when there is none.
        /// </summary>
        public Result LoadByKey()
        {
            DataRow row;
            Result res = LoadRow("SELECT * FROM inventory.stkadt WHERE adtno = @p0", out row, AuditKey);

            if (row != null)
            {
                // The stored status text is read by its first character. A stored "R" gives the
                // value that WorkInProgress and IN_PROCESS share.
                Status = (Status)row["status"].ToString()[0];
                StockArea.StockArea = row["stkarea"].ToString();
                StockInformation.StockInformationKey = (int)row["stkkey"];
                // Date gives NullDefault.DateTimeDefault for any value that is not a DateTime,
                // such as DBNull.
                ScheduledDate = Date(row["schdate"]);
                QuantityOnHand = Converter.CastToDouble(row["qtyonhand"]);
                CountQuantity = Converter.CastToDouble(row["cntqty"]);
                CompletedBy.EmployeeID = row["cmpltby"].CastToString();
                CompletedDateTime = Date(row["cmpltdate"]);
                CompletionHours = Converter.CastToDouble(row["cmplthrs"]);
                CalculatedQuantityAtAuditDateTime = Converter.CastToDouble(row["qtyatadttm"]);
                // Only the transaction number is set here; the transaction itself is not loaded.
                AdjustmentTransaction.TransactionNumber = Converter.CastToInt(row["adjtrnno"]);
                AddedBy = row["addedby"].CastToString();
                AddedDateTime = Date(row["addeddate"]);
                Comments = row["comments"].CastToString();

                // The stock item's load result replaces the audit's result, so a missing stock
                // item makes the whole call report it even though the audit fields were filled.
                res = StockInformation.LoadByKey();
            }

            return res;
        }

        /// <summary>
        /// Adds a new audit row; every call makes a new row and key.
        /// </summary>
        public Result Add()
        {
            DataTable table;
            // Inserts the status as its one-character code and stores a default added date as
            // DBNull. Count and completion columns are left to Update.
            Result res = ExecSQL("INSERT INTO inventory.stkadt (stkkey, stkarea, status, schdate, qtyonhand, addedby, addeddate) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6) RETURNING adtno", out table,
                StockInformation.StockInformationKey, StockArea.StockArea, Code(Status), ScheduledDate, QuantityOnHand, AddedBy, DBDate(AddedDateTime));

            // AuditKey changes only when the insert succeeds, so on failure it keeps its earlier
            // value.
            if (res.IsSuccess)
                AuditKey = (int)table.Rows[0][0];

            return res;
        }

        /// <summary>
        /// Updates the audit; with ProcessCollectionsRecursively also its stock item.
        /// </summary>
        public Result Update()
        {
            DataTable table;
            // Reading AdjustmentTransaction here creates that component if it does not exist yet,
            // and its number, 0 after a fresh Clear, is written as adjtrnno.
            Result res = ExecSQL("UPDATE inventory.stkadt SET status = @p1, cntqty = @p2, cmpltby = @p3, cmpltdate = @p4, cmplthrs = @p5, " +
                "qtyatadttm = @p6, adjtrnno = @p7, comments = @p8 WHERE adtno = @p0", out table,
                AuditKey, Code(Status), CountQuantity, CompletedBy.EmployeeID, DBDate(CompletedDateTime), CompletionHours,
                CalculatedQuantityAtAuditDateTime, AdjustmentTransaction.TransactionNumber, Comments);

            // Uses the field, not the property, so the stock item is written only if it was
            // already created, and Update never creates one just to save it.
            if (res.IsSuccess && ProcessCollectionsRecursively && m_stockInformation != null)
                res = m_stockInformation.Update();

            return res;
        }

        /// <summary>
        /// Restores the state of a new audit: key 0, status Open, default dates, zero quantities
        /// and no related components.
        /// </summary>
        public Result Clear()
        {
            AuditKey = 0;
            Status = Status.Open;
            ScheduledDate = CompletedDateTime = AddedDateTime = NullDefault.DateTimeDefault;
            QuantityOnHand = CountQuantity = CompletionHours = CalculatedQuantityAtAuditDateTime = 0;
            CompletedBy = new Employee();
            AddedBy = Comments = null;
            m_stockArea = null;
            m_stockInformation = null;
            m_adjustmentTransaction = null;
            return Result.Success;
        }

        /// <summary>
        /// Closes an open or reset audit, storing the quantity at audit time.
        /// </summary>
        public Result CloseAudit()
        {
            // Scheduled and ON_HOLD share Open's code 'O', and IN_PROCESS shares WorkInProgress's
            // 'R', so they pass this check. Closed, Cancelled and POSTED are refused.
            if (Status != Status.Open && Status != Status.WorkInProgress)
                return new Result(m_INVALID_STATUS, ResultSeverity.Warning, "Only an open or reset audit can be closed");

            // The quantity is computed before the status changes, so if the query fails the audit
            // keeps its status in memory and nothing is written.
            Result res = SetCalculatedQuantityForCompletedAudit();
            if (res.IsSuccess)
            {
                Status = Status.Closed;
                // One Update saves both the Closed status and the new calculated quantity.
                res = Update();
            }

            return res;
        }

        /// <summary>
        /// Resets an open audit for a recount: count, completed by, date and hours are cleared.
        /// </summary>
        public Result RecountAudit()
        {
            // Only code 'O' passes, so an audit already reset to WorkInProgress cannot be reset
            // again.
            if (Status != Status.Open)
                return new Result(m_INVALID_STATUS, ResultSeverity.Warning, "Only an open audit can be recounted");

            Status = Status.WorkInProgress;
            CountQuantity = 0;
            CompletedBy = new Employee();
            CompletedDateTime = NullDefault.DateTimeDefault;
            CompletionHours = 0;

            // The cleared CompletedDateTime is written as DBNull through DBDate.
            return Update();
        }

        /// <summary>
        /// The quantity on hand at CompletedDateTime (now when not completed): the stock quantity
        /// less the adjustments posted after that time.
        /// </summary>
        public Result SetCalculatedQuantityForCompletedAudit()
        {
            // An audit completed at 10:00 whose stock quantities add up to 50, with 5 in
            // adjustments posted after 10:00, gives 45. COALESCE makes an empty sum count as 0.
            DateTime atTime = CompletedDateTime == NullDefault.DateTimeDefault ? DateTime.Now : CompletedDateTime;
            DataTable table;
            Result res = ExecSQL("SELECT COALESCE((SELECT SUM(qty) FROM inventory.prtltsk WHERE stkkey = @p0), 0) " +
                "- COALESCE((SELECT SUM(qty) FROM inventory.adjtrn WHERE stkkey = @p0 AND trndate > @p1), 0)", out table,
                StockInformation.StockInformationKey, atTime);

            if (res.IsSuccess)
                CalculatedQuantityAtAuditDateTime = Converter.CastToDouble(table.Rows[0][0]);

            return res;
        }

        private static string Code(Status status)
        {
            // The enum's value is its character code, so Status.Closed gives "C".
            return ((char)status).ToString();
        }

        private static DateTime Date(object value)
        {
            return value is DateTime ? (DateTime)value : NullDefault.DateTimeDefault;
        }

        private static object DBDate(DateTime value)
        {
            return value == NullDefault.DateTimeDefault ? (object)DBNull.Value : value;
        }

        #endregion
    }
}
