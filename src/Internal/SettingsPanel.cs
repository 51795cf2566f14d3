/*
 * Lays out the 20 dB bandwidth settings in two tiers. Tier one shows averaging enabled and
 * averaging count as one row. Tier two offers one list item whose attributes a delegate builds on
 * demand, grouped into Averaging (the same two settings) and Advanced (the all-traces switch).
 * Tags are turned into strings because the builders receive the attributes in a dictionary keyed
 * by string.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework.RFSigAn;
using Strings = NationalInstruments.InstrumentFramework.RFmx.BT.Resources.Strings;

namespace NationalInstruments.InstrumentFramework.RFmx.BT.TwentydBBandwidth.Internal
{
    internal class SettingsPanel : IMeasurementSettingsPanelMultipleMeasurements
    {
        /// <summary>
        /// Outer array is rows and inner arrays are the columns of a row, as the lambda in
        /// CreateTier1ViewModelAttributes reads them.
        /// </summary>
        private static readonly AttributeTag[][] Tier1Tags = new AttributeTag[][]
        {
            new AttributeTag[]
            {
                AttributeTag.XdBBandwidthAveragingEnabled,
                AttributeTag.XdBBandwidthAveragingCount
            }            
        };

        private static readonly AttributeTag[] Tier2AveragingTags = new AttributeTag[]
        {
            AttributeTag.XdBBandwidthAveragingEnabled,
            AttributeTag.XdBBandwidthAveragingCount
        };

        private static readonly AttributeTag[] Tier2AdvancedTags = new AttributeTag[]
        {
            AttributeTag.XdBBandwidthTraceEnabled
        };

        private const string AveragingGroup = "Averaging";
        private const string AdvancedGroup = "Advanced";

        /// <summary>
        /// Built once when the type loads, mapping each group name to its list of tag strings.
        /// </summary>
        private static readonly Dictionary<string, IList<string>> Tier2GroupAttributesDictionary = new Dictionary<string, IList<string>>()
        {
            { AveragingGroup, Tier2AveragingTags.Select(x => x.ToString()).ToList() },
            { AdvancedGroup, Tier2AdvancedTags.Select(x => x.ToString()).ToList() }
        };

        public SettingsPanel()
        {
        }

        /// <inheritdoc/>
        public IEnumerable<IViewModelAttribute> CreateTier1ViewModelAttributes(ITierOneSettingsPanelBuilder tierOneSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            return tierOneSettingsPanelBuilder.CreateViewModelAttributesFromTags(Tier1Tags.Select(row => row.Select(column => column.ToString())), attributeDictionary);
        }

        /// <inheritdoc/>
        public IEnumerable<IInstrumentPanelsTierTwoListItem> CreateTierTwoListItems(ITierTwoSettingsPanelBuilder tierTwoSettingsPanelBuilder, Dictionary<string, IDriverAttribute> attributeDictionary, Dictionary<string, IRepeatedAttributesCollection> attributeCollectionDictionary)
        {
            // Captures the builder and attribute dictionary, and builds a fresh list each time it
            // is invoked rather than when the item is created.
            ViewModelAttributeListCreatorDelegate createViewModelAttributeListDelegate = () =>
            {
                var viewModelAttributes = new List<IViewModelAttribute>();
                viewModelAttributes.AddRange(tierTwoSettingsPanelBuilder.CreateGroupViewModelAttributes(attributeDictionary, Tier2GroupAttributesDictionary));

                return viewModelAttributes;
            };

            // Both the title and the measurement name resolve to Strings.TwentyDBBandwidth, the
            // same resource Measurement.MeasurementName returns.
            return new[]
            {
                InstrumentPanelsTierTwoListItemFactory.CreateInstrumentPanelsTierTwoListItem(
                    Strings.TwentyDBBandwidth,
                    Measurement.MeasurementName,
                    createViewModelAttributeListDelegate)
            };
        }
    }
}
