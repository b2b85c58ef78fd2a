/*
 * Circuit-trace report driven by CalculateResults. It traces every circuit in the active images of
 * the first selected ring through CircuitTraceHelper. It keeps those circuits that have at least
 * one site matching the selected node, CBW port, drop VT and drop channel. Columns and rows are
 * built by the same helper from the ring and results stored by CalculateResults. CalculateResults
 * must therefore run before GetColumns, GetDataItems or GetReportTitle.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Availability;
using TrafficAnalyser.ReportBase;
using TrafficAnalyser.Helpers;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Circuit-trace report of the circuits in the active images of one ring that are dropped at
    /// the selected drop (node, CBW port, drop VT and drop channel), with all their sites.
    /// </summary>
    public class UsageByBandwidthDrop : ReportAnalyserBase
    {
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
            get { return "By Bandwidth (Drop)"; }
        }

        public override ReportOrientation Orientation
        {
            get { return ReportBase.ReportAnalyserBase.ReportOrientation.CircuitTrace; }
        }

        public override bool ShowExtendedWizard
        {
            get
            {
                return true;
            }
        }

        protected List<ulong> SelectedCbusPortIDs { get; set; }

        protected List<ulong> SelectedDropDs0IDs { get; set; }

        protected List<ulong> SelectedDropVtIDs { get; set; }

        protected List<ulong> SelectedNodeIDs { get; set; }

        protected List<ulong> SelectedRingIDs { get; set; }

        /// <summary>
        /// Null until CalculateResults assigns it, since this class has no constructor.
        /// </summary>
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

        public override string GetReportTitle()
        {
            return string.Format("{0} in Ring {1}", GenericTitle, SelectedRing.RingNumber);
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            Ring ring;
            // Only the first RingId is read, so at least one must be supplied.
            rings.TryGetValue(SelectedRingIDs[0], out ring);
            SelectedRing = ring;

            // The four selections must all hold at the same site. A circuit that matches the node
            // at one site and the CBW port only at another is not kept.
            ReportResults = CircuitTraceHelper.CalculateResults(ring, true)
                .Where(entry => entry.Sites.Any(site => CircuitTraceHelper.Selects(SelectedNodeIDs, (long)site.Node.NodeId) &&
                    CircuitTraceHelper.Selects(SelectedCbusPortIDs, site.SideInfo.CbwID) &&
                    CircuitTraceHelper.Selects(SelectedDropVtIDs, site.SideInfo.DropVtID) &&
                    CircuitTraceHelper.Selects(SelectedDropDs0IDs, site.SideInfo.DropChannelID)))
                .ToList();
        }

        /// <summary>
        /// Each list is rebuilt per call and receives only its own parameter type; parameters of
        /// other types are ignored.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();
            SelectedCbusPortIDs = new List<ulong>();
            SelectedDropVtIDs = new List<ulong>();
            SelectedDropDs0IDs = new List<ulong>();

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
                    case Parameter.ParamType.CbusPortId:
                        SelectedCbusPortIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.DropVtId:
                        SelectedDropVtIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.DropDs0Id:
                        SelectedDropDs0IDs.Add(parameter.Value);
                        break;
                }
            }
        }
    }
}
