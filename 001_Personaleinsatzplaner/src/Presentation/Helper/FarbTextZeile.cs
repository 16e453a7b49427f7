/*
 * One coloured text line inside a grid cell, optionally followed by a bottom rule.
 */
using System.Drawing;

namespace Personaleinsatzplaner.Presentation.Helper
{
    public class FarbTextZeile
    {
        public string Text { get; set; }
        public Color Farbe { get; set; } = Color.White;
        public bool RahmenUnten { get; set; }
    }
}
