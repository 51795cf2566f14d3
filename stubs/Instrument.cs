// Stand-in for the instrument and its driver session, which can't be had here: a plain holder of what a
// measurement on the instrument returned, as the example or a test puts it in. It computes nothing.
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    public sealed class InstrumentSession
    {
        /// <summary>
        /// Result values by attribute identifier.
        /// </summary>
        public Dictionary<int, double> Results { get; } = new Dictionary<int, double>();

        /// <summary>
        /// The 20dB Bandwidth spectrum, in dBm.
        /// </summary>
        public float[] TwentydBBandwidthSpectrum { get; set; }
    }
}
