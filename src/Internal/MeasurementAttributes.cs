/*
 * Builds the four settings of the 20 dB bandwidth measurement: the enabled switch, averaging on or
 * off, averaging count, and a switch for all traces. Each is read-write, changeable at run time,
 * and filed under one folder. A new list is built on every call, and Measurement.CreateAttributes
 * finds the enabled attribute in it by tag.
 */
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal
{
    internal static class MeasurementAttributes
    {
        /// <summary>
        /// MeasurementResults uses the same folder string, so settings and results are grouped
        /// together.
        /// </summary>
        private const string MeasurementFolder = "20dBBandwidth";

        public static IEnumerable<IDriverAttribute> CreateMeasurementAttributes()
        {
            var attributes = new List<IDriverAttribute>();

            // Identifier and display name come from Measurement, so this attribute agrees with
            // what MeasurementFactory reports.
            attributes.Add(AttributeFactory.CreateMeasurementEnabledAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.RuntimeChange,
                Measurement.MeasurementEnabledAttributeIdentifier,
                11542532,
                new Dictionary<string, int> { { "BTSignal", 0 } },
                true,
                false,
                Measurement.MeasurementName,
                AttributeTag.XdBBandwidthMeasurementEnabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                false));

            attributes.Add(AttributeFactory.CreateBooleanEnumAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.RuntimeChange,
                11542530,
                new Dictionary<string, int> { { "BTSignal", 0 } },
                true,
                false,
                "Averaging Enabled",
                AttributeTag.XdBBandwidthAveragingEnabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                false,
                true));

            // Defaults to 10, has no units, and the range checker allows 1 through int.MaxValue,
            // so a count of zero or less falls outside the range.
            attributes.Add(AttributeFactory.CreateIntegerAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.RuntimeChange,
                11542531,
                new Dictionary<string, int> { { "BTSignal", 0 } },
                true,
                false,
                "Averaging Count",
                AttributeTag.XdBBandwidthAveragingCount.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                10,
                new DefaultMetricUnitsChecker(Units.None),
                new DefaultIntegerRangeChecker(1, int.MaxValue),
                true));

            // MeasurementTraces reads this tag, together with the enabled tag, to decide whether
            // the trace is available.
            attributes.Add(AttributeFactory.CreateBooleanAttribute(
                AttributeAccess.ReadWrite,
                UpdateBehavior.RuntimeChange,
                11542532,
                new Dictionary<string, int> { { "BTSignal", 0 } },
                true,
                false,
                "All Traces Enabled",
                AttributeTag.XdBBandwidthTraceEnabled.ToString(),
                MeasurementFolder,
                new DefaultStateChecker(),
                true,
                true));

            return attributes;
        }
    }
}
