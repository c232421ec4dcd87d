/*
 * Parses one layer node three times, once per effect-info kind (standard, RAW, IMG), and keeps
 * each pass's effect list and expanded data side by side. The group lists merge passes:
 * EffectsGroups takes standard then IMG groups, and RawEffectsGroups takes RAW then IMG groups, so
 * IMG groups appear in both.
 */
using System.Collections.Generic;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Infrastructure.Enums;
using PListNet.Nodes;

namespace Luminar4.Core.Filters
{
	public class FilterParserModel
	{
		/// <summary>
		/// Each list and its matching expanded data come from the same pass, and the private
		/// setters fix them once construction ends.
		/// </summary>
		public List<IEffectDTO> EffectDTOList { get; private set; }

		public List<IEffectDTO> EffectRawDTOList { get; private set; }

		public List<IEffectDTO> EffectImgDTOList { get; private set; }
		
		public object ExpandedFilterData { get; private set; }
		
		public object ExpandedFilterDataRaw { get; private set; }
		
		public object ExpandedFilterDataImg { get; private set; }
		
		/// <summary>
		/// Created empty and filled only by the constructor, in the order of its AddRange calls.
		/// </summary>
		public List<EffectsGroup> EffectsGroups { get; } = new List<EffectsGroup>();
		
		public List<EffectsGroup> RawEffectsGroups { get; } = new List<EffectsGroup>();

		public FilterParserModel(DictionaryNode layerNode, FilterType filterType, IEffectParameterFactory effectParameterFactory)
		{
			// All three passes read the same layerNode, filterType and factory; only the info kind
			// differs.
			EffectParserModel mainEffectsParserModel = new EffectParserModel(layerNode, filterType, EffectInfoTypeEnum.Standard, effectParameterFactory);
			EffectDTOList = mainEffectsParserModel.EffectDTOList;
			ExpandedFilterData = mainEffectsParserModel.ExpandedFilterData;
			
			EffectParserModel rawEffectsParserModel = new EffectParserModel(layerNode, filterType, EffectInfoTypeEnum.RAW, effectParameterFactory);
			EffectRawDTOList = rawEffectsParserModel.EffectDTOList;
			ExpandedFilterDataRaw = rawEffectsParserModel.ExpandedFilterData;
			
			EffectParserModel imgEffectsParserModel = new EffectParserModel(layerNode, filterType, EffectInfoTypeEnum.IMG, effectParameterFactory);
			EffectImgDTOList = imgEffectsParserModel.EffectDTOList;
			ExpandedFilterDataImg = imgEffectsParserModel.ExpandedFilterData;

			EffectsGroups.AddRange(mainEffectsParserModel.EffectsGroups);
			EffectsGroups.AddRange(imgEffectsParserModel.EffectsGroups);

			RawEffectsGroups.AddRange(rawEffectsParserModel.EffectsGroups);
			RawEffectsGroups.AddRange(imgEffectsParserModel.EffectsGroups);
		}
	}
}
