/*
 * Builds an EffectDTO for one effect parameter by combining the IMiplParameter's name and range
 * with the display settings read from the parameter's plist node.
 */
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.PlistParser;
using Common.Infrastructure.Common;
using Common.Localizer.Helpers;
using MiplWrapper;
using PListNet.Nodes;
using System;

namespace Luminar4.Core.Filters
{
    partial class EffectParserModel
    {
        private EffectDTO ParseCommonValues(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier, double multiplier)
        {
            string paramName = miplParameter.GetName();

            return new EffectDTO
            {
                ParamName = paramName,
                EffectIdentifier = effectIdentifier,
                Name = node.GetValue<string>(Constants.PlistConstants.Name)?.Translate() ?? paramName,
                EffectType = Enum.TryParse(node.GetValue<string>(Constants.PlistConstants.EffectType), out EffectType effectType)
                    ? effectType
                    : EffectType.Slider,
                MinValue = miplParameter.GetMinValue() * multiplier,
                MaxValue = miplParameter.GetMaxValue() * multiplier,
                Dependencies = ParseEffectDependencies(node.GetValue<string>(Constants.PlistConstants.Condition))
            };
        }
    }
}
