/*
 * Loads a preset file by migrating it to the current short app version, captured once in the
 * constructor, then parsing the result into a property-list root dictionary.
 */
using Common.Core.Helpers.Files;
using Common.Core.Interfaces.Presets;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using PListNet.Nodes;

namespace Luminar4.Core.Presets
{
    public class PresetLoader : IPresetLoader
    {
        private readonly string _appVersion;

        public PresetLoader(IApplicationInfo applicationInfo)
        {
            _appVersion = applicationInfo.AppVersionShort;
        }

        public DictionaryNode LoadPreset(string pathToPreset)
        {
            // Unlike the history loader there is no catch here, so migration or parse errors reach
            // the caller.
            string migratePreset = MiplCoreMigrator.MigratePreset(pathToPreset, _appVersion);
            return PListHelper.GetRootNodeFromString(migratePreset);
        }
    }
}
