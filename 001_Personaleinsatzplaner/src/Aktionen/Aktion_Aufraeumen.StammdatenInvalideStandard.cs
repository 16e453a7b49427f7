/*
 * Gathers master-data plausibility findings as a list of Inplausibilitaet entries, all in the
 * group "Fehlerhafte Stammdaten", and also deletes unused, empty staffing profiles from the store
 * and database before the checks run. Every check reads the shared data centre Program.Stamm. Some
 * checks cover the whole store, while others cover only the selected employees in mLAusgewaehlt.
 * The start and stop dates set the days of the minimum-staffing scan and decide when a daily
 * assignment error is suppressed. The findings are returned in the order the checks run, and
 * nothing is sorted or merged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner.Aktionen
{
    //<summary>
    //Liefert eine Auswahl an Dingen, was falsch am derzeitigen Zustand / den Stammdaten zu überprüfen ist.
    //</summary>
    public partial class Aktion_Aufraeumen
    {

/// <summary>
/// Entry point for the standard checks. Each rule that is broken appends one or more entries. Only
/// the duplicate-name rule sets Kritisch to false for completeness errors; the general completeness
/// and payroll-ID findings are critical. The time records in zL are used only to test whether the
/// list is empty.
/// </summary>
public static List<Inplausibilitaet> GetStammdatenInvalide_Standard(List<BOZeitaufzeichnung> zL, List<BOMitarbeiter> mLAusgewaehlt, DateTime start,DateTime stop){
    List<Inplausibilitaet> returnVal=new List<Inplausibilitaet>();

    DatenZentrum stamm=Program.Stamm;
    // Only records without assignment errors count, both as deletion candidates and as child units
    // that keep a profile alive.
    var lstchk=stamm.Besetzungsprofile.Values.Where(x=>x.ZuordnungsfehlerGibtEs==false);
    var toCheckSubs=stamm.Besetzungsprofileinheiten.Values
        .Where(x=>x.ZuordnungsfehlerGibtEs==false).ToLookup(y=>y.Besetzungsprofil);

    // A candidate must have no error-free units and be referenced by no department. For example, a
    // profile P1 with no units and no department is deleted, while P2 with no units but linked
    // from a department is kept.
    var lst=lstchk.Where(x=>toCheckSubs[x].Count()==0).ToList();
    var verwendet=stamm.Abteilungen.Values.SelectMany(x=>x.GetBesetzungsprofile()).Distinct();
    var zuLoeschen=lst.Except(verwendet).ToList();

    if(zuLoeschen.Count()>0){
        // This is a side effect and is not reported as a finding: the profiles are removed from
        // the in-memory collection and deleted in the database.
        stamm.Besetzungsprofile.RemoveRangeInklInDBLoeschen(zuLoeschen);
    }
    
    // Employees are grouped by payroll ID (LohnId; employees without one are skipped). A group of three gives a single finding that
    // names only the first and the last employee.
    foreach (var grp in Program.Stamm.Mitarbeiter.Values.Where(x=>x.ZuordnungsfehlerGibtEs==false).GroupBy(x=>x.LohnId).Where(x=>!string.IsNullOrEmpty(x.Key) && x.Count()>1)){
        var maFirst=grp.First();
        returnVal.Add(new Inplausibilitaet(){Abteilung=maFirst.Abteilung, Datum=DateTime.Now.Date, Mitarbeiter=maFirst, Gruppe="Fehlerhafte Stammdaten",Kritisch=true,Wert=0,
                    Detail=$"{maFirst} hat selbe Lohnverrechnung-ID wie {grp.Last()}",
                    Tipp="In Stammdaten sicherstellen, dass die Lohnverrechnung-ID eindeutig zugeordnet ist.", Autokorrektur= () => {
                        
                    }});
    }

    // Runs the generic completeness and duplicate-name checks over every cached data pool.
    foreach (var l in Program.Stamm.DatenPoolListe.Values){
        var lp=l.getAllCached().ToList();

        // Duplicate-name checking is on only when the pool's first entry has a Bezeichnung and is
        // not one of the four excluded types. An empty pool yields null, because FirstOrDefault is
        // null and the type tests fail. The cast expects every entry of the pool to implement
        // IDatenfeldBezeichnung like the first one does.
        List<IDatenfeldBezeichnung> bezList= lp.FirstOrDefault() is IDatenfeldBezeichnung && (lp.FirstOrDefault() is BOAbteilung) == false && (lp.FirstOrDefault() is BOFeiertag) == false && (lp.FirstOrDefault() is BOEinteilungMitarbeiterBeschreibung) == false && (lp.FirstOrDefault() is BOOeffnungszeitRegel) == false
            ?
            lp.Cast<IDatenfeldBezeichnung>().ToList()
            :
            null;
        foreach (var o in lp)
        {
            var abteilung=o as IDatenfeldAbteilung;
            var maFeld=o as IDatenfeldMitarbeiter;
            // If the entry is itself an employee it is used directly; otherwise the employee it
            // refers to is used, if there is one.
            var ma=o as BOMitarbeiter ?? maFeld?.Mitarbeiter;

            var idb=(o as IDatenfeldBezeichnung);
            var ida=(o as IDatenfeldDatum);

            // Only the tip text depends on this flag: it points to master data when true and to
            // the record itself otherwise.
            bool isStammdat= o is datenbankKlasse_Stammdaten1 || o is IIDAenderbar || o is IStammdatenEintragPflicht || o is IDatenfeldAktiv;

            // A null or empty string means the record is complete. Any other text is the error
            // shown to the user.
            var err=o.isEigenschaftenKomplett(false, Program.Stamm);
            if(String.IsNullOrEmpty(err)==false){
                // Suppresses the "only on paid days" error for a daily employee assignment whose
                // date lies outside start..stop and that falls either on or before the employee's
                // PlusMinusKorrDatum or after stop. Any other completeness error is reported as
                // critical.
                if(! (o is BOEinteilungMitarbeiterTag ebb && err.EndsWith("nur an Tagen mit Vergütung eintragen.") && !ebb.Datum.IsBetweenII(start,stop) && (ebb.Datum <= ebb.Mitarbeiter.PlusMinusKorrDatum || ebb.Datum > stop) ) ){
                returnVal.Add(new Inplausibilitaet(){Abteilung=(o as BOAbteilung)?? abteilung?.Abteilung ?? ma?.Abteilung, Datum=ida?.Datum ?? DateTime.Now.Date, Mitarbeiter=ma, Gruppe="Fehlerhafte Stammdaten",Kritisch=true,Wert=0,
                    Detail=$"Fehler bei: {idb?.Bezeichnung??o.ToStringUserReadable()}: {err}",
                    Tipp=isStammdat==true?"In Stammdaten korrigieren":"Datensatz korrigieren", Autokorrektur= () => {
                        
                    }});
                }
            }else
                 {// blocke nicht, ist ja nur warnung
                     // The duplicate check runs only for records that are complete, and it yields
                     // warnings, not critical findings.
                     if(idb!=null && bezList!=null){
                         // Records without an Aktiv flag count as active. Inactive records are
                         // never reported, whether as the source or as the partner.
                         if(((idb as IDatenfeldAktiv)?.Aktiv??true)==true){
                        // The list is snapshotted with ToList, so removing entries from bezList
                        // inside the loop is allowed.
                        foreach(var bc2 in bezList.Where(x => x!=idb && x.Bezeichnung==idb.Bezeichnung).ToList()){
                            var dbk2=(bc2 as datenbankKlasse);
                            if(((bc2 as IDatenfeldAktiv)?.Aktiv??true)==true){
                                returnVal.Add(new Inplausibilitaet(){Abteilung=(o as BOAbteilung)?? abteilung?.Abteilung ?? ma?.Abteilung, Datum=DateTime.Now.Date, Mitarbeiter=ma, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=0,
                                    Detail=$"Doppelte Bezeichnung: { o.ToStringUserReadable() } hat selbe Bezeichnung wie {dbk2.ToStringUserReadable()}",
                                    Tipp="In Stammdaten eindeutige Bezeichnung festlegen", Autokorrektur= Noop});

                                    // Both partners leave bezList, so the same pair is not
                                    // reported again when the outer loop reaches the partner. For
                                    // example, with A, B and C all named "X", processing A reports
                                    // A–B and A–C, and B and C then find no partners left.
                                    if(bezList.Contains(idb)) {
                                        bezList.Remove(idb);
                                    }
                                    if(bezList.Contains(bc2))
                                    {
                                        bezList.Remove(bc2);
                                    }

                            }
                        }
                        }
                    }
                }

            // An empty action used as the Autokorrektur for duplicate-name findings. The other
            // findings use empty lambdas.
            void Noop()
            {
            }
        }
    }

    // The guard looks at all error-free employees, but findings are created only for the selected
    // employees that meet the same condition.
    if(Program.Stamm.Mitarbeiter.Values.Where(x=>x.ZuordnungsfehlerGibtEs==false).Any(x=>x.Aktiv==true && x.Standardstatus!=null && x.IstStundenleistung==0)){
        foreach(var m in mLAusgewaehlt.Where(x=>x.Aktiv==true && x.Standardstatus!=null && x.IstStundenleistung==0)){
            returnVal.Add(new Inplausibilitaet(){Abteilung=m.Abteilung, Datum=DateTime.Now.Date, Mitarbeiter=m, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=m.IstStundenleistung,
                    Detail=$"Mitarbeiter hat '{m.Standardstatus.ToStringUserReadable()}' als Standardstatus hinterlegt, aber es ist keine durchschnittliche Stundenleistung hinterlegt.",
                    Tipp="In Stammdaten des Mitarbeiters Stundenleistung hinterlegen.", Autokorrektur= () => {
                        
                    }});
        }
    }


    // Takes the first current working agreement found, whatever employee it belongs to, and uses
    // it only as an example in the message text. If no agreement covers today, the target-output
    // check is skipped.
    var nsl=Program.Stamm.Normalstunden.Values.Where(x=>x.ZuordnungsfehlerGibtEs==false).FirstOrDefault(x => DateTime.Now.Date.IsBetweenII(x.DatumStart, x.DatumStop));
    if(nsl!=null){
            // Applies to selected employees who have an actual hourly output but a target minimum
            // of zero in their current agreement.
            foreach (var m in mLAusgewaehlt.Where(x=>x.Aktiv==true && x.Standardstatus!=null && x.IstStundenleistung>0 && x.NormalStundenAktuell.PraemieStundenleistungMinExkl==0)){
                returnVal.Add(new Inplausibilitaet(){Abteilung=m.Abteilung, Datum=DateTime.Now.Date, Mitarbeiter=m, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=m.NormalStundenAktuell.PraemieStundenleistungMinExkl,
                    Detail=String.Format("Mitarbeiter hat '{0}' als Standardstatus hinterlegt, aber es ist per {1:d} keine Soll-Stundenleistung hinterlegt. Beispiel: {2} hat {3} hinterlegt.",
                        m.Standardstatus.ToStringUserReadable(),DateTime.Now.Date,nsl.Mitarbeiter,nsl.PraemieStundenleistungMinExkl),
                    Tipp="In Stammdaten des Mitarbeiters bei aktueller Arbeitsvereinbarung eine Soll-Stundenleistung hinterlegen.", Autokorrektur= () => {
                        
                    }});
            }
    }

        // Flags selected employees whose assigned superior exists but is inactive.
        foreach(var m in mLAusgewaehlt.Where(x=>x.Aktiv==true && x.ZuordnungsfehlerGibtEs==false && (x.VorgesetzterMa!=null && x.VorgesetzterMa.Aktiv==false))){
            returnVal.Add(new Inplausibilitaet(){Abteilung=m.Abteilung, Datum=DateTime.Now.Date, Mitarbeiter=m, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=0,
                    Detail=$"Mitarbeiter hat '{m.VorgesetzterMa.ToStringUserReadable()}' als Vorgesetzte(n) hinterlegt, aber diese Person ist derzeit inaktiv.",
                    Tipp="In Stammdaten des Mitarbeiters bei 'Vorgesetzter' eine andere Person hinterlegen.", Autokorrektur= () => {
                        
                    }});
        }

        // Covers the whole store and is not limited to the selection: an inactive employee still
        // listed as a relief worker in an active department.
        var invalidSpringereintrag = Program.Stamm.MitarbeiterZusatzabteilungen.Values.Where(x => x.ZuordnungsfehlerGibtEs == false && x.Abteilung.Aktiv==true && x.Mitarbeiter.Aktiv == false);
        foreach (var m in invalidSpringereintrag)
        {
            returnVal.Add(new Inplausibilitaet()
            {
                Abteilung = m.Abteilung,
                Datum = DateTime.Now.Date,
                Mitarbeiter = m.Mitarbeiter,
                Gruppe = "Fehlerhafte Stammdaten",
                Kritisch = false,
                Wert = 0,
                Detail = $"Mitarbeiter '{m.Mitarbeiter.ToStringUserReadable()}' ist inaktiv, ist aber noch als Springer hinterlegt bei {m.Abteilung.ToStringUserReadable()}",
                Tipp = "In Stammdaten der Abteilung den Springer entfernen.",
                Autokorrektur = () => {

                }
            });
        }

        // One finding per flagged agreement of a selected employee, dated to the agreement's
        // DatumStart. An employee can therefore appear more than once.
        foreach(var nsl2 in Program.Stamm.Normalstunden.Values.Where(x=>mLAusgewaehlt.Contains(x.Mitarbeiter) && x.isMonatsStundenFixDubiosWStd==true)){
            returnVal.Add(new Inplausibilitaet(){Abteilung=nsl2.Mitarbeiter.Abteilung, Datum=nsl2.DatumStart, Mitarbeiter=nsl2.Mitarbeiter, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=nsl2.MonatsStundenFix,
                    Detail=$"Mitarbeiter '{nsl2.Mitarbeiter}' hat per {nsl2.DatumStart:d} auf Monatsebene und auf Wochenebene die selbe Stundenanzahl hinterlegt ({nsl2.MonatsStundenFix} Std.).",
                    Tipp="In Stammdaten bei Arbeitsvereinbarung die fixen Monatstunden prüfen.", Autokorrektur= () => {
                        
                    }});
        }

        // FirstOrDefault reports only the first department that uses each inactive profile.
        foreach (var bp in Program.Stamm.Besetzungsprofile.Values.Where(x => x.Aktiv == false))
        {
            var abtMitInaktivemBesetzungsprofil = Program.Stamm.Abteilungen.Values.FirstOrDefault(x => x.GetBesetzungsprofile().Contains(bp));
            if (abtMitInaktivemBesetzungsprofil != null)
            {
                returnVal.Add(new Inplausibilitaet() { Abteilung = abtMitInaktivemBesetzungsprofil, Datum = DateTime.Now.Date, Mitarbeiter = null, Gruppe = "Fehlerhafte Stammdaten", Kritisch = false, Wert = 0,
                    Detail = $"Abteilung hat '{bp}' als Besetzungsprofil hinterlegt, aber dieses Profil ist derzeit inaktiv.",
                    Tipp = "In Stammdaten der Abteilung anderes Profil für Umsatz-Tagesverlauf auswählen.", Autokorrektur = () => {

                    }
                });
            }

        }

        // Raised only when time records were passed in and no user matching the time-recording
        // convention exists.
        if(zL.Count()>0 && BOBenutzer.GetZeiterfassungBenutzer_AktiveZuerst(Program.Stamm).Count==0){
            returnVal.Add(new Inplausibilitaet(){Abteilung=null, Datum=DateTime.Now.Date, Mitarbeiter=null, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=0,
                    Detail=$"Es gibt keinen Mitarbeiter mit der Bezeichnung 'Zeiterfassung'",
                    Tipp="Konventionsregel. Legen Sie in den Stammdaten einen Mitarbeiter mit der Bezeichnung 'Zeiterfassung' an, oder benennen Sie den bestehenden Mitarbeiter um, den Sie derzeit für die Zeiterfassung verwenden. Vorteil: Benutzer kann deaktiviert werden und dennoch für Anmeldung am Zeiterfassungsterminal verwendet werden.", Autokorrektur= () => {
                        
                    }});        
        }

        // The password check runs only when the current user may change both master data and
        // settings.
        if(Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.StammdatenAendern) && Program.BenutzerAktuell.IsBerechtigt(Berechtigungstypen.EinstellungenAendern)){

        foreach(var m in Program.Stamm.Benutzer.Values.Where(x=>x.Mitarbeiter.Aktiv)){
            // Compares the stored password with the hash of the employee's ID produced by
            // Tools.Security.MD5.HashString. A match means the password is the staff number.
            if(m.Passwort==Tools.Security.MD5.HashString(m.Mitarbeiter.ID.ToString())){
                    returnVal.Add(new Inplausibilitaet(){Abteilung=m.Mitarbeiter.Abteilung, Datum=DateTime.Now.Date, Mitarbeiter=m.Mitarbeiter, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=0,
                    Detail=$"Benutzer '{m.ToStringUserReadable()}' hat die Personalnummer als Passwort hinterlegt. Jeder, der Zugriff auf Ihre Ellemex-Datenbank hat, kann mit der Personalnummer in Ellemex einsteigen.",
                    Tipp="In Stammdaten des Mitarbeiters ein sinnvolles Passwort eintragen. Wenn Mitarbeiter keinen Zugriff haben soll: Passwort hinterlegen und dieses nicht bekannt geben.", Autokorrektur= () => {
                        
                    }});
                    }
                }
            }   

        if(Program.ConfigServer.StatusFeiertag==null){
                returnVal.Add(new Inplausibilitaet(){Abteilung=null, Datum=DateTime.Now.Date, Mitarbeiter=null, Gruppe="Fehlerhafte Stammdaten",Kritisch=false,Wert=0,
                    Detail=$"Es gibt scheinbar keinen ganztätigen Feiertag-Status",
                    Tipp="In Stammdaten entsprechenden Status aktivieren / anlegen oder umbenennen.", Autokorrektur= () => {
                        
                    }});    
        }

        // Each distinct department of the selected employees is scanned once. One
        // MindestbesetzungZeitraum is built per department for the whole range and then indexed by
        // day.
        foreach (var a in mLAusgewaehlt.Select(x => x.Abteilung).Distinct().ToList()){
            
            var minBespr=new Personaleinsatzplaner.Berechnungen.MindestbesetzungZeitraum(a,start,stop);

            // The loop includes both start and stop. If start is after stop, no days are scanned.
            for(var dtx=start;dtx<=stop;dtx=dtx.AddDays(1)){
                // Each flagged slot on each day gives its own finding, so one profile unit can be
                // reported on several days. Wert is the shortfall: a department minimum of 3 and a
                // unit minimum of 1 give a Wert of 2.
                foreach (var sk in minBespr[dtx].Verlauf.Where(x => x.CheckMindestbesetzungZuKlein)) {
                    returnVal.Add(new Inplausibilitaet()
                    {
                        Abteilung = a,
                        Datum = dtx,
                        Mitarbeiter = null,
                        Gruppe = "Fehlerhafte Stammdaten",
                        Kritisch = false,
                        Wert = a.Minimalbesetzung - sk.BesetzungsprofilEinheit.Mindestbesetzung,
                        Detail = $"Im Besetzungsprofileintrag '{sk.BesetzungsprofilEinheit.ToStringUserReadable()}' liegt die Mindestbesetzung ({sk.BesetzungsprofilEinheit.Mindestbesetzung}) unterhalb der Minimalbesetzung der Abteilung {a.BezeichnungMitFilialeNachgestellt} ({a.Minimalbesetzung})",
                        Tipp = "In Stammdaten die Minimalbesetzung der Abteilung verringern oder die Mindestbesetzung des Besetzungsprofils erhöhen.",
                        Autokorrektur = () => {

                        }
                    });
                }
            }
            
        }

    // Returns every finding that was collected. An empty list means no check fired; the profile
    // deletion above may still have taken place.
    return returnVal;
    }

    }
    }
