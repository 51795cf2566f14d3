// Does the host's part for the plug-in, and no more: finds its factory through MEF, hands it the mode's
// attributes, puts what the instrument returned into the instrument stand-in, and prints what comes back.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFmx.RFSigAn;
using NationalInstruments.InstrumentFramework.RFSigAn;

// Every assembly in the program's own folder goes into the MEF catalog, so the plug-in's assembly
// has to sit beside the executable for its factory to be found.
using var container = new CompositionContainer(new DirectoryCatalog(AppContext.BaseDirectory));
// The metadata dictionary holds the MeasurementName and ModeName that the export attribute set.
// Single throws unless exactly one export matches both, and Value creates the factory only when it
// is read.
IMeasurementFactory factory = container.GetExports<IMeasurementFactory, IDictionary<string, object>>()
    .Single(export => Equals(export.Metadata["MeasurementName"], "20dB Bandwidth") && Equals(export.Metadata["ModeName"], "BT"))
    .Value;
// With the plug-in as the tests expect it, this prints "Found: 20dB Bandwidth (BT), enabled
// attribute 11542528".
Console.WriteLine($"Found: {factory.MeasurementName} (BT), enabled attribute {factory.MeasurementEnabledAttributeIdentifier}");

// These take the place of the mode's own settings: a 2.402 GHz center and a 4 MHz span, which the
// trace later turns into its frequency range.
IDriverAttribute[] modeAttributes =
{
    ModeAttribute("Center Frequency", AttributeTag.CenterFrequency, 2.402e9),
    ModeAttribute("Chp Span", AttributeTag.SpanChp, 4e6)
};
// The same marker collection goes to the measurement here and to CreateTraces below.
var markers = new MarkerCollection();
IMeasurement measurement = factory.CreateMeasurement(modeAttributes, markers);

Console.WriteLine("\nSettings:");
// The list is made once, so the attribute objects printed, changed and looked up below are the
// same ones that the panel, formatter and trace see.
List<IDriverAttribute> settings = measurement.CreateAttributes().ToList();
settings.ForEach(setting => Console.WriteLine($"  {setting.DisplayName} = {setting.FormattedValue}"));
Console.WriteLine($"  Measurement Enabled attribute: {measurement.MeasurementEnabledAttribute.Tag}");
// The averaging count is found by the enum member's name, which is how settings are tagged. The
// lookup gives null where no setting carries that tag.
IDriverAttribute count = AttributeUtility.GetAttributeFromTag(settings, AttributeTag.XdBBandwidthAveragingCount.ToString());
foreach (int value in new[] { 0, 5 })
{
    // The range checker refuses 0 and keeps the default 10, then accepts 5, so this prints
    // "refused, now 10" and then "accepted, now 5".
    Console.WriteLine($"  Averaging Count := {value}: {(count.TrySetValue(value) ? "accepted" : "refused")}, now {count.Value}");
}
// Prints 0, because the measurement has no repeated attribute collections.
Console.WriteLine($"  Attribute collections: {measurement.CreateAttributeCollections().Count()}");

// Only the two averaging settings are named: XdBBandwidthAveragingEnabled,
// XdBBandwidthAveragingCount.
Console.WriteLine("\nData capture tags: " + string.Join(", ", measurement.GetDataCaptureConfigurationAttributesTag()));

Console.WriteLine("\nSettings panel:");
// The cast throws InvalidCastException where the panel offers no tier 2 list.
var panel = (IMeasurementSettingsPanelMultipleMeasurements)measurement.SettingsPanel;
var builder = new SettingsPanelBuilder();
// ToDictionary throws on a duplicate tag. The builder indexes this dictionary by tag, so every tag
// the panel asks for must be in it.
Dictionary<string, IDriverAttribute> attributeDictionary = settings.ToDictionary(setting => setting.Tag);
// The builder numbers rows from 0, and they print from 1. Both averaging settings share row 0,
// which gives "Tier 1 row 1: Averaging Enabled, Averaging Count". The null fills the collection
// dictionary, which would have nothing to hold.
foreach (var row in panel.CreateTier1ViewModelAttributes(builder, attributeDictionary, null).GroupBy(viewModel => viewModel.Row))
{
    Console.WriteLine($"  Tier 1 row {row.Key + 1}: " + string.Join(", ", row.Select(viewModel => viewModel.Attribute.DisplayName)));
}
// Each item builds its view models through its delegate when ViewModelAttributes is read, from the
// dictionary as it stands at that moment.
foreach (IInstrumentPanelsTierTwoListItem item in panel.CreateTierTwoListItems(builder, attributeDictionary, null))
{
    Console.WriteLine($"  Tier 2 item \"{item.Title}\" of {item.MeasurementName}:");
    // GroupBy keeps the order of first appearance: "Averaging" with the two averaging settings,
    // then "Advanced" with "All Traces Enabled".
    foreach (var group in item.ViewModelAttributes.GroupBy(viewModel => viewModel.Group))
    {
        Console.WriteLine($"    {group.Key}: " + string.Join(", ", group.Select(viewModel => viewModel.Attribute.DisplayName)));
    }
}

