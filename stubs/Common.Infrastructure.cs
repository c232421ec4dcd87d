// Replacement for the maker's Common.Infrastructure and Common.Localizer libraries: the enums,
// constants, helpers and interfaces that Luminar4.Core uses from them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Migration;
using Unity;

namespace Common.Infrastructure.Enums
{
    public enum FilterType
    {
        None,
        HDR,
        Fog,
        DuotoneBlackWhite,
        OrtonEffect,
        Defringe,
        Infrared,
        DuotoneGradientMap,
        Crop,
        MixMono,
        BlackAndWhite,
        Duotone,
        ColorStyles,
        Matte,
        dcptDefExtractHighlightsShadows
    }

    public enum EffectInfoTypeEnum
    {
        Default,
        Standard,
        RAW,
        IMG
    }

    public enum GroupPresets
    {
        All = 1,
        Favorite = 2,
        User = 3,
        More = 4
    }

    public enum NavigationToViewEnum
    {
        Library,
        Edit
    }
}

namespace Common.Infrastructure.Enums.Migration
{
    public enum MigrationStatus
    {
        Success,
        Failed,
        CatalogIsCorrupted,
        CatalogIsMissing
    }
}

namespace Common.Infrastructure.DataModels.Migration
{
    public record MigrationResult(MigrationStatus Status, string NewCatalogPath = null);
}

namespace Common.Infrastructure.Interfaces
{
    public interface IApplicationInfo
    {
        string AppVersionShort { get; }
    }
}

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface INavigationManager
    {
    }
}

namespace Common.Infrastructure.Interfaces.Migration
{
    public interface IMigrator
    {
        bool HasMigrationOccurred { get; }

        void MigrateSettings();

        Task<MigrationResult> MigrateInitialCatalogAsync();

        Task<MigrationResult> MigrateCatalogAsync(string oldPath);
    }

    public interface IMigrationDialog
    {
        Task<MigrationResult> ShowConfirmMigrationAsync(string oldCatalogFolderPath);

        Task ShowProgressAsync(Task migrationTask);

        Task<MigrationResult> ShowMigrationFailedAsync();

        Task ShowMigrationSuccessAsync(string newCatalogPath);
    }
}

namespace Common.Infrastructure.ApplicationEnvironment
{
    public static class ApplicationEnvironment
    {
        public static class IOContainer
        {
            public static IUnityContainer Instance { get; } = new UnityContainer();
        }
    }
}

namespace Common.Infrastructure.Logics.Loggers
{
    public static class Log
    {
        public static void Warning(string message) => Console.Error.WriteLine("Warning: " + message);

        public static void Warning(Exception exception) => Warning(exception.Message);

        public static void Error(string message) => Console.Error.WriteLine("Error: " + message);
    }
}

namespace Common.Infrastructure.Extensions
{
    public static class InfrastructureExtensions
    {
        public static bool HasItems<T>(this IEnumerable<T> source) => source != null && source.Any();

        public static string GetDescription(this Enum value)
        {
            return value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        public static IExtendedReadOnlyCollection<T> ToExtendedReadOnly<T>(this IList<T> source)
        {
            return new ExtendedReadOnlyCollection<T>(source);
        }

        private class ExtendedReadOnlyCollection<T> : Collection<T>, IExtendedReadOnlyCollection<T>
        {
            public ExtendedReadOnlyCollection(IList<T> list) : base(list)
            {
            }
        }
    }
}

namespace Common.Infrastructure.Common
{
    public static class Constants
    {
        public static class PlistConstants
        {
            public const string BlendType = "BlendType";
            public const string BottomColorEnabled = "BottomColorEnabled";
            public const string Color = "Color";
            public const string Condition = "Condition";
            public const string CropMode = "CropMode";
            public const string Default = "Default";
            public const string DefaultForNonlinearRaw = "DefaultForNonlinearRaw";
            public const string DefaultValue = "DefaultValue";
            public const string DiscreteValues = "DiscreteValues";
            public const string EffectType = "EffectType";
            public const string Exposure = "Exposure";
            public const string FogType = "FogType";
            public const string GradientColors = "GradientColors";
            public const string Identifier = "Identifier";
            public const string Name = "Name";
            public const string NonlinearForRaw = "NonlinearForRaw";
            public const string NumberMultiplier = "NumberMultiplier";
            public const string OrtonType = "OrtonType";
            public const string Parameters = "Parameters";
            public const string Preset = "Preset";
            public const string Presets = "Presets";
            public const string RemovalMethod = "RemovalMethod";
            public const string SoftFocusType = "SoftFocusType";
            public const string TopColorEnabled = "TopColorEnabled";
            public const string Type = "Type";
            public const string Value = "Value";
        }
    }
}

namespace Common.Infrastructure.Common.Converter
{
    public static class FiltersHelper
    {
        // The inverse of the engine's non-linear scale for RAW parameters: the model value in -100..100.
        public static double ConverterNonLinearForRawToModel(double miplValue, double defaultVal, double minValue, double maxValue)
        {
            double scale = (maxValue - defaultVal) * (defaultVal - minValue) / (maxValue + minValue - 2.0 * defaultVal);
            return 100.0 * Math.Log((miplValue - defaultVal) / scale + 1) / Math.Log((maxValue - defaultVal) / (defaultVal - minValue));
        }
    }
}

namespace Common.Infrastructure.Common.Extensions
{
    public static class StringExtensions
    {
        public static string RemoveSubstring(this string value, string substring) => value.Replace(substring, string.Empty);

        public static FilterType ToFilterType(this string value)
        {
            return Enum.TryParse(value, out FilterType filterType) ? filterType : FilterType.None;
        }
    }
}

namespace Common.Infrastructure.Common.Collections.Interfaces
{
    public interface IExtendedReadOnlyCollection<T> : IList<T>
    {
    }
}

namespace Common.Localizer.Helpers
{
    // Source-language stand-in for the localizer: the text is its own translation.
    public static class LocalizerExtensions
    {
        public static string Translate(this string text) => text;
    }
}
