using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.BT
{
    internal static class StaticModeOperations
    {
        /// <summary>
        /// Fetches the 20dB Bandwidth spectrum, in dBm, from the instrument's driver session.
        /// </summary>
        public static float[] FetchTwentydBBandwidthSpectrum(InstrumentSession session)
        {
            return session.TwentydBBandwidthSpectrum;
        }
    }
}
