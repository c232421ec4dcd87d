// Stand-in for MiplWrapper, the image engine (a renderer, not rebuilt here): the engine's
// parameters of the effects that the embedded EffectsInfo names, a preset and history state
// "migrator" that hands the file's plist text on unchanged, and a plain document of layers,
// each holding its chain of filter IDs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace MiplWrapper
{
    public interface IMiplParameter
    {
        string GetName();

        float GetDefaultValue();

        float GetMinValue();

        float GetMaxValue();
    }

    public record MiplParameter(string Name, float DefaultValue, float MinValue, float MaxValue) : IMiplParameter
    {
        public string GetName() => Name;

        public float GetDefaultValue() => DefaultValue;

        public float GetMinValue() => MinValue;

        public float GetMaxValue() => MaxValue;
    }

    public class EffectParameterFactory : IEffectParameterFactory
    {
        private static readonly Dictionary<string, IMiplParameter[]> _parameters = new Dictionary<string, IMiplParameter[]>
        {
            ["ToneEffect"] = new IMiplParameter[] { new MiplParameter("EffectType", 0, 0, 10), new MiplParameter("Exposure", 0, -4, 4) },
            ["RawToneEffect"] = new IMiplParameter[] { new MiplParameter("Temperature", 5500, 2000, 50000) },
            ["GlowEffect"] = new IMiplParameter[] { new MiplParameter("Glow", 0, 0, 1) },
            ["FogEffect"] = new IMiplParameter[] { new MiplParameter("FogType", 0, 0, 10), new MiplParameter("Amount", 0.25f, 0, 1) },
            ["MonoEffect"] = new IMiplParameter[] { new MiplParameter("Luminance", 0, -1, 1), new MiplParameter("Auto", 0, 0, 1) }
        };

        public IReadOnlyList<IMiplParameter> GetEffectParameters(string effectIdentifier)
        {
            return _parameters.TryGetValue(effectIdentifier, out var parameters) ? parameters : null;
        }
    }

    public static class MiplCoreMigrator
    {
        public static string MigratePreset(string pathToPreset, string appVersion) => File.ReadAllText(pathToPreset);

        public static string MigrateState(string pathToState, string appVersion) => File.ReadAllText(pathToState);
    }

    public class ImageDocument : IImageDocument
    {
        public ImageDocument(params ILayer[] layers)
        {
            Layers = layers;
            CurrentLayer = layers[0];
        }

        public IReadOnlyList<ILayer> Layers { get; }

        public ILayer CurrentLayer { get; set; }

        public ILayer GetLayer(uint layerID) => Layers.First(x => x.ID == layerID);
    }

    public class Layer : ILayer
    {
        public Layer(uint id)
        {
            ID = id;
        }

        public uint ID { get; }

        public IFiltersGroupDTO FiltersGroup { get; set; }

        public List<uint> FilterChain { get; } = new List<uint>();
    }
}
