using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Inventory
{
    /// <summary>
    /// A part of the catalog (inventory.part).
    /// </summary>
    public class PartCatalog : BusinessComponent, IPartCatalog
    {
        public string PartNumber { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Loads the part of PartNumber; NoDataFound when there is none.
        /// </summary>
        public Result Load()
        {
            DataTable table;
            Result res = ExecSQL("SELECT prtdesc FROM inventory.part WHERE prtno = @p0", out table, PartNumber);

            if (res.IsSuccess && table.Rows.Count == 0)
                return Result.NoDataFound;

            if (res.IsSuccess)
                Description = table.Rows[0]["prtdesc"].ToString();

            return res;
        }
    }
}
