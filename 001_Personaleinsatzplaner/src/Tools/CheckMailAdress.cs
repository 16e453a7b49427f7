using System;
using System.Net.Mail;

namespace Tools
{
    public static class CheckMailAdress
    {
        /// <summary>Ob der Text genau eine Mailadresse (ohne Anzeigenamen) mit Punkt in der Domain ist.</summary>
        public static bool IsValidEmail(string adresse)
        {
            if (string.IsNullOrWhiteSpace(adresse)) return false;
            try
            {
                var m = new MailAddress(adresse.Trim());
                return m.Address == adresse.Trim() && m.Host.Contains(".") && !m.Host.EndsWith(".");
            }
            catch (FormatException) { return false; }
        }
    }
}
