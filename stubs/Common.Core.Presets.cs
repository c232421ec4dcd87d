// Replacement for the presets and history part of the maker's Common.Core library: the preset
// groups base, the preset serializer base, the plist text reader and the loaders' interfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common.Core.DataModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Interfaces;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.DataModels
{
    public record GroupPreset(int Id, string Name, bool IsFixed, bool IsExternal, bool IsNew, string ImageName, bool IsVisible, string FolderName);
}

namespace Common.Core.Presets
{
    public abstract class BasePresetGroupNamesCollection<T> where T : struct, Enum
    {
        protected abstract List<GroupPreset> Data { get; }

        public virtual GroupPreset GetPresetByName(string groupName) => Data.FirstOrDefault(x => x.Name == groupName);

        public virtual GroupPreset GetPresetById(int value) => Data.FirstOrDefault(x => x.Id == value);

        public virtual IEnumerable<GroupPreset> GetAllGroupPresets() => Data;

        protected abstract string GetFolderName(T presetsGroup);

        protected abstract string GetResourceImageName(T group);

        protected GroupPreset CreateGroup(T group)
        {
            return new GroupPreset(Convert.ToInt32(group), group.ToString(), false, false, false, GetResourceImageName(group), true, GetFolderName(group));
        }
    }
}

namespace Common.Core.Helpers.Files
{
    public static class PListHelper
    {
        public static DictionaryNode GetRootNodeFromString(string plist)
        {
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(plist));
            return PList.Load(stream) as DictionaryNode;
        }
    }
}

namespace Common.Core.Models.Presets
{
    public class PresetSerializer
    {
        private readonly IApplicationInfo _applicationInfo;

        public PresetSerializer(IApplicationInfo applicationInfo)
        {
            _applicationInfo = applicationInfo;
        }

        protected virtual bool CanSerialize(IFilterDTO filter) => true;

        public DictionaryNode Serialize(IFiltersGroupDTO filtersGroup)
        {
            var filters = new ArrayNode();
            foreach (var filter in filtersGroup.Filters.Where(CanSerialize))
            {
                var parameters = new DictionaryNode();
                foreach (var effect in filter.Effects)
                {
                    parameters[effect.ParamName] = new DictionaryNode { { Constants.PlistConstants.Value, new RealNode(effect.Value) } };
                }

                filters.Add(new DictionaryNode
                {
                    { Constants.PlistConstants.Identifier, new StringNode(filter.FilterType.ToString()) },
                    { Constants.PlistConstants.Parameters, parameters }
                });
            }

            return new DictionaryNode
            {
                { "AppVersion", new StringNode(_applicationInfo.AppVersionShort) },
                { "Filters", filters }
            };
        }
    }
}

namespace Common.Core.Interfaces.Presets
{
    public interface IPresetLoader
    {
        DictionaryNode LoadPreset(string pathToPreset);
    }
}

namespace Common.Core.Interfaces.History
{
    public interface IHistoryStateLoader
    {
        DictionaryNode Load(string pathToState, bool isSync = false);
    }

    public interface IHistoryStepNamesProvider
    {
        string GetDeleteFilterText(string deletedFilterName);

        string DeleteAllFiltersText(string layerName);
    }
}
