/*
 * Circuit-trace report of ATR paths. CalculateResults resolves the first selected ring and has
 * CircuitTraceHelper trace it with false, applying no node, port or line filter and keeping every
 * traced entry. Only RingId parameters are read, even though the extended wizard is shown.
 * Columns, rows and the title are built from the ring and results that CalculateResults stores, so
 * it must run before them.
 */
using System.Collections.Generic;
using NetworkModel;
using TrafficAnalyser.Availability;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Circuit-trace report of every circuit in the backup images of one ring's optics with ATR
    /// supported and enabled.
    /// </summary>
    public class UsageByBandwidthLineAtr : ReportAnalyserBase
    {
        /// <summary>
        /// Other parameter kinds the extended wizard may send fall through the switch and are
        /// ignored.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();

            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(parameter.Value);
                        break;
                }
            }
        }

        public override ReportCategories Category
        {
            get { return ReportBase.ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Traces ATR CIRCUITS (Alternative Traffic Routing) between network drop locations."; }
        }

        /// <summary>
        /// Same title text as the active-image line report; only the orientation and description
        /// tell the two apart.
        /// </summary>
        public override string GenericTitle
        {
            get { return "By Bandwidth (Line)"; }
        }

        public override ReportOrientation Orientation
        {
            get { return ReportBase.ReportAnalyserBase.ReportOrientation.ATR; }
        }

        public override bool ShowExtendedWizard
        {
            get
            {
                return true;
            }
        }

        protected List<ulong> SelectedRingIDs { get; set; }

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
            // Only index 0 is read, so a RingId parameter is required.
            rings.TryGetValue(SelectedRingIDs[0], out ring);
            SelectedRing = ring;

            // Passing false gives the backup-image trace described in the class summary, and the
            // result is used unfiltered.
            ReportResults = CircuitTraceHelper.CalculateResults(ring, false);
        }
    }
}
