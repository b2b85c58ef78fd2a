using TrafficAnalyser.ReportBase;
using TrafficAnalyser.Helpers;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Circuit-trace report filtered by unit type and port. Only its labels and wizard option are
    /// declared here.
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