// What a measurement on the instrument returned.
var instrument = new InstrumentSession { TwentydBBandwidthSpectrum = new[] { -61.5f, -32f, -12.5f, -31.25f, -60f } };
// Values are keyed by the identifiers that the result attributes read under. Read leaves a result
// unchanged where its identifier has no entry.
instrument.Results[11542535] = -12.5;
instrument.Results[11542536] = 1.05e6;
instrument.Results[11542538] = 2.4015e9;
instrument.Results[11542537] = 2.40255e9;

List<IDriverAttribute> results = measurement.CreateResults().ToList();
// Each result holds NaN until it is read.
results.ForEach(result => result.Read(instrument));
// These are the attributes that each result's state checker searches to decide whether that result
// counts.
List<IDriverAttribute> allAttributes = modeAttributes.Concat(settings).Concat(results).ToList();
IMeasurementResultsFormatter formatter = measurement.CreateResultsFormatter();
var frequency = new FrequencyFormatter();
// The trace takes its availability and frequency range from the mode attributes and settings. Its
// range is 2.402 GHz ± 2 MHz, printed as "2.4 GHz to 2.404 GHz". Single throws unless exactly one
// trace comes back.
ITrace trace = measurement.CreateTraces(modeAttributes.Concat(settings), measurement.CreateResultCollections(), markers).Single();

// The loop runs first with the measurement off, then on. While it is off, every result reads "--"
// and the trace has no data. Once it is on, the results print with their units and the spectrum
// prints, since the trace-enabled setting starts true.
foreach (bool enabled in new[] { false, true })
{
    // The enabled attribute is the first setting itself, so this change is seen alike through
    // settings, allAttributes and the trace's availability attributes.
    measurement.MeasurementEnabledAttribute.TrySetValue(enabled);
    Console.WriteLine($"\nMeasurement Enabled = {enabled}:");
    foreach (string line in formatter.FormatResults(results, allAttributes))
    {
        Console.WriteLine("  " + line);
    }
    Console.WriteLine($"  Trace \"{trace.Label}\" ({trace.ConfigurationName}), default visible: {measurement.DefaultVisibleTraces.Contains(trace)}, "
        + $"{frequency.Format(trace.StartFrequency)} to {frequency.Format(trace.StopFrequency)}, available: {trace.IsAvailable}");
    float[] data = trace.FetchData(instrument);
    // FetchData gives null while the trace is not available.
    Console.WriteLine("  Trace data: " + (data == null ? "none" : string.Join(", ", data)));
}
// Prints "Peak Power", the only primary result.
Console.WriteLine($"Primary result: {string.Join(", ", measurement.PrimaryResultsAttributes.Select(result => result.DisplayName))}");
Console.WriteLine($"Result collections: {measurement.CreateResultCollections().Count()}");

// Builds a read-write hertz attribute with no range limit, identifier 0 and a state checker that
// always counts it; its tag is the enum member's name.
static IDriverAttribute ModeAttribute(string displayName, AttributeTag tag, double value)
{
    return AttributeFactory.CreateDoubleAttribute(AttributeAccess.ReadWrite, UpdateBehavior.RuntimeChange, 0, new Dictionary<string, int>(), true, false,
        displayName, tag.ToString(), string.Empty, new DefaultStateChecker(), value, new DefaultMetricUnitsChecker(Units.Hertz),
        new DefaultDoubleRangeChecker(double.NegativeInfinity, double.PositiveInfinity), new FrequencyFormatter(), true);
}
