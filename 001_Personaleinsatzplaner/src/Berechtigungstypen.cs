/*
 * Permission kinds shown in the UI through EnumConstantDisplayName labels. The explicit values run
 * from 0 to 27 without gaps, so reordering the members does not change their numbers. Besides
 * single rights, the enum holds three graded scales: planning scope, scope for changing
 * assignments by branch, and scope for viewing team plans.
 */
using Tools.Enums;

namespace Personaleinsatzplaner
{
    public enum Berechtigungstypen
    {
        /// <summary>
        /// Zero means no permission and is also the enum's default value.
        /// </summary>
        [EnumConstantDisplayName("Keine")]
        Nichts = 0,
        [EnumConstantDisplayName("Stammdaten einsehen")]
        StammdatenEinsehen = 1,
        [EnumConstantDisplayName("Stammdaten ändern")]
        StammdatenAendern = 2,
        [EnumConstantDisplayName("Einsatzplanung öffnen")]
        EinsatzplanungOeffnen = 3,
        [EnumConstantDisplayName("Alle Einteilungen einsehen")]
        EinteilungFremdEinsehen = 4,
        /// <summary>
        /// Values 5 to 7 narrow planning from all employees to one's own employees to oneself.
        /// </summary>
        [EnumConstantDisplayName("Alle Mitarbeiter planen")]
        EinteilungAlleMitarbeiterAendern = 5,
        [EnumConstantDisplayName("Eigene Mitarbeiter planen")]
        EinteilungEigeneMitarbeiterAendern = 6,
        [EnumConstantDisplayName("Sich selber planen")]
        EinteilungEigenAendern = 7,
        [EnumConstantDisplayName("Eigene Einteilungen einsehen")]
        EinteilungEigenEinsehen = 8,
        /// <summary>
        /// Values 9 to 11 grade evaluation access by sensitivity.
        /// </summary>
        [EnumConstantDisplayName("Auswertung unsensibel einsehen")]
        AuswertungUnsensibelEinsehen = 9,
        [EnumConstantDisplayName("Auswertung sensibel einsehen")]
        AuswertungSensibelEinsehen = 10,
        [EnumConstantDisplayName("Auswertung sehr sensibel einsehen")]
        AuswertungSehrSensibelEinsehen = 11,
        [EnumConstantDisplayName("Einstellungen ändern")]
        EinstellungenAendern = 12,
        [EnumConstantDisplayName("Einstellungen einsehen")]
        EinstellungenEinsehen = 13,
        [EnumConstantDisplayName("Darf Sonstiges bestätigen")]
        DarfSonstigesBestaetigen = 14,
        [EnumConstantDisplayName("Darf Urlaub bestätigen")]
        DarfUrlaubBestaetigen = 15,
        [EnumConstantDisplayName("Umsatzplanung")]
        DarfUmsatzPlanen = 16,
        /// <summary>
        /// The UI label reads "Stundenübertrag" while the member is named DarfMonatuebertragen.
        /// </summary>
        [EnumConstantDisplayName("Stundenübertrag")]
        DarfMonatuebertragen = 17,

        /// <summary>
        /// Values 18 to 21 widen from nowhere to all branches, using the same labels as
        /// WoBerechtigung.
        /// </summary>
        [EnumConstantDisplayName("Nirgendwo planen")]
        NirgendwoEinteilungAendern = 18,
        [EnumConstantDisplayName("Eigene Stamm-Filiale planen")]
        EigeneStammFilialeEinteilungAendern = 19,
        [EnumConstantDisplayName("Eigene Stamm- & Springer-Filialen planen")]
        EigeneStammUndSpringerFilialenEinteilungAendern = 20,
        [EnumConstantDisplayName("Alle Filialen planen")]
        AlleFilialenEinteilungAendern = 21,

        /// <summary>
        /// Values 22 to 27 are the viewing scale. They add own-department and springer-department
        /// scopes before the all-branches value.
        /// </summary>
        [EnumConstantDisplayName("Nirgendwo einsehen")]
        NirgendwoTeamplanEinsehen = 22,
        [EnumConstantDisplayName("Eigene Stamm-Filiale einsehen")]
        EigeneStammFilialeTeamplanEinsehen = 23,
        [EnumConstantDisplayName("Eigene Stamm- & Springer-Filialen einsehen")]
        EigeneStammUndSpringerFilialenTeamplanEinsehen = 24,
        [EnumConstantDisplayName("Eigene Stamm-Abteilung einsehen")]
        EigeneStammAbteilungTeamplanEinsehen = 25,
        [EnumConstantDisplayName("Eigene Stamm- & Springer-Abteilungen einsehen")]
        EigeneStammUndSpringerAbteilungTeamplanEinsehen = 26,
        [EnumConstantDisplayName("Alle Filialen einsehen")]
        AlleFilialenTeamplanEinsehen = 27,
    }
}
