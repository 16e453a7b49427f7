namespace Personaleinsatzplaner.Interface
{
    /// <summary>
    /// Kann ein Element eine Abteilung liefern? Wenn das Element echt eine Abteilung hat, nimmm IDatenfeldAbteilung
    /// </summary>
    public interface IGetAbteilung
    {
        BOAbteilung Abteilung { get; }
    }
}
