namespace Welririx.Inventory
{
    /// <summary>
    /// Status of a stock audit; the value is the code stored with the audit.
    /// </summary>
    public enum Status
    {
        Open = 'O',
        Scheduled = 'O',
        ON_HOLD = 'O',
        WorkInProgress = 'R',
        IN_PROCESS = 'R',
        Closed = 'C',
        CLOSED = 'C',
        Cancelled = 'X',
        CANCELLED = 'X',
        POSTED = 'P'
    }
}
