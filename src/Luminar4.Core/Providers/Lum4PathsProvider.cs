/*
 * Paths provider for this product: it passes the app-data folder name to the base class and
 * overrides the default catalog folder name with a fixed one.
 */
using Luminar.DAM.Infrastructure.Common;

namespace Luminar4.Core.Providers
{
    public class Lum4PathsProvider : DAMPathsProvider
    {
        public Lum4PathsProvider(string appDataFolderName)
            : base(appDataFolderName)
        {
        }

        private const string DefaultDbFolderName = "Luminar 4 Catalog";

        protected override string GetDefaultCatalogFolderName()
        {
            return DefaultDbFolderName;
        }
    }
}
