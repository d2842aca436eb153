/*
 * Stock area contract: loads by id and deleted flag, and checks user access.
 */
using Welririx.Core;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock area.
    /// </summary>
    public interface IStockArea
    {
        string StockArea { get; set; }
        int IsDeleted { get; set; }

        Result LoadByID();
        bool HasStockAreaAccess();
    }
}
