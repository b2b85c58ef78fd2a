using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Performance
{
	/// <summary>
	/// Optic unit information in the ring/node
	/// </summary>
	public class AsymmetricLoss : ReportAnalyserBase
	{
		//**********************************************************************
		// Constructors
		//**********************************************************************

		public AsymmetricLoss()
		{
			// Stays null until CalculateResults runs, so RingAlias and GetReportTitle fail if
			// called first.
			SelectedRing = null;

			ReportResults = new List<AsymmetricLossEntry>();
		}

		//**********************************************************************
		// Public Properties 
		//**********************************************************************

		/// <summary>
		/// Category of this report.
		/// </summary>
		public override ReportCategories Category
		{
			get
			{
				return ReportCategories.Performance;
			}
		}

		/// <summary>
		/// Description of this report.
		/// </summary>
		public override string Description
		{
			get
			{
				return "Provides ring-wide optic receive and transmit levels to calculate and flag network-affecting asymmetric losses.";
			}
		}

		/// <summary>
		/// Generic title of this report.
		/// </summary>
		public override string GenericTitle
		{
			get
			{
				return "Asymmetric Loss";
			}
		}

		/// <summary>
		/// Orientation of this report.
		/// </summary>
		public override ReportOrientation Orientation
		{
			get { return ReportOrientation.Performance; }
		}

		public override string RingAlias
		{
			// Reads the ring picked by the last CalculateResults call.
			get { return SelectedRing.Alias; }
		}

		//**********************************************************************
		// Protected Properties 
		//**********************************************************************

		protected List<UInt64> SelectedNodeIDs { get; set; }

		protected List<UInt64> SelectedRingIDs { get; set; }

		//**********************************************************************
		// Private Properties 
		//**********************************************************************

		private List<AsymmetricLossEntry> ReportResults { get; set; }

		private Ring SelectedRing { get; set; }

		//**********************************************************************
		// Public Methods
		//**********************************************************************

		public override List<Column> GetColumns()
		{
			List<Column> columns = new List<Column>
				// name, visible, type, breakInPdf, style
		    {
			    new Column("Ring", true, Column.ColumnTypes.Info, false, null),
			    new Column("Node", true, Column.ColumnTypes.Info, false, null),
			    new Column("Node Alias", false, Column.ColumnTypes.Info, false, null),
			    new Column("Rate", false, Column.ColumnTypes.Info, false, null),
			    new Column("Side", true, Column.ColumnTypes.Info, false, null),
			    new Column("XMT Level (dBm)", false, Column.ColumnTypes.Info, false, null),
			    new Column("RCV Level (dBm)", false, Column.ColumnTypes.Info, false, null),
			    new Column("L -> R (dB)", false, Column.ColumnTypes.Info, false, null),
			    new Column("R -> L (dB)", false, Column.ColumnTypes.Info, false, null),
			    new Column("Asymmetric Loss", true, Column.ColumnTypes.Info, true, null)
		    };
			return columns;
		}

		/// <summary>
		/// Rows follow ReportResults order, which is ring order when right neighbour ids form a
		/// loop.
		/// </summary>
		public override List<List<Object>> GetDataItems()
		{
			var dataItems = new List<List<Object>>(
				(from usageResult in ReportResults
				let dataRow = new List<Object>()
				{ usageResult.RingNumber, usageResult.NodeNumber,
				usageResult.NodeAlias, OpticUnit.OpticRateAsString(usageResult.OpticRate),
				Unit.SideAsString(usageResult.Side, true, Unit.UnitLevels.Second),
				usageResult.XmtLevel, usageResult.RcvLevel,
				usageResult.Side == Sides.Left ? String.Empty : (Object)usageResult.LeftToRight, //SHOW DASH
				usageResult.Side == Sides.Left ? String.Empty : (Object) usageResult.RightToLeft, //SHOW DASH
				usageResult.Side == Sides.Left ? String.Empty : (Object)usageResult.Loss
				}
				select dataRow).ToList());

			return dataItems;
		}

		public override String GetReportTitle()
		{
			// A node subset is named only when fewer nodes than the whole ring were chosen.
			if (ShowNodesList && (SelectedNodeIDs.Count < SelectedRing.NodesPerRing))
			{
				String selectedNodes = ReportAnalyserBase.GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);
				// An empty list of node numbers falls back to the whole-ring title.
				if (selectedNodes.Length > 0)
					return String.Format("{0} for {1} in Ring {2}", GenericTitle, selectedNodes,
						SelectedRing.RingNumber);
			}

			return String.Format("{0} for Ring {1}", GenericTitle, SelectedRing.RingNumber);
		}

		//**********************************************************************
		// Protected Methods
		//**********************************************************************

		protected override void CalculateResults(Dictionary<UInt64, Ring> rings)
		{
			ReportResults.Clear();

            Ring ring;
			// Only the first selected ring is used. If that id is missing, ring stays null and the
			// next call throws.
			rings.TryGetValue(SelectedRingIDs[0], out ring);
			SelectedRing = ring;

			List<Node> sortedNodes = GetSortedNodes(ring);
			List<AsymmetricLossEntry> tempResults = new List<AsymmetricLossEntry>();

			// The first node's left entry is kept so the last node's right side can be paired with
			// it, closing the ring.
			AsymmetricLossEntry firstLeftEntry = null;
			AsymmetricLossEntry newLeftEntry = null;
			AsymmetricLossEntry newRightEntry = null;
			AsymmetricLossEntry currentRightEntry = null;

			Int32 nodesCount = sortedNodes.Count();

			for (Int32 x = 0; x < nodesCount; x++)
			{
				Node node = sortedNodes[x];

				// The previous node's right entry faces this node's left entry across one span.
				AsymmetricLossEntry previousRightEntry = currentRightEntry;
				// Reset so a node with no right optic does not pass an older entry on to the next
				// node.
				currentRightEntry = null;

				OpticUnit left = node.LeftOptic;
				if (left != null)
				{
					newLeftEntry = CreateNewEntry(ring, node, left);
					// The first node has no previous node yet; its left side is paired with the
					// last node's right side after the loop. Any other node's left side is paired
					// only when the previous node's right node is this node.
					if (x == 0)
						firstLeftEntry = newLeftEntry; // keep first for last
					else if (sortedNodes[x - 1].RightNodeID == node.ID)
						CalculateAsymmetricLoss(previousRightEntry,
							newLeftEntry);

					tempResults.Add(newLeftEntry);
				}

				OpticUnit right = node.RightOptic;
				if (right != null)
				{
					newRightEntry = CreateNewEntry(ring, node, right);
					currentRightEntry = newRightEntry;
					// Closes the loop when the last node's right node is the first. If the first
					// node had no left optic, firstLeftEntry is null and nothing is calculated.
					if (x == (nodesCount - 1) && node.RightNodeID == sortedNodes[0].ID)
						CalculateAsymmetricLoss(newRightEntry, firstLeftEntry);

					tempResults.Add(newRightEntry);
				}
			}

			// now add all the results
			// in order
			ReportResults.AddRange(tempResults);
		}

		protected override void ExtractParameters(List<Parameter> parameters)
		{
			SelectedRingIDs = new List<ulong>();
			SelectedNodeIDs = new List<ulong>();
			foreach (var param in parameters)
			{
				switch (param.Type)
				{
					case Parameter.ParamType.RingId:
						SelectedRingIDs.Add(param.Value);
						break;
					case Parameter.ParamType.NodeId:
						SelectedNodeIDs.Add(param.Value);
						break;
				}
			}
		}

        //**********************************************************************
        // Private Methods
        //**********************************************************************

		private static void CalculateAsymmetricLoss(AsymmetricLossEntry rightEntry,
			AsymmetricLossEntry leftEntry)
		{
			if (rightEntry != null && leftEntry != null)
			{
				// Both differences are rounded to 0.1 dB. Example: left XMT -2.0 and right RCV
				// -12.3 give 10.3 dB left to right.
				rightEntry.LeftToRight = Math.Round(leftEntry.XmtLevel - rightEntry.RcvLevel, 1);
				rightEntry.RightToLeft = Math.Round(rightEntry.XmtLevel - leftEntry.RcvLevel, 1);
				// Example: a 10.3 dB span one way and 9.8 dB the other give a loss of 0.5 dB. Only
				// the right-side entry holds these values.
				rightEntry.Loss = Math.Abs(rightEntry.LeftToRight - rightEntry.RightToLeft);
			}
		}

		private static AsymmetricLossEntry CreateNewEntry(Ring ring, Node node, OpticUnit opticUnit)
		{
			AsymmetricLossEntry entry = new AsymmetricLossEntry
			{
				RingNumber = ring.RingNumber,
				RingAlias = ring.Alias,
				OpticRate = ring.OpticRate,
				NodeNumber = node.NodeNumber,
				NodeAlias = node.Alias,
				Side = (Sides)opticUnit.Side,
				XmtLevel = opticUnit.XmtLevel,
				RcvLevel = opticUnit.RcvLevel
			};

			return entry;
		}

		private List<Node> GetSortedNodes(Ring ring)
		{
			List<Node> sortedNodes = new List<Node>();

			// A ring with no nodes has no first node to walk from.
			bool fallback = ring.Nodes.Count == 0;

			// first check all nodes for proper rightNodID
			foreach (KeyValuePair<UInt64, Node> keyValuePair in ring.Nodes)
			{
				var node = keyValuePair.Value;
				// RightNodeID is unsigned, so this only catches 0, the value for an unknown
				// neighbour.
				if (node.RightNodeID <= 0)
				{
					// Must fallback to a default method 
                    // at least one node was missing right node id
					fallback = true;
				}
				else
				{
					if (!ring.Nodes.ContainsKey(node.RightNodeID))
					{
						// or right node doesn't exist in ring
						fallback = true;
					}
					else if (ring.Nodes.Values.Count(other => other.RightNodeID == node.RightNodeID) > 1)
					{
						// or another node has the same right node, so the links are no single loop
						fallback = true;
					}
				}
				// One bad link is enough to give up on ring order.
				if (fallback) break;
			}


			if (fallback)
			{
				// must fallback to a default method 
				// at least one node was missing right node id
				// so will return nodes in any order
				sortedNodes = ring.Nodes.Select(keyValuePair => keyValuePair.Value).ToList();
			}
			else
			{
				// we good proper rightNodeIDs for each node
				// so iterate nodes in proper ring order.
				var firstNode =
				ring.Nodes.Select(keyValuePair => keyValuePair.Value).First();

				Node currentNode = firstNode;
				Node nextNode = null;

				// No two nodes share a right node, so the right links return to the first node.
				while (nextNode != firstNode) // stop when we get back to where we started
				{
					ring.Nodes.TryGetValue(currentNode.RightNodeID, out nextNode);

					sortedNodes.Add(currentNode);

					// make this new node the current node
					currentNode = nextNode;
				}
			}

			return sortedNodes;
		}
	}
}
