/*
 * Builds a synchronization setup report with one row per optic unit, copying each unit's sync node
 * type, priority, timing source, SSM mode and transmit and receive SSM. ExtractParameters must run
 * first, because it creates the ring and node selection lists that CalculateResults reads.
 * CalculateResults refills the shared ReportResults list from the ring dictionary and sorts it.
 * GetColumns and GetDataItems then present that list as parallel headers and row values, and the
 * title is always the generic one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Performance
{
	/// <summary>
	/// NetworkSyncSetup information in the ring/node
	/// </summary>
	public class NetworkSyncSetup : ReportAnalyserBase
	{
		//**********************************************************************
		// Constructors
		//**********************************************************************

		public NetworkSyncSetup()
		{
			// ReportResults is created once here and reused; each CalculateResults call clears and
			// refills it.
			ReportResults = new List<NetworkSyncSetupEntry>();
		}

		//**********************************************************************
		// Public Properties 
		//**********************************************************************

		/// <summary>
		/// Whether this report allows multiple rings.
		/// </summary>
		public override bool AllowMultipleRings
		{
			get
			{
				// Returning true lets the selection hold several ring IDs. CalculateResults walks
				// each one in turn, unlike AsymmetricLoss, which reads only the first.
				return true;
			}
		}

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
				return "Provides ring-wide Synchronization setup information such as SSM Quality, Priority, Timing source etc.";
			}
		}

		/// <summary>
		/// Generic title of this report.
		/// </summary>
		public override string GenericTitle
		{
			get
			{
				return "Synchronization";
			}
		}

		/// <summary>
		/// Orientation of this report.
		/// </summary>
		public override ReportOrientation Orientation
		{
			get { return ReportOrientation.Performance; }
		}

		//**********************************************************************
		// Protected Properties 
		//**********************************************************************

		protected List<UInt64> SelectedNodeIDs { get; set; }

		protected List<UInt64> SelectedRingIDs { get; set; }

		//**********************************************************************
		// Private Properties 
		//**********************************************************************
		private List<NetworkSyncSetupEntry> ReportResults { get; set; }

		//**********************************************************************
		// Public Methods
		//**********************************************************************

		public override List<Column> GetColumns()
		{
			// The order here must match the value order built in GetDataItems: eleven headers for
			// eleven row values. Adding or moving a column means changing both.
			List<Column> columns = new List<Column>
				// name, visible, type, breakInPdf, style
			{
				new Column("Ring", true, Column.ColumnTypes.Info, false, null),
				new Column("Node", true, Column.ColumnTypes.Info, false, null),
				new Column("Node Alias", false, Column.ColumnTypes.Info, false, null),
				new Column("Rate", false, Column.ColumnTypes.Info, false, null),
				new Column("Side", true, Column.ColumnTypes.Info, false, null),
				new Column("Node Type", false, Column.ColumnTypes.Info, false, null),
				new Column("Sync Priority", true, Column.ColumnTypes.Info, false, null),
				new Column("Timing Source", true, Column.ColumnTypes.Info, false, null),
				new Column("SSM Mode", false, Column.ColumnTypes.Info, false, null),
				new Column("XMT SSM", false, Column.ColumnTypes.Info, false, null),
				new Column("RCV SSM", false, Column.ColumnTypes.Info, false, null)
			};
			return columns;
		}

		public override List<List<Object>> GetDataItems()
		{
			// The query runs at once inside the List constructor, so the rows are a snapshot of
			// ReportResults. Rate and side become display strings; the sync fields pass through
			// unchanged.
			var dataItems = new List<List<Object>

				>(from usageResult in ReportResults
				  let dataRow = new List<object>
					{ usageResult.RingNumber,
					usageResult.NodeNumber,usageResult.NodeAlias,
					OpticUnit.OpticRateAsString(usageResult.OpticRate),
					Unit.SideAsString(usageResult.Side, true, Unit.UnitLevels.Second),
					usageResult.NodeType, usageResult.SyncPriority, usageResult.TimingSource,
					usageResult.SsmMode, usageResult.XmtSsm, usageResult.RcvSsm
				}
				  select dataRow);

			return dataItems;
		}

		public override String GetReportTitle()
		{
			// The title ignores which rings and nodes were selected.
			return GenericTitle;
		}

		//**********************************************************************
		// Protected Methods
		//**********************************************************************

		protected override void CalculateResults(Dictionary<UInt64, Ring> rings)
		{
			// Clearing first keeps a repeated run from appending onto rows from an earlier run.
			ReportResults.Clear();

			foreach (ulong ringId in SelectedRingIDs)
			{
                Ring ring;
                // A selected ring ID that is absent from the dictionary is skipped, with no rows
                // and no error.
                if (rings.TryGetValue(ringId, out ring))
                {
                    foreach (KeyValuePair<UInt64, Node> keyValuePair in ring.Nodes)
                    {
                        Node node = keyValuePair.Value;
                        // Null node values in the ring are skipped.
                        if (node == null)
                        {
                            continue;
                        }

                        // Check whether this node was selected or not
                        if (SelectedNodeIDs.Count > 0 && !SelectedNodeIDs.Contains(keyValuePair.Key))
                            continue;

                        // Nodes reaching this point passed the selection filter, where an empty
                        // node list selects every node. Each optic unit then yields one row, so a
                        // node with no units adds none.
                        List<OpticUnit> units = node.OpticUnits;
                        foreach (OpticUnit unit in units)
                        {
                            // The unit's side is cast to Sides so the row sorts and prints by side
                            // like other listing entries.
                            NetworkSyncSetupEntry networkSyncSetupResult = new NetworkSyncSetupEntry
                            {
                                RingNumber = ring.RingNumber,
                                RingAlias = ring.Alias,
                                OpticRate = ring.OpticRate,
                                NodeNumber = node.NodeNumber,
                                NodeAlias = node.Alias,
                                Side = (Sides)unit.Side,
                                NodeType = unit.SyncNodeType,
                                SyncPriority = unit.SyncPriority,
                                TimingSource = unit.TimingSource,
                                SsmMode = unit.SsmMode,
                                XmtSsm = unit.SsmXmt,
                                RcvSsm = unit.SsmRcv
                            };

                            ReportResults.Add(networkSyncSetupResult);
                        }
                    }
                }
			}

			// Sort uses ListingEntry.CompareTo: ring number, then node number, then side in
			// reverse. Rows from several rings are therefore ordered by ring number, not by the
			// order of SelectedRingIDs.
			ReportResults.Sort();
		}

		protected override void ExtractParameters(List<Parameter> parameters)
		{
			// New lists on each call drop any earlier selection. Parameter types other than ring
			// and node are ignored.
			SelectedRingIDs = new List<ulong>();
			SelectedNodeIDs = new List<ulong>();
			foreach (var param in parameters)
			{
				switch (param.Type)
				{
					case Parameter.ParamType.RingId:
						// A ring ID given twice is walked twice, so its rows appear twice.
						SelectedRingIDs.Add(param.Value);
						break;
					case Parameter.ParamType.NodeId:
						// Node IDs are matched against the node dictionary keys in every selected
						// ring.
						SelectedNodeIDs.Add(param.Value);
						break;
				}
			}
		}
	}
}
