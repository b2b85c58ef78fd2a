/*
 * Circuit-trace report. ExtractParameters sorts the parameters into ring, unit-type and port
 * lists. CalculateResults traces the active images of the first selected ring with
 * CircuitTraceHelper. It then keeps the entries that have at least one site whose unit type and
 * CBW port both pass the selections. GetColumns, GetDataItems and GetReportTitle build their
 * output from the ring and results stored by CalculateResults, so it must run first.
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
    /// Circuit-trace report of the circuits in the active images of one ring that have a drop of
    /// the selected unit type on the selected CBW port, with all their sites.
    /// </summary>
    public class UsageByUnitAndPort : ReportAnalyserBase
    {
        public override ReportCategories Category
        {
            get { return ReportBase.ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Traces CIRCUITS of a user-specified UNIT TYPE and belonging to a user-specified PORT between network drop locations."; }
        }

        public override string GenericTitle
        {
            get { return "By Unit and Port"; }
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

        /// <summary>
        /// Matched against each site's SideInfo.CbwID in CalculateResults.
        /// </summary>
        protected List<ulong> SelectedPortIDs { get; set; }

        protected List<ulong> SelectedRingIDs { get; set; }

        /// <summary>
        /// Filled from UnitTypeId parameters and compared with each site's unit type cast to long.
        /// </summary>
        protected List<ulong> SelectedUnitIDs { get; set; }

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

            // Unit type and port must match at the same site. A circuit with the right unit type
            // at one site and the right port only at another is not kept.
            ReportResults = CircuitTraceHelper.CalculateResults(ring, true)
                .Where(entry => entry.Sites.Any(site => CircuitTraceHelper.Selects(SelectedUnitIDs, (long)site.UnitType) &&
                    CircuitTraceHelper.Selects(SelectedPortIDs, site.SideInfo.CbwID)))
                .ToList();
        }

        /// <summary>
        /// Lists are rebuilt per call, and parameter kinds other than ring, unit type and port are
        /// ignored.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedUnitIDs = new List<ulong>();
            SelectedPortIDs = new List<ulong>();

            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.UnitTypeId:
                        SelectedUnitIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.PortId:
                        SelectedPortIDs.Add(parameter.Value);
                        break;
                }
            }
        }
    }
}
