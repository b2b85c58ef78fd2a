/*
 * Base record for one report row, identified by ring, node and side, with aliases and optic rate.
 * Its CompareTo sets the order List.Sort gives to derived entry lists: ring number, then node
 * number, then side in reverse.
 */
using NetworkModel;
using System;

namespace TrafficAnalyser.EntriesBase
{
	public class ListingEntry : IComparable<ListingEntry>
	{
		//**********************************************************************
		// Constructors
		//**********************************************************************
		protected ListingEntry()
		{
			// Only subclasses can construct an entry. Each one starts with zero numbers, empty
			// aliases, and Invalid optic rate and side.
			RingNumber = 0; //INT
			RingAlias = String.Empty;
			NodeNumber = 0; //INT
			NodeAlias = String.Empty;
			OpticRate = OpticUnit.OpticRates.Invalid;
			Side = Sides.Invalid;
		}

		//**********************************************************************
		// Public Properties 
		//**********************************************************************

		public string NodeAlias { get; set; }
		public uint NodeNumber { get; set; }
		public OpticUnit.OpticRates OpticRate { get; set; }
		public string RingAlias { get; set; }
		public uint RingNumber { get; set; }
		public Sides Side { get; set; }
		//**********************************************************************
		// Public Methods
		//**********************************************************************

		/// <summary>
		/// default comparer
		/// </summary>
		public int CompareTo(ListingEntry other)
		{
			int result = 1;
			if (other == null)
			{
				result = 0;
			}
			else
			{
				// Example: ring 1 node 3 against ring 1 node 5 reaches the node comparison, which
				// is negative, so node 3 sorts first.
				if (RingNumber.Equals(other.RingNumber))
				{
					if (NodeNumber.Equals(other.NodeNumber))
					{
						// Negating the side comparison puts the greater Sides value first when
						// ring and node match.
						result = (Side.CompareTo(other.Side))*-1; // from base
					}
					else
					{
						result = NodeNumber.CompareTo(other.NodeNumber);
					}
				}
				else
				{
					result = RingNumber.CompareTo(other.RingNumber);
				}
			}
			return result;
		}
	}
}
