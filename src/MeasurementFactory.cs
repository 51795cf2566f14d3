/*
 * Exposes the 20 dB bandwidth measurement through ExportMeasurementFactory. It forwards its name
 * and enabled-attribute identifier from Measurement.
 */
using NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal;
using NationalInstruments.InstrumentFramework.RFmx.Mode;
using NationalInstruments.InstrumentFramework.RFSigAn;
using System.Collections.Generic;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth
{
    /// <summary>
    /// Specifies the 20dB Bandwidth measurement to an instance of the <see cref="ModeFactory"/>.
    /// </summary>
    [ExportMeasurementFactory("20dB Bandwidth", "BT")]
    public sealed class MeasurementFactory : IMeasurementFactory
    {
        /// <inheritdoc/>
        public string MeasurementName => Measurement.MeasurementName;

        /// <inheritdoc/>
        public int MeasurementEnabledAttributeIdentifier => Measurement.MeasurementEnabledAttributeIdentifier;

        /// <inheritdoc/>
        public IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection)
        {
            // Each call returns a new Measurement, so the attributes, results and traces it caches
            // are not shared between instances.
            return new Measurement(modeAttributes, modeMarkerCollection);
        }
    }
}
