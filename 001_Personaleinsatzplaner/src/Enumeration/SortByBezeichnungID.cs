namespace Personaleinsatzplaner.Enumeration
{
    public enum SortByBezeichnungID
    {
        ID,
        Bezeichnung
    }
}
