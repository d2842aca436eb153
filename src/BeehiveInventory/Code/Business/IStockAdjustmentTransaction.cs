using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock adjustment transaction posted for an audit.
    /// </summary>
    public interface IStockAdjustmentTransaction : IBusinessComponent
    {
        int TransactionNumber { get; set; }
        decimal UnitCost { get; set; }

        Result LoadByKey();
        Result AddAuditAdjustment(IStockAudit audit);
    }
}
