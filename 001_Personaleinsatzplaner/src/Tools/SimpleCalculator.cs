using System;
using System.Data;
using System.Globalization;

namespace Tools
{
    public static class SimpleCalculator
    {
        /// <summary>Rechnet einen Ausdruck mit Zahlen (Dezimalpunkt), + - * / und Klammern aus, z.B. "12.5*1.2".</summary>
        /// <exception cref="Exception">ungültiger Ausdruck</exception>
        public static decimal EvaluateExpression(string ausdruck)
        {
            using (var tabelle = new DataTable { Locale = CultureInfo.InvariantCulture })
                return Convert.ToDecimal(tabelle.Compute(ausdruck, string.Empty), CultureInfo.InvariantCulture);
        }
    }
}
