using Common.Core.Helpers.Files;
using PListNet.Nodes;

namespace Luminar4.Core.Presets
{
    public interface IMiplCoreMigrator
    {
        /// <summary>
        /// Migrates Mipl preset to modern format.
        /// </summary>
        /// <param name="pathToPreset">The path to preset.</param>
        /// <param name="appVersion">Application version.</param>
        /// <returns>Root node of migrated preset.</returns>
        DictionaryNode MigratePreset(string pathToPreset, string appVersion);
    }

    public class MiplMigrator : IMiplCoreMigrator
    {
        /// <summary>
        /// Migrates Mipl preset to modern format.
        /// </summary>
        /// <param name="pathToPreset">The path to preset.</param>
        /// <param name="appVersion">Application version.</param>
        /// <returns>Root node of migrated preset.</returns>
        public DictionaryNode MigratePreset(string pathToPreset, string appVersion)
        {
            // The wrapped migrator returns the preset as plist text, which is parsed here into its
            // root dictionary node.
            return PListHelper.GetRootNodeFromString(MiplWrapper.MiplCoreMigrator.MigratePreset(pathToPreset, appVersion));
        }
    }
}
