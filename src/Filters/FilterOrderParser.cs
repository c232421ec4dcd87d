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
			using MemoryStream adjustmentLayersStream = new MemoryStream(Resources.MPDefaultEffectsOrder);
			ArrayNode          nodes                  = PList.Load(adjustmentLayersStream) as ArrayNode;
			string[]           orderList              = nodes.Select(GetStringFromPNode).ToArray();

			return orderList;
		}

		private string GetStringFromPNode(PNode arg)
		{
			if (arg is StringNode strNode)
				return strNode.Value;

			throw new ArgumentException();
		}

		public int GetOrderNumber(string filterIdentifier)
		{
			int index = Array.IndexOf(FiltersOrderList, filterIdentifier);

			if (index >= 0)
				return index;

			return Int32.MaxValue;
		}
	}
}
