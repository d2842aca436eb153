/*
 * Contract for a stock audit. It holds the audit's key, status, dates and quantities and gives
 * access to its stock area, stock item and adjustment transaction. It also declares the calls that
 * load, add, update, clear, close and recount the audit and that compute its quantity at audit
 * time.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock audit: the count of one stock item.
    /// </summary>
    public interface IStockAudit : IBusinessComponent
    {
        int AuditKey { get; set; }
        Status Status { get; set; }
        IStockArea StockArea { get; }
        IStockInformation StockInformation { get; }
        IStockAdjustmentTransaction AdjustmentTransaction { get; }
        DateTime ScheduledDate { get; set; }
        double QuantityOnHand { get; set; }
        double CountQuantity { get; set; }
        Employee CompletedBy { get; }
        DateTime CompletedDateTime { get; set; }
        double CompletionHours { get; set; }
        /// <summary>
        /// Read-only here; it is filled by SetCalculatedQuantityForCompletedAudit and subtracted
        /// from CountQuantity when an adjustment is posted.
        /// </summary>
        double CalculatedQuantityAtAuditDateTime { get; }
        string AddedBy { get; set; }
        DateTime AddedDateTime { get; set; }

        Result LoadByKey();
        Result Add();
        Result Update();
        Result Clear();
        Result CloseAudit();
        Result RecountAudit();
        Result SetCalculatedQuantityForCompletedAudit();
    }
}
