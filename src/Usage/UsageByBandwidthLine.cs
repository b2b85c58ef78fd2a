using System.Collections.Generic;
using TrafficAnalyser.Helpers;
using NetworkModel;
using TrafficAnalyser.Availability;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Declares a circuit-trace report and the wizard lists it needs, but it has no
    /// ExtractParameters or CalculateResults here, so its selections and results stay unset.
    /// </summary>
    public class UsageByBandwidthLine : ReportAnalyserBase
    {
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

        /// <summary>
        /// Reading this throws while SelectedRing is still null, which is the case right after
        /// construction.
        /// </summary>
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

        /// <summary>
        /// Each of these flags turns on one selection list in the parameter wizard.
        /// </summary>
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

        protected List<ulong> SelectedNodeIDs { get; set; }

        protected List<ulong> SelectedRingIDs { get; set; }
        
        /// <summary>
        /// Typed as AvailableDs0Entry, an entry type from the Availability namespace.
        /// </summary>
        private List<AvailableDs0Entry> ReportResults { get; set; }        
        
        private Ring SelectedRing { get; set; }        
    }
}
