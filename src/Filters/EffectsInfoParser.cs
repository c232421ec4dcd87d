using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.PlistParser;
using Common.Core.Storages;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Luminar.DAM.Core.Models;
using PListNet;
using PListNet.Nodes;

namespace Luminar4.Core.Filters
{
	/// <summary>
	/// Builds adjustment layer info from the values of the plist's AdjustmentLayers dictionary,
	/// with each layer's Sublayers array parsed the same way.
	/// </summary>
	public class EffectsInfoParser : IEffectsInfoParser
	{
		private readonly IFilterOrderParser _filterOrderParser;
		private readonly IEffectParameterFactory _effectParameterFactory;

		[Unity.InjectionConstructor]
		public EffectsInfoParser(IFilterOrderParser filtersOrderParser, IEffectParameterFactory effectParameterFactory)
		{
			_filterOrderParser     = filtersOrderParser;
			_effectParameterFactory = effectParameterFactory;
		}

		public IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categories)
		{
			// Categories are always handed back empty; only the layers are parsed.
			categories = new List<CategoryInfo>();
			return GetAdjustmentLayers(rootNode);
		}

		private List<AdjustmentLayerInfo> GetAdjustmentLayers(DictionaryNode rootNode)
		{
			// Only the dictionary's values are used, not its keys, and entries that parse to null
			// are dropped.
			return rootNode.GetValue<DictionaryNode>("AdjustmentLayers")
						   .Select(x => x.Value)
						   .Select(GetAdjustmentLayer)
						   .Where(x => x != null)
						   .ToList();
		}

		private AdjustmentLayerInfo GetAdjustmentLayer(PNode pNode)
		{
			// Nodes that are not dictionaries give null, so callers drop them.
			if (pNode is DictionaryNode adjustmentLayerNode)
			{
				string infoImageName        = adjustmentLayerNode.GetValue<string>("InfoImageName");
				string infoDescriptionLabel = adjustmentLayerNode.GetValue<string>("InfoDescription")?.Translate();
				string identifier           = adjustmentLayerNode.GetValue<string>("Identifier");
				string name                 = adjustmentLayerNode.GetValue<string>("Name");
				string nameLabel            = name?.Translate();
				string nameRaw              = adjustmentLayerNode.GetValue<string>("NameRAW");
				string nameRawLabel         = nameRaw?.Translate();

				// A layer whose identifier names no FilterType is skipped before any parsing or
				// logging.
				FilterType filterType = identifier.ToFilterType();
				if (filterType == FilterType.None)
					return null;

				// A failure is logged and only this layer is dropped. Sublayers catch their own
				// failures, so a bad sublayer drops just itself. Expanded data already registered
				// by ParseEffectsParameters stays in the shared collection if a later step throws.
				try
				{
					FilterParserModel filterParserModel = ParseEffectsParameters(adjustmentLayerNode, filterType);
					List<AdjustmentLayerInfo> sublayers = GetSubLayers(adjustmentLayerNode);
					// Identifiers absent from the order list get Int32.MaxValue, so they sort
					// after listed ones.
					int order                           = _filterOrderParser.GetOrderNumber(identifier);

					// IconName and Category are left null here.
					return new AdjustmentLayerInfo(infoImageName, infoDescriptionLabel, identifier, nameLabel, nameRawLabel, name, nameRaw, filterType,
												   null, null, filterParserModel.EffectDTOList, filterParserModel.EffectImgDTOList,
												   filterParserModel.EffectRawDTOList, filterParserModel.EffectsGroups, filterParserModel.RawEffectsGroups, sublayers, order);
				}
				catch (Exception exception)
				{
					Log.Warning($"Error parsing {identifier}. Error: {exception.Message}");
				}
			}

			return null;
		}

		private List<AdjustmentLayerInfo> GetSubLayers(DictionaryNode layerNode)
		{
			ArrayNode subLayers = layerNode.GetValue<ArrayNode>("Sublayers");

			// Gives null, not an empty list, when the layer has no Sublayers array.
			return subLayers?.Select(GetAdjustmentLayer)
							.Where(x => x != null)
							.ToList();
		}

		/// <summary>
		/// Each kind of expanded data (Standard, RAW, IMG) is registered under this filter type
		/// only when the model produced it.
		/// </summary>
		private FilterParserModel ParseEffectsParameters(DictionaryNode filterNode, FilterType filterType)
		{
			var filterParserModel = new FilterParserModel(filterNode, filterType, _effectParameterFactory);
			
			if (filterParserModel.ExpandedFilterData != null)
				FilterExpandedCollection.AddFilterExpandedData(filterType, filterParserModel.ExpandedFilterData, EffectInfoTypeEnum.Standard);
			
			if (filterParserModel.ExpandedFilterDataRaw != null)
				FilterExpandedCollection.AddFilterExpandedData(filterType, filterParserModel.ExpandedFilterDataRaw, EffectInfoTypeEnum.RAW);
			
			if (filterParserModel.ExpandedFilterDataImg != null)
				FilterExpandedCollection.AddFilterExpandedData(filterType, filterParserModel.ExpandedFilterDataImg, EffectInfoTypeEnum.IMG);
			
			return filterParserModel;
		}
	}
}
