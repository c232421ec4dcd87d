/*
 * Supplies the filters info as the raw bytes of the EffectsInfo resource.
 */
using Common.Core.Interfaces.Filters;

namespace Luminar4.Core.Providers
{
    public class FiltersInfoProvider : IFiltersInfoProvider
    {
        public byte[] GetFiltersInfo()
        {
            return Resources.EffectsInfo;
        }
    }
}
