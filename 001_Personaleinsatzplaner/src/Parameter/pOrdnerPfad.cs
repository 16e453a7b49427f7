/*
 * Holds a folder path chosen with the folder browser editor. Its validation accepts the path only
 * if the directory exists at the moment isValid is called.
 */
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.IO;
using Tools;

namespace Personaleinsatzplaner.Parameter
{
    public class pOrdnerPfad : IParameterValidierung
    {
        [Editor(typeof(FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Verzeichnis { get; set; }

        /// <summary>
        /// Implemented explicitly, so isValid can be reached only through IParameterValidierung.
        /// Directory.Exists returns false for a null or empty path, which gives the not-found
        /// message.
        /// </summary>
        string IParameterValidierung.isValid(){
            return Directory.Exists(this.Verzeichnis) ? string.Empty : "Verzeichnis wurde nicht gefunden";
        }
    }
}
