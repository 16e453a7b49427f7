/*
 * Moves an employee's records of eight kinds within a date range over to another employee. Param
 * is shown in a dialog to collect the range and both employees, and its isValid reports the first
 * problem it finds. GuiStart loads the records of both employees for each kind. If the new
 * employee already has any record in the range, it stops with an error before anything is changed.
 * Otherwise it asks for confirmation one kind at a time and writes each confirmed kind back with
 * the new employee assigned.
 */
using Cliver;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Personaleinsatzplaner.Forms;
using Tools.Database;
using Tools.UITypeEditors;

namespace Personaleinsatzplaner.Berechnungen
{
    public static class MitarbeiterEinteilungenUmbuchen
    {
        /// <summary>
        /// Input for GuiStart. The Category and DisplayName attributes group the properties in the
        /// dialog, and DateConverter controls how the two dates are shown and edited.
        /// </summary>
        public class Param : Tools.IParameterValidierung
        {
            [TypeConverter(typeof(DateConverter))]
            [Category("Wann")]
            public DateTime Startdatum { get; set; }
            [TypeConverter(typeof(DateConverter))]
            [Category("Wann")]
            public DateTime Stopdatum { get; set; }
            [Category("Wer")]
            [DisplayName("Mitarbeiter Bisher")]
            public BOMitarbeiter MitarbeiterBisher { get; set; }
            [Category("Wer")]
            [DisplayName("Mitarbeiter Neu")]
            public BOMitarbeiter MitarbeiterNeu { get; set; }

            /// <summary>
            /// Returns the message for the first failed check, or string.Empty when every check
            /// passes. Only the first problem is reported, so the order of the checks decides which
            /// message the user sees.
            /// </summary>
            public virtual string isValid()
            {
                if(Startdatum<statischeVariablen.SUPPORTED_DATETIME_MIN)
                    return $"Startdatum ({Startdatum:d}) ist zu klein (muss >= {statischeVariablen.SUPPORTED_DATETIME_MIN:d} sein)\n";
                if(Startdatum> statischeVariablen.SUPPORTED_DATETIME_MAX)
                    return $"Startdatum ({Startdatum:d}) ist zu groß (muss <= {statischeVariablen.SUPPORTED_DATETIME_MAX:d} sein)\n";
                if (Stopdatum < statischeVariablen.SUPPORTED_DATETIME_MIN)
                    return $"Stopdatum ({Stopdatum:d}) ist zu klein (muss >= {statischeVariablen.SUPPORTED_DATETIME_MIN:d} sein)\n";
                if (Stopdatum> statischeVariablen.SUPPORTED_DATETIME_MAX)
                    return $"Stopdatum ({Stopdatum:d}) ist zu groß (muss <= {statischeVariablen.SUPPORTED_DATETIME_MAX:d} sein)\n";
                if (Startdatum > Stopdatum)
                    return $"Startdatum muss kleiner gleich Stopdatum sein";
                // This equality check runs before the null check. So if both employees are unset,
                // the user sees the "choose different employees" message, not the "choose both"
                // one.
                if (MitarbeiterBisher == MitarbeiterNeu)
                    return $"Unterschiedliche Mitarbeiter auswählen";
                // Reached only when exactly one side is null. This check must stay above the
                // PlusMinusKorrDatum check, which dereferences both employees.
                if (MitarbeiterNeu == null || MitarbeiterBisher == null)
                    return $"Bisherigen und neuen Mitarbeiter auswählen!";
                // The comparison uses <=, so the cut-off day itself also counts as closed.
                // Example: if PlusMinusKorrDatum is 31 January for either employee, a Startdatum
                // of 31 January is rejected and 1 February is accepted. Only Startdatum is
                // compared, because Stopdatum >= Startdatum is already enforced above.
                if(Startdatum<=MitarbeiterBisher.PlusMinusKorrDatum || Startdatum <= MitarbeiterNeu.PlusMinusKorrDatum)
                    return $"Startdatum darf nicht im abgeschlossenen Zeitraum der ausgewählten Mitarbeiter liegen";
                return string.Empty;
            }
        }

        /// <summary>
        /// Entry point for the UI. All eight conflict checks come before any write, so a clash in
        /// any kind leaves every record unchanged. After that, each kind is confirmed and saved on
        /// its own. A kind the user declines stays with the old employee, while kinds confirmed
        /// earlier have already been passed to InDBUpdaten.
        /// </summary>
        public static void GuiStart()
        {
            // Returns null when the dialog is cancelled, and then nothing is loaded or changed.
            var p = (Param)AktionParameters.ShowDialog(new Param(), "Einteilungen umbuchen", "Auswahl");
            if (p == null)
                return;

            // The old employee's records are turned into Lists because List.ForEach is used on
            // them further down. The new employee's results on the next lines stay plain
            // sequences, since they are only counted and the first element is shown.
            var ems = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher, true).ToList();
            // Stunde, Tag, Aufgabe, Training and Beschreibung are queried with the extra true
            // argument. Umsaetze, Zeitaufzeichnung and Zeitstempel are queried without it.
            var ems2 = Program.Stamm.EinteilungMitarbeiterStunde.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu, true);

