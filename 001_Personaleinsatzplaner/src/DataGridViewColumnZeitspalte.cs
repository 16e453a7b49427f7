/*
 * Grid column for one part of the day, running from Startzeit to Stopzeit, with a
 * DataGridViewCellZeitspanne as cell template. Its cells use Startzeit and Dauer to turn a time
 * into a fraction of the cell width. A fractional Stopzeit removes their right border.
 */
using System;
using System.Drawing;

namespace Personaleinsatzplaner
{

    public class DataGridViewColumnZeitspalte : System.Windows.Forms.DataGridViewColumn, IComparable
    {
        public DataGridViewColumnZeitspalte(Decimal _startzeit, Decimal _stopzeit)
            : base(new DataGridViewCellZeitspanne())
        {
            this.Startzeit = _startzeit;
            this.Stopzeit = _stopzeit;
            // Dauer is fixed here. For example, 9.25 to 10 gives 0.75, so a cell time of 9.625
            // maps to (9.625 − 9.25) / 0.75 = 0.5.
            this.Dauer = _stopzeit - _startzeit;
        }

        public Decimal Startzeit
        {
            get;
            private set;
        }
        public Decimal StartzeitGerundet2Dec
        {
            get
            {
                return Startzeit.RoundTo4Digits().RoundTo2Digits();
            }
        }
        public Decimal Stopzeit
        {
            get;
            private set;
        }
        public Decimal StopzeitGerundet2Dec
        {
            get
            {
                return (Stopzeit.RoundTo4Digits()).RoundTo2Digits();
            }
        }
        public Decimal Dauer
        {
            get;
            private set;
        }

        public System.Drawing.Pen ZeitstempelPinsel
        {
            get;
            set;
        }
        public System.Drawing.Pen ZeitstempelKorrekturPinsel
        {
            get;
            set;
        }

        public int CompareTo(Object obj)
        {
            DataGridViewColumnZeitspalte g = obj as DataGridViewColumnZeitspalte;

            // Only start times are compared. An argument that is not a
            // DataGridViewColumnZeitspalte leaves g null, and this access then throws.
            return this.Startzeit.CompareTo(g.Startzeit);
        }
    }
}
