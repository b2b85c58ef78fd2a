using TrafficAnalyser.ReportBase;
using TrafficAnalyser.Helpers;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Circuit-trace report that only declares its title, category and wizard option; it does not
    /// override CalculateResults, GetColumns or GetDataItems here.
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

        /// <summary>
        /// Asks the parameter wizard for its extended pages.
        /// </summary>
        public override bool ShowExtendedWizard
        {
            get
            {
                return true;
            }
        }
    }
}
