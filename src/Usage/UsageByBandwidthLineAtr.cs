using System.Collections.Generic;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Circuit-trace report declared for ATR routing. It ignores every parameter and defines no
    /// calculation here.
    /// </summary>
    public class UsageByBandwidthLineAtr : ReportAnalyserBase
    {
        protected override void ExtractParameters(List<Parameter> parameters)
        {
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
        /// Has the same title as UsageByBandwidthLine, so the two can only be told apart by
        /// Orientation and Description.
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
    }
}
