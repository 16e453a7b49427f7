namespace Personaleinsatzplaner.Properties
{
    /// <summary>The program's images (Resources.resx); each is a blank placeholder.</summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Personaleinsatzplaner.Properties.Resources", typeof(Resources).Assembly);

        private static global::System.Drawing.Bitmap Bild(string name) => (global::System.Drawing.Bitmap)ResourceManager.GetObject(name);

        internal static global::System.Drawing.Bitmap Ansicht => Bild(nameof(Ansicht));
        internal static global::System.Drawing.Bitmap Ansicht_Bearbeiten => Bild(nameof(Ansicht_Bearbeiten));
        internal static global::System.Drawing.Bitmap Auswertung => Bild(nameof(Auswertung));
        internal static global::System.Drawing.Bitmap Einsatzplanung_Filiale => Bild(nameof(Einsatzplanung_Filiale));
        internal static global::System.Drawing.Bitmap Einsatzplanung_Mitarbeiter => Bild(nameof(Einsatzplanung_Mitarbeiter));
        internal static global::System.Drawing.Bitmap Einsatzplanung_Monatsplanung => Bild(nameof(Einsatzplanung_Monatsplanung));
        internal static global::System.Drawing.Bitmap Einsatzplanung_ZoomIn => Bild(nameof(Einsatzplanung_ZoomIn));
        internal static global::System.Drawing.Bitmap Filter => Bild(nameof(Filter));
        internal static global::System.Drawing.Bitmap Freizeit => Bild(nameof(Freizeit));
        internal static global::System.Drawing.Bitmap Kalender => Bild(nameof(Kalender));
        internal static global::System.Drawing.Bitmap Krankmeldung => Bild(nameof(Krankmeldung));
        internal static global::System.Drawing.Bitmap Mail => Bild(nameof(Mail));
        internal static global::System.Drawing.Bitmap Oeffnungszeiten => Bild(nameof(Oeffnungszeiten));
        internal static global::System.Drawing.Bitmap Person => Bild(nameof(Person));
        internal static global::System.Drawing.Bitmap Stammdaten => Bild(nameof(Stammdaten));
        internal static global::System.Drawing.Bitmap Stetoskop => Bild(nameof(Stetoskop));
        internal static global::System.Drawing.Bitmap Stundenabrechnung => Bild(nameof(Stundenabrechnung));
        internal static global::System.Drawing.Bitmap Task => Bild(nameof(Task));
        internal static global::System.Drawing.Bitmap TaskNeu_16 => Bild(nameof(TaskNeu_16));
        internal static global::System.Drawing.Bitmap Team => Bild(nameof(Team));
        internal static global::System.Drawing.Bitmap User => Bild(nameof(User));
        internal static global::System.Drawing.Bitmap abbrechen => Bild(nameof(abbrechen));
        internal static global::System.Drawing.Bitmap about => Bild(nameof(about));
        internal static global::System.Drawing.Bitmap aktualisieren => Bild(nameof(aktualisieren));
        internal static global::System.Drawing.Bitmap aussteigen => Bild(nameof(aussteigen));
        internal static global::System.Drawing.Bitmap bearbeiten => Bild(nameof(bearbeiten));
        internal static global::System.Drawing.Bitmap benutzer_wechseln => Bild(nameof(benutzer_wechseln));
        internal static global::System.Drawing.Bitmap einstellungen => Bild(nameof(einstellungen));
        internal static global::System.Drawing.Bitmap errorSmiley => Bild(nameof(errorSmiley));
        internal static global::System.Drawing.Bitmap hackerl => Bild(nameof(hackerl));
        internal static global::System.Drawing.Bitmap komprimieren => Bild(nameof(komprimieren));
        internal static global::System.Drawing.Bitmap kopieren => Bild(nameof(kopieren));
        internal static global::System.Drawing.Bitmap loeschen => Bild(nameof(loeschen));
        internal static global::System.Drawing.Bitmap neu => Bild(nameof(neu));
        internal static global::System.Drawing.Bitmap oeffnen => Bild(nameof(oeffnen));
        internal static global::System.Drawing.Bitmap question_symbol => Bild(nameof(question_symbol));
        internal static global::System.Drawing.Bitmap save => Bild(nameof(save));
        internal static global::System.Drawing.Bitmap schliessen_alle => Bild(nameof(schliessen_alle));
        internal static global::System.Drawing.Bitmap schluessel => Bild(nameof(schluessel));
        internal static global::System.Drawing.Bitmap statusGruppe => Bild(nameof(statusGruppe));
        internal static global::System.Drawing.Bitmap umsatzplanung => Bild(nameof(umsatzplanung));
        internal static global::System.Drawing.Bitmap verbindung_suchen => Bild(nameof(verbindung_suchen));
        internal static global::System.Drawing.Bitmap verschieben => Bild(nameof(verschieben));
        internal static global::System.Drawing.Bitmap wiederholen => Bild(nameof(wiederholen));
        internal static global::System.Drawing.Bitmap zuruecksetzen => Bild(nameof(zuruecksetzen));
    }
}
