/*
 * Keeps filter DTOs ordered by their OrderNumber in a SortedList whose comparer never reports two
 * keys as equal, so several filters can share one order number without Add throwing. Indexing,
 * IndexOf, Remove and enumeration all work on the sorted value list, so positions follow
 * order-number order rather than insertion order. Insert ignores its index argument and places the
 * item by its order number, exactly like Add.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Core.Interfaces.Filters;

namespace Luminar4.Core.Helpers
{
    /// <summary>
    /// Returning 1 for equal keys means SortedList never finds an existing equal key, so filters
    /// with the same OrderNumber are all kept as separate entries, for example two filters both
    /// numbered 2.
    /// </summary>
    class DuplicateKeyComparer<TKey> : IComparer<TKey> where TKey : System.IComparable
    {
        public int Compare(TKey x, TKey y)
        {
            int result = x.CompareTo(y);

            if (result == 0)
                return 1;   // Handle equality as beeing greater

            return result;
        }
    }

    class SortedFilters<T> : IExtendedReadOnlyCollection<T> where T : IFilterDTO
    {
        /// <summary>
        /// Keyed by each filter's OrderNumber and kept sorted by it through the duplicate-tolerant
        /// comparer.
        /// </summary>
        SortedList<int, T> _filters;

        public IExtendedReadOnlyCollection<T> Values => _filters.Values.ToExtendedReadOnly();

        public SortedFilters(IList<T> filters)
        {
            _filters = new SortedList<int, T>(new DuplicateKeyComparer<int>());

            foreach (var filter in filters)
            {
                Add(filter);
            }
        }

        public SortedFilters()
        {
            _filters = new SortedList<int, T>(new DuplicateKeyComparer<int>());
        }

        public T this[int index] { get => _filters.Values[index]; set => _filters.Values[index] = value; }

        public int Count => _filters.Count;

        public bool IsReadOnly => false;

        public void Add(T item)
        {
            _filters.Add(item.OrderNumber, item);
        }

        public void Clear()
        {
            _filters.Clear();
        }


        public bool Contains(T item)
        {
            return _filters.ContainsValue(item);
        }

        /// <summary>
        /// Copies only when the array is at least as long as the collection and arrayIndex is below
        /// the count; otherwise nothing is copied and no error is raised, so with 3 filters and
        /// arrayIndex 3 the array stays unchanged.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array.Length >= _filters.Count && arrayIndex < _filters.Count)
            {
                _filters.Values.CopyTo(array, arrayIndex);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _filters.Values.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return _filters.IndexOfValue(item);
        }

        public void Insert(int index, T item)
        {
            _filters.Add(item.OrderNumber, item);
        }


        /// <summary>
        /// Finds the position with the value list's default equality and removes the first match;
        /// returns false when the item is absent.
        /// </summary>
        public bool Remove(T item)
        {
            int index = IndexOf(item);

            if (index < 0) return false;

            _filters.RemoveAt(index);

            return true;
        }

        public void RemoveAt(int index)
        {
            _filters.RemoveAt(index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _filters.Values.GetEnumerator();
        }
    }
}
