/*
 * Gives the users of one group who have no Ellemex2go access yet the web login mode chosen in a
 * dialog. Users without an e-mail address are left untouched. For the rest, the mode is set and
 * each user is validated; on failure the two stored web-login fields are put back. Only users that
 * pass are marked changed and written to the database in one update. A summary names the skipped
 * users, and the access data can then be mailed.
 */
using System.ComponentModel;
using System.Linq;
using Personaleinsatzplaner.Parameter;
using Tools.Database;
using Message = Cliver.Message;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Schaltet die ausgewählten Benutzer einer Benutzergruppe für den Web Login frei (oder
    /// sperrt ihn). Benutzer ohne E-Mail-Adresse und mit ungültigen Angaben werden übersprungen;
    /// danach können die Zugangsdaten gemailt werden.
    /// </summary>
    public static class Ellemex2GoFreischalteAssistent
    {
        /// <summary>
        /// Parameter object shown in the dialog; the access mode defaults to EinfacherZugang.
        /// </summary>
        public class ParamFreischalten : ParamBenutzerMultiple
        {
            [Category("Wie")]
            [DisplayName("Web Login")]
            [Description("Einfacher Zugang: Anmeldung mit Tan. Erweiterter Zugang: Anmeldung mit sicherem Passwort.")]
            public BOBenutzer.P2gFreischalteModus Zugang { get; set; } = BOBenutzer.P2gFreischalteModus.EinfacherZugang;
        }

        public static void Start(BOBenutzertyp gruppe)
        {
            if (!Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern, "Ellemex2go freischalten"))
            {
                return;
            }

            // Pre-selects only group members whose current mode is KeinZugang; the user can change
            // this list in the dialog.
            var param = new ParamFreischalten
            {
                Benutzer = Program.Stamm.Benutzer.Values.Where(x => x.BenutzerGruppe == gruppe && x.Ellemex2GoZugang == BOBenutzer.P2gFreischalteModus.KeinZugang).ToList()
            };
            // A null result means the dialog was cancelled.
            if (AktionParameters.ShowDialog(param, "Assistent: Ellemex2go freischalten", $"Benutzer der Gruppe '{gruppe.Bezeichnung}' für den Web Login freischalten. Die Mitarbeiter brauchen eine E-Mail-Adresse.") == null)
            {
                return;
            }

            // A user whose Mitarbeiter is null also counts as having no e-mail address.
            var ohneMail = param.Benutzer.Where(x => string.IsNullOrEmpty(x.Mitarbeiter?.Email)).ToList();
            // Saves the two web-login fields of each remaining user before anything changes, so
            // they can be restored if validation fails.
            var alt = param.Benutzer.Except(ohneMail).ToDictionary(x => x, x => (x.WebLoginMitSicheremPasswortErlaubt, x.UserWebLoginKey));
            var fehler = new System.Collections.Generic.List<(BOBenutzer Benutzer, string Meldung)>();
            foreach (var b in alt.Keys)
            {
                // The mode is set before validation, so the check sees the new value.
                b.Ellemex2GoZugang = param.Zugang;
                // A non-empty message means the user's data is invalid.
                string meldung = b.isEigenschaftenKomplett(true, Program.Stamm);
                if (!string.IsNullOrEmpty(meldung))
                {
                    (b.WebLoginMitSicheremPasswortErlaubt, b.UserWebLoginKey) = alt[b];
                    fehler.Add((b, meldung.Trim()));
                }
            }
            var freigeschaltet = alt.Keys.Except(fehler.Select(x => x.Benutzer)).ToList();
            // Each user is marked as changed before the bulk database update is called.
            freigeschaltet.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
            Program.Stamm.Benutzer.InDBUpdaten(freigeschaltet);

            Message.Inform($"{freigeschaltet.Count} Benutzer auf '{param.Zugang}' gesetzt." +
                (ohneMail.Count > 0 ? "\n\nOhne E-Mail-Adresse übersprungen:\n" + string.Join("\n", ohneMail) : string.Empty) +
                (fehler.Count > 0 ? "\n\nWegen ungültiger Angaben übersprungen:\n" + string.Join("\n", fehler.Select(x => $"{x.Benutzer}: {x.Meldung}")) : string.Empty));

            // Mailing is offered only if the chosen mode grants access and at least one user was
            // changed.
            if (param.Zugang != BOBenutzer.P2gFreischalteModus.KeinZugang && freigeschaltet.Count > 0 && Message.YesNo("Zugangsdaten jetzt per Mail an die Mitarbeiter senden?"))
            {
                freigeschaltet.ForEach(x => x.GUISendZugangsdaten());
            }
        }
    }
}
