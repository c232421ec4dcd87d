/*
 * Keeps a group's filters in a sorted collection and exposes add, insert, remove and wholesale
 * replacement over it, plus a check for changed effects that walks sub-filter levels. A new group
 * starts with the "Custom" group identifier. The id constructor chains to the default one, so the
 * collection exists before ID is set.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels.Filters;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Extensions;
using Luminar4.Core.Helpers;

namespace Luminar4.Core.DTO
{
    public class FiltersGroupDTO : BaseFiltersGroupDTO
	{
		private SortedFilters<IFilterDTO> _filters;

		public override IExtendedReadOnlyCollection<IFilterDTO> Filters => _filters.Values;

		public FiltersGroupDTO(uint id) : this()
		{
			ID = id;
		}

		public FiltersGroupDTO()
		{
			_filters        = new SortedFilters<IFilterDTO>();
			GroupIdentifier = "Custom";
		}

		public override void SetFilters(IList<IFilterDTO> filters)
		{
			// Swaps in a new collection instead of clearing the old one, so earlier filters are
			// dropped rather than merged.
			_filters = new SortedFilters<IFilterDTO>(filters);
		}

		public override void Remove(IFilterDTO filterDto) => _filters.Remove(filterDto);

		public override void RemoveAt(int index) => _filters.RemoveAt(index);

		public override void Insert(int index, IFilterDTO newFilter)
		{
			_filters.Insert(index, newFilter);
		}

		public override void Add(IFilterDTO filter) => _filters.Add(filter);

		protected override IEnumerable<IFilterDTO> GetFilters()
		{
			return Filters.Concat(SelectSubFiltersRecursive(Filters));
		}

		public override bool GetIsAnyFilterChanged()
		{
			return IsAnySubFilterChanged(Filters.ToList());
		}

		/// <summary>
		/// Goes level by level: it tests every effect at the current level and, only if none
		/// changed, moves to all non-null SubFilters of that level; e.g. an unchanged top filter
		/// whose child has a changed effect returns true on the second pass.
		/// </summary>
		private bool IsAnySubFilterChanged(List<IFilterDTO> source)
		{
			while(source.HasItems())
			{
				if(source.SelectMany(x => x.Effects).Any(y => y.IsEffectChanged()))
					return true;
				else
					source = source
							.Where(x => x.SubFilters != null)
							.SelectMany(x => x.SubFilters).ToList();
			}

			return false;
		}
	}
}
