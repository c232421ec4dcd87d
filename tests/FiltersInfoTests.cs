/*
 * Tests for the effects description read from the embedded EffectsInfo plist, with engine
 * parameters from the stub factory. Each adjustment layer must come out with its order, names,
 * effect ranges, converters to and from engine values, raw effects, sublayers, groups and expanded
 * data. One test parses an inline plist to cover a number multiplier and an unknown sublayer. The
 * remaining tests check the checkbox history text and how condition strings become expressions and
 * dependency lists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Models.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using Luminar4.Core.Filters;
using Luminar4.Core.Filters.LogicalOperation;
using Luminar4.Core.Providers;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using Xunit;

namespace Luminar4.Core.Tests
{
    public class FiltersInfoTests
    {
        /// <summary>
        /// Internal so that FiltersGroupTests can use the same instance. The parser combines an
        /// order parser with the stub factory, which supplies each effect's engine default, minimum
        /// and maximum.
        /// </summary>
        internal static readonly FiltersInfo FiltersInfo =
            new FiltersInfo(new FiltersInfoProvider(), new EffectsInfoParser(new FilterOrderParser(), new EffectParameterFactory()));

        /// <summary>
        /// Single fails the test if no effect, or more than one, has that parameter name.
        /// </summary>
        private static EffectDTO Effect(IEnumerable<object> effects, string paramName)
        {
            return effects.Cast<EffectDTO>().Single(x => x.ParamName == paramName);
        }

        [Fact]
        public void EmbeddedEffectsInfo_GivesKnownLayersWithOrderEffectsAndSublayers()
        {
            // Exactly these three layer identifiers are expected, in this order.
            Assert.Equal(new[] { "BlackAndWhite", "Fog", "HDR" }, FiltersInfo.AdjustmentLayers.Select(x => x.Identifier));

            AdjustmentLayerInfo fog = FiltersInfo.GetAdjustmentLayerInfo(FilterType.Fog);
            Assert.Equal(2, fog.Order);
            EffectDTO amount = Effect(fog.Effects, "Amount");
            // The stub gives Amount an engine range of 0 to 1 with default 0.25; the model uses 0
            // to 100 with default 25, and model 40 converts to 0.4 for the engine.
            Assert.Equal((40.0, 25.0, 0.0, 100.0), (amount.Value, amount.Default, amount.MinValue, amount.MaxValue));
            Assert.Equal(0.4f, amount.ConverterToMipl(amount));

            AdjustmentLayerInfo hdr = FiltersInfo.GetAdjustmentLayerInfo(FilterType.HDR);
            Assert.Equal((1, "Smart Tone", "RAW Tone"), (hdr.Order, hdr.Name, hdr.NameRaw));
            EffectDTO exposure = Effect(hdr.Effects, "Exposure");
            // Exposure runs from -4 to 4 in the stub but from -100 to 100 in the model. The
            // history text of a positive value carries an explicit sign, so 2.5 gives "+2.5".
            Assert.Equal((0.0, -100.0, 100.0, "+2.5"), (exposure.Default, exposure.MinValue, exposure.MaxValue, exposure.GetHistoryValue(2.5)));
            EffectDTO mode = Effect(hdr.Effects, "EffectType");
            // A discrete effect with no multiplier turns model value 1 into 10 on the engine side.
            Assert.Equal(("EffectType", EffectType.Discrete, 10f), (mode.Name, mode.EffectType, mode.ConverterToMipl(new EffectDTO { Value = 1 })));
            // Raw effects hold only the RawToneEffect parameter, and they are kept apart from the
            // regular effects.
            Assert.Equal("Temperature", Assert.Single(hdr.RawEffects).ParamName);

            AdjustmentLayerInfo glow = Assert.Single(hdr.Sublayers);
            // The glow sublayer is typed OrtonEffect, and its order is int.MaxValue.
            Assert.Equal((FilterType.OrtonEffect, int.MaxValue), (glow.FilterType, glow.Order));
            Assert.Equal("Glow", Assert.Single(glow.Effects).ParamName);
        }

        [Fact]
        public void Groups_AndExpandedData_FollowThePlist()
        {
            AdjustmentLayerInfo hdr = FiltersInfo.GetAdjustmentLayerInfo(FilterType.HDR);
            EffectsGroup basic = Assert.Single(hdr.EffectsGroups);
            Assert.Equal((EffectsGroupType.Basic, "Basic"), (basic.GroupType, basic.Name));
            // The group lists Exposure before EffectType, the reverse of the stub's ToneEffect
            // parameters, so the group's order comes from the plist.
            Assert.Equal(new[] { "Exposure", "EffectType" }, basic.Effects.Select(x => x.ParamName));

            EffectsGroup advanced = Assert.Single(FiltersInfo.GetAdjustmentLayerInfo(FilterType.Fog).EffectsGroups);
            Assert.Equal((EffectsGroupType.Advanced, "FogType"), (advanced.GroupType, Assert.Single(advanced.Effects).ParamName));

            // Expanded data is a dictionary keyed by parameter name; for FogType it holds the list
            // of option names.
            var fogData = (Dictionary<string, object>)FilterExpandedCollection.GetFilterExpandedData(FilterType.Fog, EffectInfoTypeEnum.Standard);
            Assert.Equal(new[] { "Light", "Dense" }, (List<string>)fogData["FogType"]);

            var blackAndWhiteData = (Dictionary<string, object>)FilterExpandedCollection.GetFilterExpandedData(FilterType.BlackAndWhite, EffectInfoTypeEnum.Standard);
            // Preset keys keep the plist's order, "Soft" then "1", and each preset maps parameter
            // names to nullable doubles.
            var presets = (Dictionary<string, Dictionary<string, double?>>)blackAndWhiteData["Presets"];
            Assert.Equal(new[] { "Soft", "1" }, presets.Keys);
            Assert.Equal(0.5, presets["1"]["Luminance"]);
        }

        [Fact]
        public void DiscreteParameterWithMultiplier_RoundTrips_AndUnknownSublayerIsDropped()
        {
            // This plist has one HDR layer whose ToneEffect gives EffectType only a
            // NumberMultiplier of 2, plus a sublayer whose identifier matches no known layer.
            const string plist = "<plist version=\"1.0\"><dict><key>AdjustmentLayers</key><dict><key>HDR</key><dict>"
                + "<key>Identifier</key><string>HDR</string><key>Effects</key><array><dict><key>Identifier</key><string>ToneEffect</string>"
                + "<key>Parameters</key><dict><key>EffectType</key><dict><key>NumberMultiplier</key><integer>2</integer></dict></dict></dict></array>"
                + "<key>Sublayers</key><array><dict><key>Identifier</key><string>Unknown</string></dict></array></dict></dict></dict></plist>";
            var root = (DictionaryNode)PList.Load(new MemoryStream(Encoding.UTF8.GetBytes(plist)));

            AdjustmentLayerInfo hdr = Assert.Single(new EffectsInfoParser(new FilterOrderParser(), new EffectParameterFactory()).GetCategoriesInfo(root, out _));
            // The unknown sublayer is dropped rather than making parsing fail.
            Assert.Empty(hdr.Sublayers);
            EffectDTO mode = Effect(hdr.Effects, "EffectType");
            // With multiplier 2, model value 3 goes to the engine and converts back to exactly 3.
            Assert.Equal(3.0, mode.ConverterToModel(mode.ConverterToMipl(new EffectDTO { Value = 3 }), mode));
        }

        [Fact]
        public void NonlinearForRawParameter_ConvertsToTheEngineAndBack()
        {
            EffectDTO temperature = Effect(FiltersInfo.GetAdjustmentLayerInfo(FilterType.HDR).RawEffects, "Temperature");
            Assert.True(temperature.IsNonLinearForRaw);
            // The stub gives Temperature an engine range of 2000 to 50000 with default 5500, while
            // the model range is -100 to 100. The minimum is rounded to 6 places because it is
            // computed and not exact.
            Assert.Equal((-100.0, 100.0), (System.Math.Round(temperature.MinValue, 6), temperature.MaxValue));
            // The parsed effect itself converts to the engine default of 5500.
            Assert.Equal(5500f, temperature.ConverterToMipl(temperature));

            // The flag is set on the effect being converted, not only on the parsed temperature
            // effect.
            var effect = new EffectDTO { Value = 50, IsNonLinearForRaw = true };
            float miplValue = temperature.ConverterToMipl(effect);
            // Model 50 lies above the default, so its engine value falls between the default 5500
            // and the maximum 50000; converting back must return 50 to within 3 decimal places.
            Assert.InRange(miplValue, 5500f, 50000f);
            Assert.Equal(50, temperature.ConverterToModel(miplValue, effect), 3);
        }

        [Fact]
        public void Checkbox_HasYesNoHistoryText_AndItsConditionAsDependencies()
        {
            EffectDTO auto = Effect(FiltersInfo.GetAdjustmentLayerInfo(FilterType.BlackAndWhite).Effects, "Auto");
            Assert.Equal((EffectType.CheckBox, "Auto Adjust"), (auto.EffectType, auto.Name));
            Assert.Equal(("Yes", "No"), (auto.GetHistoryValue(1), auto.GetHistoryValue(0)));
            // The checkbox's condition is stored in the dictionary form, with a null-guarded
            // lookup of the Luminance parameter.
            Assert.Equal("(it[\"Luminance\"] != null && it[\"Luminance\"].Value != 0)", auto.Dependencies.Expression);
        }

        [Fact]
        public void LogicalExpressionsParser_TranslatesOneCondition_AndNoneForAnEmptyOne()
        {
            // Conditions name parameters as SELF.<name>.value and join clauses with &&.
            const string condition = "(SELF.Type.value = 1) && (SELF.Amount.value != 0)";
            // ParseExpression splits each clause into a ParamName test and a Value test.
            Assert.Equal("(ParamName == \"Type\") && (Value == 1) && (ParamName == \"Amount\") && (Value != 0)",
                LogicalExpressionsParser.ParseExpression(condition));
            // ParseToDictionaryExpression turns each clause into a null-guarded it["name"] lookup.
            Assert.Equal("(it[\"Type\"] != null && it[\"Type\"].Value = 1) && (it[\"Amount\"] != null && it[\"Amount\"].Value != 0)",
                LogicalExpressionsParser.ParseToDictionaryExpression(condition));
            // Dependencies are the parameter names, in the order they appear.
            Assert.Equal(new[] { "Type", "Amount" }, LogicalExpressionsParser.ParseDependencies(condition));
            // A whitespace-only condition and a null condition both give null rather than an empty
            // result.
            Assert.Null(LogicalExpressionsParser.ParseExpression(" "));
            Assert.Null(LogicalExpressionsParser.ParseDependencies(null));
        }
    }
}
