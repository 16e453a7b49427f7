/*
 * Holds messages for reading vacation in days or hours when the settings keep it in the other
 * unit.
 */
namespace Personaleinsatzplaner.BusinessModell
{
	internal class UrlModusException
	{
		internal const string UrlaubTageNichtVerfuegbar = "Es wurde versucht auf Urlaub-Tage zuzugreifen, obwohl laut Einstellungen Urlaub in Stunden geführt wird.";
		internal const string UrlaubStundenNichtVerfuegbar = "Es wurde versucht auf Urlaub-Stunden zuzugreifen, obwohl laut Einstellungen Urlaub in Tagen geführt wird.";


		public UrlModusException()
		{
		}
	}
}
