/*
 * Applies break-check corrections to recorded attendance. For length corrections it deletes the
 * login over each affected span, then marks that employee's not-yet-ignored time stamps inside the
 * span as ignored and saves them in one database update per correction. For position corrections
 * it passes each correction to CreateOrDeleteAnmeldung, agency included.
 */
using static Personaleinsatzplaner.Aktionen.ModifyAllocation;
using System.Linq;
using Personaleinsatzplaner.BusinessModell.Interfaces;
using Tools.Database;

namespace Personaleinsatzplaner.Berechnungen {
    public class PausenpruefungKorrekturAnwesenheiten : PausenpruefungKorrektur {

        public PausenpruefungKorrekturAnwesenheiten(Pausenpruefung parent, IPauseneinstellungen pauseneinstellungen) : base(parent, pauseneinstellungen) { }

        public override void KorrekturLaengeDurchfuehren() {
            if (EinfuegenNoetigKorrekturenCount > 0) {
                foreach (var param in EinfuegenNoetigKorrekturen) {
                    BOZeitaufzeichnung.DeleteAnmeldung(param.DateStart, param.Employee, param.HourStart, param.HourStop);
                    // A stamp matches when it has the same date and employee and its clock time,
                    // rounded to two digits, IsBetweenII HourStart and HourStop.
                    var stempelInMeinerZeit = Program.Stamm.Zeitstempel.Values.Where(x => x.Datum == param.DateStart && x.Mitarbeiter == param.Employee
                                                                                  && x.Uhrzeit.RoundTo2Digits().IsBetweenII(param.HourStart, param.HourStop)).ToList();
                    if (stempelInMeinerZeit.Count > 0) {
                        // Stamps that are already ignored are left out, so no update is sent when
                        // every match is already ignored.
                        var notIgnoredStamps = stempelInMeinerZeit.Where(x => !x.Ignorieren).ToList();
                        if (notIgnoredStamps.Count > 0) {
                            foreach (var stempel in notIgnoredStamps) {
                                stempel.Ignorieren = true;
                                stempel.DatenbankStatus = BOStatus.geaendert;
                            }
                            Program.Stamm.Zeitstempel.InDBUpdaten(notIgnoredStamps);
                        }
                    }
                }
            }
        }

        public override void KorrekturLagerungDurchfuehren() {
            if (VerschiebenNoetigKorrekturenCount > 0) {
                foreach (var param in VerschiebenNoetigKorrekturen) {
                    // Only this path passes the agency; the length path deletes the login without
                    // one.
                    BOZeitaufzeichnung.CreateOrDeleteAnmeldung(param.DateStart, param.Employee,
                       param.HourStart, param.HourStop, param.Agency);
                }
            }
        }
    }
}
