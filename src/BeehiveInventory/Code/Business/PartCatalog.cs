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
            DataRow row;
            Result res = LoadRow("SELECT prtdesc FROM inventory.part WHERE prtno = @p0", out row, PartNumber);

            if (row != null)
                Description = row["prtdesc"].ToString();

            return res;
        }
    }
}
