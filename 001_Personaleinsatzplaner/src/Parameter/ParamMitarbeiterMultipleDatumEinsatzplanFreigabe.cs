/*
 * Collects the settings for releasing employee schedules up to a cut-off date: the employees, the
 * date, an extend-only option, an option to create missing release links, and mail options.
 * isValid never returns an error. It normalises the input: it creates an empty employee list when
 * none is set and clamps the cut-off date into the supported range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tools;
using Tools.UITypeEditors;
using Personaleinsatzplaner.Presentation.Dialoge;

namespace Personaleinsatzplaner.Parameter
{
    public class ParamMitarbeiterMultipleDatumEinsatzplanFreigabe : IParameterValidierung
    {
        /// <summary>
        /// Kept as a string; the three-month limit also appears in the attachment property's
        /// description.
        /// </summary>
        public const string MaxMailMonths = "3";

        [TypeConverter(typeof(MitarbeiterListConverter))]
        [Editor(typeof(MitarbeiterNachAbtAuswahlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("Wer")]
        public List<BOMitarbeiter> Mitarbeiter { get; set; }

        [Category("Wann")]
        [Description("Benutzer dürfen bis maximal dieses Datum einsehen")]
        public DateTime? Stichtag { get; set; }

        [DisplayName("Nur verlängern")]
        [Description("Wenn bereits bei Mitarbeitern ein späteres Datum freigegeben wurde, das höhere Datum belassen bzw. Mitarbeiter überspringen.")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Wer")]
        public bool NurAusdehnenNichtEinschraenken { get; set; }

        [DisplayName("Freigaben erstellen")]
        [Description("Freigabelinks erstellen für Benutzer die bisher noch keinen Link zum eigenen Einsatzplan haben. Erfordert Berechtigung zum Stammdaten ändern.")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Wie")]
        public bool FehlendeFreigabelinksErstellen { get; set; }

        /// <summary>
        /// Defaults to true, as does the attachment option, so a new instance sends mail with the
        /// timesheet attached unless the user turns these off.
        /// </summary>
        [DisplayName("Mail senden")]
        [Description("Mitarbeiter via Mail (bevorzugt privat) informieren und Link zum Plan schicken")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Mail")]
        public bool MailSenden { get; set; } = true;

        [DisplayName("Anmerkung")]
        [Description("Hinweis warum Plan angepasst wurde - zB 'Umplanung wegen Krankenstand'. Die Anmerkung wird nicht in Ellemex gespeichert, sondern nur der Mail an die Mitarbeiter hinzugefügt.")]
        [Category("Mail")]
        public string MailAnmerkung { get; set; }

        [DisplayName("Stundenblatt anhängen")]
        [Description("Stundenblatt ab heute bis zum Stichtag als Anhang mitsenden (max 3 Monate) ")]
        [TypeConverter(typeof(BooleanconverterDE))]
        [Category("Mail")]
        public bool IndividuellesStundenblattAlsAnhang { get; set; } = true;

        public string isValid()
        {
            if (this.Mitarbeiter == null)
                this.Mitarbeiter = new List<BOMitarbeiter>();
            // A null Stichtag compares false against both bounds and stays null. Example: a date
            // past SUPPORTED_DATETIME_MAX is replaced by that maximum, and a date before the
            // minimum by the minimum.
            if (this.Stichtag > statischeVariablen.SUPPORTED_DATETIME_MAX)
                this.Stichtag = statischeVariablen.SUPPORTED_DATETIME_MAX;
            else if (this.Stichtag < statischeVariablen.SUPPORTED_DATETIME_MIN)
                this.Stichtag = statischeVariablen.SUPPORTED_DATETIME_MIN;

            return string.Empty;
        }
    }
}
