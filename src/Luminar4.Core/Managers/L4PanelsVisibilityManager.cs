/*
 * Extends the DAM panel visibility manager with one extra condition: panels are shown only when
 * the base rules allow it and the tutorial service is not in tutorial mode. Every constructor
 * dependency except the tutorial service is passed straight to the base class.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Luminar.DAM.Core.Interfaces.Managers;
using Luminar.DAM.Core.Logics;
using Luminar.DAM.Core.Storages;
using Prism.Events;
using Luminar.DAM.Core.Interfaces;

namespace Luminar4.Core.Managers
{
    public class L4PanelsVisibilityManager : DAMPanelsVisibilityManager, IDAMPanelsVisibilityManager
    {
        private readonly ITutorialService _tutorialService;

        public L4PanelsVisibilityManager(
            INodeManager containerNodeManager,
            DAMStorage storage,
            ICommonSettings commonSettings,
            IPanelsVisibilitySettings panelsVisibilitySettings,
            INavigationManager navigationManager,
            IEventAggregator eventAggregator,
            ITutorialService tutorialService)
            : base(containerNodeManager, storage, commonSettings, panelsVisibilitySettings, navigationManager, eventAggregator)
        {
            _tutorialService = tutorialService;
        }

        protected override bool CanShowPanels(NavigationToViewEnum view)
        {
            // Tutorial mode is read on each check, so entering or leaving it changes the answer
            // from the next call on.
            return base.CanShowPanels(view) && !_tutorialService.IsTutorialMode;
        }
    }
}
