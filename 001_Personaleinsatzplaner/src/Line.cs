/*
 * Immutable span on a 0–100 scale whose bounds are checked on construction. For every line, the
 * cell draws the top and bottom edges. A vertical mark is added at start when first is set and at
 * stop when last is set.
 */
using System;

namespace Personaleinsatzplaner
{
    public class Line
    {
        public Line(decimal pStart, decimal pStop, bool pFirst, bool pLast)
        {
            if (pStart < 0 || pStart >= 100) throw new ArgumentException(String.Format("Linie muss Startpunkt im Bereich [0...100[ haben, liegt aber bei {0}", pStart));
            if (pStop <= 0 || pStop > 100) throw new ArgumentException(String.Format("Linie muss Stoppunkt im Bereich ]0... 100] haben, liegt aber bei {0}", pStop));
            // Equal bounds pass, so 50 to 50 is accepted, and 0 to 100 is the widest span allowed.
            if (pStart > pStop) throw new ArgumentException("Stop von Linie muss mindestens so groß sein als Start");
            this.start = pStart;
            this.stop = pStop;
            this.first = pFirst;
            this.last = pLast;
        }
        public bool first { get; private set; }
        public bool last { get; private set; }
        /// <summary>
        /// [0...100[
        /// </summary>
        public decimal start { get; private set; }
        /// <summary>
        /// ]0...100]
        /// </summary>
        public decimal stop { get; private set; }
    }
}
