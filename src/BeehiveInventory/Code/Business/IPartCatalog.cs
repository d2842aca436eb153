using Welririx.Core;

namespace Welririx.Inventory
{
    /// <summary>
    /// A part of the catalog.
    /// </summary>
    public interface IPartCatalog
    {
        string PartNumber { get; set; }
        string Description { get; set; }

        Result Load();
    }
}
