/*
 * Builds filter-group DTOs of type T by reflection, either from an id alone, from an id followed
 * by a name, or through T's parameterless constructor.
 */
using System;
using Common.Core.Interfaces.Filters;

namespace Luminar4.Core.DTO
{
    public class FiltersGroupFactory<T> : IFiltersGroupFactory where T : IFiltersGroupDTO
    {
        public IFiltersGroupDTO CreateFiltersGroupDTO(uint id)
        {
            // T needs a public constructor taking a uint id. Without one, CreateInstance throws at
            // runtime.
            return (IFiltersGroupDTO)Activator.CreateInstance(typeof(T), id);
        }

        public IFiltersGroupDTO CreateFiltersGroupDTO(uint id, string name)
        {
            var result = CreateFiltersGroupDTO(id);
            result.Name = name;
            return result;
        }

        public IFiltersGroupDTO CreateFiltersGroupDTO()
        {
            return Activator.CreateInstance<T>();
        }
    }
}
