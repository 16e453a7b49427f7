/*
 * Builds the image list for the master-data explorer and returns, for any record, the key of its
 * icon in that list. Both methods share one key scheme: three fixed keys, the short type name for
 * record types with their own icon, and "Status_" or "Filiale_" plus the ID for statuses and
 * branches, which get coloured squares. The list must come from the same data centre whose
 * statuses and branches appear in the tree, or their keys have no image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Personaleinsatzplaner.Properties;

namespace Personaleinsatzplaner.Presentation
{
    /// <summary>
    /// Icons of the master-data explorer: one image list holds an icon per record type, a colour
    /// square per status and per branch, and the keys to pick them for a tree node.
    /// </summary>
    public static class View
    {
        /// <summary>
        /// Key of the general icon, used for null and for any type without an icon of its own.
        /// </summary>
        private const string KeyStandard = "Stammdaten";

        public static string getImageListIconsExplorerKeyForCalendar => "Kalender";

        public static string getImageListIconsExplorerKeyForMaInAbtRolle => "RolleInnerhalbAbteilung";

        /// <summary>
        /// Record types with an icon of their own; every other type gets the general master-data
        /// icon.
        /// </summary>
        private static Dictionary<Type, Func<Bitmap>> TypIcons => new Dictionary<Type, Func<Bitmap>>
        {
            { typeof(BOMitarbeiter), () => Resources.Person },
            { typeof(BOBenutzer), () => Resources.User },
            { typeof(BOBenutzertyp), () => Resources.schluessel },
            { typeof(BOAbteilung), () => Resources.Team },
            { typeof(BOStatustyp), () => Resources.statusGruppe },
            { typeof(BOAufgabentyp), () => Resources.Task },
            { typeof(BOTraining), () => Resources.TaskNeu_16 },
            { typeof(BOFeiertag), () => Resources.Kalender },
            { typeof(BOPlanansichtmodus), () => Resources.Ansicht },
            { typeof(BOOeffnungszeitRegelSammlung), () => Resources.Oeffnungszeiten },
            { typeof(BOAbonnement), () => Resources.Mail },
            { typeof(BOUeberstundentyp), () => Resources.Stundenabrechnung },
            { typeof(BOEinteilngsVorlage), () => Resources.kopieren },
        };

        public static ImageList getImageListIconsExplorer(DatenZentrum datenZentrum)
        {
            // Every image is shown at 16x16 pixels, in 32 bit colour.
            var il = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
            il.Images.Add(KeyStandard, Resources.Stammdaten);
            il.Images.Add(getImageListIconsExplorerKeyForCalendar, Resources.Kalender);
            // Reuses the employee icon under a key of its own.
            il.Images.Add(getImageListIconsExplorerKeyForMaInAbtRolle, Resources.Person);
            // TypIcons builds a new dictionary on every access; calling each function here loads
            // the image.
            foreach (var typIcon in TypIcons)
            {
                // The key is the short type name, for example "BOMitarbeiter", which
                // getImageListIconsExplorerKey also returns.
                il.Images.Add(typIcon.Key.Name, typIcon.Value());
            }
            foreach (var status in datenZentrum.Statusse.Values)
            {
                // A status with ID 7 gets the key "Status_7" and a square in its colour.
                il.Images.Add(getImageListIconsExplorerKey(status), CreateFilialImage(status.Farbe));
            }
            foreach (var filiale in datenZentrum.Filialen.Values)
            {
                il.Images.Add(getImageListIconsExplorerKey(filiale), CreateFilialImage(filiale.Farbe));
            }
            return il;
        }

        /// <summary>
        /// Status and branch are tested first because their keys depend on the ID, not the type.
        /// </summary>
        public static string getImageListIconsExplorerKey(object dk)
        {
            switch (dk)
            {
                case BOEinteilungStatus status: return "Status_" + status.ID;
                case BOFiliale filiale: return "Filiale_" + filiale.ID;
                case null: return KeyStandard;
            }
            // Matches the exact runtime type only, so a derived type not listed in TypIcons gets
            // the general icon.
            return TypIcons.ContainsKey(dk.GetType()) ? dk.GetType().Name : KeyStandard;
        }

        /// <summary>
        /// A 16x16 square in the given colour with a dark frame.
        /// </summary>
        public static Image CreateFilialImage(Color farbe)
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(farbe))
            {
                // Fills pixels 1 to 14 in both directions, so a one-pixel edge stays transparent.
                g.FillRectangle(brush, 1, 1, 14, 14);
                // A width of 13 draws the frame from pixel 1 to 14 inclusive, on the edge of the
                // fill.
                g.DrawRectangle(Pens.DimGray, 1, 1, 13, 13);
            }
            // The Graphics and brush are disposed, but the bitmap goes to the caller.
            return bmp;
        }
    }
}
