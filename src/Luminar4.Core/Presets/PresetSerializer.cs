/*
 * Uses the common preset serializer but excludes filters of type dcptDefExtractHighlightsShadows;
 * every other filter type can be serialized.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Enums;

namespace Luminar4.Core.Presets
{
    public class PresetSerializer : Common.Core.Models.Presets.PresetSerializer
    {
        public PresetSerializer(IApplicationInfo applicationInfo)
            : base(applicationInfo)
        {
        }

        protected override bool CanSerialize(IFilterDTO filter)
        {
            return filter.FilterType != FilterType.dcptDefExtractHighlightsShadows;
        }
    }
}
