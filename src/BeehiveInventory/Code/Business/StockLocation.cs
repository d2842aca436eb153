namespace Welririx.Inventory
{
    /// <summary>
    /// The location of a stock item within its stock area.
    /// </summary>
    public class StockLocation
    {
        public string LocationName { get; set; } = "";
    }
}
