/*
 * Checks, against the program's own classes, how grid texts become property values and back. Each
 * converter test fetches the TypeConverter that TypeDescriptor reports for one property. It then
 * drives ConvertToString and ConvertFromString with padded, empty, short, out-of-range and unknown
 * inputs. Further tests check the message a parameter object returns through
 * Tools.IParameterValidierung. Others check how Mapping and ModifyPropperties write a DataRow or
 * single values into a business object. The employee-list and mapping tests read the shared master
 * data in Datenbank.Stamm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using Personaleinsatzplaner.Enumeration;
using Personaleinsatzplaner.Parameter;
using Personaleinsatzplaner.Presentation.Forms;
using Tools.Reflections;
using Xunit;

namespace Personaleinsatzplaner.Tests
{
    /// <summary>
    /// The texts the parameter dialogs and master-data grids show and take back: each converter as the
    /// grid gets it from the property of a program class, the check a parameter dialog makes before it
    /// closes, and the way Mapping puts a loaded row into an object.
    /// </summary>
    public class KonverterTests
    {
        /// <summary>
        /// Gets the converter of the property rather than of its type, so attributes on the
        /// property decide it, as for a grid column. An unknown property name makes the indexer
        /// return null and the call throw a NullReferenceException.
        /// </summary>
        private static TypeConverter Konverter<T>(string eigenschaft) => TypeDescriptor.GetProperties(typeof(T))[eigenschaft].Converter;

        [Fact]
        public void JaNeinUndLeerBeiJaNeinFeldern()
        {
            var aktiv = Konverter<BOFiliale>(nameof(BOFiliale.Aktiv));
            Assert.Equal("Ja", aktiv.ConvertToString(true));
            Assert.Equal("Nein", aktiv.ConvertToString(false));
            // Reading trims the text and ignores case, so " ja " is accepted. Any other word is a
            // FormatException, not false.
            Assert.Equal(true, aktiv.ConvertFromString(" ja "));
            Assert.Equal(false, aktiv.ConvertFromString("Nein"));
            Assert.Throws<FormatException>(() => aktiv.ConvertFromString("vielleicht"));

            // A nullable yes/no field: null is shown as empty text, and empty text reads back as
            // null.
            var zugestimmt = Konverter<BOMitarbeiter>(nameof(BOMitarbeiter.GeburtstagskalenderZugestimmt));
            Assert.Equal(string.Empty, zugestimmt.ConvertToString(null));
            Assert.Null(zugestimmt.ConvertFromString(""));
            Assert.Equal(true, zugestimmt.ConvertFromString("Ja"));
            // The choice list starts with null, so the grid offers an empty entry before the two
            // answers.
            Assert.Equal(new object[] { null, true, false }, zugestimmt.GetStandardValues().Cast<object>());
        }

        [Fact]
        public void UhrzeitAlsHhMmUndZurueckAufZweiStellenGerundet()
        {
            var start = Konverter<BOFiliale>(nameof(BOFiliale.EinteilungStartStandard));
            // Decimal hours are shown as hh:mm.
            Assert.Equal("07:30", start.ConvertToString(7.5m));
            // 0.3333 h × 60 ≈ 20 min gives 08:20.
            Assert.Equal("08:20", start.ConvertToString(8.3333m));
            // 0.004 h is 0.24 min, which rounds to 00:00.
            Assert.Equal("00:00", start.ConvertToString(0.004m));
            Assert.Equal(7.5m, start.ConvertFromString("07:30"));
            // Input goes back to hours rounded to two places: 8 + 20/60 = 8.333… is stored as
            // 8.33, so a round trip does not restore 8.3333.
            Assert.Equal(8.33m, start.ConvertFromString("8:20"));
            // A missing hour part counts as zero.
            Assert.Equal(0.75m, start.ConvertFromString(":45"));
            // A comma instead of a colon takes the number as decimal hours.
            Assert.Equal(7.25m, start.ConvertFromString("7,25"));
            // Blank text reads as 0, not as null.
            Assert.Equal(0m, start.ConvertFromString(" "));
            // Minutes above 59 are refused instead of carrying into the next hour.
            Assert.Throws<FormatException>(() => start.ConvertFromString("8:75"));
            Assert.Throws<FormatException>(() => start.ConvertFromString("acht"));
        }

        [Fact]
        public void AufzaehlungZeigtBeschriftungUndNimmtBeschriftungOderNamen()
        {
            var praeferenz = Konverter<BOMitarbeiter>(nameof(BOMitarbeiter.wiegerne11));
            // The shown text is the constant's caption, which can differ from its name, as with
            // Ungerne.
            Assert.Equal("Wenig gerne", praeferenz.ConvertToString(Praeferenz.WenigGerne));
            Assert.Equal("Ungerne (Bestätigung erforderlich)", praeferenz.ConvertToString(Praeferenz.Ungerne));
            // Input accepts both the caption and the bare constant name.
            Assert.Equal(Praeferenz.WenigGerne, praeferenz.ConvertFromString("Wenig gerne"));
            Assert.Equal(Praeferenz.SehrGerne, praeferenz.ConvertFromString("SehrGerne"));
            // The choice list leaves out the constants marked Browsable(false).
            Assert.Equal("Ungerne,WenigGerne,Gerne,SehrGerne", string.Join(",", praeferenz.GetStandardValues().Cast<Praeferenz>()));
            // Only that some exception is thrown is fixed here, not its type.
            Assert.ThrowsAny<Exception>(() => praeferenz.ConvertFromString("Sehr ungerne"));
        }

        [Fact]
        public void DatumDeutschMitKurzwortenUndLeerwerten()
        {
            var eintritt = Konverter<BOMitarbeiter>(nameof(BOMitarbeiter.Eintrittinfirma));
            // Entry dates carry a German weekday abbreviation, and the time is appended only when
            // it is not midnight.
            Assert.Equal("Mo 03.06.2024", eintritt.ConvertToString(new DateTime(2024, 6, 3)));
            Assert.Equal("Mo 03.06.2024 08:30", eintritt.ConvertToString(new DateTime(2024, 6, 3, 8, 30, 0)));
            // The format is chosen per property: the birthday has no weekday.
            Assert.Equal("03.06.2024", Konverter<BOMitarbeiter>(nameof(BOMitarbeiter.Geburtstag)).ConvertToString(new DateTime(2024, 6, 3)));

            // Single-digit day and month and a two-digit year are accepted.
            Assert.Equal(new DateTime(2024, 6, 3), eintritt.ConvertFromString("3.6.24"));
            // On input, the weekday prefix is skipped.
            Assert.Equal(new DateTime(2024, 6, 3), eintritt.ConvertFromString("Mo 03.06.2024"));
            Assert.Equal(new DateTime(2024, 6, 3, 8, 30, 0), eintritt.ConvertFromString("03.06.2024 08:30"));
            // Without a year the current year is taken, so the expected value is built from
            // DateTime.Today.
            Assert.Equal(new DateTime(DateTime.Today.Year, 6, 3), eintritt.ConvertFromString("3.6."));
            Assert.Equal(DateTime.Today, eintritt.ConvertFromString("Heute"));
            // Relative words are resolved against DateTime.Today, and their case is ignored.
            Assert.Equal(DateTime.Today.AddDays(-1), eintritt.ConvertFromString("gestern"));
            Assert.Equal(DateTime.Today.AddDays(2), eintritt.ConvertFromString("übermorgen"));
            // Impossible dates and hours are refused rather than rolled over.
            Assert.Throws<FormatException>(() => eintritt.ConvertFromString("31.02.2024"));
            Assert.Throws<FormatException>(() => eintritt.ConvertFromString("03.06.2024 25:00"));

            // An optional end date reads empty text as null.
            Assert.Null(Konverter<BOMitarbeiter>(nameof(BOMitarbeiter.Austrittsdatum)).ConvertFromString(""));
            // This parameter type reads empty text as DateTime.MaxValue, an open end, and shows
            // that value as empty text again.
            var offenesEnde = Konverter<VonBisDefaultToMaxDatum>(nameof(VonBisDefaultToMaxDatum.Stopdatum));
            Assert.Equal(DateTime.MaxValue, offenesEnde.ConvertFromString(""));
            Assert.Equal(string.Empty, offenesEnde.ConvertToString(DateTime.MaxValue.Date));
        }

        [Fact]
        public void MitarbeiterListeAusIdsDerStammdatenUndZurueck()
        {
            // Takes the two lowest IDs so the chosen employees stay the same between runs.
            List<BOMitarbeiter> mitarbeiter = Datenbank.Stamm.Mitarbeiter.Values.OrderBy(x => x.ID).Take(2).ToList();
            string ids = string.Join(",", mitarbeiter.Select(x => x.ID));
            var liste = Konverter<MaJahresKostenStapelUpdaten.StapelParams>(nameof(MaJahresKostenStapelUpdaten.StapelParams.Mitarbeiter));

            // IDs not in the master data are dropped.
            var gelesen = (List<BOMitarbeiter>)liste.ConvertFromString(ids + ",999999");
            // The list read back holds the same employees as the master data, in the order of the
            // IDs given.
            Assert.Equal(mitarbeiter, gelesen);
            // Written back, the list is just the known IDs joined by commas, so the unknown ID
            // does not survive a round trip.
            Assert.Equal(ids, liste.ConvertToString(gelesen));
            // Empty text gives an empty list, not null.
            Assert.Empty((List<BOMitarbeiter>)liste.ConvertFromString(""));
            // A non-numeric entry fails the whole text, unlike an unknown numeric ID, which is
            // only dropped.
            Assert.Throws<FormatException>(() => liste.ConvertFromString(ids + ",x"));
        }

        [Fact]
        public void ParameterpruefungVerweigertDenAbschlussBeiFehlern()
        {
            // AktionParameters closes only when isValid of an IParameterValidierung object is empty.
            var parameter = new VonBisUmsatzgruppierung
            {
                Startdatum = new DateTime(2024, 12, 20),
                Stopdatum = new DateTime(2025, 1, 5),
                Abteilungen = new List<BOAbteilung> { new BOAbteilung() },
            };
            Tools.IParameterValidierung pruefung = parameter;
            // Start lies before stop here, but the range crosses a year end, which this parameter
            // type refuses.
            Assert.Equal("Startdatum muss im gleichen Jahr wie Stopdatum sein.", pruefung.isValid());
            parameter.Stopdatum = new DateTime(2024, 12, 19);
            // With both dates in one year, the next check reports stop before start.
            Assert.Equal("Startdatum muss kleiner gleich Stopdatum sein", pruefung.isValid());
            // The time of day is dropped, so the same day counts as valid.
            parameter.Stopdatum = new DateTime(2024, 12, 20, 23, 59, 0);
            parameter.Startdatum = new DateTime(2024, 12, 20, 8, 0, 0);
            Assert.Equal(string.Empty, pruefung.isValid());
            // With valid dates, the missing department list is the fault that remains.
            parameter.Abteilungen = null;
            Assert.Equal("Es musss mindestens eine Abteilung ausgewählt werden.", pruefung.isValid());
            // Through the interface a status parameter without a status is refused too.
            Tools.IParameterValidierung statusPruefung = new VonBisMitarbeitersStatusse { Startdatum = new DateTime(2024, 1, 1), Stopdatum = new DateTime(2024, 1, 31) };
            // The result is only the message text; empty text means the dialog may close.
            Assert.Equal("Bitte Status auswählen", statusPruefung.isValid());
        }

        [Fact]
        public void DatenbankzeileInsObjektWieMappingSieLaedt()
        {
            DatenZentrum dz = Datenbank.Stamm;
            BORegion region = dz.Regionen.Values.First();
            var tabelle = new DataTable();
            tabelle.Columns.Add("ID", typeof(int));
            tabelle.Columns.Add("Bezeichnung", typeof(string));
            tabelle.Columns.Add("Aktiv", typeof(bool));
            tabelle.Columns.Add("Region", typeof(int));
            tabelle.Columns.Add("Firma", typeof(int));
            tabelle.Columns.Add("LocationRadiusMeter", typeof(int));
            tabelle.Columns.Add("EinteilungStartStandard", typeof(decimal));
            tabelle.Columns.Add("Farbe", typeof(string));
            // The text values carry trailing blanks, and the foreign key Firma and the int
            // LocationRadiusMeter get DBNull, to test trimming and null handling.
            DataRow zeile = tabelle.Rows.Add(4711, "Konvertertest       ", true, region.ID, DBNull.Value, DBNull.Value, 7.5m, "Yellow         ");

            // As BOContainer loads a row: the ID first, on an object in saved state.
            var filiale = new BOFiliale { DatenbankStatus = Tools.Database.BOStatus.saved };
            filiale.ID = 4711;
            // Returns true because the row changed properties of the object.
            Assert.True(Mapping.setBusinessObjectValues(filiale, zeile, dz.DbContextDescriptor));
            Assert.Equal(4711, filiale.ID);
            // Trailing blanks from the column are trimmed.
            Assert.Equal("Konvertertest", filiale.Bezeichnung);
            // The region ID is resolved to the very region object held in the master data.
            Assert.Same(region, filiale.Region);
            // DBNull becomes null for a reference property.
            Assert.Null(filiale.Firma);
            // For an int property, DBNull becomes int.MinValue.
            Assert.Equal(int.MinValue, filiale.LocationRadiusMeter);
            Assert.Equal(7.5m, filiale.EinteilungStartStandard);
            // The colour is read by its name, after trimming.
            Assert.Equal(Color.Yellow, filiale.Farbe);
            // The same row again changes nothing.
            Assert.False(Mapping.setBusinessObjectValues(filiale, zeile, dz.DbContextDescriptor));

            var regel = new BOZeitstempelRegel();
            // Enum text is matched by name with the blank trimmed, and the call returns true here.
            Assert.True(ModifyPropperties.SetProperty(regel, nameof(BOZeitstempelRegel.RandZeitVorErsterSchicht1Aktion), "Nachfragen ", dz.DbContextDescriptor));
            Assert.Equal(BOZeitstempelRegel.AngleichAktion.Nachfragen, regel.RandZeitVorErsterSchicht1Aktion);
            // An int is also accepted for an enum property.
            ModifyPropperties.SetProperty(regel, nameof(BOZeitstempelRegel.NichtGeplant), 1, dz.DbContextDescriptor);
            Assert.Equal(BOZeitstempelRegel.AngleichAktion.NichtsTun, regel.NichtGeplant);
            // An unknown property name throws InvalidDataException instead of being ignored.
            Assert.Throws<InvalidDataException>(() => ModifyPropperties.SetProperty(filiale, "GibtEsNicht", 1, dz.DbContextDescriptor));
        }
    }
}
