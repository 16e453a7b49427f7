/*
 * Unit test for BOBeschaeftigungstyp.GetDurchrechnungszeitraum. It builds types from a start month
 * and a period length in months, then checks which period contains a given date. Assert.AreEqual
 * compares the results with Equals on TimePeriod.
 */
using Personaleinsatzplaner;
using System;
using Tools.Time;

namespace Personaleinsatzplaner
{
    [Microsoft.VisualStudio.TestTools.UnitTesting.TestClass]
    public class TestBeschaefitungstyp
    {
        [Microsoft.VisualStudio.TestTools.UnitTesting.TestMethod]
        public void CheckDurchrechnungszeitraum()
        {
            BOBeschaeftigungstyp bT;
            TimePeriod expectedTimePeriol;
            //Testfall 1 vom 1 bis 12 monat
            bT = new BOBeschaeftigungstyp()
            {
                DZStartMonat1 = 1,
                DZAnzahlMonate = 12
            };
            expectedTimePeriol = new TimePeriod(new DateTime(2018, 1, 1), new DateTime(2018, 12, 31));
            // The first and last day of the year and the edges of January and December must all
            // map to the same calendar-year period.
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(bT.GetDurchrechnungszeitraum(new DateTime(2018, 1, 1)), expectedTimePeriol);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(bT.GetDurchrechnungszeitraum(new DateTime(2018, 1, 31)), expectedTimePeriol);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(bT.GetDurchrechnungszeitraum(new DateTime(2018, 12, 1)), expectedTimePeriol);
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(bT.GetDurchrechnungszeitraum(new DateTime(2018, 12, 31)), expectedTimePeriol);

            //Testfall 2 vom 2 bis 6 monat
            bT = new BOBeschaeftigungstyp();
            bT.DZStartMonat1 = 2;
            bT.DZAnzahlMonate = 6;
            // With start month 2 and six-month periods, 1 January 2018 falls in the period from
            // August 2017 to January 2018, so the result must reach back into the previous year.
            expectedTimePeriol = new TimePeriod(new DateTime(2017, 8, 1), new DateTime(2018, 1, 31));
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(bT.GetDurchrechnungszeitraum(new DateTime(2018, 1, 1)), expectedTimePeriol);

            //Testfall 3 vom 09 bis 12 monat
            bT = new BOBeschaeftigungstyp();
            bT.DZStartMonat1 = 9;
            bT.DZAnzahlMonate = 12;
            // A July date comes before the September start month, so the expected period is the
            // one that began in September of the previous year.
            expectedTimePeriol = new TimePeriod(new DateTime(2017, 9, 1), new DateTime(2018, 8, 31));
            Microsoft.VisualStudio.TestTools.UnitTesting.Assert.AreEqual(bT.GetDurchrechnungszeitraum(new DateTime(2018, 7, 1)), expectedTimePeriol);
        }
    }
}
