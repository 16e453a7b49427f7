using System;

namespace Personaleinsatzplaner
{
    /// <summary>
    /// Markierung von Funktionen, die erst mit einer bestimmten Berechtigung aufgerufen werden dürfen. 
    /// Die Abfrage, ob die Berechtigung für einen Benutzer vorliegt, erfolgt durch z.B. GUILauncher
    /// </summary>
    /// <remarks><seealso cref="GUILauncher"/>, <seealso cref="Berechtigungstypen"/></remarks>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class Zugriffsberechtigung : Attribute
    {
        #region Properties

        /// <summary>
        /// Permission a caller must hold before the marked function may run.
        /// </summary>
        public Berechtigungstypen BenoetigteBerechtigung;

        #endregion Properties

        #region Constructor(s)

        public Zugriffsberechtigung(Berechtigungstypen _BenoetigteBerechtigung)
        {
            this.BenoetigteBerechtigung = _BenoetigteBerechtigung;
        }

        #endregion Constructor(s)

        #region Methods

        /// <summary>
        /// Types without the attribute need no permission and yield Nichts.
        /// </summary>
        public static Berechtigungstypen GetFromType(Type _Typ)
        {
            Zugriffsberechtigung zb = (Zugriffsberechtigung)Attribute.GetCustomAttribute(_Typ, typeof(Zugriffsberechtigung));
            if (zb != null) return zb.BenoetigteBerechtigung;
            return Berechtigungstypen.Nichts;
        }

        #endregion Methods
    }
}
