/*
 * Supplies application paths by passing the application name to DAMPathsProvider, adding nothing
 * of its own.
 */
using Luminar.DAM.Infrastructure.Common;

namespace Luminar4.Core.Providers
{
    public class L4PathsProvider : DAMPathsProvider
    {
        public L4PathsProvider(string applicationName) : base(applicationName)
        {
        }
    }
}
