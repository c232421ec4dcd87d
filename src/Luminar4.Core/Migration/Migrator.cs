/*
 * Moves user data from the previous product ("Luminar 3") into the current one. MigrateSettings
 * runs only when no current settings file exists and old settings do; it copies catalog and view
 * state and the recent LUT list, then user presets and extra presets. Catalog migration reads the
 * old database's major version: a version-3 catalog folder is copied to a location confirmed
 * through a migration dialog, the new database's version is set, and its path is returned in a
 * MigrationResult. The initial-catalog path also stores the outcome in settings and sets
 * HasMigrationOccurred.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Common.Core.Extensions;
using Common.Core.Helpers;
using Common.Files.Helpers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics.Loggers;
using Common.Settings;
using Luminar.DAM.Core.Interfaces;
using Luminar.DAM.Core.Settings;
using Luminar.DAM.Infrastructure.Common;
using Luminar.DAM.Infrastructure.Interfaces;
using Unity;

namespace Luminar4.Core.Migration
{
    public class Migrator : IMigrator
    {
        /// <summary>
        /// Passed by the injection constructor as the app-data folder name for the paths provider
        /// that locates the old product's files.
        /// </summary>
        public const string OldProductName = "Luminar 3";
        private const int OldMajorVersion = 3;
        /// <summary>
        /// A major version of -1 from the database manager marks the catalog as corrupted.
        /// </summary>
        private const int CorruptedDBVersion = -1;

        private readonly IDAMSettings _settings;
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IDAMPathsProvider _oldPathsProvider;
        private readonly IDBManager _dbManager;
        private ICommonSettings _commonSettings;

        /// <summary>
        /// Set only after a successful initial catalog migration and never cleared.
        /// </summary>
        private bool _hasMigrationOccurred;

        public bool HasMigrationOccurred => _hasMigrationOccurred;

        public Migrator(
            IDAMSettings stateSettings,
            IDAMPathsProvider pathsProvider,
            IDAMPathsProvider oldPathsProvider,
            IDBManager dbManager,
            ICommonSettings commonSettings)
        {
            _settings = stateSettings;
            _pathsProvider = pathsProvider;
            _oldPathsProvider = oldPathsProvider;
            _dbManager = dbManager;
            _commonSettings = commonSettings;
        }

        /// <summary>
        /// Unity uses this constructor; it builds the old paths provider from OldProductName.
        /// </summary>
        [InjectionConstructor]
        public Migrator(
            IDAMSettings stateSettings,
            IDAMPathsProvider pathsProvider,
            IDBManager dbManager,
            ICommonSettings commonSettings)
            : this(stateSettings,
                  pathsProvider,
                  new DAMPathsProvider(OldProductName),
                  dbManager,
                  commonSettings)
        {
        }

        public void MigrateSettings()
        {
            // Existing current settings skip the whole step, so presets are not copied either.
            if (_settings.IsExist()) return;

            DAMStateSettings oldDamSettings = new DAMStateSettings(_oldPathsProvider);

            if (oldDamSettings.IsExist())
            {
                // Settings go first; each preset step catches its own exceptions, so a failure in
                // user presets still lets extra presets run.
                MigrateSettings(oldDamSettings);
                MigrateUserPresets();
                MigrateExtraPresets();
            }
        }

        public Task<MigrationResult> MigrateInitialCatalogAsync()
        {
            IMigrationDialog migrationDialog = ApplicationEnvironment.IOContainer.Instance
                .Resolve<IMigrationDialog>(UnityContainerTypeNames.UI5);
            return MigrateInitialCatalogAsync(migrationDialog);
        }

        public async Task<MigrationResult> MigrateInitialCatalogAsync(IMigrationDialog migrationDialog)
        {
            var path = _settings.LastCatalogPath;
            MigrationResult migrationResult = await MigrateCatalogAsync(migrationDialog, path);

            // Success stores the new database path; Corrupted and Failed clear LastCatalogPath so
            // it is not reopened; any other status, such as CatalogIsMissing, leaves the setting
            // as it was.
            switch (migrationResult.Status)
            {
                case MigrationStatus.Success:
                    _settings.LastCatalogPath = migrationResult.NewCatalogPath;
                    _hasMigrationOccurred = true;
                    break;

                case MigrationStatus.CatalogIsCorrupted:
                case MigrationStatus.Failed:
                    _settings.LastCatalogPath = null;
                    break;
            }
            return migrationResult;
        }

        public Task<MigrationResult> MigrateCatalogAsync(string oldPath)
        {
            IMigrationDialog migrationDialog = ApplicationEnvironment.IOContainer.Instance
                  .Resolve<IMigrationDialog>(UnityContainerTypeNames.UI1);
            return MigrateCatalogAsync(migrationDialog, oldPath);
        }

        public async Task<MigrationResult> MigrateCatalogAsync(IMigrationDialog migrationDialog, string oldPath)
        {
            try
            {
                // An empty path or missing file returns CatalogIsMissing without showing any
                // dialog.
                if (string.IsNullOrEmpty(oldPath) || !FileOperationsHelper.IsFileExist(oldPath))
                {
                    return new MigrationResult(MigrationStatus.CatalogIsMissing);
                }

                int dbMajorVersion = _dbManager.GetDBMajorVersion(oldPath);
                switch (dbMajorVersion)
                {
                    case OldMajorVersion:
                    {
                        var oldFolderPath = Path.GetDirectoryName(oldPath);
                        MigrationResult migrationResult = await migrationDialog.ShowConfirmMigrationAsync(oldFolderPath);
                        // Any non-success answer from the confirmation is returned unchanged and
                        // nothing is copied.
                        if (migrationResult.Status != MigrationStatus.Success) return migrationResult;

                        var newCatalogFolderPath = migrationResult.NewCatalogPath;

                        // The folder copy starts at once on a worker thread and the progress
                        // dialog is handed that task.
                        Task migrationTask = MigrateCatalogFolderAsync(oldFolderPath, newCatalogFolderPath);
                        await migrationDialog.ShowProgressAsync(migrationTask);

                        // Success is judged by whether a file with the old database's file name
                        // now exists in the chosen folder.
                        var newPath = Path.Combine(newCatalogFolderPath, Path.GetFileName(oldPath));
                        if (!File.Exists(newPath)) return await migrationDialog.ShowMigrationFailedAsync();

                        // The version is updated on the copied database only, leaving the old
                        // catalog as it was.
                        _dbManager.SetDBMajorVersion(newPath);
                        await migrationDialog.ShowMigrationSuccessAsync(newPath);

                        // Returns the new database file path, not the folder path from the
                        // confirmation.
                        return new MigrationResult(migrationResult.Status, newPath);
                    }
                    case CorruptedDBVersion:
                        return new MigrationResult(MigrationStatus.CatalogIsCorrupted);
                }

                // Any major version other than 3 or -1 is reported as CatalogIsMissing.
                return new MigrationResult(MigrationStatus.CatalogIsMissing);
            }
            catch (Exception exception)
            {
                // Exceptions are logged and fall through to the failure dialog, whose result
                // becomes the method's result.
                Log.Warning(exception);
            }

            return await migrationDialog.ShowMigrationFailedAsync();
        }


        private Task MigrateCatalogFolderAsync(string oldCatalogFolderPath, string newCatalogPath)
        {
            return Task.Run(() =>
            {
                // The folder names Backups and PreviewCache are handed to the shared copy helper.
                string[] cachedFolders = new[] { "Backups", "PreviewCache" };
                FileSystemHelper.DirectoryCopy(oldCatalogFolderPath, newCatalogPath, true, null, cachedFolders);
            });
        }

        private void MigrateSettings(DAMStateSettings oldDAMSettings)
        {
            MigrateSettings(oldDAMSettings, _settings);

            // Only the recent LUT file list is carried over from the old common settings.
            var oldCommonSettings = new LoaderSettings(_oldPathsProvider);
            MigrateSettings(oldCommonSettings, _commonSettings);
        }

        private void MigrateUserPresets()
        {
            try
            {
                var oldUserPresets = new DirectoryInfo(_oldPathsProvider.GetUserPresetsPath());

                if (oldUserPresets.Exists)
                {
                    // CreateDirectory also succeeds when the folder already exists; .lmp presets
                    // stored as files and as folders are both copied.
                    var userPresets = Directory.CreateDirectory(_pathsProvider.GetUserPresetsPath());
                    CopyPresets(userPresets, oldUserPresets.EnumerateFiles("*.lmp"));
                    CopyPresets(userPresets, oldUserPresets.EnumerateDirectories("*.lmp"));
                }
            }
            catch (Exception exception)
            {
                Log.Error($"Error migrate {nameof(MigrateUserPresets)}: {exception}");
            }
        }

        private void MigrateExtraPresets()
        {
            try
            {
                var oldExtraPresets = new DirectoryInfo(_oldPathsProvider.GetExternalPresetsPath());

                if (oldExtraPresets.Exists)
                {
                    // Only subfolders of the old extra presets folder are copied, each into a
                    // subfolder of the same name; files directly at its top level are not.
                    foreach (var directory in oldExtraPresets.EnumerateDirectories())
                    {
                        var directoryExtraPresets = Directory
                            .CreateDirectory(Path.Combine(_pathsProvider.GetExternalPresetsPath(), directory.Name));
                        CopyPresets(directoryExtraPresets, directory.EnumerateFiles());
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Error($"Error migrate {nameof(MigrateExtraPresets)}: {exception}");
            }
        }

        private void MigrateSettings(LoaderSettings oldSettings, ICommonSettings newSettings)
        {
            // When the old settings fail to load, nothing is copied.
            if (oldSettings.Load())
            {
                newSettings.AddRecentLutFiles(oldSettings.RecentLutFiles);
            }
        }

        // ReSharper disable once InconsistentNaming
        private void MigrateSettings(IDAMStateSettings oldSettings, IDAMSettings newSettings)
        {
            if (oldSettings.Load())
            {
                // The old CatalogPath becomes LastCatalogPath, which MigrateInitialCatalogAsync
                // later reads.
                newSettings.LastCatalogPath = oldSettings.CatalogPath;
                newSettings.SelectedNodeId = oldSettings.SelectedNodeId;
                newSettings.SelectedDocumentGuid = oldSettings.SelectedDocumentGuid;
                newSettings.SelectedViewMode = oldSettings.SelectedViewMode;
                newSettings.SelectedRightPanelView = oldSettings.SelectedRightPanelView;
                newSettings.SelectedGalleryItemHeight = oldSettings.SelectedGalleryItemHeight;
            }
        }

        private static void CopyPresets(DirectoryInfo destination, IEnumerable<FileInfo> presets)
        {
            // No per-file handling here, so one failing copy stops the loop and the caller's
            // handler skips the remaining presets.
            foreach (var preset in presets)
            {
                preset.CopyTo(destination);
            }
        }

        private void CopyPresets(DirectoryInfo destination, IEnumerable<DirectoryInfo> directories)
        {
            foreach (var dir in directories)
            {
                // Each folder is copied under its own handler, so one failure skips only that
                // folder.
                try 
                {
                    var directory = destination.CreateSubdirectory(dir.Name);
                    dir.CopyTo(directory, true);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex);
                }
            }
        }
    }
}
