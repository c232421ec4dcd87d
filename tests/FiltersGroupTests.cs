/*
 * Tests for the filter group type and for adding filters through the layers manager. Filters added
 * to a layer in any order must end up sorted by order number, both in the layer's engine chain and
 * in its group. The group also keeps that order through Add, Insert and SetFilters, and finds
 * changed effects in nested sub-filters. The factory must build an empty group with the given ID
 * and name. The shared FiltersInfo from FiltersInfoTests supplies each layer's order.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Luminar4.Core.DTO;
using Luminar4.Core.Managers;
using MiplWrapper;
using Xunit;

namespace Luminar4.Core.Tests
{
    public class FiltersGroupTests
    {
        /// <summary>
        /// Projects only the top-level filters to their IDs and keeps their order, so the
        /// assertions below check the sort.
        /// </summary>
        private static IEnumerable<uint> Ids(IFiltersGroupDTO group) => group.Filters.Select(x => x.ID);

        [Fact]
        public void LayersManager_AddsFiltersInAnyOrder_AndKeepsTheEngineChainInTheDefaultOrder()
        {
            // The ImageDocument stub makes the first layer given current, so layer 1 receives
            // every filter.
            var document = new ImageDocument(new Layer(1));
            // Only the filters info and the group factory are real; the null arguments are not
            // needed by the AddFilter calls made here.
            var manager = new LuminarLayersManager(null, null, FiltersInfoTests.FiltersInfo, null, new FiltersGroupFactory<FiltersGroupDTO>(), null);
            // A filter restored from history brings its own ID 100 and order number 3, and the
            // chain assertion expects 100 to be kept rather than replaced.
            var historyFilter = new FilterDTO { ID = 100, FilterType = FilterType.BlackAndWhite, OrderNumber = 3 };

            manager.AddFilter(document, 1, FilterType.BlackAndWhite, historyFilter);
            IFilterDTO fog = manager.AddFilter(document, 1, FilterType.Fog);
            IFilterDTO hdr = manager.AddFilter(document, 1, FilterType.HDR);

            // HDR has order 1, fog order 2 and the history filter order 3, so adding in the order
            // black and white, fog, HDR still gives the chain hdr, fog, 100.
            Assert.Equal(new[] { hdr.ID, fog.ID, 100u }, document.CurrentLayer.FilterChain);
            Assert.Equal(new[] { hdr.ID, fog.ID, 100u }, Ids(document.CurrentLayer.FiltersGroup));
            // The group made for layer 1 gets ID 1, the same as the layer, and fog takes order
            // number 2 from its adjustment layer info.
            Assert.Equal((1u, 2), (document.CurrentLayer.FiltersGroup.ID, fog.OrderNumber));
            Assert.Equal(FiltersInfoTests.FiltersInfo.GetAdjustmentLayerInfo(FilterType.Fog).Effects, fog.Effects);
        }

        [Fact]
        public void FiltersGroup_KeepsFiltersSortedByOrderNumber()
        {
            var group = new FiltersGroupDTO();
            var first = new FilterDTO { ID = 1, OrderNumber = 10 };
            var second = new FilterDTO { ID = 2, OrderNumber = 20 };
            var third = new FilterDTO { ID = 3, OrderNumber = 30 };
            // Adding in the order 30, 10, 20 tests that Add inserts by OrderNumber rather than
            // appending.
            group.Add(third);
            group.Add(first);
            group.Add(second);
            Assert.Equal(new uint[] { 1, 2, 3 }, Ids(group));

            // ID 4 ties with ID 1 at 10; only the order numbers are asserted, so the order between
            // tied filters is not fixed here.
            group.Add(new FilterDTO { ID = 4, OrderNumber = 10 });
            Assert.Equal(new[] { 10, 10, 20, 30 }, group.Filters.Select(x => x.OrderNumber));

            // Removing 2 and 1 leaves 4 (order 10) and 3 (order 30). RemoveAt(0) drops 4, and 5
            // (order 25) then comes before 3 both by index and by order number.
            group.Remove(second);
            group.Remove(first);
            group.RemoveAt(0);
            group.Insert(0, new FilterDTO { ID = 5, OrderNumber = 25 });
            Assert.Equal(new uint[] { 5, 3 }, Ids(group));

            // SetFilters given the filters in reverse order still yields them sorted, 1, 2, 3.
            group.SetFilters(new List<IFilterDTO> { third, second, first });
            Assert.Equal(new uint[] { 1, 2, 3 }, Ids(group));
        }

        [Fact]
        public void FiltersGroup_SeesChangesAndFiltersAtEveryDepth()
        {
            // Value 5 against Default 0 counts as changed, and this effect sits two levels below
            // the top filter.
            var effect = new EffectDTO { Value = 5, Default = 0 };
            var deepFilter = new FilterDTO { ID = 3, Effects = { effect } };
            var subFilter = new FilterDTO { ID = 2, SubFilters = new List<IFilterDTO> { deepFilter } };
            var group = new FiltersGroupDTO();
            group.Add(new FilterDTO { ID = 1, SubFilters = new List<IFilterDTO> { subFilter } });

            Assert.True(group.GetIsAnyFilterChanged());
            // AllFilters flattens the nesting with each parent before its sub-filters.
            Assert.Equal(new uint[] { 1, 2, 3 }, group.AllFilters.Select(x => x.ID));

            // Setting the value back to its default leaves no change at any depth.
            effect.Value = 0;
            Assert.False(group.GetIsAnyFilterChanged());
        }

        [Fact]
        public void FiltersGroupFactory_CreatesTheGroupWithIdAndName()
        {
            IFiltersGroupDTO group = new FiltersGroupFactory<FiltersGroupDTO>().CreateFiltersGroupDTO(7, "Layer 1");

            Assert.Equal((7u, "Layer 1"), (group.ID, group.Name));
            Assert.Empty(group.Filters);
        }
    }
}
