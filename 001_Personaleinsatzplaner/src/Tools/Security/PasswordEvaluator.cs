using System.Linq;

namespace Tools.Security
{
    /// <summary>Prüft ein Passwort auf Mindestlänge und Vielfalt der Zeichen.</summary>
    public class PasswordEvaluator
    {
        private const int MindestLaenge = 8;
        private readonly string passwort;

        public PasswordEvaluator(string passwort)
        {
            this.passwort = passwort ?? string.Empty;
        }

        /// <summary>Leer, wenn das Passwort sicher genug ist, sonst die Gründe (je Zeile einer).</summary>
        public string GetWeakness()
        {
            string erg = string.Empty;
            if (passwort.Length < MindestLaenge)
                erg += $"Mindestens {MindestLaenge} Zeichen verwenden.\n";
            int arten = new[] { passwort.Any(char.IsLower), passwort.Any(char.IsUpper), passwort.Any(char.IsDigit), passwort.Any(c => !char.IsLetterOrDigit(c)) }.Count(x => x);
            if (arten < 3)
                erg += "Mindestens drei der vier Zeichenarten verwenden: Kleinbuchstaben, Großbuchstaben, Ziffern, Sonderzeichen.\n";
            return erg;
        }
    }
}
