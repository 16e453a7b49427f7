
/*
 * Declares the handler signature for action report change events, which carry
 * ActionReportChangedEventArgs.
 */
namespace Personaleinsatzplaner
{
    public delegate void ActionReportChangedEventHandler(object sender, ActionReportChangedEventArgs e); 
}
