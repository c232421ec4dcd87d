/*
 * Specializes the common layers manager so that workspace setup does nothing, and so that each
 * newly added filter is repositioned inside an update bracket. After the base class adds the
 * filter, its index in the current layer's filter list is found, and the base move operation is
 * called with the filter's ID and the ID of the filter that follows it.
 */
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers.Layers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Native.Models;
using Unity;

namespace Luminar4.Core.Managers
{
    public class LuminarLayersManager:  Common.Core.Managers.Layers.LuminarLayersManager
    {
        [InjectionConstructor]
        public LuminarLayersManager(
            IUIController uiController,
            IBindManager bindManager,
            IFiltersInfo filtersInfo,
            IWorkspacesList workspacesList,
            IFiltersGroupFactory filtersGroupFactory, 
            ImageSizeCalculator imageSizeCalculator)
            : base(uiController, bindManager, filtersInfo, workspacesList, filtersGroupFactory, imageSizeCalculator)
        {
        }

        protected override IFiltersGroupDTO SetWorkspaceBase(IImageDocument document, uint layerID, string workspaceId, CancellationToken cancellationToken)
        {
            // No filters group is built for a workspace here.
            return null;
        }

        public override void SetWorkspace(IImageDocument document, IDispatcher dispatcher, uint layerID, string workspaceId, CancellationToken cancellationToken)
        {
        }

        protected override void SetWorkspace(IImageDocument document, ILayer layer, CancellationToken cancellationToken)
        {
        }

        /// <summary>
        /// Looks the filter up in the document's current layer, not in the layer named by layerID.
        /// If the filter is last or not found, nothing moves; with filters [A, B, C] and B as the
        /// new filter, B's ID is moved relative to C's ID.
        /// </summary>
        protected void SetFiterIntoCorrectPosition(IImageDocument document, uint layerID, IFilterDTO filter)
        {
            IExtendedReadOnlyCollection<IFilterDTO> filters = document.CurrentLayer.FiltersGroup.Filters;
            IFilterDTO filterDTO = GetFilterAfterPosition(filters, filter);
            if (filterDTO != null)
            {
                MoveFilterBase(document, layerID, filter.ID, filterDTO.ID);
            }
        }
        
        private IFilterDTO GetFilterAfterPosition(IExtendedReadOnlyCollection<IFilterDTO> filters, IFilterDTO filter)
        {
            int index = filters.IndexOf(filter);
            if (index > -1 && index < filters.Count - 1)
            {
                return filters[index + 1];
            }

            return null;
        }
        
        public override IFilterDTO AddFilter(IImageDocument document, uint layerID, FilterType filterType, IFilterDTO historyFilter = null)
        {
            // BeginUpdate and EndUpdate bracket both the add and the reposition, so the two steps
            // form a single update.
            BeginUpdate(document);
            var filter = base.AddFilter(document, layerID, filterType, historyFilter);
            SetFiterIntoCorrectPosition(document, layerID, filter);
            EndUpdate(document);
            return filter;
        }
    }
}
