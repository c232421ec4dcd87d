/*
 * Builds localized history step labels by translating a format template and then inserting a
 * filter or layer name.
 */
using Common.Core.Interfaces.History;
using Common.Localizer.Helpers;

namespace Luminar4.Core.Providers
{
    public class HistoryStepNamesProvider : IHistoryStepNamesProvider
    {
        public string GetDeleteFilterText(string deletedFilterName)
        {
            // The template is translated before formatting, so each translation must keep the {0}
            // placeholder.
            return string.Format("{0}: Reset".Translate(), deletedFilterName);
        }

        public string DeleteAllFiltersText(string layerName)
        {
            return string.Format("{0}: Deleted all filters".Translate(), layerName);
        }
    }
}
