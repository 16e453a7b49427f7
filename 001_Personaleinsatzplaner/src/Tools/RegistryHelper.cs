using System;
using System.Globalization;
using Microsoft.Win32;

namespace Tools
{
    /// <summary>Einstellungen des Internet Explorers (auch vom WebBrowser-Steuerelement genutzt) in der Registry des Benutzers.</summary>
    public static class RegistryHelper
    {
        private const string PageSetup = @"Software\Microsoft\Internet Explorer\PageSetup";
        private const string ZoneMap = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains";

        /// <summary>Trägt subdomain.domain für das Protokoll in die Zone "Vertrauenswürdige Sites" ein; Fehler werden ignoriert.</summary>
        public static void TryAddTrustedWebsite(string domain, string subdomain, string protokoll)
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey($@"{ZoneMap}\{domain}\{subdomain}"))
                    key?.SetValue(protokoll, 2, RegistryValueKind.DWord);
            }
            catch (Exception) { }
        }

        private static string[,] Werte(string kopfzeile, string fusszeile, decimal oben, decimal unten, decimal links, decimal rechts, bool hintergrundDrucken)
        {
            string Zoll(decimal d) => d.ToString("0.#####", CultureInfo.InvariantCulture);
            return new[,]
            {
                { "header", kopfzeile ?? string.Empty }, { "footer", fusszeile ?? string.Empty },
                { "margin_top", Zoll(oben) }, { "margin_bottom", Zoll(unten) }, { "margin_left", Zoll(links) }, { "margin_right", Zoll(rechts) },
                { "Print_Background", hintergrundDrucken ? "yes" : "no" },
            };
        }

        /// <summary>Ob die Druckeinstellungen (Kopf-/Fußzeile, Ränder in Zoll, Hintergrund drucken) schon so gesetzt sind.</summary>
        public static bool checkIEPrintSettings(string kopfzeile, string fusszeile, decimal oben, decimal unten, decimal links, decimal rechts, bool hintergrundDrucken)
        {
            var w = Werte(kopfzeile, fusszeile, oben, unten, links, rechts, hintergrundDrucken);
            using (var key = Registry.CurrentUser.OpenSubKey(PageSetup))
            {
                if (key == null) return false;
                for (int i = 0; i < w.GetLength(0); i++)
                    if (key.GetValue(w[i, 0]) as string != w[i, 1]) return false;
                return true;
            }
        }

        public static void setIEPrintSettings(string kopfzeile, string fusszeile, decimal oben, decimal unten, decimal links, decimal rechts, bool hintergrundDrucken)
        {
            var w = Werte(kopfzeile, fusszeile, oben, unten, links, rechts, hintergrundDrucken);
            using (var key = Registry.CurrentUser.CreateSubKey(PageSetup))
                for (int i = 0; i < w.GetLength(0); i++)
                    key.SetValue(w[i, 0], w[i, 1], RegistryValueKind.String);
        }
    }
}
