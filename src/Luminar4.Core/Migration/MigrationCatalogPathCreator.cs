/*
 * Supplies a catalog path fixed by migration, first creating the folder that will hold the
 * database file, and returns the path as an already completed task.
 */
using System.IO;
using System.Threading.Tasks;
using Common.Core.Helpers;
using Luminar.DAM.Core.Interfaces;

namespace Luminar4.Core.Migration
{
    public class MigrationCatalogPathCreator : ICatalogPathCreator
    {
        private readonly string _migrationResultNewCatalogPath;

        public MigrationCatalogPathCreator(string migrationResultNewCatalogPath)
        {
            _migrationResultNewCatalogPath = migrationResultNewCatalogPath;
        }

        public Task<string> CreateAsync()
        {
            // The parent folder of the database file path, so for "Catalog/db.file" the folder
            // "Catalog" is created.
            string dbFileDirName = Path.GetDirectoryName(_migrationResultNewCatalogPath);
            DirectoryOperationsHelper.CreateDirectory(dbFileDirName);
            return Task.FromResult(_migrationResultNewCatalogPath);
        }
    }
}
