using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A stock item (inventory.stkinfo): a part in a stock area and location, with its costs.
    /// </summary>
    public class StockInformation : BusinessComponent, IStockInformation
    {
        private DataRow m_row;
        private PartCatalog m_partCatalog;

        public int StockInformationKey { get; set; }
        public StockLocation StockLocation { get; } = new StockLocation();

        public IPartCatalog PartCatalog
        {
            get { return m_partCatalog ?? (m_partCatalog = (PartCatalog)ServerApplication.NewComponent("Welririx.Inventory.PartCatalog", this, CurrentUser)); }
        }

        /// <summary>
        /// Loads the stock item of StockInformationKey with its part; NoDataFound when there is none.
        /// </summary>
        public Result LoadByKey()
        {
            Result res = LoadRow("SELECT * FROM inventory.stkinfo WHERE stkkey = @p0", out m_row, StockInformationKey);

            if (m_row != null)
            {
                StockLocation.LocationName = m_row["locname"].ToString();
                PartCatalog.PartNumber = m_row["prtno"].ToString();
                res = PartCatalog.Load();
            }

            return res;
        }

        /// <summary>
        /// Writes the stock location.
        /// </summary>
        public Result Update()
        {
            DataTable table;
            return ExecSQL("UPDATE inventory.stkinfo SET locname = @p1 WHERE stkkey = @p0", out table, StockInformationKey, StockLocation.LocationName);
        }

        /// <summary>
        /// The cost of the stock item for a costing method of the adjustment dialog (AVG, LAST, STD); 0 for any other.
        /// </summary>
        public decimal GetUnitCostForCostingAbbreviation(string costingAbbreviation)
        {
            string column = costingAbbreviation.ToLower() + "cost";
            return m_row != null && m_row.Table.Columns.Contains(column) ? (decimal)m_row[column] : 0m;
        }
    }
}
