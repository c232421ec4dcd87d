/*
 * Orders filter keys by Order, then by Suborder, and never reports two keys as equal, so sorted
 * collections can hold duplicate keys.
 */
using System.Collections.Generic;

namespace Luminar4.Core.Helpers
{
    internal class DuplicateKeyComparer : IComparer<FilterOrderKey>
    {
        public bool DoCeilOnEqualItems { get; set; }

        public int Compare(FilterOrderKey x, FilterOrderKey y)
        {
            int result = x.Order.CompareTo(y.Order);
            if (result != 0)
            {
                return result;
            }

            result = x.Suborder.CompareTo(y.Suborder);

            if (result != 0)
            {
                return result;
            }

            // Handle equality as beeing greater
            if (DoCeilOnEqualItems)
            {
                // With DoCeilOnEqualItems set, x is reported as smaller than y when both parts
                // tie. Otherwise x is reported as larger, so for keys (2,1) and (2,1) the result
                // is 1.
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
