/*
 * Tests for preset group lookup, loading presets and history states from a file, preset
 * serialization and history step names. Each test instance writes a small plist with a name and a
 * strength to its own temporary file, which Dispose deletes. The ApplicationInfo fake fixes the
 * version at 4.3, and the serializer writes that version into its output.
 */
using System;
using System.IO;
using System.Linq;
using Common.Core.DTO;
using Common.Core.PlistParser;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Luminar4.Core.DTO;
using Luminar4.Core.History;
using Luminar4.Core.Presets;
using Luminar4.Core.Providers;
using PListNet.Nodes;
using Xunit;

namespace Luminar4.Core.Tests
{
    public class PresetsAndHistoryTests : IDisposable
    {
        private const string Plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\">"
            + "<dict><key>Name</key><string>Misty Morning</string><key>Strength</key><real>0.75</real></dict></plist>";

        /// <summary>
        /// GetTempFileName creates an empty file, which the constructor then fills with the plist.
        /// </summary>
        private readonly string _file = Path.GetTempFileName();

        private class ApplicationInfo : IApplicationInfo
        {
            public string AppVersionShort => "4.3";
        }

        public PresetsAndHistoryTests()
        {
            File.WriteAllText(_file, Plist);
        }

        public void Dispose() => File.Delete(_file);

        [Fact]
        public void PresetGroupNamesCollection_FindsLuminarAndFixedGroups()
        {
            var groups = new PresetGroupNamesCollection();

            var travel = groups.GetPresetByName("Travel");
            // Travel is found by name; its Id comes from the LuminarGroupPresets enum and its
            // folder is "Lifestyle".
            Assert.Equal(((int)LuminarGroupPresets.Travel, "Lifestyle", "luminar_travel"), (travel.Id, travel.FolderName, travel.ImageName));
            var aerial = groups.GetPresetById((int)LuminarGroupPresets.Aerial);
            Assert.Equal(("Aerial", "aerial_inspired_by_dji"), (aerial.FolderName, aerial.ImageName));
            var user = groups.GetPresetByName("User Luminar Looks");
            // The user group is found by its display name, has an empty folder name, and takes its
            // Id from GroupPresets rather than LuminarGroupPresets.
            Assert.Equal(((int)GroupPresets.User, "user", string.Empty), (user.Id, user.ImageName, user.FolderName));
            Assert.Equal("Favorite", groups.GetPresetById((int)GroupPresets.Favorite).Name);
            // The collection holds 11 groups in all, and a name it does not know gives null rather
            // than an exception.
            Assert.Equal(11, groups.GetAllGroupPresets().Count());
            Assert.Null(groups.GetPresetByName("Analog"));
        }

        [Fact]
        public void PresetAndHistoryState_LoadFromTheirFiles()
        {
            DictionaryNode preset = new PresetLoader(new ApplicationInfo()).LoadPreset(_file);
            Assert.Equal("Misty Morning", preset.GetValue<string>("Name"));
            // The migrated preset still gives Strength 0.75 when read through PListParseHelper.
            Assert.Equal(0.75, PListParseHelper.GetValue(new MiplMigrator().MigratePreset(_file, "4.3"), "Strength"));

            var historyStateLoader = new HistoryStateLoader(new ApplicationInfo());
            Assert.Equal("Misty Morning", historyStateLoader.Load(_file).GetValue<string>("Name"));
            // A file that does not exist gives null rather than an exception.
            Assert.Null(historyStateLoader.Load(_file + ".missing"));
        }

        [Fact]
        public void PresetSerializer_LeavesOutHighlightsShadowsExtraction()
        {
            var group = new FiltersGroupDTO();
            // The highlights and shadows extraction filter carries an effect, yet it must still be
            // left out of the output.
            group.Add(new FilterDTO { FilterType = FilterType.dcptDefExtractHighlightsShadows, Effects = { new EffectDTO { ParamName = "Shadows" } } });
            group.Add(new FilterDTO { FilterType = FilterType.Fog, OrderNumber = 2, Effects = { new EffectDTO { ParamName = "Amount", Value = 40 } } });

            DictionaryNode root = new PresetSerializer(new ApplicationInfo()).Serialize(group);

            Assert.Equal("4.3", root.GetValue<string>("AppVersion"));
            // Only Fog is written. Each filter is a dictionary with an Identifier and Parameters
            // keyed by parameter name, and each parameter holds its Value.
            var filter = (DictionaryNode)Assert.Single(root.GetValue<ArrayNode>("Filters"));
            Assert.Equal("Fog", filter.GetValue<string>("Identifier"));
            var amount = filter.GetValue<DictionaryNode>("Parameters").GetValue<DictionaryNode>("Amount");
            Assert.Equal(40, PListParseHelper.GetValue(amount, "Value"));
        }

        [Fact]
        public void HistoryStepNames_NameTheFilterOrLayer()
        {
            var provider = new HistoryStepNamesProvider();

            // A deleted filter is named as "<filter>: Reset", and clearing a layer as "<layer>:
            // Deleted all filters".
            Assert.Equal("Fog: Reset", provider.GetDeleteFilterText("Fog"));
            Assert.Equal("Layer 1: Deleted all filters", provider.DeleteAllFiltersText("Layer 1"));
        }
    }
}
