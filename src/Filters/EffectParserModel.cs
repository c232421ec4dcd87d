/*
 * Builds the editable parameter list for one filter layer from a parsed plist dictionary, and does
 * all of it inside the constructor. The constructor picks the effect array by info type, and each
 * effect entry is matched by its identifier to the parameter definitions supplied by the injected
 * factory. Each definition becomes an EffectDTO whose converters map between model values and Mipl
 * values, using a number multiplier, a discrete scale of ten, or a non-linear curve for RAW. The
 * same pass fills EffectsGroups with named groups that point at those DTOs, and collects extras
 * such as discrete value lists and presets in ExpandedFilterData. All three public properties are
 * complete once the constructor returns.
 */
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.PlistParser;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Luminar4.Core.Filters.LogicalOperation;
using MiplWrapper;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Luminar4.Core.Filters
{
    partial class EffectParserModel
    {
        /// <summary>
        /// Chooses which parameters are parsed as discrete and which filters collect presets; read
        /// during construction, so it must be set before parsing starts.
        /// </summary>
        private readonly FilterType _filterType;
        /// <summary>
        /// Translated once per instance and shown as the history text for checkbox values above
        /// zero; the next field is shown for zero or below.
        /// </summary>
        private readonly string _historyCheckboxCheckedText = "Yes".Translate();
        private readonly string _historyCheckboxUncheckedText = "No".Translate();
        /// <summary>
        /// Sections for positive, negative and zero: 5 gives "+5", -3 gives "-3", 0 gives "0", and
        /// 2.6 rounds to "+3".
        /// </summary>
        private const string HistoryValueFormat = "+0;-0;0";
        /// <summary>
        /// Keeps up to two decimals for exposure, so 0.5 gives "+0.5" and 1.234 gives "+1.23".
        /// </summary>
        private const string HistoryValueFormatExposure = "+0.##;-0.##;0";

        public List<IEffectDTO> EffectDTOList { get; private set; }
        /// <summary>
        /// Filled as a side effect of ParseEffect, not by the constructor's own return value.
        /// </summary>
        public List<EffectsGroup> EffectsGroups { get; } = new List<EffectsGroup>();
        /// <summary>
        /// Starts null and becomes a string-keyed dictionary on the first AddToExpanded call; it
        /// stays null if no effect adds discrete values or presets.
        /// </summary>
        public object ExpandedFilterData { get; private set; }

        private readonly IEffectParameterFactory _effectParameterFactory;

        public EffectParserModel(DictionaryNode layerNode, FilterType filterType, EffectInfoTypeEnum effectInfoType, IEffectParameterFactory effectParameterFactory)
        {
            // Both fields are assigned before parsing because ParseParameter and ParsePresets read
            // _filterType and ParseEffect calls the factory.
            _filterType = filterType;
            _effectParameterFactory = effectParameterFactory;
            EffectDTOList = ParseEffectsParameters(layerNode, effectInfoType);
        }

        /// <summary>
        /// Maps the info type to the plist key of the effect array, e.g. RAW gives "EffectsRAW";
        /// unknown values fall back to "Effects", the same as Default.
        /// </summary>
        private string GetEffectNodeName(EffectInfoTypeEnum type)
        {
            switch (type)
            {
                case EffectInfoTypeEnum.Default:
                    return "Effects";

                case EffectInfoTypeEnum.RAW:
                    return "EffectsRAW";

                case EffectInfoTypeEnum.IMG:
                    return "EffectsIMG";

                default:
                    return "Effects";
            }
        }

        private List<IEffectDTO> ParseEffectsParameters(DictionaryNode layerNode, EffectInfoTypeEnum type)
        {
            var effectNodeName = GetEffectNodeName(type);
            return ParseDefaultEffectsParameters(layerNode, effectNodeName);
        }

        private List<IEffectDTO> ParseHDRBasicEffectsParameters(DictionaryNode layerNode, string effectNodeName)
        {
            var result = new List<IEffectDTO>();
            var sublayers = ParseArraySubLayers(layerNode, effectNodeName);
            if (sublayers == null)
            {
                return result;
            }

            sublayers.ForEach(
                x =>
                {
                    foreach (var node in x)
                    {
                        result.AddRange(ParseEffect(node as DictionaryNode));
                    }
                });
            return result;
        }
        
        /// <summary>
        /// Collects the effect array of each sublayer under "Sublayers", skipping entries that are
        /// not dictionaries and sublayers without that array.
        /// </summary>
        private static List<ArrayNode> ParseArraySubLayers(DictionaryNode filterNode, string effectNodeName)
        {
            var result = new List<ArrayNode>();
            var sublayers = PListParseHelper.GetArrayNode(filterNode, "Sublayers");
            foreach (var item in sublayers)
            {
                if (item is DictionaryNode layer)
                {
                    var array = PListParseHelper.GetArrayNode(layer, effectNodeName);
                    if (array != null)
                    {
                        result.Add(array);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// A missing effect array yields an empty list rather than null, so callers can always
        /// enumerate the result.
        /// </summary>
        private List<IEffectDTO> ParseDefaultEffectsParameters(DictionaryNode layerNode, string effectNodeName)
        {
            var result = new List<IEffectDTO>();
            var effectsNode = PListParseHelper.GetArrayNode(layerNode, effectNodeName);
            if (effectsNode == null)
            {
                return result;
            }

            foreach (var node in effectsNode)
            {
                // The cast gives null for a non-dictionary entry, and ParseEffect reads its
                // identifier without a null check.
                result.AddRange(ParseEffect(node as DictionaryNode));
            }

            return result;
        }

        /// <summary>
        /// Produces one DTO per parameter definition the factory returns for the effect's
        /// identifier, in the factory's order, then registers presets and groups for this effect.
        /// </summary>
        private List<IEffectDTO> ParseEffect(DictionaryNode node)
        {
            var returnValue = new List<IEffectDTO>();
            var identifier = node.GetValue<string>(Constants.PlistConstants.Identifier);
            var miplParameters = _effectParameterFactory.GetEffectParameters(identifier);
            // An identifier the factory does not know contributes no parameters and, because of
            // this early return, no presets or groups either.
            if (miplParameters == null)
            {
                return returnValue;
            }

            var parametersNode = node.GetValue<DictionaryNode>(Constants.PlistConstants.Parameters);
            foreach (var miplParameter in miplParameters)
            {
                DictionaryNode dictionaryNode = null;
                if (parametersNode != null)
                {
                    // When no key matches, FirstOrDefault returns a default pair whose Value is
                    // null, so the parameter is parsed with a null node and its Mipl default is
                    // used.
                    dictionaryNode = parametersNode.FirstOrDefault(y => y.Key == miplParameter.GetName()).Value as DictionaryNode;
                }

                returnValue.Add(ParseParameter(miplParameter, dictionaryNode, identifier));
            }

            // Groups are parsed after all parameters exist because ParseGroup can only attach DTOs
            // already in returnValue.
            ParsePresets(node);
            ParseGroup(node, EffectsGroupType.Basic, returnValue);
            ParseGroup(node, EffectsGroupType.Advanced, returnValue);
            ParseGroup(node, EffectsGroupType.DependentParameters, returnValue);
            ParseExtendedTabGroup(node, EffectsGroupType.Extended, returnValue);

            return returnValue;
        }

        /// <summary>
        /// To use this method, the 'node' must contain 'extended' as groupType.
        /// </summary>
        private void ParseExtendedTabGroup(DictionaryNode node, EffectsGroupType groupType, List<IEffectDTO> list)
        {
            // Each extended item is a dictionary carrying its own nested group arrays; they are
            // read with the Advanced key and stored with the Advanced group type.
            var extended = node.GetValue<ArrayNode>(groupType.GetDescription());
            if (extended == null)
                return;

            // Gathers every parameter name listed by the dependent-parameter groups; an extended
            // item whose identifier is among them gets its groups flagged as advanced.
            var dependentGroups = node.GetValue<ArrayNode>(EffectsGroupType.DependentParameters.GetDescription());
            var groupParameters = dependentGroups?.OfType<DictionaryNode>()
                .SelectMany(x => x.GetValue<ArrayNode>(Constants.PlistConstants.Parameters)).OfType<StringNode>()
                .ToList();

            foreach (var item in extended)
            {
                if (!(item is DictionaryNode extendedItem))
                    continue;

                var identifier = extendedItem.GetValue<string>(Constants.PlistConstants.Identifier);

                // With no dependent-parameter groups the list is null and the flag defaults to
                // false.
                bool isAdvanced = groupParameters?.Any(x => x.Value == identifier) ?? false;

                ParseGroup(extendedItem, EffectsGroupType.Advanced, list, isAdvanced);
            }
        }
         
        /// <summary>
        /// Builds one EffectsGroup per dictionary in the array named by the group type, filling it
        /// with the effects whose ParamName appears in its parameter list.
        /// </summary>
        private void ParseGroup(DictionaryNode node, EffectsGroupType groupType, List<IEffectDTO> effects, bool isAdvanced = false)
        {
            var parametersList = node.GetValue<ArrayNode>(groupType.GetDescription());
            if (parametersList == null)
                return;

            foreach (var item in parametersList)
            {
                if (!(item is DictionaryNode parameters))
                    continue;

                var effectsNode = parameters.GetValue<ArrayNode>(Constants.PlistConstants.Parameters);
                if (effectsNode == null)
                    continue;

                var groupName = parameters.GetValue<string>(Constants.PlistConstants.Name);
                var groupExtendedColor = parameters.GetValue<string>(Constants.PlistConstants.Color);

                var effectsGroup = new EffectsGroup(groupName, groupType, groupExtendedColor, isAdvanced);

                foreach (var parameter in effectsNode.OfType<StringNode>())
                {
                    // Only DTOs from the current effect are searched, so a name pointing at
                    // another effect's parameter is ignored.
                    var effect = effects.FirstOrDefault((x) => x.ParamName == parameter.Value);
                    if (effect != null)
                    {
                        effectsGroup.AddEffect(effect);
                    }
                }

                // Groups whose names match none of this effect's parameters are dropped rather
                // than added empty.
                if (effectsGroup.Effects.HasItems())
                {
                    EffectsGroups.Add(effectsGroup);
                }
            }
        }

        /// <summary>
        /// Selects discrete parsing for the one parameter name per filter type that holds a mode or
        /// type (three names for DuotoneBlackWhite); every other parameter, and every other filter
        /// type, uses the default slider parsing.
        /// </summary>
        private IEffectDTO ParseParameter(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
        {
            string miplParameterName = miplParameter.GetName();

            switch (_filterType)
            {
                case FilterType.HDR:
                    if (miplParameterName == Constants.PlistConstants.EffectType)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.Fog:
                    if (miplParameterName == Constants.PlistConstants.FogType)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.DuotoneBlackWhite:
                    if (miplParameterName == Constants.PlistConstants.TopColorEnabled ||
                        miplParameterName == Constants.PlistConstants.BottomColorEnabled ||
                        miplParameterName == Constants.PlistConstants.Preset)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.OrtonEffect:
                    if (miplParameterName == Constants.PlistConstants.OrtonType)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.Defringe:
                    if (miplParameterName == Constants.PlistConstants.RemovalMethod)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.Infrared:
                    if (miplParameterName == Constants.PlistConstants.SoftFocusType)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.DuotoneGradientMap:
                    if (miplParameterName == Constants.PlistConstants.Type)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.Crop:
                    if (miplParameterName == Constants.PlistConstants.CropMode)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                case FilterType.MixMono:
                    if (miplParameterName == Constants.PlistConstants.BlendType)
                    {
                        return ParseParameterDiscreteValues(miplParameter, node, effectIdentifier);
                    }

                    return ParseParameterDefault(miplParameter, node, effectIdentifier);

                default:
                    return ParseParameterDefault(miplParameter, node, effectIdentifier);
            }
        }

        /// <summary>
        /// Discrete values are stored in the model as the Mipl value times the multiplier divided
        /// by ten, and converted back with the inverse.
        /// </summary>
        private IEffectDTO ParseParameterDiscreteValues(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
        {
            var multiplier = GetMultiplier(node);
            var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);

            // The history formatter is picked from the type ParseCommonValues set, before
            // EffectType is switched to Discrete below.
            InitGetHistoryValueFunc(effect);

            var discreteValues = PListParseHelper.GetListStringNode(PListParseHelper.GetArrayNode(node, Constants.PlistConstants.DiscreteValues));
            // The option list is stored under the parameter name, so a second parameter with the
            // same name in this instance is logged and its list dropped.
            AddToExpanded(effect.ParamName, discreteValues);

            int coefDiscreteValues = 10;

            effect.EffectType = EffectType.Discrete;

            // With multiplier 1, a model value of 2 becomes Mipl 20, and a Mipl default of 30
            // becomes model 3.
            effect.ConverterToMipl = (IEffectDTO effectDTO) =>
            {
                return (float)(effectDTO.Value / multiplier * coefDiscreteValues);
            };
            effect.ConverterToModel = (float miplValue, IEffectDTO effectDTO) =>
            {
                return miplValue * multiplier / coefDiscreteValues;
            };
            var modelDefaultValue = effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);

            // Unlike the default path, no DefaultValue key is read here, so Default always comes
            // from the Mipl default.
            double value = PListParseHelper.GetValue(node, Constants.PlistConstants.Value) ?? modelDefaultValue;
            effect.Value = value;
            effect.Default = modelDefaultValue;

            return effect;
        }

        /// <summary>
        /// Handles slider parameters: either the non-linear RAW curve when the plist flags it, or a
        /// plain multiplier conversion.
        /// </summary>
        private IEffectDTO ParseParameterDefault(IMiplParameter miplParameter, DictionaryNode node, string effectIdentifier)
        {
            var multiplier = GetMultiplier(node);
            var effect = ParseCommonValues(miplParameter, node, effectIdentifier, multiplier);

            effect.SliderBackgroundList = GetSliderBackground(node);

            InitGetHistoryValueFunc(effect);

            effect.IsNonLinearForRaw = PListParseHelper.GetValueBooleanNode(node, Constants.PlistConstants.NonlinearForRaw);

            if (effect.IsNonLinearForRaw)
            {
                ParseParameterNonLinearForRaw(effect, node);
            }
            else
            {
                effect.ConverterToMipl = (IEffectDTO effectDTO) => (float)ConverterToMipl(effectDTO, multiplier);
                effect.ConverterToModel = (float miplValue, IEffectDTO effectDTO) =>
                {
                    return ConverterToModel(miplValue, effectDTO, multiplier);
                };

                // No UI conversion is needed here because ConverterToUI is the identity and the
                // slider shows the model value directly.
                effect.ConverterFromUIToModel = null;

                effect.ConverterToUI = (modelValue, effectDTO) => modelValue;

                // A plist DefaultValue is already in model units and is used unconverted;
                // otherwise the Mipl default is multiplied into model units.
                var modelDefaultValue = PListParseHelper.GetValue(node, Constants.PlistConstants.DefaultValue) ??
                effect.ConverterToModel(miplParameter.GetDefaultValue(), effect);

                var value = PListParseHelper.GetValue(node, Constants.PlistConstants.Value) ?? modelDefaultValue;
                effect.Value = value;
                effect.Default = modelDefaultValue;
            }

            return effect;
        }

        /// <summary>
        /// Checkbox types show the translated yes or no text; every other type shows a signed
        /// number, with two decimals for exposure.
        /// </summary>
        private void InitGetHistoryValueFunc(EffectDTO effect)
        {
            var effectType = effect.EffectType;
            if (effectType == EffectType.CheckBox || effectType == EffectType.AllPhotosCheckbox)
            {
                effect.GetHistoryValue = (value) => value > 0 ? _historyCheckboxCheckedText : _historyCheckboxUncheckedText;
            }
            else
            {
                var format = effect.Name == Constants.PlistConstants.Exposure
                    ? HistoryValueFormatExposure
                    : HistoryValueFormat;

                effect.GetHistoryValue = (value) => value.ToString(format, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Replaces every converter so the model value runs over a fixed scale with 0 at the
        /// default, and the Mipl value follows an exponential curve between the original bounds.
        /// </summary>
        private void ParseParameterNonLinearForRaw(EffectDTO effect, DictionaryNode node)
        {
            if (!effect.IsNonLinearForRaw)
            {
                throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
            }

            var defaultValue = PListParseHelper.GetValue(node, Constants.PlistConstants.DefaultForNonlinearRaw);
            effect.DefaultForNonlinearRaw = defaultValue == null ? 0 : defaultValue.Value;

            // The Mipl bounds are captured before MinValue and MaxValue are overwritten below, so
            // the closures keep using the original range.
            double minValue = effect.MinValue;
            double maxValue = effect.MaxValue;

            effect.ConverterToMipl = (IEffectDTO effectDTO) =>
            {
                return (float)ConverterNonLinearForRawToMipl(effectDTO.Value, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, minValue, maxValue);
            };

            effect.ConverterToModel = (float miplValue, IEffectDTO effectDTO) =>
            {
                return ConverterNonLinearForRawToModel(miplValue, effectDTO, effect.DefaultForNonlinearRaw, minValue, maxValue);
            };

            effect.ConverterFromUIToModel = (uiValue, effectDTO) =>
            {
                return ConverterNonLinearForRawToModel((float)uiValue, effectDTO, effect.DefaultForNonlinearRaw, minValue, maxValue);
            };

            effect.ConverterToUI = (modelValue, effectDTO) =>
            {
                return ConverterNonLinearForRawToMipl(modelValue, effectDTO.IsNonLinearForRaw, effect.DefaultForNonlinearRaw, minValue, maxValue);
            };

            // History shows the value converted to UI, i.e. the Mipl-scale number, not the raw
            // model value.
            effect.GetHistoryValue = (val) => effect.ConverterToUI((float)val, effect).ToString(HistoryValueFormat);

            // In this mode the model default is 0, the point the curve maps to the plist default.
            effect.Default = 0;
            effect.Value = effect.Default;

            // The bounds become model values by passing the old Mipl bounds through the same
            // to-model conversion.
            effect.MinValue = effect.ConverterToModel((float)effect.MinValue, effect);
            effect.MaxValue = effect.ConverterToModel((float)effect.MaxValue, effect);
        }

        /// <summary>
        /// Model units are Mipl units times the multiplier, e.g. multiplier 100 turns Mipl 0.5 into
        /// 50, and the next method turns 50 back into 0.5.
        /// </summary>
        private double ConverterToModel(float miplValue, IEffectDTO effect, double multiplier)
        {
            return miplValue * multiplier;
        }

        private double ConverterToMipl(IEffectDTO effect, double multiplier)
        {
            return effect.Value / multiplier;
        }

        /// <summary>
        /// Maps model -100..100 onto min..max, with model 0 landing on the default. Example with
        /// min 0, max 100, default 25: the factor is 75*25/50 = 37.5 and the ratio 75/25 = 3, so
        /// model 0 gives 25, model 100 gives 37.5*(3-1)+25 = 100, and model -100 gives
        /// 37.5*(1/3-1)+25 = 0.
        /// </summary>
        private double ConverterNonLinearForRawToMipl(double modelValue, bool isNonLinearForRaw, double defaultVal, double minValue, double maxValue)
        {
            if (!isNonLinearForRaw)
            {
                throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMipl");
            }

            try
            {
                return (maxValue - defaultVal) * (defaultVal - minValue) / (maxValue + minValue - 2.0 * defaultVal) * (Math.Pow((maxValue - defaultVal) / (defaultVal - minValue), modelValue / 100.0) - 1) + defaultVal;
            }
            catch
            {
                // Any exception from the arithmetic is turned into 0 instead of propagating.
                return 0;
            }
        }

        private double ConverterNonLinearForRawToUI(double modelVal, IEffectDTO effect, double defaultVal, double minValue, double maxValue)
        {
            return ConverterNonLinearForRawToMipl(modelVal, effect.IsNonLinearForRaw, defaultVal, minValue, maxValue);
        }

        /// <summary>
        /// Wraps FiltersHelper's conversion and applies the same flag check and catch-to-zero rule
        /// as the to-Mipl direction.
        /// </summary>
        private double ConverterNonLinearForRawToModel(float miplValue, IEffectDTO effect, double defaultVal, double minValue, double maxValue)
        {
            if (!effect.IsNonLinearForRaw)
            {
                throw new Exception("Wrong use of the converter ConverterNonLinearForRawToMiplToUI");
            }

            try
            {
                return FiltersHelper.ConverterNonLinearForRawToModel(miplValue, defaultVal, minValue, maxValue);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// A missing NumberMultiplier means 1, which leaves values unscaled.
        /// </summary>
        private double GetMultiplier(DictionaryNode node)
        {
            var multiplier = PListParseHelper.GetValue(node, Constants.PlistConstants.NumberMultiplier);
            if (multiplier == null)
            {
                return 1;
            }

            return multiplier.Value;
        }

        /// <summary>
        /// Wraps the parsed condition expression into an EffectDependencies object.
        /// </summary>
        private EffectDependencies ParseEffectDependencies(string condition)
        {
            return new EffectDependencies(LogicalExpressionsParser.ParseToDictionaryExpression(condition));
        }

        /// <summary>
        /// Reads the slider gradient from GradientColors and then its Default string array; a
        /// missing level at any point gives null, not an empty list.
        /// </summary>
        private List<string> GetSliderBackground(DictionaryNode node)
        {
            if (node == null)
            {
                return null;
            }

            var gradientColors = PListParseHelper.GetDictionaryNode(node, Constants.PlistConstants.GradientColors);
            if (gradientColors == null)
            {
                return null;
            }

            var defaultColors = PListParseHelper.GetArrayNode(gradientColors, Constants.PlistConstants.Default);
            if (defaultColors == null)
            {
                return null;
            }

            return PListParseHelper.GetListStringNode(defaultColors);
        }

        /// <summary>
        /// Presets are parsed only for the four listed filter types; for any other type a null
        /// value is still stored under the presets key whenever the effect has a presets array.
        /// </summary>
        private void ParsePresets(DictionaryNode node)
        {
            object presets = null;
            ArrayNode arrayNodePresets = node.GetValue<ArrayNode>(Constants.PlistConstants.Presets);
            if (arrayNodePresets == null)
            {
                return;
            }

            switch (_filterType)
            {
                case FilterType.BlackAndWhite:
                case FilterType.Duotone:
                case FilterType.ColorStyles:
                case FilterType.Matte:
                    presets = GetPresets(arrayNodePresets);
                    break;
            }

            AddToExpanded(Constants.PlistConstants.Presets, presets);
        }

        /// <summary>
        /// The first value stored under a key wins; later ones are logged as a warning and
        /// discarded instead of throwing on Dictionary.Add.
        /// </summary>
        private void AddToExpanded(string key, object data)
        {
            if (ExpandedFilterData == null)
            {
                ExpandedFilterData = new Dictionary<string, object>();
            }

            if (ExpandedFilterData is Dictionary<string, object> expandedDataDictionary)
            {
                if (expandedDataDictionary.ContainsKey(key))
                {
                    Log.Warning("Error parsing plist: expanded contains " + key);
                    return;
                }

                expandedDataDictionary.Add(key, data);
            }
        }

        /// <summary>
        /// Returns preset name mapped to parameter name and value; a preset whose name repeats an
        /// earlier one is skipped.
        /// </summary>
        private object GetPresets(ArrayNode node)
        {
            int counter = 0;
            var presets = new Dictionary<string, Dictionary<string, double?>>();
            foreach (var x in node)
            {
                if (!(x is DictionaryNode preset))
                    continue;

                var presetName = PListParseHelper.GetValueStringNode(preset, Constants.PlistConstants.Name);
                // Unnamed presets are named by the counter, which only advances when a preset is
                // added: presets (unnamed, "A", unnamed) become "0", "A" and "2".
                presetName = (string.IsNullOrEmpty(presetName) ? counter.ToString() : presetName);
                if (!presets.ContainsKey(presetName))
                {
                    var presetParameters = new Dictionary<string, double?>();
                    DictionaryNode paramsNode = PListParseHelper.GetDictionaryNode(preset, Constants.PlistConstants.Parameters);
                    if (paramsNode != null)
                    {
                        foreach (var param in paramsNode)
                        {
                            DictionaryNode currentParamNode = param.Value as DictionaryNode;
                            if (currentParamNode != null)
                            {
                                // A parameter without a Value entry is kept with a null value
                                // rather than left out.
                                double? val = PListParseHelper.GetValue(currentParamNode, Constants.PlistConstants.Value);
                                presetParameters.Add(param.Key, val);
                            }
                        }
                    }

                    presets.Add(presetName, presetParameters);
                    counter++;
                }
            }

            return presets;
        }
    }
}
