// Replacement for the filters part of the maker's Common.Core library: the interfaces, DTOs and
// models that Luminar4.Core's filters code builds on, the plist readers it calls, FiltersInfo
// (loading the provider's plist through the parser) and the layers manager base.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Enums;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Native.Models;
using Luminar.DAM.Core.Models;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Enums
{
    public enum EffectType
    {
        Slider,
        Discrete,
        CheckBox,
        AllPhotosCheckbox
    }

    public enum EffectsGroupType
    {
        [System.ComponentModel.Description("Basic")]
        Basic,
        [System.ComponentModel.Description("Advanced")]
        Advanced,
        [System.ComponentModel.Description("DependentParameters")]
        DependentParameters,
        [System.ComponentModel.Description("Extended")]
        Extended
    }
}

namespace Common.Core.Interfaces
{
    public interface IImageDocument
    {
        ILayer CurrentLayer { get; }

        ILayer GetLayer(uint layerID);
    }

    public interface ILayer
    {
        uint ID { get; }

        IFiltersGroupDTO FiltersGroup { get; set; }

        // The engine's chain of filter IDs, in the order it renders them.
        List<uint> FilterChain { get; }
    }

    public interface IUIController
    {
    }

    public interface IBindManager
    {
    }

    public interface IWorkspacesList
    {
    }

    public interface IDispatcher
    {
    }
}

namespace Common.Core.Interfaces.Filters
{
    public interface IEffectDTO
    {
        string ParamName { get; }

        double Value { get; set; }

        bool IsNonLinearForRaw { get; }

        bool IsEffectChanged();
    }

    public interface IFilterDTO
    {
        uint ID { get; }

        FilterType FilterType { get; }

        int OrderNumber { get; }

        IList<IEffectDTO> Effects { get; }

        IList<IFilterDTO> SubFilters { get; }
    }

    public interface IFiltersGroupDTO
    {
        uint ID { get; }

        string Name { get; set; }

        IExtendedReadOnlyCollection<IFilterDTO> Filters { get; }

        // The filters with their sub filters at every depth.
        IEnumerable<IFilterDTO> AllFilters { get; }

        void SetFilters(IList<IFilterDTO> filters);

        void Remove(IFilterDTO filterDto);

        void RemoveAt(int index);

        void Insert(int index, IFilterDTO newFilter);

        void Add(IFilterDTO filter);

        bool GetIsAnyFilterChanged();
    }

    public interface IFiltersGroupFactory
    {
        IFiltersGroupDTO CreateFiltersGroupDTO(uint id);

        IFiltersGroupDTO CreateFiltersGroupDTO(uint id, string name);

        IFiltersGroupDTO CreateFiltersGroupDTO();
    }

    public interface IFiltersInfo
    {
        IReadOnlyCollection<AdjustmentLayerInfo> AdjustmentLayers { get; }

        AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType);
    }

    public interface IFiltersInfoProvider
    {
        byte[] GetFiltersInfo();
    }

    public interface IEffectsInfoParser
    {
        IReadOnlyCollection<AdjustmentLayerInfo> GetCategoriesInfo(DictionaryNode rootNode, out List<CategoryInfo> categories);
    }

    public interface IFilterOrderParser
    {
        int GetOrderNumber(string filterIdentifier);
    }

    public interface IEffectParameterFactory
    {
        IReadOnlyList<IMiplParameter> GetEffectParameters(string effectIdentifier);
    }
}

namespace Common.Core.DTO
{
    public class EffectDTO : IEffectDTO
    {
        public string ParamName { get; set; }

        public string EffectIdentifier { get; set; }

        public string Name { get; set; }

        public EffectType EffectType { get; set; }

        public double Value { get; set; }

        public double Default { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public bool IsNonLinearForRaw { get; set; }

        public double DefaultForNonlinearRaw { get; set; }

        public List<string> SliderBackgroundList { get; set; }

        public EffectDependencies Dependencies { get; set; }

        public Func<IEffectDTO, float> ConverterToMipl { get; set; }

        public Func<float, IEffectDTO, double> ConverterToModel { get; set; }

        public Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }

