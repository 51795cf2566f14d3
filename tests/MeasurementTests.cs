/*
 * Checks the BT 20dB Bandwidth plug-in through its factory and the measurement it creates, against
 * the stub host types. xUnit builds a new instance of the class for each test, so each test starts
 * from a fresh measurement. Its settings are at their defaults, and its mode attributes put the
 * center at 2.402 GHz with a 4 MHz span. Tests change settings and results through the same
 * attribute objects the measurement holds, then read what the formatter, settings panel and trace
 * make of them.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Xunit;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Tests
{
    /// <summary>
    /// What the plug-in does, through MeasurementFactory and the Measurement it creates, as the host joins them.
    /// </summary>
    public class MeasurementTests
    {
        private readonly IDriverAttribute[] modeAttributes = { ModeAttribute(AttributeTag.CenterFrequency, 2.402e9), ModeAttribute(AttributeTag.SpanChp, 4e6) };
        private readonly IMeasurement measurement;
        private readonly List<IDriverAttribute> settings;

        public MeasurementTests()
        {
            measurement = new MeasurementFactory().CreateMeasurement(modeAttributes, new MarkerCollection());
            // The list is made once, so settings[0] and settings[3] are the very attributes that
            // the measurement and its trace consult.
            settings = measurement.CreateAttributes().ToList();
        }

        [Fact]
        public void CatalogExportsTheFactoryThatCreatesNewMeasurements()
        {
            // The catalog covers the plug-in's assembly alone, so exactly one factory export is
            // expected.
            using var container = new CompositionContainer(new AssemblyCatalog(typeof(MeasurementFactory).Assembly));
            var export = Assert.Single(container.GetExports<IMeasurementFactory, IDictionary<string, object>>());
            Assert.Equal("20dB Bandwidth", export.Metadata["MeasurementName"]);
            Assert.Equal("BT", export.Metadata["ModeName"]);
            Assert.Equal(11542528, export.Value.MeasurementEnabledAttributeIdentifier);
            IMeasurement first = export.Value.CreateMeasurement(modeAttributes, new MarkerCollection());
            Assert.Equal("20dB Bandwidth", first.Name);
            // Each CreateMeasurement call gives a new measurement.
            Assert.NotSame(first, export.Value.CreateMeasurement(modeAttributes, new MarkerCollection()));
        }

        [Fact]
        public void SettingsStartAtTheirDefaultsAndAveragingCountRefusesZero()
        {
            // Settings come in this order, and the tests below rely on it when they pick settings
            // by index.
            Assert.Equal(new[] { "XdBBandwidthMeasurementEnabled", "XdBBandwidthAveragingEnabled", "XdBBandwidthAveragingCount", "XdBBandwidthTraceEnabled" }, settings.Select(setting => setting.Tag));
            // The measurement starts off, so results and the trace stay off until a test enables
            // it.
            Assert.Equal(new object[] { false, false, 10, true }, settings.Select(setting => setting.Value));
            Assert.Same(settings[0], measurement.MeasurementEnabledAttribute);
            Assert.Empty(measurement.CreateAttributeCollections());

            IDriverAttribute count = settings[2];
            // Zero is out of range, so TrySetValue gives false and the value stays 10.
            Assert.False(count.TrySetValue(0));
            Assert.Equal(10, count.Value);
            Assert.True(count.TrySetValue(5));
            Assert.Equal(5, count.Value);
        }

        [Fact]
        public void SettingsPanelShowsAveragingInTierOneAndGroupsInTierTwoWhenAsked()
        {
            var panel = (IMeasurementSettingsPanelMultipleMeasurements)measurement.SettingsPanel;
            var builder = new SettingsPanelBuilder();
            var attributeDictionary = new Dictionary<string, IDriverAttribute>();
            // The dictionary is still empty here, so making the item must not look tags up yet.
            IInstrumentPanelsTierTwoListItem item = Assert.Single(panel.CreateTierTwoListItems(builder, attributeDictionary, null));
            // Filled only after the item is made: its view models are built when they are asked for.
            settings.ForEach(setting => attributeDictionary.Add(setting.Tag, setting));

            Assert.Equal("20dB Bandwidth", item.Title);
            // Reading ViewModelAttributes runs the delegate against the filled dictionary. Against
            // an empty one, the builder's indexer would throw KeyNotFoundException.
            Assert.Equal(new[] { "Averaging: Averaging Enabled", "Averaging: Averaging Count", "Advanced: All Traces Enabled" },
                item.ViewModelAttributes.Select(viewModel => viewModel.Group + ": " + viewModel.Attribute.DisplayName));
            // Tier 1 is built at once, so this call comes only after filling. Both averaging
            // settings land in row 0.
            Assert.Equal(new[] { "0: Averaging Enabled", "0: Averaging Count" },
                panel.CreateTier1ViewModelAttributes(builder, attributeDictionary, null).Select(viewModel => viewModel.Row + ": " + viewModel.Attribute.DisplayName));
        }

        [Fact]
        public void DataCaptureNamesTheAveragingSettingsOnly()
        {
            Assert.Equal(new[] { "XdBBandwidthAveragingEnabled", "XdBBandwidthAveragingCount" }, measurement.GetDataCaptureConfigurationAttributesTag());
        }

        [Fact]
        public void ResultsAreFilledByIdentifierAndFormattedWithTheirUnits()
        {
            List<IDriverAttribute> results = measurement.CreateResults().ToList();
            // Every result starts at NaN until it is read.
            Assert.All(results, result => Assert.True(double.IsNaN((double)result.Value)));
            var instrument = new InstrumentSession();
            // These values are keyed by the identifiers that the four results read under.
            instrument.Results[11542535] = -12.5;
            instrument.Results[11542536] = 1.05e6;
            instrument.Results[11542538] = 2.4015e9;
            instrument.Results[11542537] = 2.40255e9;
            results.ForEach(result => result.Read(instrument));
            // Without this step every line would read "--", as the next test shows.
            measurement.MeasurementEnabledAttribute.TrySetValue(true);

            // The frequency lines show the k/M/G scaling. 1.05e6 divided by 1000 once gives "1.05
            // MHz", and 2.4015e9 divided three times gives "2.4015 GHz".
            Assert.Equal(new[] { "Peak Power: -12.5 dBm", "Bandwidth: 1.05 MHz", "Low Frequency: 2.4015 GHz", "High Frequency: 2.40255 GHz" },
                measurement.CreateResultsFormatter().FormatResults(results, settings.Concat(results)));
            Assert.Equal(new[] { Units.DecibelMilliwatts, Units.Hertz, Units.Hertz, Units.Hertz }, results.Select(result => result.Units));
            Assert.Same(results[0], Assert.Single(measurement.PrimaryResultsAttributes));
            Assert.Empty(measurement.CreateResultCollections());
        }

        [Fact]
        public void ResultsDoNotCountWhileTheMeasurementIsDisabled()
        {
            List<IDriverAttribute> results = measurement.CreateResults().ToList();
            // Only the settings are given, and the measurement is left off, so each result reports
            // "--".
            Assert.All(measurement.CreateResultsFormatter().FormatResults(results, settings), line => Assert.EndsWith(": --", line));
        }

        [Fact]
        public void TraceSpansTheChpSpanAndFetchesTheInstrumentSpectrum()
        {
            ITrace trace = CreateTrace();
            // DefaultVisibleTraces is read after CreateTraces and must yield that very trace.
            Assert.Same(trace, Assert.Single(measurement.DefaultVisibleTraces));
            Assert.Equal("Trace", trace.Label);
            // Start is 2.402e9 − 4e6/2 = 2.400e9, and stop is 2.402e9 + 2e6 = 2.404e9.
            Assert.Equal(2.400e9, trace.StartFrequency);
            Assert.Equal(2.404e9, trace.StopFrequency);

            // The trace-enabled setting starts true, so enabling the measurement alone makes the
            // trace available.
            measurement.MeasurementEnabledAttribute.TrySetValue(true);
            var spectrum = new[] { -60f, -12.5f, -61f };
            Assert.Equal(spectrum, trace.FetchData(new InstrumentSession { TwentydBBandwidthSpectrum = spectrum }));
        }

        [Fact]
        public void TraceIsAvailableOnlyWhileMeasurementAndTracesAreEnabled()
        {
            ITrace trace = CreateTrace();
            // The measurement is off by default, so the trace is unavailable and FetchData gives
            // null.
            Assert.False(trace.IsAvailable);
            Assert.Null(trace.FetchData(new InstrumentSession { TwentydBBandwidthSpectrum = new[] { -12.5f } }));
            measurement.MeasurementEnabledAttribute.TrySetValue(true);
            Assert.True(trace.IsAvailable);
            // settings[3] is the trace-enabled setting. Turning it off makes the trace unavailable
            // again, although the measurement stays on.
            settings[3].TrySetValue(false);
            Assert.False(trace.IsAvailable);
        }

        private ITrace CreateTrace()
        {
            // The trace takes its center, span and availability from the mode attributes and
            // settings.
            return Assert.Single(measurement.CreateTraces(modeAttributes.Concat(settings), measurement.CreateResultCollections(), new MarkerCollection()));
        }

        private static IDriverAttribute ModeAttribute(AttributeTag tag, double value)
        {
            // Unlike the example's attribute, this one's range stops at zero. Its display name and
            // tag are both the enum member's name.
            return AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.RuntimeChange, 0, new Dictionary<string, int>(), true, false, tag.ToString(),
                tag.ToString(), string.Empty, new DefaultStateChecker(), value, new DefaultMetricUnitsChecker(Units.Hertz), new DefaultDoubleRangeChecker(0, double.MaxValue), new FrequencyFormatter(), true);
        }
    }
}
