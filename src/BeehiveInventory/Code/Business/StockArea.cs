using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock area (inventory.stkarea).
    /// </summary>
    public class StockArea : BusinessComponent, IStockArea
    {
        string IStockArea.StockArea { get; set; }
        public int IsDeleted { get; set; }

        private string Area { get { return ((IStockArea)this).StockArea; } }

        /// <summary>
        /// Loads the stock area by its id and IsDeleted; NoDataFound when there is none.
        /// </summary>
        public Result LoadByID()
        {
            DataRow row;
            return LoadRow("SELECT 1 FROM inventory.stkarea WHERE stkarea = @p0 AND isdeleted = @p1", out row, Area, IsDeleted);
        }

        /// <summary>
        /// Whether the user has access to Inventory Control/Stock Area/(this area).
        /// </summary>
        public bool HasStockAreaAccess()
        {
            return CurrentUser.HasAccess(new List<string> { "Inventory Control", "Stock Area", Area });
        }
    }
}
