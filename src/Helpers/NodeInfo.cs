/*
 * Identifies a node by ID, number and alias, and records the ID of the node on its right.
 * CompareTo orders nodes by NodeNumber alone, so the alias and both IDs play no part in sorting.
 */
using System;

namespace TrafficAnalyser.Helpers
{
	/// <summary>
	/// Node information
	/// </summary>
	public class NodeInfo : IComparable<NodeInfo>
	{
		//**********************************************************************
		// Constructors
		//**********************************************************************

		public NodeInfo()
		{
			NodeId = 0;
			NodeNumber = 0;
			NodeAlias = String.Empty;
			RightNodeId = 0;
		}

		//**********************************************************************
		// Public Properties 
		//**********************************************************************

		public String NodeAlias { get; set; }

		public ulong NodeId { get; set; }

		public uint NodeNumber { get; set; }

		public ulong RightNodeId { get; set; }

		//**********************************************************************
		// Public Methods
		//**********************************************************************

		/// <summary>
		/// default compering between two nodes
		/// </summary>
		public int CompareTo(NodeInfo other)
		{
			int result = 1;
			if (other == null)
			{
				result = 0;
			}
			else
			{
				// Example: numbers 4 and 9 give a negative result, which places 4 first. Equal
				// numbers give 0 even when the IDs differ.
				result = NodeNumber.CompareTo(other.NodeNumber);
			}
			return result;
		}
	}
}
