using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Interface
{
    /// <summary>
    /// Raised with the new status and text when a form's status changes.
    /// </summary>
    public delegate void StatusChangeEventHandler(datenFormStatus _statusValue, string _textValue);
    /// <summary>
    /// Verwenden, wenn man Änderungen im TaskSchaltung-panel anzeigen lassen will.
    /// </summary>
    public interface IStatusReporting
    {
        datenFormStatus Status { get; }
        string StatusText { get; }
        /// <summary>
        /// Sets Status and StatusText and raises StatusVeraendert.
        /// </summary>
        void SetStatus(datenFormStatus _statusValue, string _textValue);
        event StatusChangeEventHandler StatusVeraendert;
    }
}
