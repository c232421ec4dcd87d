// Replacement for the maker's Luminar.DAM libraries (the catalog side of the app): the paths
// provider under the user's application data folder, Luminar 3's state settings, the panels
// visibility manager base, and the interfaces the application hands in.
using System;
using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Luminar.DAM.Core.Interfaces;
using Luminar.DAM.Core.Interfaces.Managers;
using Luminar.DAM.Core.Storages;
using Luminar.DAM.Infrastructure.Interfaces;
using Prism.Events;

namespace Luminar.DAM.Infrastructure.Interfaces
{
    public interface IDAMPathsProvider
    {
        string GetUserPresetsPath();

        string GetExternalPresetsPath();

        string GetSettingsPath();

        string GetDefaultCatalogPath();
    }
}

namespace Luminar.DAM.Infrastructure.Common
{
    public static class UnityContainerTypeNames
    {
        public const string UI1 = "UI1";
        public const string UI5 = "UI5";
    }

    public class DAMPathsProvider : IDAMPathsProvider
    {
        private readonly string _applicationName;

        public DAMPathsProvider(string applicationName)
        {
            _applicationName = applicationName;
        }

        private string ApplicationDataPath => Path.Combine(GetFolderPath(Environment.SpecialFolder.ApplicationData), _applicationName);

        public string GetUserPresetsPath() => Path.Combine(ApplicationDataPath, "User Presets");

        public string GetExternalPresetsPath() => Path.Combine(ApplicationDataPath, "External Presets");

        public string GetSettingsPath() => Path.Combine(ApplicationDataPath, "Settings");

        public string GetDefaultCatalogPath() => Path.Combine(GetFolderPath(Environment.SpecialFolder.MyPictures), GetDefaultCatalogFolderName());

        protected virtual string GetDefaultCatalogFolderName() => _applicationName + " Catalog";

        private static string GetFolderPath(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify);
        }
    }
}

namespace Luminar.DAM.Core.Settings
{
    public interface IDAMSettings
    {
        string LastCatalogPath { get; set; }

        long SelectedNodeId { get; set; }

        Guid SelectedDocumentGuid { get; set; }

        string SelectedViewMode { get; set; }

        string SelectedRightPanelView { get; set; }

        double SelectedGalleryItemHeight { get; set; }

        bool IsExist();
    }

    public interface IDAMStateSettings
    {
        string CatalogPath { get; }

        long SelectedNodeId { get; }

        Guid SelectedDocumentGuid { get; }

        string SelectedViewMode { get; }

        string SelectedRightPanelView { get; }

        double SelectedGalleryItemHeight { get; }

        bool IsExist();

        bool Load();
    }

    public class DAMStateSettings : JsonSettingsFile, IDAMStateSettings
    {
        public DAMStateSettings(IDAMPathsProvider pathsProvider)
            : base(pathsProvider, "DAMStateSettings.json")
        {
        }

        public string CatalogPath => Get<string>(nameof(CatalogPath));

        public long SelectedNodeId => Get<long>(nameof(SelectedNodeId));

        public Guid SelectedDocumentGuid => Get<Guid>(nameof(SelectedDocumentGuid));

        public string SelectedViewMode => Get<string>(nameof(SelectedViewMode));

        public string SelectedRightPanelView => Get<string>(nameof(SelectedRightPanelView));

        public double SelectedGalleryItemHeight => Get<double>(nameof(SelectedGalleryItemHeight));
    }
}

namespace Luminar.DAM.Core.Interfaces
{
    public interface IDBManager
    {
        // The catalog's major version; -1 when the catalog is corrupted.
        int GetDBMajorVersion(string catalogPath);

        void SetDBMajorVersion(string catalogPath);
    }

    public interface ICatalogPathCreator
    {
        Task<string> CreateAsync();
    }

    public interface ITutorialService
    {
        bool IsTutorialMode { get; }
    }

    public interface INodeManager
    {
    }
}

namespace Luminar.DAM.Core.Interfaces.Managers
{
    public interface IDAMPanelsVisibilityManager
    {
        bool IsPanelsVisible(NavigationToViewEnum view);
    }
}

namespace Luminar.DAM.Core.Logics
{
    public class DAMPanelsVisibilityManager : IDAMPanelsVisibilityManager
    {
        private readonly IPanelsVisibilitySettings _panelsVisibilitySettings;

        public DAMPanelsVisibilityManager(
            INodeManager containerNodeManager,
            DAMStorage storage,
            ICommonSettings commonSettings,
            IPanelsVisibilitySettings panelsVisibilitySettings,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator)
        {
            _panelsVisibilitySettings = panelsVisibilitySettings;
        }

        public bool IsPanelsVisible(NavigationToViewEnum view) => CanShowPanels(view);

        protected virtual bool CanShowPanels(NavigationToViewEnum view) => _panelsVisibilitySettings.GetPanelsVisibility(view);
    }
}

namespace Luminar.DAM.Core.Storages
{
    public class DAMStorage
    {
    }
}

namespace Luminar.DAM.Core.Models
{
    public class CategoryInfo
    {
    }
}
