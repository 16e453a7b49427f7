/*
 * Turns break settings into an ordered list of thresholds, each giving the break owed once working
 * hours exceed a limit. The constructor adds short, long and very long limits in that order,
 * skipping any whose start hour is not positive. The lookups scan from the end, so they find the
 * highest limit only when the settings ascend.
 */
using Personaleinsatzplaner.BusinessModell.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Personaleinsatzplaner.Berechnungen.Pause
{
    /// <summary>
    /// One threshold: beyond AbStunden hours of work a break of Dauer hours is due; both values
    /// must pass IsBetweenEE(0, 24), else ArgumentException names the parameter.
    /// </summary>
    public class Pausengrenze
    {
        public Pausengrenze(decimal abStunden, decimal dauer, bool abstandVerpflichtend)
        {
            if (!abStunden.IsBetweenEE(0, 24)) throw new ArgumentException(nameof(abStunden));
            if (!dauer.IsBetweenEE(0, 24)) throw new ArgumentException(nameof(dauer));
            this.AbStunden = abStunden;
            this.Dauer = dauer;
            this.AbstandVerpflichtend = abstandVerpflichtend;
        }

        public decimal AbStunden { get; private set; }
        public decimal Dauer { get; private set; }
        public bool AbstandVerpflichtend { get; private set; }
    }

    public class PauseneinstellungHelper
    {
        public Pausengrenze PausenGrenzeVerpflichtend;

        public List<Pausengrenze> PausenGrenzen = new List<Pausengrenze>();
        public PauseneinstellungHelper(IPauseneinstellungen pauseneinstellungen)
        {
            this.Pauseneinstellungen = pauseneinstellungen;
            if (this.Pauseneinstellungen.KurzePauseAbStd > 0)
                this.PausenGrenzen.Add(new Pausengrenze(this.Pauseneinstellungen.KurzePauseAbStd, this.Pauseneinstellungen.DauerKurzePause, pauseneinstellungen.KurzePauseAbstandVerpflichtend));
            if (this.Pauseneinstellungen.LangePauseAbStd > 0)
                this.PausenGrenzen.Add(new Pausengrenze(this.Pauseneinstellungen.LangePauseAbStd, this.Pauseneinstellungen.DauerLangePause, pauseneinstellungen.LangePauseAbstandVerpflichtend));
            if (this.Pauseneinstellungen.SehrLangePauseAbStd > 0)
                this.PausenGrenzen.Add(new Pausengrenze(this.Pauseneinstellungen.SehrLangePauseAbStd, this.Pauseneinstellungen.DauerSehrLangePause, true));
            this.PausenregelnVorhanden = this.PausenGrenzen.Count > 0;
            // Null when no added threshold requires spacing.
            this.PausenGrenzeVerpflichtend = PausenGrenzen.FirstOrDefault(x => x.AbstandVerpflichtend);
        }

        public bool PausenregelnVorhanden { get; }
        public Pausengrenze GetPausenregelFuerDauerArbeitszeit(decimal DauerArbeitzeit)
        {
            // Strictly less than, so with limits 6h→0.5 and 9h→0.75, exactly 6 hours yields null,
            // while 7 hours yields the 6h limit.
            return this.PausenGrenzen.LastOrDefault(x => x.AbStunden < DauerArbeitzeit);
        }
        public decimal GetErforderlichePausenzeitDauer(decimal DauerArbeitzeit)
        {
            var grenze = this.GetPausenregelFuerDauerArbeitszeit(DauerArbeitzeit);
            return grenze?.Dauer ?? 0;
        }

        public decimal GetErforderlichePausenzeitDauerEinzufuegen(decimal DauerDerSchichtVonStartBisEndeInklUnbekannterPausendauer)
        {
            for (int i = PausenGrenzen.Count - 1; i >= 0; i--)
            {
                // The span still contains the break being inserted, so limit i is raised by the
                // previous limit's break. With 6h→0.5 and 9h→0.75: span 9.4 fails 9+0.5 and
                // returns 0.5; span 9.6 returns 0.75.
                if (PausenGrenzen[i].AbStunden + (i > 0 ? PausenGrenzen[i - 1].Dauer : 0) < DauerDerSchichtVonStartBisEndeInklUnbekannterPausendauer)
                {
                    return PausenGrenzen[i].Dauer;
                }
            }
            return 0;
        }

        public IPauseneinstellungen Pauseneinstellungen { get; }

        public bool AbstandVerpflichtend { get { return this.PausenGrenzeVerpflichtend != null; } }
    }
}
