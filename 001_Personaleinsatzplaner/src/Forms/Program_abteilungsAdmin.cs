using System.Windows.Forms;
using Personaleinsatzplaner.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// eine PictureBox welche wir brauchen beim Verwalten der Benutzerdaten
    /// </summary>
	internal class MaImageBox : PictureBox
	{
		/// <summary>
		/// Looks up the login account through the given DatenZentrum once, when the box is built;
		/// later changes to the employee do not refresh Benutzer.
		/// </summary>
		public MaImageBox(BOMitarbeiter mitarbeiter, DatenZentrum dz)
		{
			Benutzer = mitarbeiter.GetBenutzer(dz);
			Mitarbeiter = mitarbeiter;
		}
        public BOMitarbeiter Mitarbeiter{get; set;}
        public BOBenutzer Benutzer{ get; set; }
    }
    /// <summary>
    /// verbindung Mitarbeiter und Benutzer
    /// </summary>
    public class MitarbeiterUser{
        /// <summary>
        /// Pairs an employee with an account as given; neither argument is checked, so either may
        /// be null.
        /// </summary>
        public MitarbeiterUser(BOMitarbeiter mitarbeiter, BOBenutzer benutzer){
            Benutzer = benutzer;
            Mitarbeiter = mitarbeiter;
        }
        public BOMitarbeiter Mitarbeiter { get; set; }
        public BOBenutzer Benutzer { get; set; }
    }
}
