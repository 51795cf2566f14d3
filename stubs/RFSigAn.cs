// Stand-in for the host framework's RF signal-analyzer types, which can't be had here: the contracts that
// the host and a measurement plug-in share, the checkers and formatters of attributes, and the settings
// panel builders. Only what the plug-in, the example and the tests call, each doing its real work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFSigAn
{
    public enum AttributeAccess { ReadOnly, ReadWrite }

    public enum UpdateBehavior { RuntimeChange }

    public enum Units { None, DecibelMilliwatts, Hertz }

    public enum AttributeTag
    {
        CenterFrequency,
        SpanChp,
        XdBBandwidthMeasurementEnabled,
        XdBBandwidthAveragingEnabled,
        XdBBandwidthAveragingCount,
        XdBBandwidthTraceEnabled,
        XdBBandwidthTrace,
        XdBBandwidthTracePeakPower,
        XdBBandwidthTraceOccupiedBandwidth,
        XdBBandwidthTraceStartFrequency,
        XdBBandwidthTraceStopFrequency
    }

    public interface IDriverAttribute
    {
        string Tag { get; }

        string DisplayName { get; }

        Units Units { get; }

        object Value { get; }

        string FormattedValue { get; }

        /// <summary>
        /// False, and the value stays, where the attribute is read-only or its range checker refuses the value.
        /// </summary>
        bool TrySetValue(object value);

        /// <summary>
        /// Whether the attribute counts, as its state checker finds it among the given attributes.
        /// </summary>
        bool IsEnabled(IEnumerable<IDriverAttribute> attributes);

        /// <summary>
        /// Fills the attribute with what the instrument returned under its identifier.
        /// </summary>
        void Read(InstrumentSession session);
    }

    public interface IMarkerCollection { }

    public sealed class MarkerCollection : IMarkerCollection { }

    public interface IRepeatedAttributesCollection { }

    public interface IMeasurement
    {
        string Name { get; }

        IDriverAttribute MeasurementEnabledAttribute { get; }

        IMeasurementSettingsPanel SettingsPanel { get; }

        IEnumerable<ITrace> DefaultVisibleTraces { get; }

        IEnumerable<IDriverAttribute> PrimaryResultsAttributes { get; }

        IEnumerable<IDriverAttribute> CreateAttributes();

        IEnumerable<string> GetDataCaptureConfigurationAttributesTag();

        IEnumerable<IDriverAttribute> CreateResults();

        IMeasurementResultsFormatter CreateResultsFormatter();

        IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections();

        IEnumerable<IRepeatedAttributesCollection> CreateResultCollections();

        IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection);
    }

    public interface IMeasurementResultsFormatter
    {
        /// <summary>
        /// A line a result: its name and value, or a mark where it does not count among the attributes.
        /// </summary>
        IEnumerable<string> FormatResults(IEnumerable<IDriverAttribute> results, IEnumerable<IDriverAttribute> attributes);
    }

    public interface ITrace
    {
        string Label { get; }

        string ConfigurationName { get; }

        double StartFrequency { get; }

        double StopFrequency { get; }

        bool IsAvailable { get; }

        /// <summary>
        /// The trace's data from the instrument, or null while the trace is not available.
        /// </summary>
        float[] FetchData(InstrumentSession session);
    }

    public interface IStateChecker
    {
        bool IsEnabled(IEnumerable<IDriverAttribute> attributes);
    }

    public sealed class DefaultStateChecker : IStateChecker
    {
        public bool IsEnabled(IEnumerable<IDriverAttribute> attributes) => true;
    }

    /// <summary>
    /// On while the attribute with the given tag is true.
    /// </summary>
    public class MeasurementResultStateChecker : IStateChecker
    {
        private readonly string[] tags;

        public MeasurementResultStateChecker(string measurementEnabledTag)
            : this(new[] { measurementEnabledTag })
        {
        }

        protected MeasurementResultStateChecker(string[] tags)
        {
            this.tags = tags;
        }

        public bool IsEnabled(IEnumerable<IDriverAttribute> attributes)
        {
            return tags.All(tag => AttributeUtility.GetAttributeFromTag(attributes, tag)?.Value is true);
        }
    }

    /// <summary>
    /// On while both attributes with the given tags are true.
    /// </summary>
    public sealed class MeasurementTraceStateChecker : MeasurementResultStateChecker
    {
        public MeasurementTraceStateChecker(string measurementEnabledTag, string traceEnabledTag)
            : base(new[] { measurementEnabledTag, traceEnabledTag })
        {
        }
    }

    public sealed class DefaultMetricUnitsChecker
    {
        public DefaultMetricUnitsChecker(Units units)
        {
            Units = units;
        }

        public Units Units { get; }
    }

    public interface IRangeChecker
    {
        bool IsInRange(object value);
    }

    public class DefaultRangeChecker<T> : IRangeChecker where T : IComparable<T>
    {
        private readonly T minimum;
        private readonly T maximum;

        public DefaultRangeChecker(T minimum, T maximum)
        {
            this.minimum = minimum;
            this.maximum = maximum;
        }

        public bool IsInRange(object value) => value is T typed && typed.CompareTo(minimum) >= 0 && typed.CompareTo(maximum) <= 0;
    }

    public sealed class DefaultIntegerRangeChecker : DefaultRangeChecker<int>
    {
        public DefaultIntegerRangeChecker(int minimum, int maximum) : base(minimum, maximum) { }
    }

    public sealed class DefaultDoubleRangeChecker : DefaultRangeChecker<double>
    {
        public DefaultDoubleRangeChecker(double minimum, double maximum) : base(minimum, maximum) { }
    }

    public interface IValueFormatter
    {
        string Format(double value);
    }

    public sealed class LogUnitsFormatter : IValueFormatter
    {
        public string Format(double value) => value.ToString("0.###", CultureInfo.InvariantCulture) + " dBm";
    }

    /// <summary>
    /// Hertz, with a k, M or G prefix from a thousand on.
    /// </summary>
    public sealed class FrequencyFormatter : IValueFormatter
    {
        private static readonly string[] Prefixes = { "", "k", "M", "G" };

        public string Format(double value)
        {
            int prefix = 0;
            while (prefix < Prefixes.Length - 1 && Math.Abs(value) >= 1000)
            {
                value /= 1000;
                prefix++;
            }

            return value.ToString("0.######", CultureInfo.InvariantCulture) + " " + Prefixes[prefix] + "Hz";
        }
    }

    public static class AttributeUtility
    {
        /// <summary>
        /// The attribute with the tag, or null where there is none.
        /// </summary>
        public static IDriverAttribute GetAttributeFromTag(IEnumerable<IDriverAttribute> attributes, string tag)
        {
            return attributes.FirstOrDefault(attribute => attribute.Tag == tag);
        }
    }

    public interface IViewModelAttribute
    {
        IDriverAttribute Attribute { get; }

        /// <summary>
        /// The tier 1 row it stands in.
        /// </summary>
        int Row { get; }

        /// <summary>
        /// The tier 2 group it stands in.
        /// </summary>
        string Group { get; }
    }

    public interface IMeasurementSettingsPanel
    {
        IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public interface IMeasurementSettingsPanelMultipleMeasurements : IMeasurementSettingsPanel
    {
        IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary);
    }

    public interface ITierOneSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> tagRows, Dictionary<string, IDriverAttribute> attributeDictionary);
    }

    public interface ITierTwoSettingsPanelBuilder
    {
        IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> groupTags);
    }

    public interface IInstrumentPanelsTierTwoListItem
    {
        string Title { get; }

        string MeasurementName { get; }

        /// <summary>
        /// Built by the item's delegate each time they are asked for.
        /// </summary>
        IEnumerable<IViewModelAttribute> ViewModelAttributes { get; }
    }

    public delegate IEnumerable<IViewModelAttribute> ViewModelAttributeListCreatorDelegate();

    /// <summary>
    /// Builds view models from the attribute dictionary, for the tags in the order they are given.
    /// </summary>
    public sealed class SettingsPanelBuilder : ITierOneSettingsPanelBuilder, ITierTwoSettingsPanelBuilder
    {
        public IEnumerable<IViewModelAttribute> CreateViewModelAttributesFromTags(IEnumerable<IEnumerable<string>> tagRows, Dictionary<string, IDriverAttribute> attributeDictionary)
        {
            return tagRows.SelectMany((row, index) => row.Select(tag => new ViewModelAttribute(attributeDictionary[tag], index, null))).ToList();
        }

        public IEnumerable<IViewModelAttribute> CreateGroupViewModelAttributes(Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IList<string>> groupTags)
        {
            return groupTags.SelectMany(group => group.Value.Select(tag => new ViewModelAttribute(attributeDictionary[tag], 0, group.Key))).ToList();
        }

        private sealed record ViewModelAttribute(IDriverAttribute Attribute, int Row, string Group) : IViewModelAttribute;
    }

    public static class InstrumentPanelsTierTwoListItemFactory
    {
        public static IInstrumentPanelsTierTwoListItem CreateInstrumentPanelsTierTwoListItem(string title, string measurementName, ViewModelAttributeListCreatorDelegate createViewModelAttributes)
        {
            return new ListItem(title, measurementName, createViewModelAttributes);
        }

        private sealed record ListItem(string Title, string MeasurementName, ViewModelAttributeListCreatorDelegate CreateViewModelAttributes) : IInstrumentPanelsTierTwoListItem
        {
            public IEnumerable<IViewModelAttribute> ViewModelAttributes => CreateViewModelAttributes();
        }
    }
}

namespace NationalInstruments.InstrumentFramework.RFSigAn.Resources
{
    public static class Strings
    {
        public static string TraceLabel => "Trace";
    }
}