            var emt = Program.Stamm.EinteilungMitarbeiterTag.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher, true).ToList();
            var emt2 = Program.Stamm.EinteilungMitarbeiterTag.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu, true);

            var ema = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher, true).ToList();
            var ema2 = Program.Stamm.EinteilungMitarbeiterAufgabe.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu, true);

            var emtr = Program.Stamm.EinteilungMitarbeiterTraining.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher, true).ToList();
            var emtr2 = Program.Stamm.EinteilungMitarbeiterTraining.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu, true);

            var emb = Program.Stamm.EinteilungMitarbeiterBeschreibung.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher, true).ToList();
            var emb2 = Program.Stamm.EinteilungMitarbeiterBeschreibung.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu, true);

            var umsaetze = Program.Stamm.Mitarbeiterumsaetze.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher).ToList();
            var umsaetze2 = Program.Stamm.Mitarbeiterumsaetze.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu);

            var zeitaufzeichnungen = Program.Stamm.Zeitaufzeichnung.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher).ToList();
            var zeitaufzeichnungen2 = Program.Stamm.Zeitaufzeichnung.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu);

            var zeitstempel = Program.Stamm.Zeitstempel.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterBisher).ToList();
            var zeitstempel2 = Program.Stamm.Zeitstempel.SelectE(p.Startdatum, p.Stopdatum, p.MitarbeiterNeu);



            // Any record of the new employee in the range blocks the whole move. Only the first
            // conflicting record is shown in the error, even when there are more, and the
            // remaining kinds are not checked after the first hit.
            if (ems2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {ems2.First().ToStringUserReadable()}");
                return;
            }

            if (emt2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {emt2.First().ToStringUserReadable()}");
                return;
            }

            if (ema2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {ema2.First().ToStringUserReadable()}");
                return;
            }

            if (emtr2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {emtr2.First().ToStringUserReadable()}");
                return;
            }

            if (emb2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {emb2.First().ToStringUserReadable()}");
                return;
            }

            if (umsaetze2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {umsaetze2.First().ToStringUserReadable()}");
                return;
            }

            if (zeitaufzeichnungen2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {zeitaufzeichnungen2.First().ToStringUserReadable()}");
                return;
            }

            if (zeitstempel2.Count() > 0)
            {
                Message.Error($"Der neue Mitarbeiter hat bereits einen Eintrag, oder mehr zB: {zeitstempel2.First().ToStringUserReadable()}");
                return;
            }

            // One yes/no prompt per kind lists every record of that kind. Answering no skips only
            // this kind and moves on to the next.
            if (ems.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", ems.Select(x => x.ToStringUserReadable()))}"))
                {
                    // The status is set to geaendert before InDBUpdaten, presumably so it writes
                    // these rows back; the new employee is assigned afterwards, before anything is
                    // saved.
                    ems.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    ems.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    // Only the records in ems are written here. They are all the old employee's
                    // hourly records in the range, now carrying the new employee.
                    Program.Stamm.EinteilungMitarbeiterStunde.InDBUpdaten(ems);
                }
            }

            // Same pattern as the block above, for the day records. The status is set first, then
            // the new employee is assigned, then the list is saved.
            if (emt.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", emt.Select(x => x.ToStringUserReadable()))}"))
                {
                    emt.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    emt.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.EinteilungMitarbeiterTag.InDBUpdaten(emt);
                }
            }

            if (ema.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", ema.Select(x => x.ToStringUserReadable()))}"))
                {
                    ema.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    ema.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.EinteilungMitarbeiterAufgabe.InDBUpdaten(ema);
                }
            }

            if (emtr.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", emtr.Select(x => x.ToStringUserReadable()))}"))
                {
                    emtr.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    emtr.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.EinteilungMitarbeiterTraining.InDBUpdaten(emtr);
                }
            }

            if (emb.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", emb.Select(x => x.ToStringUserReadable()))}"))
                {
                    emb.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    emb.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.EinteilungMitarbeiterBeschreibung.InDBUpdaten(emb);
                }
            }

            // Umsaetze are loaded without the true argument but are moved the same way as the
            // scheduling kinds.
            if (umsaetze.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", umsaetze.Select(x => x.ToStringUserReadable()))}"))
                {
                    umsaetze.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    umsaetze.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.Mitarbeiterumsaetze.InDBUpdaten(umsaetze);
                }
            }

            // Zeitstempel are moved before Zeitaufzeichnungen, which is the reverse of the order
            // used in the conflict checks above. If the user confirms one of these two kinds and
            // declines the other, only the confirmed kind ends up with the new employee.
            if (zeitstempel.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", zeitstempel.Select(x => x.ToStringUserReadable()))}"))
                {
                    zeitstempel.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    zeitstempel.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.Zeitstempel.InDBUpdaten(zeitstempel);
                }
            }

            if (zeitaufzeichnungen.Count() > 0)
            {
                if (Message.YesNo($"Sollen folgende Einträge umgebucht werden?\n{string.Join("\n", zeitaufzeichnungen.Select(x => x.ToStringUserReadable()))}"))
                {
                    zeitaufzeichnungen.ForEach(x => x.DatenbankStatus = BOStatus.geaendert);
                    zeitaufzeichnungen.ForEach(x => x.Mitarbeiter = p.MitarbeiterNeu);
                    Program.Stamm.Zeitaufzeichnung.InDBUpdaten(zeitaufzeichnungen);
                }
            }
        }
    }
}
