/*
 * Loads a saved history state: the native migrator upgrades the file to the current short app
 * version, and the resulting string is parsed into a property-list root dictionary.
 */
using Common.Core.Helpers.Files;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Interfaces;
using MiplWrapper;
using PListNet.Nodes;

namespace Luminar4.Core.History
{
    public class HistoryStateLoader : IHistoryStateLoader
    {
        private readonly IApplicationInfo _applicationInfo;

        public HistoryStateLoader(IApplicationInfo applicationInfo)
        {
            _applicationInfo = applicationInfo;
        }

        public DictionaryNode Load(string pathToState, bool isSync = false)
        {
            try
            {
                string migratedState = MiplCoreMigrator.MigrateState(pathToState, _applicationInfo.AppVersionShort);
                return PListHelper.GetRootNodeFromString(migratedState);
            }
            catch
            {
                // Any failure in migration or parsing yields null instead of an exception, so
                // callers must check for null.
                return null;
            }
        }

    }
}
