// Stand-in for the host framework's RFmx side, which can't be had here: the base classes of a measurement
// and its results formatter, and the factories of driver attributes and traces. Only what the plug-in,
// the example and the tests call, each doing its real work.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.RFSigAn
{
    public delegate float[] FetchSpectrumDelegate(InstrumentSession session);

    public abstract class BaseMeasurement : IMeasurement
    {
        protected BaseMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection)
        {
        }

        public abstract string Name { get; }

        public abstract string ShortName { get; }

        public abstract bool SupportsCompositeMeasurement { get; }

        public abstract IDriverAttribute MeasurementEnabledAttribute { get; }

        public abstract IMeasurementSettingsPanel SettingsPanel { get; }

        public abstract IEnumerable<ITrace> DefaultVisibleTraces { get; }

        public abstract IEnumerable<IDriverAttribute> PrimaryResultsAttributes { get; }

        public abstract IEnumerable<IDriverAttribute> CreateAttributes();

        public abstract IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        public abstract IEnumerable<IDriverAttribute> CreateResults();

        public abstract IMeasurementResultsFormatter CreateResultsFormatter();

        public abstract IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections();

        public abstract IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();

        public abstract IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection);
    }

    public class BaseMeasurementResultsFormatter : IMeasurementResultsFormatter
    {
        public IEnumerable<string> FormatResults(IEnumerable<IDriverAttribute> results, IEnumerable<IDriverAttribute> attributes)
        {
            return results.Select(result => result.DisplayName + ": " + (result.IsEnabled(attributes) ? result.FormattedValue : "--")).ToList();
        }
    }

    public static class AttributeFactory
    {
        public static IDriverAttribute CreateMeasurementEnabledAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, int traceEnabledIdentifier, Dictionary<string, int> selectors, bool isSelectorBased, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, bool defaultValue)
        {
            return new DriverAttribute(access, identifier, displayName, tag, stateChecker, defaultValue);
        }

        public static IDriverAttribute CreateBooleanEnumAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, Dictionary<string, int> selectors, bool isSelectorBased, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, bool defaultValue, bool isVisible)
        {
            return new DriverAttribute(access, identifier, displayName, tag, stateChecker, defaultValue);
        }

        public static IDriverAttribute CreateBooleanAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, Dictionary<string, int> selectors, bool isSelectorBased, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, bool defaultValue, bool isVisible)
        {
            return new DriverAttribute(access, identifier, displayName, tag, stateChecker, defaultValue);
        }

        public static IDriverAttribute CreateIntegerAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, Dictionary<string, int> selectors, bool isSelectorBased, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, int defaultValue, DefaultMetricUnitsChecker unitsChecker, IRangeChecker rangeChecker, bool isVisible)
        {
            return new DriverAttribute(access, identifier, displayName, tag, stateChecker, defaultValue, unitsChecker, rangeChecker);
        }

        public static IDriverAttribute CreateDoubleAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, Dictionary<string, int> selectors, bool isSelectorBased, bool isResult, string displayName, string tag, string folder, IStateChecker stateChecker, double defaultValue, DefaultMetricUnitsChecker unitsChecker, IRangeChecker rangeChecker, IValueFormatter formatter, bool isVisible)
        {
            return new DriverAttribute(access, identifier, displayName, tag, stateChecker, defaultValue, unitsChecker, rangeChecker, formatter);
        }

        public static IDriverAttribute CreateFloatSpectrumAttribute(AttributeAccess access, UpdateBehavior updateBehavior, int identifier, Dictionary<string, int> selectors, bool isSelectorBased, string displayName, string tag, string folder, IStateChecker stateChecker, FetchSpectrumDelegate fetchSpectrum, DefaultMetricUnitsChecker unitsChecker)
        {
            return new DriverAttribute(access, identifier, displayName, tag, stateChecker, null, unitsChecker) { FetchSpectrum = fetchSpectrum };
        }
    }

    internal sealed class DriverAttribute : IDriverAttribute
    {
        private readonly AttributeAccess access;
        private readonly int identifier;
        private readonly IStateChecker stateChecker;
        private readonly DefaultMetricUnitsChecker unitsChecker;
        private readonly IRangeChecker rangeChecker;
        private readonly IValueFormatter formatter;

        public DriverAttribute(AttributeAccess access, int identifier, string displayName, string tag, IStateChecker stateChecker, object defaultValue, DefaultMetricUnitsChecker unitsChecker = null, IRangeChecker rangeChecker = null, IValueFormatter formatter = null)
        {
            this.access = access;
            this.identifier = identifier;
            DisplayName = displayName;
            Tag = tag;
            this.stateChecker = stateChecker;
            Value = defaultValue;
            this.unitsChecker = unitsChecker;
            this.rangeChecker = rangeChecker;
            this.formatter = formatter;
        }

        public FetchSpectrumDelegate FetchSpectrum { get; init; }

        public string Tag { get; }

        public string DisplayName { get; }

        public Units Units => unitsChecker?.Units ?? Units.None;

        public object Value { get; private set; }

        public string FormattedValue => formatter != null ? formatter.Format((double)Value) : System.Convert.ToString(Value, CultureInfo.InvariantCulture);

        public bool TrySetValue(object value)
        {
            if (access == AttributeAccess.ReadOnly || (rangeChecker != null && !rangeChecker.IsInRange(value)))
            {
                return false;
            }

            Value = value;
            return true;
        }

        public bool IsEnabled(IEnumerable<IDriverAttribute> attributes) => stateChecker.IsEnabled(attributes);

        public void Read(InstrumentSession session)
        {
            if (session.Results.TryGetValue(identifier, out double value))
            {
                Value = value;
            }
        }
    }

    public static class TraceFactory
    {
        public static ITrace CreateChPTrace(IDriverAttribute spectrumAttribute, IDriverAttribute centerFrequencyAttribute, IDriverAttribute spanAttribute, IEnumerable<IDriverAttribute> attributesDeterminingAvailability, bool useResultCollections, IMarkerCollection markerCollection, int resultIndex, string label, string configurationName)
        {
            return new Trace((DriverAttribute)spectrumAttribute, centerFrequencyAttribute, spanAttribute, attributesDeterminingAvailability, label, configurationName);
        }

        /// <summary>
        /// Spans center - span/2 to center + span/2, and is available while the spectrum attribute's state
        /// checker finds it enabled among the attributes determining availability.
        /// </summary>
        private sealed record Trace(DriverAttribute Spectrum, IDriverAttribute CenterFrequency, IDriverAttribute Span, IEnumerable<IDriverAttribute> AttributesDeterminingAvailability, string Label, string ConfigurationName) : ITrace
        {
            public double StartFrequency => (double)CenterFrequency.Value - (double)Span.Value / 2;

            public double StopFrequency => (double)CenterFrequency.Value + (double)Span.Value / 2;

            public bool IsAvailable => Spectrum.IsEnabled(AttributesDeterminingAvailability);

            public float[] FetchData(InstrumentSession session) => IsAvailable ? Spectrum.FetchSpectrum(session) : null;
        }
    }
}
