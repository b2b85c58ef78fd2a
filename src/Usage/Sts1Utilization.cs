/*
 * Builds a pie-chart report that counts how many STS-1s of one ring are bulk-structured,
 * VT-structured or unused, as seen in the active configuration images of the ring's optic units.
 * ExtractParameters collects the RingId parameters. CalculateResults looks up the first of them,
 * keeps that ring and asks Sts1UtilizationHelper for the three counts. GetDataItems turns each
 * count into a two-cell row that matches the helper's columns. RingAlias and GetReportTitle read
 * the ring kept by CalculateResults, so CalculateResults must run before them.
 */
using System;
using System.Collections.Generic;
using NetworkModel;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    public class Sts1Utilization : ReportAnalyserBase
    {
        /// <summary>
        /// Filled by ExtractParameters. CalculateResults reads only the first entry, so at least
        /// one RingId parameter is needed and any further ones are ignored.
        /// </summary>
        protected List<ulong> SelectedRingIDs { get; set; }

        private List<Sts1UtilizationEntry> ReportResults { get; set; }

        /// <summary>
        /// Null until CalculateResults sets it from the rings dictionary.
        /// </summary>
        private Ring SelectedRing { get; set; }

        #region Constructors

        public Sts1Utilization()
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
            get { return "Provides a visual representation of STS-1 types (Bulk, VT, Unused) allocated within a specific ring."; }
        }

        public override string GenericTitle
        {
            get { return "Active Traffic Routing"; }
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

        /// <summary>
        /// Each row is the type label and its STS-1 count, in the order the helper added them:
        /// bulk, VT, unused. An empty result gives no rows.
        /// </summary>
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

            // Passing true makes the helper read each optic unit's active configuration image,
            // without skipping optics that lack ATR.
            this.ReportResults = Sts1UtilizationHelper.CalculateResults(selectedRing, this.SelectedRing.OpticRate, true);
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
