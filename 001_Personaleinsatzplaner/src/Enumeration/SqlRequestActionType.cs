using Tools;

namespace Personaleinsatzplaner.Enumeration
{
    /// <summary>
    /// Odd values, with 13 for bulk insert; keep the numbers as they are if they are stored.
    /// </summary>
    public enum SqlRequestActionType
    {
        Insert = 1,
        Update = 3,
        Delete = 5,
        Select = 7,
        InsertBulk = 13
    }
}
