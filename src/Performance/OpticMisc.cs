/*
 * Builds a maintenance report listing each optic unit's Nms value, trace strings, temperatures,
 * laser mA, PLL and PWM voltages, and section and line BER and CV values. ExtractParameters
 * creates the ring and node selection lists and must run before CalculateResults, which reads
 * them. CalculateResults rebuilds the shared ReportResults list, one entry per optic unit of each
 * selected node, and sorts it. GetColumns supplies the headers and GetDataItems the matching row
 * values, while the title stays the generic one whatever is selected.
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
	/// OpticMisc information in the ring/node
	/// </summary>
	public class OpticMisc : ReportAnalyserBase
	{
		//**********************************************************************
		// Constructors
		//**********************************************************************

		public OpticMisc()
		{
			// ReportResults is created once and reused; each CalculateResults call clears and
			// refills it.
			ReportResults = new List<OpticMiscEntry>();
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
				// True lets several ring IDs be selected, and CalculateResults collects rows from
				// each of them.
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
				return "Provides miscellaneous information about optical network configuration useful for maintenance.";
			}
		}

		/// <summary>
		/// Generic title of this report.
		/// </summary>
		public override string GenericTitle
		{
			get
			{
				return "Maintenance";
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
		private List<OpticMiscEntry> ReportResults { get; set; }

		//**********************************************************************
		// Public Methods
		//**********************************************************************

		public override List<Column> GetColumns()
		{
			// Seventeen headers, one for each value in a GetDataItems row and in the same order. A
			// header added or moved here needs the matching value moved there.
			List<Column> columns = new List<Column>
				// name, visible, type, breakInPdf, style
			{
				new Column("Ring", true, Column.ColumnTypes.Info, false, null ),
				new Column("Node", true, Column.ColumnTypes.Info, false, null ), 
				new Column("Node Alias", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Rate", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Side", true, Column.ColumnTypes.Info, false, null ), 
				new Column("NMS", true, Column.ColumnTypes.Info, false, null ), 
				new Column("XMT Trace", false, Column.ColumnTypes.Info, false, null ), 
				new Column("RCV Trace", false, Column.ColumnTypes.Info, false, null ), 
				new Column("FOT Temp", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Unit Temp", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Laser mA", false, Column.ColumnTypes.Info, false, null ), 
				new Column("XMT PLL (v)", false, Column.ColumnTypes.Info, false, null ), 
				new Column("PWM (v)", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Section BER", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Section CV", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Line BER", false, Column.ColumnTypes.Info, false, null ), 
				new Column("Line CV", false, Column.ColumnTypes.Info, false, null )
			};
			return columns;
		}

		public override List<List<Object>> GetDataItems()
		{
			// Rows are built immediately from ReportResults, so a later clear of that list leaves
			// the returned rows intact. Only rate and side are turned into display strings.
			var dataItems = new List<List<Object>

				>(from usageResult in ReportResults
				  let dataRow = new List<object>
					{ usageResult.RingNumber, usageResult.NodeNumber,
					usageResult.NodeAlias, OpticUnit.OpticRateAsString(usageResult.OpticRate), Unit.SideAsString(usageResult.Side, true, Unit.UnitLevels.Second),
					usageResult.Nms, usageResult.XmtTrace, usageResult.RcvTrace, usageResult.FotTemperature,
					usageResult.UnitTemperature, usageResult.Laser, usageResult.XmtPll, usageResult.Pwm,
					usageResult.BerSection, usageResult.CvSection, usageResult.BerLine,
					usageResult.CvLine
				}
				  select dataRow);

			return dataItems;
		}

		public override String GetReportTitle()
		{
			// The title ignores the ring and node selection.
			return GenericTitle;
		}

		//**********************************************************************
		// Protected Methods
		//**********************************************************************

		protected override void CalculateResults(Dictionary<UInt64, Ring> rings)
		{
			// Without this clear, a second run would add a second copy of every row.
			ReportResults.Clear();

			foreach (ulong ringId in SelectedRingIDs)
			{
                Ring ring;
                // Selected ring IDs that are missing from the dictionary produce no rows.
                if (rings.TryGetValue(ringId, out ring))
                {
                    // Nodes are visited in dictionary order; the final sort sets the row order
                    // afterwards.
                    foreach (KeyValuePair<UInt64, Node> keyValuePair in ring.Nodes)
                    {
                        // Check whether this node was selected or not
                        if (SelectedNodeIDs.Count > 0 && !SelectedNodeIDs.Contains(keyValuePair.Key))
                            continue;

                        // The node filter runs on the dictionary key before the node value is
                        // read. With no selected node IDs, every node passes.
                        Node node = keyValuePair.Value;

                        // Each optic unit of the node becomes one row, so a node with no units
                        // contributes nothing.
                        List<OpticUnit> units = node.OpticUnits;
                        foreach (OpticUnit unit in units)
                        {
                            // Unit fields are copied under different entry names, such as TraceXmt
                            // into XmtTrace and FotTemp into FotTemperature. The side is cast to
                            // Sides for sorting and display.
                            OpticMiscEntry opticMiscResult = new OpticMiscEntry
                            {
                                RingNumber = ring.RingNumber,
                                RingAlias = ring.Alias,
                                OpticRate = ring.OpticRate,
                                NodeNumber = node.NodeNumber,
                                NodeAlias = node.Alias,
                                Side = (Sides)unit.Side,
                                Nms = unit.Nms,
                                XmtTrace = unit.TraceXmt,
                                RcvTrace = unit.TraceRcv,
                                FotTemperature = unit.FotTemp,
                                UnitTemperature = unit.UnitTemp,
                                Laser = unit.Laser,
                                XmtPll = unit.XmtPll,
                                Pwm = unit.Pwm,
                                BerSection = unit.BerSection,
                                BerLine = unit.BerLine,
                                CvSection = unit.CvSection,
                                CvLine = unit.CvLine
                            };
                            ReportResults.Add(opticMiscResult);
                        }
                    }
                }
			}
			// Sorting by ListingEntry.CompareTo groups rows by ring number and then node number,
			// with the greater Sides value first within a node. Example: entries for ring 2 node 1
			// and ring 1 node 8 come out with ring 1 node 8 first, because the ring decides before
			// the node.
			ReportResults.Sort();
		}

		protected override void ExtractParameters(List<Parameter> parameters)
		{
			// Fresh lists on each call mean no selection survives from a previous parameter set.
			SelectedRingIDs = new List<ulong>();
			SelectedNodeIDs = new List<ulong>();
			foreach (var param in parameters)
			{
				switch (param.Type)
				{
					case Parameter.ParamType.RingId:
						// Repeating a ring ID makes CalculateResults visit that ring again and
						// duplicate its rows.
						SelectedRingIDs.Add(param.Value);
						break;
					case Parameter.ParamType.NodeId:
						// Parameter types other than RingId and NodeId fall through the switch and
						// are ignored.
						SelectedNodeIDs.Add(param.Value);
						break;
				}
			}
		}
	}
}
