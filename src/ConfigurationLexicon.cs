namespace NationalInstruments.InstrumentFramework.RFmx.BT
{
    /// <summary>
    /// The names under which the BT mode keeps configurations.
    /// </summary>
    internal static class ConfigurationLexicon
    {
        public const string TwentydBBandwidthTrace = "20dBBandwidthTrace";
    }
}
