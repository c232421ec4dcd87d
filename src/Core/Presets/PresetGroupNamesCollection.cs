/*
 * Describes the preset groups the application shows: seven themed groups from LuminarGroupPresets,
 * held in Data for the base collection, and four fixed groups (All, Favorite, User, More) kept in
 * a separate list. Lookups query the base collection first and fall back to the fixed list, and
 * the full listing appends the fixed list. Two switches map each themed value to a folder name and
 * an image resource name for the base class. The constructor fills both lists before any lookup
 * can run.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.Presets;
using Common.Infrastructure.Enums;

namespace Luminar4.Core.Presets
{
    /// <summary>
    /// Themed group ids start at 5, while the fixed groups take their ids from GroupPresets. If an
    /// id exists in both, GetPresetById returns the themed group, because the base lookup runs
    /// first.
    /// </summary>
    public enum LuminarGroupPresets
    {
        Essentials = 5,
        Dramatic = 6,
        Landscape = 7,
        Portrait = 8,
        Street = 9,
        Travel = 10,
        Aerial = 11,
        AccentAI = 12,
        Corporate = 13,
        AnalogStyle = 14,
        Lifestyle = 15,
        BWBasic = 16,
        Professional = 17,
        Creative = 18,
        BWFilmEmulation = 19,
        Analog = 20
    }

    public class PresetGroupNamesCollection : BasePresetGroupNamesCollection<LuminarGroupPresets>
    {
        private List<Common.Core.DataModels.GroupPreset> _fixedData;
        private List<Common.Core.DataModels.GroupPreset> _data;

        /// <summary>
        /// Display names of the fixed groups. GetPresetByName matches these exactly, with a
        /// case-sensitive comparison.
        /// </summary>
        private static string _groupNameAll => "All Luminar Looks";

        private static string _groupNameFavorite => "Favorite";

        private static string _groupNameUser => "User Luminar Looks";

        private static string _groupNameMore => "Get More Luminar Looks...";

        /// <summary>
        /// The base collection reads its themed groups from this list, so enum values not added in
        /// InitData have no entry here.
        /// </summary>
        protected override List<Common.Core.DataModels.GroupPreset> Data => _data;

        public PresetGroupNamesCollection()
        {
            InitData();
        }

        private void InitData()
        {
            // The order in this list is the order of the themed groups in Data. Nine enum values,
            // such as Corporate and Analog, are left out.
            _data = new List<Common.Core.DataModels.GroupPreset>()
            {
                CreateGroup(LuminarGroupPresets.Essentials),
                CreateGroup(LuminarGroupPresets.Street),
                CreateGroup(LuminarGroupPresets.Landscape),
                CreateGroup(LuminarGroupPresets.Portrait),
                CreateGroup(LuminarGroupPresets.Travel),
                CreateGroup(LuminarGroupPresets.Dramatic),
                CreateGroup(LuminarGroupPresets.Aerial),
            };
            // The fixed groups sit outside Data, so each override below consults them only after
            // the base collection.
            _fixedData = new List<Common.Core.DataModels.GroupPreset>()
            {
                CreateGroup(GroupPresets.All, _groupNameAll, "all"),
                CreateGroup(GroupPresets.Favorite, _groupNameFavorite, "favorite"),
                CreateGroup(GroupPresets.User, _groupNameUser, "user"),
                CreateGroup(GroupPresets.More, _groupNameMore, "more_luminar_looks")
            };
        }

        public override Common.Core.DataModels.GroupPreset GetPresetByName(string groupName)
        {
            // Returns the base match if there is one, otherwise the first fixed group whose name
            // equals groupName exactly, such as "Favorite". Returns null when neither list
            // matches.
            return base.GetPresetByName(groupName) ?? _fixedData.FirstOrDefault(x => x.Name == groupName);
        }

        public override Common.Core.DataModels.GroupPreset GetPresetById(int value)
        {
            return base.GetPresetById(value) ?? _fixedData.FirstOrDefault(x => x.Id == value);
        }

        public override IEnumerable<Common.Core.DataModels.GroupPreset> GetAllGroupPresets()
        {
            // Lists the themed groups from the base first, then the fixed ones in the order All,
            // Favorite, User, More. Concat is lazy, so both sequences are read only when the
            // result is enumerated.
            return base.GetAllGroupPresets().Concat(_fixedData);
        }

        protected override string GetFolderName(LuminarGroupPresets presetsGroup)
        {
            // Travel and Lifestyle both yield "Lifestyle". A value without a case falls through to
            // string.Empty, although every current member has a case.
            switch (presetsGroup)
            {
                case LuminarGroupPresets.Essentials:
                    return "Essentials";
                case LuminarGroupPresets.Dramatic:
                    return "Dramatic";
                case LuminarGroupPresets.Landscape:
                    return "Landscape";
                case LuminarGroupPresets.Portrait:
                    return "Portrait";
                case LuminarGroupPresets.Street:
                    return "Street";
                case LuminarGroupPresets.Travel:
                    return "Lifestyle";
                case LuminarGroupPresets.Aerial:
                    return "Aerial";
                case LuminarGroupPresets.AnalogStyle:
                    return "Analog Style";                
                case LuminarGroupPresets.AccentAI:
                    return "Accent – AI";
                 case LuminarGroupPresets.Lifestyle:
                    return "Lifestyle";
                case LuminarGroupPresets.Corporate:
                    return "Corporate";
                case LuminarGroupPresets.BWBasic:
                    return "B&W Basic";
                case LuminarGroupPresets.Professional:
                    return "Professional";
                case LuminarGroupPresets.Creative:
                    return "Creative";
                case LuminarGroupPresets.BWFilmEmulation:
                    return "B&W Film Emulation";
                case LuminarGroupPresets.Analog:
                    return "Analog";                    
                default:
                    return string.Empty;
            }
        }

        protected override string GetResourceImageName(LuminarGroupPresets group)
        {
            // Professional, Creative, BWFilmEmulation and Analog have no case here, so they get
            // the generic "icon" image, as any undefined value does.
            switch (group)
            {
                case LuminarGroupPresets.Essentials:
                    return "luminar_basic";
                case LuminarGroupPresets.Dramatic:
                    return "luminar_dramatic";
                case LuminarGroupPresets.Landscape:
                    return "luminar_outdoor";
                case LuminarGroupPresets.Portrait:
                    return "luminar_portrait";
                case LuminarGroupPresets.Street:
                    return "luminar_street";
                case LuminarGroupPresets.Travel:
                    return "luminar_travel";
                case LuminarGroupPresets.Aerial:
                    return "aerial_inspired_by_dji";
                case LuminarGroupPresets.AnalogStyle:
                    return "analog_style";
                case LuminarGroupPresets.Corporate:
                    return "corporate";
                case LuminarGroupPresets.AccentAI:
                    return "accent_ai";
                case LuminarGroupPresets.Lifestyle:
                    return "the_life_style";
                case LuminarGroupPresets.BWBasic:
                    return "bwbasic";
                default:
                    return "icon";
            }
        }

        /// <summary>
        /// Builds a fixed group whose id is the integer value of groupPresets. The boolean flags
        /// and the trailing empty string are identical for all four fixed groups.
        /// </summary>
        private static Common.Core.DataModels.GroupPreset CreateGroup(GroupPresets groupPresets, string name, string pathToImage)
        {
            return new Common.Core.DataModels.GroupPreset(
                (int)groupPresets,
                name,
                true,
                false,
                false,
                pathToImage,
                true,
                string.Empty);
        }
    }
}
