/*
 * Contract for objects that have a read-write System.Drawing color.
 */
using System.Drawing;

namespace Personaleinsatzplaner.Interface
{
    public interface IDatenfeldFarbe
    {
        Color Farbe { get; set; }
    }
}
