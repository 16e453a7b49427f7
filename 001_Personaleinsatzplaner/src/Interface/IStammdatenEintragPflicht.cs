using System;
using Personaleinsatzplaner.Enumeration;

namespace Personaleinsatzplaner.Interface
{
    /// <summary>
    /// Ab der Applikations-Version 19.0 gibt es einen neuen, zwingenden GUI-Ablauf, wenn eine neue Datenbank erstellt wird.
    /// Jeder Eintrag in der TAbelle welche dieses Interface implementiert bekommt einen solchen generischen Standardwert gesetzt.
    /// </summary>
     public interface IStammdatenEintragPflicht
        {
            /// <summary>
            /// Sets the standard values for a new database from the industry, region, data centre
            /// and mail settings.
            /// </summary>
            void GUIErstelleStandardwerte(
                Kundenbranche branche,
                BORegion region,
                bool mehrereAbteilungenJeFiliale,
                DatenZentrum datenZentrum,
                Personaleinsatzplaner.Parameter.SMTPMailZugangsdaten mailInfo
            );
        }
}
