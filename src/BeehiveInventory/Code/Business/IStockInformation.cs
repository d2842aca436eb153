using Welririx.Core;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock item: a part in a stock area and location.
    /// </summary>
    public interface IStockInformation
    {
        int StockInformationKey { get; set; }
        IPartCatalog PartCatalog { get; }
        StockLocation StockLocation { get; }

        Result LoadByKey();
        decimal GetUnitCostForCostingAbbreviation(string costingAbbreviation);
    }
}
