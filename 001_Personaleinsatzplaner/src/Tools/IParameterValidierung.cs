namespace Tools
{
    /// <summary>
    /// Parameter objects that check themselves before a dialog (AktionParameters) accepts them.
    /// </summary>
    public interface IParameterValidierung
    {
        /// <summary>
        /// Leerstring bei Erfolg, ansonsten die Fehlermeldung für den Anwender.
        /// </summary>
        string isValid();
    }
}
