// Replacement for the maker's Common.Files and Common.Settings libraries and the file helpers of
// Common.Core: file and folder operations, and Luminar 3's settings files, which it kept as plain
// JSON in its settings folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Common.Files.Helpers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Luminar.DAM.Infrastructure.Interfaces;

namespace Common.Core.Helpers
{
    public static class FileOperationsHelper
    {
        public static bool IsFileExist(string path) => File.Exists(path);
    }

    public static class DirectoryOperationsHelper
    {
        public static DirectoryInfo CreateDirectory(string path) => Directory.CreateDirectory(path);
    }
}

namespace Common.Core.Extensions
{
    public static class FileSystemInfoExtensions
    {
        public static FileInfo CopyTo(this FileInfo file, DirectoryInfo destination)
        {
            return file.CopyTo(Path.Combine(destination.FullName, file.Name), true);
        }

        public static void CopyTo(this DirectoryInfo directory, DirectoryInfo destination, bool copySubDirs)
        {
            FileSystemHelper.DirectoryCopy(directory.FullName, destination.FullName, copySubDirs);
        }
    }
}

namespace Common.Files.Helpers
{
    public static class FileSystemHelper
    {
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, string[] skippedFiles = null, string[] skippedFolders = null)
        {
            var source = new DirectoryInfo(sourceDirName);
            Directory.CreateDirectory(destDirName);
            foreach (var file in source.EnumerateFiles().Where(x => skippedFiles?.Contains(x.Name) != true))
            {
                file.CopyTo(Path.Combine(destDirName, file.Name), true);
            }

            if (!copySubDirs)
            {
                return;
            }

            foreach (var directory in source.EnumerateDirectories().Where(x => skippedFolders?.Contains(x.Name) != true))
            {
                DirectoryCopy(directory.FullName, Path.Combine(destDirName, directory.Name), true, skippedFiles, skippedFolders);
            }
        }
    }
}

namespace Common.Settings
{
    public interface ICommonSettings
    {
        void AddRecentLutFiles(IEnumerable<string> lutFiles);
    }

    public interface IPanelsVisibilitySettings
    {
        bool GetPanelsVisibility(NavigationToViewEnum view);
    }

    // A settings file of Luminar 3: a JSON object in the settings folder of its paths provider.
    public abstract class JsonSettingsFile
    {
        private readonly string _path;
        private JsonObject _values;

        protected JsonSettingsFile(IDAMPathsProvider pathsProvider, string fileName)
        {
            _path = Path.Combine(pathsProvider.GetSettingsPath(), fileName);
        }

        public bool IsExist() => File.Exists(_path);

        public bool Load()
        {
            try
            {
                _values = JsonNode.Parse(File.ReadAllText(_path)) as JsonObject;
            }
            catch (Exception exception)
            {
                Log.Warning($"Error loading {_path}: {exception.Message}");
            }

            return _values != null;
        }

        protected T Get<T>(string name) => _values?[name] is JsonNode node ? node.Deserialize<T>() : default;
    }

    public class LoaderSettings : JsonSettingsFile
    {
        public LoaderSettings(IDAMPathsProvider pathsProvider)
            : base(pathsProvider, "LoaderSettings.json")
        {
        }

        public List<string> RecentLutFiles => Get<List<string>>(nameof(RecentLutFiles));
    }
}
