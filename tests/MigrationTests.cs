/*
 * Tests for moving version 3 data to version 4. Settings, LUT history and presets must be copied
 * into the new folder only when no new settings exist. A version 3 catalog must be copied to a
 * chosen folder without its backups and preview cache, and a corrupted or missing initial catalog
 * must be reported. Fakes stand in for the settings, database manager and dialog, and files are
 * created under a temporary root that Dispose deletes. xUnit makes a new instance for each test,
 * so each test gets its own root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Interfaces.Migration;
using Common.Settings;
using Luminar.DAM.Core.Interfaces;
using Luminar.DAM.Core.Settings;
using Luminar.DAM.Infrastructure.Common;
using Luminar4.Core.Migration;
using Luminar4.Core.Providers;
using Unity;
using Xunit;

namespace Luminar4.Core.Tests
{
    // The application data folder of both versions is pointed at a temporary folder.
    public class MigrationTests : IDisposable
    {
        private readonly string _root = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// One object serves as both the DAM settings and the common settings, so values written
        /// through either interface can be read back here.
        /// </summary>
        private readonly Settings _settings = new Settings();
        private readonly DBManager _dbManager = new DBManager();
        private readonly MigrationDialog _dialog = new MigrationDialog();
        private readonly Migrator _migrator;

        /// <summary>
        /// Exists decides what IsExist reports, that is, whether the new version's settings are
        /// treated as already present.
        /// </summary>
        private class Settings : IDAMSettings, ICommonSettings
        {
            public bool Exists { get; set; }
            public string LastCatalogPath { get; set; }
            public long SelectedNodeId { get; set; }
            public Guid SelectedDocumentGuid { get; set; }
            public string SelectedViewMode { get; set; }
            public string SelectedRightPanelView { get; set; }
            public double SelectedGalleryItemHeight { get; set; }
            public List<string> RecentLutFiles { get; } = new List<string>();

            public bool IsExist() => Exists;

            public void AddRecentLutFiles(IEnumerable<string> lutFiles) => RecentLutFiles.AddRange(lutFiles);
        }

        /// <summary>
        /// Version is returned for any catalog path. SetDBMajorVersion only records the path, so a
        /// test can check which catalog copy was updated.
        /// </summary>
        private class DBManager : IDBManager
        {
            public int Version { get; set; }
            public string UpdatedCatalogPath { get; private set; }

            public int GetDBMajorVersion(string catalogPath) => Version;

            public void SetDBMajorVersion(string catalogPath) => UpdatedCatalogPath = catalogPath;
        }

        /// <summary>
        /// Confirmation always succeeds, with NewCatalogFolderPath as the target. Progress returns
        /// the migration task itself, so awaiting it surfaces any exception from the migration.
        /// </summary>
        private class MigrationDialog : IMigrationDialog
        {
            public string NewCatalogFolderPath { get; set; }

            public Task<MigrationResult> ShowConfirmMigrationAsync(string oldCatalogFolderPath)
            {
                return Task.FromResult(new MigrationResult(MigrationStatus.Success, NewCatalogFolderPath));
            }

            public Task ShowProgressAsync(Task migrationTask) => migrationTask;

            public Task<MigrationResult> ShowMigrationFailedAsync() => Task.FromResult(new MigrationResult(MigrationStatus.Failed));

            public Task ShowMigrationSuccessAsync(string newCatalogPath) => Task.CompletedTask;
        }

        public MigrationTests()
        {
            // The variable is process-wide and is set before the paths provider is built, so the
            // version folders resolve below _root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _root);
            _migrator = new Migrator(_settings, new L4PathsProvider("Luminar 4"), _dbManager, _settings);
        }

        public void Dispose() => Directory.Delete(_root, true);

        /// <summary>
        /// Joins the parts below _root, creates the missing parent folders and writes "data". For
        /// example, ("old", "Catalog.luminar") gives _root/old/Catalog.luminar.
        /// </summary>
        private string CreateFile(params string[] path)
        {
            string file = Path.Combine(_root, Path.Combine(path));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "data");
            return file;
        }

        [Fact]
        public void MigrateSettings_CopiesLuminar3SettingsAndPresets_OnlyWhenNoNewSettingsExist()
        {
            var guid = Guid.NewGuid();
            // The version 3 DAM state holds the catalog path, selection, view mode and gallery
            // item height that the asserts below expect to see copied.
            File.WriteAllText(CreateFile("Luminar 3", "Settings", "DAMStateSettings.json"),
                $"{{\"CatalogPath\": \"/photos/Catalog.luminar\", \"SelectedNodeId\": 7, \"SelectedDocumentGuid\": \"{guid}\", "
                + "\"SelectedViewMode\": \"Gallery\", \"SelectedRightPanelView\": \"Info\", \"SelectedGalleryItemHeight\": 180.5}");
            File.WriteAllText(CreateFile("Luminar 3", "Settings", "LoaderSettings.json"), "{\"RecentLutFiles\": [\"/luts/warm.cube\"]}");
            // The presets cover a .lmp file, a non-preset file, a folder named like a preset with
            // a plist inside, and an external preset in a subfolder.
            CreateFile("Luminar 3", "User Presets", "Mine.lmp");
            CreateFile("Luminar 3", "User Presets", "notes.txt");
            CreateFile("Luminar 3", "User Presets", "Pack.lmp", "preset.plist");
            CreateFile("Luminar 3", "External Presets", "Landscapes", "Dawn.lmp");

            // While new settings exist, nothing is copied and the Luminar 4 folder is not even
            // created.
            _settings.Exists = true;
            _migrator.MigrateSettings();
            Assert.Null(_settings.LastCatalogPath);
            Assert.False(Directory.Exists(Path.Combine(_root, "Luminar 4")));

            _settings.Exists = false;
            _migrator.MigrateSettings();

            Assert.Equal(("/photos/Catalog.luminar", 7L, guid), (_settings.LastCatalogPath, _settings.SelectedNodeId, _settings.SelectedDocumentGuid));
            Assert.Equal(("Gallery", "Info", 180.5), (_settings.SelectedViewMode, _settings.SelectedRightPanelView, _settings.SelectedGalleryItemHeight));
            Assert.Equal(new[] { "/luts/warm.cube" }, _settings.RecentLutFiles);
            string newRoot = Path.Combine(_root, "Luminar 4");
            // Only .lmp entries are copied: a folder named Pack.lmp is copied with its contents,
            // notes.txt is left behind, and the external preset keeps its subfolder.
            Assert.True(File.Exists(Path.Combine(newRoot, "User Presets", "Mine.lmp")));
            Assert.False(File.Exists(Path.Combine(newRoot, "User Presets", "notes.txt")));
            Assert.True(File.Exists(Path.Combine(newRoot, "User Presets", "Pack.lmp", "preset.plist")));
            Assert.True(File.Exists(Path.Combine(newRoot, "External Presets", "Landscapes", "Dawn.lmp")));
        }

        [Fact]
        public async Task Version3Catalog_IsCopiedWithoutItsCaches()
        {
            // Besides the catalog file, the old folder holds images, backups and a preview cache,
            // so the test can see which folders are copied.
            string catalog = CreateFile("old", "Catalog.luminar");
            CreateFile("old", "Images", "photo.jpg");
            CreateFile("old", "Backups", "Catalog.bak");
            CreateFile("old", "PreviewCache", "preview.jpg");
            // Major version 3 selects the version 3 catalog migration, and the dialog sends the
            // copy to the "new" folder.
            _dbManager.Version = 3;
            _dialog.NewCatalogFolderPath = Path.Combine(_root, "new");

            MigrationResult result = await _migrator.MigrateCatalogAsync(_dialog, catalog);

            string newCatalog = Path.Combine(_root, "new", "Catalog.luminar");
            // The result points at the catalog file in the new folder, with the file name
            // unchanged.
            Assert.Equal(new MigrationResult(MigrationStatus.Success, newCatalog), result);
            // The database version update is applied to the copy, not the original.
            Assert.Equal(newCatalog, _dbManager.UpdatedCatalogPath);
            Assert.True(File.Exists(Path.Combine(_root, "new", "Images", "photo.jpg")));
            Assert.False(Directory.Exists(Path.Combine(_root, "new", "Backups")));
            Assert.False(Directory.Exists(Path.Combine(_root, "new", "PreviewCache")));
        }

        [Fact]
        public async Task InitialCatalog_CorruptedOrMissing_IsReported()
        {
            // MigrateInitialCatalogAsync takes no dialog argument, so the fake is registered in
            // the shared container under the UI5 name.
            ApplicationEnvironment.IOContainer.Instance.RegisterInstance<IMigrationDialog>(UnityContainerTypeNames.UI5, _dialog);
            _settings.LastCatalogPath = CreateFile("old", "Catalog.luminar");
            // An existing catalog file that reports version -1 is reported as corrupted, and the
            // stored catalog path is cleared.
            _dbManager.Version = -1;

            Assert.Equal(MigrationStatus.CatalogIsCorrupted, (await _migrator.MigrateInitialCatalogAsync()).Status);
            Assert.Null(_settings.LastCatalogPath);

            // A path with no file behind it is reported as missing, and neither failed run counts
            // as a migration.
            _settings.LastCatalogPath = Path.Combine(_root, "missing", "Catalog.luminar");
            Assert.Equal(MigrationStatus.CatalogIsMissing, (await _migrator.MigrateInitialCatalogAsync()).Status);
            Assert.False(_migrator.HasMigrationOccurred);
        }

        [Fact]
        public async Task Paths_DefaultCatalogFolder_AndNewCatalogFolderCreation()
        {
            // The default catalog folder is named "Luminar 4 Catalog".
            Assert.Equal("Luminar 4 Catalog", Path.GetFileName(new Lum4PathsProvider("Luminar 4").GetDefaultCatalogPath()));

            string newCatalog = Path.Combine(_root, "new", "Catalog.luminar");
            // The creator returns the path it was given and creates that path's parent folder,
            // which did not exist before.
            Assert.Equal(newCatalog, await new MigrationCatalogPathCreator(newCatalog).CreateAsync());
            Assert.True(Directory.Exists(Path.Combine(_root, "new")));
        }
    }
}
