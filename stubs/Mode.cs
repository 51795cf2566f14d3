// Stand-in for the host framework's mode types, which can't be had here: the factory contract that a
// mode loads its measurements through, and the MEF export that names a factory's measurement and mode.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.RFSigAn;

namespace NationalInstruments.InstrumentFramework.RFmx.Mode
{
    public interface IMeasurementFactory
    {
        string MeasurementName { get; }

        int MeasurementEnabledAttributeIdentifier { get; }

        IMeasurement CreateMeasurement(IEnumerable<IDriverAttribute> modeAttributes, IMarkerCollection modeMarkerCollection);
    }

    /// <summary>
    /// Exports an <see cref="IMeasurementFactory"/> with the metadata MeasurementName and ModeName.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ExportMeasurementFactoryAttribute : ExportAttribute
    {
        public ExportMeasurementFactoryAttribute(string measurementName, string modeName)
            : base(typeof(IMeasurementFactory))
        {
            MeasurementName = measurementName;
            ModeName = modeName;
        }

        public string MeasurementName { get; }

        public string ModeName { get; }
    }
}
