/*
 * Maps a filter identifier to its position in a default order list read from an embedded
 * property-list resource; the list is parsed on the first lookup and cached in _orderList.
 */
using System;
using System.IO;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics.Loggers;
using PListNet;
using PListNet.Nodes;

namespace Luminar4.Core.Filters
{
	public class FilterOrderParser : IFilterOrderParser
	{
		private string[] _orderList;

		private string[] FiltersOrderList => _orderList ??= LoadOrderList();

		private string[] LoadOrderList()
		{
			using MemoryStream effectsOrderStream = new MemoryStream(Resources.MPDefaultEffectsOrder);
			ArrayNode          nodes              = PList.Load(effectsOrderStream) as ArrayNode;

			return nodes.Select(GetStringFromPNode).ToArray();
		}

		private string GetStringFromPNode(PNode arg)
		{
			if (arg is StringNode strNode)
				return strNode.Value;

			// The exception leaves _orderList unset, so the next lookup tries loading again.
			throw new ArgumentException();
		}

		public int GetOrderNumber(string filterIdentifier)
		{
			int index = Array.IndexOf(FiltersOrderList, filterIdentifier);

			if (index >= 0)
				return index;

			// Unlisted identifiers sort after every listed one.
			return Int32.MaxValue;
		}
	}
}
