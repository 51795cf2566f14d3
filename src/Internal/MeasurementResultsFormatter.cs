/*
 * Uses the base results formatter as is, overriding nothing.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal
{
    internal class MeasurementResultsFormatter : BaseMeasurementResultsFormatter
    { }
}