        public Func<double, IEffectDTO, double> ConverterToUI { get; set; }

        public Func<double, string> GetHistoryValue { get; set; }

        public bool IsEffectChanged() => Value != Default;
    }

    public class FilterDTO : IFilterDTO
    {
        public uint ID { get; set; }

        public FilterType FilterType { get; set; }

        public int OrderNumber { get; set; }

        public IList<IEffectDTO> Effects { get; set; } = new List<IEffectDTO>();

        public IList<IFilterDTO> SubFilters { get; set; }
    }
}

namespace Common.Core.DataModels
{
    public record AdjustmentLayerInfo(string InfoImageName, string InfoDescription, string Identifier, string NameLabel,
        string NameRawLabel, string Name, string NameRaw, FilterType FilterType, string IconName, CategoryInfo Category,
        List<IEffectDTO> Effects, List<IEffectDTO> ImgEffects, List<IEffectDTO> RawEffects, List<EffectsGroup> EffectsGroups,
        List<EffectsGroup> RawEffectsGroups, List<AdjustmentLayerInfo> Sublayers, int Order);
}

namespace Common.Core.DataModels.Filters
{
    public abstract class BaseFiltersGroupDTO : IFiltersGroupDTO
    {
        public uint ID { get; set; }

        public string Name { get; set; }

        public string GroupIdentifier { get; set; }

        public abstract IExtendedReadOnlyCollection<IFilterDTO> Filters { get; }

        public IEnumerable<IFilterDTO> AllFilters => GetFilters();

        public abstract void SetFilters(IList<IFilterDTO> filters);

        public abstract void Remove(IFilterDTO filterDto);

        public abstract void RemoveAt(int index);

        public abstract void Insert(int index, IFilterDTO newFilter);

        public abstract void Add(IFilterDTO filter);

        public abstract bool GetIsAnyFilterChanged();

        protected abstract IEnumerable<IFilterDTO> GetFilters();

        protected IEnumerable<IFilterDTO> SelectSubFiltersRecursive(IEnumerable<IFilterDTO> filters)
        {
            var subFilters = filters.Where(x => x.SubFilters != null).SelectMany(x => x.SubFilters).ToList();
            return subFilters.Count == 0 ? subFilters : subFilters.Concat(SelectSubFiltersRecursive(subFilters));
        }
    }
}

namespace Common.Core.Models.Filters
{
    public class EffectsGroup
    {
        public EffectsGroup(string name, EffectsGroupType groupType, string color, bool isAdvanced)
        {
            Name = name;
            GroupType = groupType;
            Color = color;
            IsAdvanced = isAdvanced;
        }

        public string Name { get; }

        public EffectsGroupType GroupType { get; }

        public string Color { get; }

        public bool IsAdvanced { get; }

        public List<IEffectDTO> Effects { get; } = new List<IEffectDTO>();

        public void AddEffect(IEffectDTO effect) => Effects.Add(effect);
    }

    public record EffectDependencies(string Expression);

    public class FiltersInfo : IFiltersInfo
    {
        public FiltersInfo(IFiltersInfoProvider filtersInfoProvider, IEffectsInfoParser effectsInfoParser)
        {
            using var stream = new MemoryStream(filtersInfoProvider.GetFiltersInfo());
            AdjustmentLayers = effectsInfoParser.GetCategoriesInfo((DictionaryNode)PList.Load(stream), out _);
        }

        public IReadOnlyCollection<AdjustmentLayerInfo> AdjustmentLayers { get; }

        public AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType)
        {
            return AdjustmentLayers.FirstOrDefault(x => x.FilterType == filterType);
        }
    }
}

namespace Common.Core.Storages
{
    public static class FilterExpandedCollection
    {
        private static readonly ConcurrentDictionary<(FilterType, EffectInfoTypeEnum), object> _data =
            new ConcurrentDictionary<(FilterType, EffectInfoTypeEnum), object>();

        public static void AddFilterExpandedData(FilterType filterType, object data, EffectInfoTypeEnum type)
        {
            _data[(filterType, type)] = data;
        }

