/*
 * Builds the same STS-1 pie chart as the active-routing report, but from the backup configuration
 * images of optic units that support ATR and have it enabled. ExtractParameters keeps the RingId
 * parameters. CalculateResults resolves the first ring and gets the bulk, VT and unused counts
 * from Sts1UtilizationHelper. GetDataItems emits one label-and-count row per count. When no optic
 * unit on the ring qualifies, the helper returns an empty list and the chart gets no rows.
 * RingAlias and the title read the ring stored by CalculateResults.
 */
using System;
using System.Collections.Generic;
using NetworkModel;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    public class Sts1UtilizationAtr : ReportAnalyserBase
    {
        /// <summary>
        /// Only index 0 is read by CalculateResults, so at least one RingId parameter must be
        /// supplied.
        /// </summary>
        protected List<ulong> SelectedRingIDs { get; set; }

        private List<Sts1UtilizationEntry> ReportResults { get; set; }

        private Ring SelectedRing { get; set; }

        #region Constructors

        public Sts1UtilizationAtr()
        {
            SelectedRing = null;

            ReportResults = new List<Sts1UtilizationEntry>();
        }

        #endregion Constructors

        #region Overriden Members

        public override string RingAlias
        {
            get { return SelectedRing.Alias; }
        }

        public override ReportCategories Category
        {
            get { return ReportBase.ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Provides a visual representation of Alternative Traffic Routings for STS-1 types (Bulk, VT, Unused) within a specific ring."; }
        }

        public override string GenericTitle
        {
            get { return "Alternative Traffic Routing"; }
        }

        public override ReportOrientation Orientation
        {
            get { return ReportBase.ReportAnalyserBase.ReportOrientation.Utilization; }
        }

        public override ReportTypes ReportType
        {
            get { return ReportBase.ReportAnalyserBase.ReportTypes.PieChart; }
        }

        public override List<Column> GetColumns()
        {
            return Sts1UtilizationHelper.GetColumns();
        }

        public override List<List<object>> GetDataItems()
        {
            var dataItems = new List<List<object>>();

            foreach (var utilizationResult in ReportResults)
            {
                var newRow = new List<object>();

                newRow.Add(utilizationResult.TypeAsString);
                newRow.Add(utilizationResult.Utilization);

                dataItems.Add(newRow);
            }

            return dataItems;
        }

        /// <summary>
        /// Example: a ring numbered 3 gives "Alternative Traffic Routing utilization for Ring 3
        /// (...)", with the bracketed rate text taken from OpticUnit.OpticRateAsString.
        /// </summary>
        public override string GetReportTitle()
        {
            return string.Format("{0} utilization for Ring {1} ({2})",
                this.GenericTitle,
                this.SelectedRing.RingNumber,
                OpticUnit.OpticRateAsString(this.SelectedRing.OpticRate));
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            Ring selectedRing;

            rings.TryGetValue(SelectedRingIDs[0], out selectedRing);

            this.SelectedRing = selectedRing;

            ReportResults.Clear();

            // Passing false selects the backup images and skips optic units that lack ATR support
            // or have ATR disabled.
            this.ReportResults = Sts1UtilizationHelper.CalculateResults(selectedRing, this.SelectedRing.OpticRate, false);
        }

        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();

            foreach (var param in parameters)
            {
                switch (param.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(param.Value);
                        break;
                }
            }
        }

        #endregion Overriden Members
    }
}
