/*
 * Checks that the panels manager shows panels only when the setting allows them and tutorial mode
 * is off; the four cases cover every combination.
 */
using Common.Infrastructure.Enums;
using Common.Settings;
using Luminar.DAM.Core.Interfaces;
using Luminar4.Core.Managers;
using Xunit;

namespace Luminar4.Core.Tests
{
    public class PanelsVisibilityTests
    {
        private class Host : IPanelsVisibilitySettings, ITutorialService
        {
            public bool ShowPanels { get; set; }

            public bool IsTutorialMode { get; set; }

            public bool GetPanelsVisibility(NavigationToViewEnum view) => ShowPanels;
        }

        [Theory]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        [InlineData(false, false, false)]
        [InlineData(false, true, false)]
        public void Panels_FollowTheSetting_AndAreHiddenInTutorialMode(bool showPanels, bool isTutorialMode, bool expected)
        {
            var host = new Host { ShowPanels = showPanels, IsTutorialMode = isTutorialMode };
            // Host is passed once as the visibility settings and once as the tutorial service; the
            // null arguments are not needed by IsPanelsVisible.
            var manager = new L4PanelsVisibilityManager(null, null, null, host, null, null, host);

            Assert.Equal(expected, manager.IsPanelsVisible(NavigationToViewEnum.Edit));
        }
    }
}
