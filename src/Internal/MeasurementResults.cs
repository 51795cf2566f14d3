/*
 * Builds the four read-only results of the 20 dB bandwidth measurement: peak power in dBm, and
 * bandwidth, low frequency and high frequency in hertz. Each result starts as NaN and accepts any
 * value between negative and positive infinity. Each also gets a MeasurementResultStateChecker
 * given the measurement-enabled tag. Measurement.CreateResults calls this on demand, gets a fresh
 * list each time, and takes peak power as the primary result.
 */
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal
{
    using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
    using NationalInstruments.InstrumentFramework.RFSigAn;

    /// <summary>
    /// Instances are never needed; the single method is static.
    /// </summary>
    internal sealed class MeasurementResults
    {
        /// <summary>
        /// Same folder string as the settings, so results sit beside them.
        /// </summary>
        private static readonly string MeasurementFolder = "20dBBandwidth";
        /// <summary>
        /// Passed to each result's state checker.
        /// </summary>
        private static readonly string MeasurementEnabledTag = AttributeTag.XdBBandwidthMeasurementEnabled.ToString();

        public static IEnumerable<IDriverAttribute> CreateMeasurementResults()
        {
            var results = new List<IDriverAttribute>();

            // Peak power is the primary result, and its dBm values go through LogUnitsFormatter.
            results.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RuntimeChange,
                11542535,
                new Dictionary<string, int>() {
                    { "BTSignal", 0 },
                    { "BTResult", 0 }
                },
                true,
                true,
                "Peak Power",
                AttributeTag.XdBBandwidthTracePeakPower.ToString(),
                MeasurementFolder,
                new MeasurementResultStateChecker(MeasurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.DecibelMilliwatts),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new LogUnitsFormatter(),
                true));

            // Bandwidth is stored under the occupied-bandwidth tag and shown through
            // FrequencyFormatter.
            results.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RuntimeChange,
                11542536,
                new Dictionary<string, int>() {
                    { "BTSignal", 0 },
                    { "BTResult", 0 }
                },
                true,
                true,
                "Bandwidth",
                AttributeTag.XdBBandwidthTraceOccupiedBandwidth.ToString(),
                MeasurementFolder,
                new MeasurementResultStateChecker(MeasurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Hertz),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new FrequencyFormatter(),
                true));

            // Low Frequency is stored under the trace start frequency tag.
            results.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RuntimeChange,
                11542538,
                new Dictionary<string, int>() {
                    { "BTSignal", 0 },
                    { "BTResult", 0 }
                },
                true,
                true,
                "Low Frequency",
                AttributeTag.XdBBandwidthTraceStartFrequency.ToString(),
                MeasurementFolder,
                new MeasurementResultStateChecker(MeasurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Hertz),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new FrequencyFormatter(),
                true));

            // High Frequency is stored under the trace stop frequency tag.
            results.Add(AttributeFactory.CreateDoubleAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RuntimeChange,
                11542537,
                new Dictionary<string, int>() {
                    { "BTSignal", 0 },
                    { "BTResult", 0 }
                },
                true,
                true,
                "High Frequency",
                AttributeTag.XdBBandwidthTraceStopFrequency.ToString(),
                MeasurementFolder,
                new MeasurementResultStateChecker(MeasurementEnabledTag),
                double.NaN,
                new DefaultMetricUnitsChecker(Units.Hertz),
                new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity),
                new FrequencyFormatter(),
                true));

            return results;
        }
    }
}