        public static object GetFilterExpandedData(FilterType filterType, EffectInfoTypeEnum type)
        {
            return _data.TryGetValue((filterType, type), out var data) ? data : null;
        }
    }
}

namespace Common.Core.PlistParser
{
    public static class DictionaryNodeExtensions
    {
        public static T GetValue<T>(this DictionaryNode node, string key)
        {
            PNode value = null;
            node?.TryGetValue(key, out value);
            if (value is StringNode text && typeof(T) == typeof(string))
            {
                return (T)(object)text.Value;
            }

            return value is T result ? result : default;
        }
    }

    public static class PListParseHelper
    {
        public static ArrayNode GetArrayNode(DictionaryNode node, string key) => node.GetValue<ArrayNode>(key);

        public static DictionaryNode GetDictionaryNode(DictionaryNode node, string key) => node.GetValue<DictionaryNode>(key);

        public static List<string> GetListStringNode(ArrayNode node) => node?.OfType<StringNode>().Select(x => x.Value).ToList();

        public static double? GetValue(DictionaryNode node, string key)
        {
            switch (node.GetValue<PNode>(key))
            {
                case RealNode real:
                    return real.Value;
                case IntegerNode integer:
                    return integer.Value;
                default:
                    return null;
            }
        }

        public static bool GetValueBooleanNode(DictionaryNode node, string key) => node.GetValue<BooleanNode>(key)?.Value ?? false;

        public static string GetValueStringNode(DictionaryNode node, string key) => node.GetValue<string>(key);
    }
}

namespace Common.Core.Managers.Layers
{
    public abstract class LuminarLayersManager
    {
        private readonly IFiltersInfo _filtersInfo;
        private readonly IFiltersGroupFactory _filtersGroupFactory;
        private uint _lastFilterID;

        protected LuminarLayersManager(
            IUIController uiController,
            IBindManager bindManager,
            IFiltersInfo filtersInfo,
            IWorkspacesList workspacesList,
            IFiltersGroupFactory filtersGroupFactory,
            ImageSizeCalculator imageSizeCalculator)
        {
            _filtersInfo = filtersInfo;
            _filtersGroupFactory = filtersGroupFactory;
        }

        protected abstract IFiltersGroupDTO SetWorkspaceBase(IImageDocument document, uint layerID, string workspaceId, CancellationToken cancellationToken);

        public abstract void SetWorkspace(IImageDocument document, IDispatcher dispatcher, uint layerID, string workspaceId, CancellationToken cancellationToken);

        protected abstract void SetWorkspace(IImageDocument document, ILayer layer, CancellationToken cancellationToken);

        public virtual IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null)
        {
            var layer = document.GetLayer(layerID);
            var filter = historyFilter ?? CreateFilter(filterType);
            layer.FiltersGroup ??= _filtersGroupFactory.CreateFiltersGroupDTO(layerID);
            layer.FiltersGroup.Add(filter);
            layer.FilterChain.Add(filter.ID);
            return filter;
        }

        protected void MoveFilterBase(IImageDocument document, uint layerID, uint filterID, uint beforeFilterID)
        {
            var filterChain = document.GetLayer(layerID).FilterChain;
            filterChain.Remove(filterID);
            filterChain.Insert(filterChain.IndexOf(beforeFilterID), filterID);
        }

        // The engine holds its re-rendering between these two; the stand-in document renders nothing.
        protected void BeginUpdate(IImageDocument document)
        {
        }

        protected void EndUpdate(IImageDocument document)
        {
        }

        private IFilterDTO CreateFilter(FilterType filterType)
        {
            var layerInfo = _filtersInfo.GetAdjustmentLayerInfo(filterType);
            return new FilterDTO
            {
                ID = ++_lastFilterID,
                FilterType = filterType,
                OrderNumber = layerInfo.Order,
                Effects = layerInfo.Effects.ToList()
            };
        }
    }
}

namespace Common.Native.Models
{
    public class ImageSizeCalculator
    {
    }
}
