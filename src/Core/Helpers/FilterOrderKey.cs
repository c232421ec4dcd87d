/*
 * Pairs a fixed primary Order with a settable Suborder to form a two-level sort key.
 */
using System.Diagnostics;

namespace Luminar4.Core.Helpers
{
    [DebuggerDisplay("{Order} {Suborder}")]
    public struct FilterOrderKey
    {
        public int Order { get; }

        public int Suborder { get; set; }

        public FilterOrderKey(int order, int suborder)
        {
            Order = order;
            Suborder = suborder;
        }
    }
}
