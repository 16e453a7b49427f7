/*
 * Collects the options for an organisation chart export, edited in a property grid: which fields
 * to show, photo size, an optional output file, the key date, the selected employees, how many
 * levels of subordinates to add, and the page break grouping. The visible Speicherort string is a
 * view over the hidden Speicherpfad FileInfo, and only its setter checks the path.
 */
using Personaleinsatzplaner.Presentation.Dialoge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using TC = Tools.UITypeEditors;
using PE = Personaleinsatzplaner;
using System.IO;

namespace Personaleinsatzplaner.Parameter
{
    public class ExportOrganigramm
    {
        [Category("Anzeige")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        public bool Abteilung { get; set; }
        
        [Category("Info")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]        
        public bool Aufgabengebietbeschreibung { get; set; }
        
        [Category("Anzeige")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        public bool Filiale { get; set; }

        /// <summary>
        /// Fotobreite and Fotohoehe below size the photo shown when this flag is set.
        /// </summary>
        [Category("Anzeige-Foto")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        public bool Foto { get; set; }

        [Category("Anzeige-Foto")]
        [DefaultValue("40")]
        public int Fotobreite { get; set; }

        [Category("Anzeige-Foto")]
        [DefaultValue("60")]
        [DisplayName("Fotohöhe")]        
        public int Fotohoehe { get; set; }

        [Category("Anzeige")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        public bool Id { get; set; }


        [Category("Anzeige-Name")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        [DisplayName("Vorname")]
        public bool VorName { get; set; }

        [Category("Anzeige-Name")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        [DisplayName("Nachname")]
        public bool NachName { get; set; }

        [Category("Ausgabe")]
        [Description("Optional. zB c:\\temp\\organigramm.html")]
        [Editor(typeof(SaveFileNameEditor), typeof(UITypeEditor))]
        public string Speicherort
        {
            // Returns null until a valid path has been accepted by the setter.
            get
            {
                if (Speicherpfad != null)
                    return Speicherpfad.FullName;
                else
                    return null;
            }
            // An invalid value is dropped silently and the previous Speicherpfad stays, so the
            // grid shows the old path again. Null and empty strings raise ArgumentException
            // subclasses and are caught here.
            set
            {
                FileInfo fileinfo = null;
                bool validerSpeicherort = false;
                try
                {
                    fileinfo = new FileInfo(value);
                    // A relative name such as "org.html" is rejected even if its resolved folder
                    // exists, because the path must be rooted.
                    validerSpeicherort = fileinfo.Directory.Exists && Path.IsPathRooted(value);
                }
                catch (ArgumentException)
                {

                }
                catch (PathTooLongException)
                {
                }
                catch (NotSupportedException)
                {
                }

                if (validerSpeicherort)
                    Speicherpfad = fileinfo;
            }
        }

        [Browsable(false)]
        public FileInfo Speicherpfad { get; set; }

        [Category("Anzeige")]
        [TypeConverter(typeof(TC.BooleanconverterDE))]
        public bool Wochenstunden { get; set; }

        [Category("Wann")]
        public DateTime Stichtag { get; set; }

        [Category("Wer")]        
        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(UITypeEditor))]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        /// <summary>
        /// Depth 0 adds no subordinates; 1 adds the direct reports of each selected employee.
        /// </summary>
        [Category("Wer")]
        [DisplayName("Unsterstellte bis Ebene")]
        [Description("Zeige zu allen ausgewählten Mitarbeitern auch unterstellte Mitarbeiter bis zu einer Tiefe von x (zB 1)")]
        public int Unterebenen { get; set; }


        [Category("Seitenumbruch")]
        public PE.Enumeration.BoolFilialeAbteilungMitarbeiter Gruppierung { get; set; }

    }
}
