/*
 * Defines the 20 dB bandwidth measurement that callers of the base class drive. The constructor
 * builds the settings panel, and the Create methods build the attribute, result and trace lists
 * from the MeasurementAttributes, MeasurementResults and MeasurementTraces helpers.
 * CreateAttributes, CreateResults and CreateTraces each also cache a value that a property
 * returns. As a result, MeasurementEnabledAttribute, PrimaryResultsAttributes and
 * DefaultVisibleTraces stay null until the matching Create call has run. No repeated attribute or
 * result collections are used, so both collection methods return empty sequences.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Strings = NationalInstruments.InstrumentFramework.RFmx.BT.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal
{
    internal class Measurement : BaseMeasurement
    {
        // Measurement properties
        private readonly IEnumerable<string> primaryResultTags = new List<string>() { AttributeTag.XdBBandwidthTracePeakPower.ToString() };
        /// <summary>
        /// Matches the tag MeasurementAttributes gives the enabled attribute, which is how
        /// CreateAttributes finds that attribute in the list it gets back.
        /// </summary>
        private readonly string measurementEnabledTag = AttributeTag.XdBBandwidthMeasurementEnabled.ToString();

        private readonly IMeasurementSettingsPanel settingsPanel;

        // Attribute descriptors
        private IDriverAttribute measurementEnabledAttribute;

        /// <summary>
        /// Set by CreateTraces to every trace it creates, and null until then.
        /// </summary>
        private IEnumerable<ITrace> defaultVisibleTraces;
        /// <summary>
        /// Filled by CreateResults, and null until that call.
        /// </summary>
        private IEnumerable<IDriverAttribute> primaryResults;

        public Measurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection)
            : base(modeAttributes, modeMarkerCollection)
        {
            settingsPanel = new SettingsPanel();
        }

        public static string MeasurementName => Strings.TwentyDBBandwidth;

        /// <summary>
        /// MeasurementAttributes uses this same value as the enabled attribute's identifier, and
        /// MeasurementFactory exposes it, so all three stay in step.
        /// </summary>
        public static int MeasurementEnabledAttributeIdentifier => 11542528;

        /// <inheritdoc/>
        public override string Name => MeasurementName;

        /// <inheritdoc/>
        public override string ShortName => MeasurementName;

        /// <inheritdoc/>
        public override bool SupportsCompositeMeasurement => true;

        /// <inheritdoc/>
        public override IDriverAttribute MeasurementEnabledAttribute => measurementEnabledAttribute;

        /// <inheritdoc/>
        public override IMeasurementSettingsPanel SettingsPanel => settingsPanel;

        /// <inheritdoc/>
        public override IEnumerable<ITrace> DefaultVisibleTraces => defaultVisibleTraces;

        /// <inheritdoc/>
        public override IEnumerable<IDriverAttribute> PrimaryResultsAttributes => primaryResults;

        /// <inheritdoc/>
        public override IEnumerable<IDriverAttribute> CreateAttributes()
        {
            IEnumerable<IDriverAttribute> attributes = MeasurementAttributes.CreateMeasurementAttributes();

            // Runs after the list is built so the cached enabled attribute is the same instance
            // the caller receives.
            measurementEnabledAttribute = AttributeUtility.GetAttributeFromTag(attributes, measurementEnabledTag);

            return attributes;
        }

        /// <inheritdoc/>
        public override IEnumerable<string> GetDataCaptureConfigurationAttributesTag()
        {
            // Turns the two averaging tags into their string names, the form the other attribute
            // lookups in this code use.
            return AttributesForDataCaptureConfiguration.Select(x => x.ToString());
        }

        /// <inheritdoc/>
        public override IEnumerable<IDriverAttribute> CreateResults()
        {
            IEnumerable<IDriverAttribute> results = MeasurementResults.CreateMeasurementResults();

            // ToArray runs the tag lookup once here, so later reads of PrimaryResultsAttributes
            // reuse the same resolved attributes instead of searching again.
            primaryResults = primaryResultTags.Select(resultsTag => AttributeUtility.GetAttributeFromTag(results, resultsTag)).ToArray();

            return results;
        }

        /// <inheritdoc/>
        public override IMeasurementResultsFormatter CreateResultsFormatter()
        {
            return new MeasurementResultsFormatter();
        }

        /// <inheritdoc/>
        public override IEnumerable<IRepeatedAttributesCollection> CreateAttributeCollections()
        {
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <inheritdoc/>
        public override IEnumerable<IRepeatedAttributesCollection> CreateResultCollections()
        {
            return Enumerable.Empty<IRepeatedAttributesCollection>();
        }

        /// <inheritdoc/>
        public override IEnumerable<ITrace> CreateTraces(IEnumerable<IDriverAttribute> modeAttributes, IEnumerable<IRepeatedAttributesCollection> measurementResultCollections, IMarkerCollection markerCollection)
        {
            IEnumerable<ITrace> traces = MeasurementTraces.CreateMeasurementTraces(modeAttributes, measurementResultCollections, markerCollection);
            // Every created trace becomes visible by default; with one trace built by
            // MeasurementTraces, that one trace is shown.
            defaultVisibleTraces = traces;
            return traces;
        }

        /// <summary>
        /// A static initializer, so it is filled before any instance method that reads it can run,
        /// even though it is declared last.
        /// </summary>
        private static readonly AttributeTag[] AttributesForDataCaptureConfiguration = { AttributeTag.XdBBandwidthAveragingEnabled, AttributeTag.XdBBandwidthAveragingCount };
    }
}
