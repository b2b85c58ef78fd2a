/*
 * Circuit-trace report filtered in two stages. CalculateResults resolves the first selected ring
 * and passes CircuitTraceHelper a predicate on node, side and unit type, which acts while circuits
 * are traced from the active images. The entries that come back are then kept only when their
 * STS-1, line VT and line channel pass the selected lists. The Show... overrides turn on the
 * wizard lists that feed these parameters, and ExtractParameters sorts the incoming parameters
 * into one list per kind. The column, row and title methods read the ring and results left by
 * CalculateResults.
 */
using System.Collections.Generic;
using System.Linq;
using TrafficAnalyser.Helpers;
using NetworkModel;
using TrafficAnalyser.Availability;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Circuit-trace report of the circuits in the active images of one ring, kept by the nodes,
    /// sides, line positions and traffic types selected in the wizard lists.
    /// </summary>
    public class UsageByBandwidthLine : ReportAnalyserBase
    {
        /// <summary>
        /// Starts with an empty result list and no ring; the ring stays null until CalculateResults
        /// runs.
        /// </summary>
        public UsageByBandwidthLine()
        {
            SelectedRing = null;

            ReportResults = new List<AvailableDs0Entry>();
        }

        public override ReportCategories Category
        {
            get { return ReportBase.ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Traces CIRCUITS between network drop locations."; }
        }

        public override string GenericTitle
        {
            get { return "By Bandwidth (Line)"; }
        }

        public override ReportOrientation Orientation
        {
            get { return ReportOrientation.CircuitTrace; }
        }

        public override string RingAlias
        {
            get { return SelectedRing.Alias; }
        }

        public override bool ShowExtendedWizard
        {
            get
            {
                return true;
            }
        }

        public override bool ShowLineDs0List
        {
            get { return true; }
        }

        public override bool ShowLineVtList
        {
            get { return true; }
        }

        public override bool AllowMultipleNodes
        {
            get
            {
                return true;
            }
        }

        public override bool ShowNodesList
        {
            get { return true; }
        }

        public override bool ShowSidesList
        {
            get { return true; }
        }

        public override bool ShowStsList
        {
            get { return true; }
        }

        public override bool ShowTrafficTypesList
        {
            get { return true; }
        }

        /// <summary>
        /// The STS-1, line VT and line channel selections are tested against each traced entry
        /// itself, not against its drops.
        /// </summary>
        protected List<ulong> SelectedLineDs0IDs { get; set; }

        protected List<ulong> SelectedLineVtIDs { get; set; }

        protected List<ulong> SelectedNodeIDs { get; set; }

        protected List<ulong> SelectedRingIDs { get; set; }

        protected List<ulong> SelectedSideIDs { get; set; }

        protected List<ulong> SelectedStsIDs { get; set; }

        protected List<ulong> SelectedTrafficTypeIDs { get; set; }
        
        private List<AvailableDs0Entry> ReportResults { get; set; }        
        
        private Ring SelectedRing { get; set; }        

        public override List<Column> GetColumns()
        {
            return CircuitTraceHelper.GetColumns(SelectedRing, ReportResults);
        }

        public override List<List<object>> GetDataItems()
        {
            return CircuitTraceHelper.GetDataItems(SelectedRing, ReportResults);
        }

        /// <summary>
        /// The node list is named only when fewer node IDs are selected than the ring holds.
        /// ShowNodesList is always true here, so only that count decides. When
        /// GetSelectedNodesNumsForTitle returns an empty string, the plain form is used. Example:
        /// two nodes picked on ring 7, where the ring holds more than two nodes, give "By Bandwidth
        /// (Line) for &lt;nodes&gt; in Ring 7". Selecting all of them gives "By Bandwidth (Line) in
        /// Ring 7".
        /// </summary>
        public override string GetReportTitle()
        {
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string nodes = GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);

                if (nodes.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", GenericTitle, nodes, SelectedRing.RingNumber);
                }
            }

            return string.Format("{0} in Ring {1}", GenericTitle, SelectedRing.RingNumber);
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            Ring ring;
            // Only the first RingId is used, so at least one must be supplied.
            rings.TryGetValue(SelectedRingIDs[0], out ring);
            SelectedRing = ring;

            // Nodes, sides and traffic types select the drops; an entry left with no drop goes.
            ReportResults = CircuitTraceHelper.CalculateResults(ring, true,
                    (node, side, unitType) => CircuitTraceHelper.Selects(SelectedNodeIDs, (long)node.ID) &&
                        CircuitTraceHelper.Selects(SelectedSideIDs, (long)side) &&
                        CircuitTraceHelper.Selects(SelectedTrafficTypeIDs, (long)unitType))
                .Where(entry => CircuitTraceHelper.Selects(SelectedStsIDs, entry.Sts1ID) &&
                    CircuitTraceHelper.Selects(SelectedLineVtIDs, entry.LineVtID) &&
                    CircuitTraceHelper.Selects(SelectedLineDs0IDs, entry.LineChID))
                .ToList();
        }

        /// <summary>
        /// Seven lists, one per parameter kind, are rebuilt on each call; kinds not in the switch
        /// fall through and are ignored.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();
            SelectedSideIDs = new List<ulong>();
            SelectedStsIDs = new List<ulong>();
            SelectedLineVtIDs = new List<ulong>();
            SelectedLineDs0IDs = new List<ulong>();
            SelectedTrafficTypeIDs = new List<ulong>();

            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        SelectedNodeIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.SideId:
                        SelectedSideIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.StsId:
                        SelectedStsIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.LineVtId:
                        SelectedLineVtIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.LineDs0Id:
                        SelectedLineDs0IDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.TrafficTypeId:
                        SelectedTrafficTypeIDs.Add(parameter.Value);
                        break;
                }
            }
        }
    }
}
