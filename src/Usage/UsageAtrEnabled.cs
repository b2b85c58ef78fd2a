/*
 * Lists every optic unit with Alternative Traffic Routing supported and enabled on one or more
 * selected rings, optionally limited to selected nodes. ExtractParameters splits the parameters
 * into ring IDs and node IDs. CalculateResults walks each found ring's nodes and their optic
 * units, records one entry per qualifying optic with ring, node, rate, side and both image
 * numbers, and then sorts the list. GetDataItems formats each entry into a row whose cells follow
 * the eight columns of GetColumns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    public class UsageAtrEnabled : ReportAnalyserBase
    {
        protected List<ulong> SelectedNodeIDs { get; set; }

        protected List<ulong> SelectedRingIDs { get; set; }

        private List<UsageAtrEnabledEntry> ReportResults { get; set; }

        #region Constructors

        public UsageAtrEnabled()
        {
            ReportResults = new List<UsageAtrEnabledEntry>();
        }

        #endregion Constructors

        #region Overriden Members

        /// <summary>
        /// Unlike the single-ring reports beside it, this report processes every selected ring ID.
        /// </summary>
        public override bool AllowMultipleRings
        {
            get { return true; }
        }

        public override ReportCategories Category
        {
            get { return ReportBase.ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Finds all optic aggregate units with enabled Alternative Traffic Routing (ATR) within a user-specified ring."; }
        }

        public override string GenericTitle
        {
            get { return "ATR-Enabled Optics"; }
        }

        public override ReportOrientation Orientation
        {
            get { return ReportBase.ReportAnalyserBase.ReportOrientation.ATR; }
        }

        public override List<Column> GetColumns()
        {
            var columns = new List<Column>
            {
                new Column("Ring", true, Column.ColumnTypes.Info),
                new Column("Ring Alias", false, Column.ColumnTypes.Info),
                new Column("Node", true, Column.ColumnTypes.Info),
                new Column("Node Alias", false, Column.ColumnTypes.Info),
                new Column("Rate", false, Column.ColumnTypes.Info),
                new Column("Side", true, Column.ColumnTypes.Info),
                new Column("Active Image", false, Column.ColumnTypes.Info),
                new Column("Backup Image", false, Column.ColumnTypes.Info)
            };

            return columns;
        }

        /// <summary>
        /// Cell order must match GetColumns: ring, ring alias, node, node alias, rate, side, active
        /// image, backup image. Rate and side are turned into text here.
        /// </summary>
        public override List<List<object>> GetDataItems()
        {
            return ReportResults.Select(usageResult => new List<object>
            {
                usageResult.RingNumber,
                usageResult.RingAlias,
                usageResult.NodeNumber,
                usageResult.NodeAlias,
                OpticUnit.OpticRateAsString(usageResult.OpticRate),
                Unit.SideAsString(usageResult.Side), 
                usageResult.ActiveImage,
                usageResult.BackupImage
            }).ToList();
        }

        public override string GetReportTitle()
        {
            return GenericTitle;
        }

        /// <summary>
        /// Ring IDs missing from the dictionary and null node entries are skipped silently, so
        /// unknown selections shrink the list instead of failing.
        /// </summary>
        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            // Clearing first keeps a second run from appending to the previous results.
            ReportResults.Clear();

            foreach (var ringId in SelectedRingIDs)
            {
                Ring r;

                if (!rings.TryGetValue(ringId, out r))
                {
                    continue;
                }

                foreach (var kvpNodes in r.Nodes)
                {
                    if (kvpNodes.Value == null)
                    {
                        continue;
                    }

                    // An empty node selection keeps every node; otherwise only nodes whose
                    // dictionary key is in the list are kept. Example: selecting node IDs 2 and 4
                    // keeps only the optics of the nodes keyed 2 and 4.
                    if (SelectedNodeIDs.Count > 0 && !SelectedNodeIDs.Contains(kvpNodes.Key))
                    {
                        continue;
                    }

                    Node n = kvpNodes.Value;

                    var optics = n.OpticUnits;

                    foreach (var o in optics)
                    {
                        if (!o.SupportsAtr || !o.AtrEnabled)
                        {
                            continue;
                        }

                        // The rate recorded is the ring's rate, not one read from the optic unit.
                        var result = new UsageAtrEnabledEntry
                        {
                            RingNumber = r.RingNumber,
                            RingAlias = r.Alias,
                            OpticRate = r.OpticRate,
                            NodeNumber = n.NodeNumber,
                            NodeAlias = n.Alias,
                            Side = (Sides) o.Side,
                            ActiveImage = o.ActiveConfigImage.ImageNumber,
                            BackupImage = o.BackupConfigImage.ImageNumber
                        };

                        ReportResults.Add(result);
                    }
                }
            }

            // Sorting uses the entries' default comparer, so the row order comes from the
            // comparison the entry type provides, not from dictionary order.
            ReportResults.Sort();
        }

        protected override void ExtractParameters(List<Parameter> parameters)
        {
            // Both lists are rebuilt on every call, so parameters from an earlier run never carry
            // over.
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();

            foreach (var param in parameters)
            {
                switch (param.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(param.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        SelectedNodeIDs.Add(param.Value);
                        break;
                }
            }
        }

        #endregion Overriden Members
    }
}
