/*
 * Builds the single spectrum trace of the 20 dB bandwidth measurement. That trace pairs a new
 * spectrum attribute with the mode's CenterFrequency and SpanChp attributes. It also takes the
 * measurement-enabled and trace-enabled attributes that decide whether the trace is available.
 * Each of these is looked up by tag in the mode attribute list, so that list must already hold
 * them when Measurement.CreateTraces runs.
 */
using System.Collections.Generic;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Strings = NationalInstruments.InstrumentFramework.RFSigAn.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal
{
    internal sealed class MeasurementTraces
    {
        /// <summary>
        /// Tag of the all-traces switch created in MeasurementAttributes.
        /// </summary>
        private static readonly string MeasurementTraceEnabledTag = AttributeTag.XdBBandwidthTraceEnabled.ToString();
        private static readonly string MeasurementEnabledTag = AttributeTag.XdBBandwidthMeasurementEnabled.ToString();
        private static readonly string TraceLabel = Strings.TraceLabel;

        /// <summary>
        /// Returns a new list of exactly one trace on each call, built by
        /// TraceFactory.CreateChPTrace.
        /// </summary>
        public static IEnumerable<ITrace> CreateMeasurementTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> modeRepeatedAttributesCollections, IMarkerCollection modeMarkerCollection)
        {
            return new List<ITrace>()
            {
                TraceFactory.CreateChPTrace(
                    CreateSpectrumAttribute(),
                    AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.CenterFrequency.ToString()),
                    AttributeUtility.GetAttributeFromTag(modeAttributes, AttributeTag.SpanChp.ToString()),
                    CreateAttributesDeterminingTraceAvailability(modeAttributes),
                    false,
                    modeMarkerCollection,
                    -1,
                    TraceLabel,
                    ConfigurationLexicon.TwentydBBandwidthTrace)
            };
        }

        /// <summary>
        /// Both attributes go to the trace and, through their tags, to the spectrum's state
        /// checker.
        /// </summary>
        private static IEnumerable<IDriverAttribute> CreateAttributesDeterminingTraceAvailability(IEnumerable<IDriverAttribute> modeAttributes)
        {
            return new List<IDriverAttribute>()
            {
                AttributeUtility.GetAttributeFromTag(modeAttributes, MeasurementEnabledTag),
                AttributeUtility.GetAttributeFromTag(modeAttributes, MeasurementTraceEnabledTag)
            };
        }

        /// <summary>
        /// Builds a read-only dBm spectrum whose data comes from
        /// StaticModeOperations.FetchTwentydBBandwidthSpectrum; its state checker receives both the
        /// enabled and trace-enabled tags.
        /// </summary>
        private static IDriverAttribute CreateSpectrumAttribute()
        {
            return AttributeFactory.CreateFloatSpectrumAttribute(
                AttributeAccess.ReadOnly,
                UpdateBehavior.RuntimeChange,
                0,
                new Dictionary<string, int>()
                {
                    { "BTSignal", 0 },
                    { "BTResult", 0 }
                },
                true,
                "20dBBandwidth",
                AttributeTag.XdBBandwidthTrace.ToString(),
                string.Empty,
                new MeasurementTraceStateChecker(MeasurementEnabledTag, MeasurementTraceEnabledTag),
                StaticModeOperations.FetchTwentydBBandwidthSpectrum,
                new DefaultMetricUnitsChecker(Units.DecibelMilliwatts));
        }
    }
}
