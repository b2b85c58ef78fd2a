/*
 * Builds an ATR VT report for one ring from the backup configuration images: every assigned,
 * non-hairpinned VT on a qualifying line port of an ATR-enabled optic is listed per STS-1 and VT,
 * with the side each node uses. ExtractParameters fills the ring and node ID lists.
 * CalculateResults looks up the ring, scans every node without unit-type or node filters, and
 * sorts the entries. GetColumns and GetDataItems then lay the results out as a table with one
 * column per used node. UsageVtEntry, the row type that both VT reports use, adds a line VT index
 * to LogicalEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NetworkModel;
using TrafficAnalyser.EntriesBase;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Usage
{
    public class UsageVtAtr : ReportAnalyserBase
    {
        #region constructors

        /// <summary>
        /// SelectedRing stays null until CalculateResults runs, so RingAlias, GetColumns,
        /// GetDataItems and GetReportTitle need it to have run first.
        /// </summary>
        public UsageVtAtr()
        {
            //initialize the required members

            //1) the user selection, our local use stuff
            this.SelectedRing = null;

            //2) the report results
            this.ReportResults = new List<LogicalEntry>();
        }

        #endregion constructors

        #region properties

        public override ReportAnalyserBase.ReportCategories Category
        {
            get { return ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Provides an ability to find all VT assignments in the optic backup image configuration (ATR or Alternative Traffic Routing)."; }
        }

        public override string GenericTitle
        {
            get { return "VT (ATR)"; }
        }

        public override ReportAnalyserBase.ReportOrientation Orientation
        {
            get { return ReportAnalyserBase.ReportOrientation.ATR; }
        }

        public override ReportAnalyserBase.ReportHierarchies ReportHierarchy
        {
            get { return ReportAnalyserBase.ReportHierarchies.VT; }
        }

        public override string RingAlias
        {
            get { return this.SelectedRing.Alias; }
        }

        /// <summary>
        /// Read only by GetReportTitle; the scan covers every node whatever is selected.
        /// </summary>
        protected List<UInt64> SelectedNodeIDs { get; set; }

        protected List<UInt64> SelectedRingIDs { get; set; }

        private List<LogicalEntry> ReportResults { get; set; }

        private Ring SelectedRing { get; set; }

        #endregion properties

        #region methods

        /// <summary>
        /// Info columns (STS-3 only on R622 rings), then one Node column per used node, in the
        /// order in which GetDataItems fills each row.
        /// </summary>
        public override List<Column> GetColumns()
        {
            List<Column> columns = new List<Column>();

            if (this.SelectedRing.OpticRate == OpticUnit.OpticRates.R622)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info, false, null));
            }
            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info, false, null));
            columns.Add(new Column("Line VT", true, Column.ColumnTypes.Info, false, null));

            List<SiteInfo> sites = LogicalEntry.GetUsedNodes(this.ReportResults);

            if (sites.Count > 0)
            {
                foreach (SiteInfo site in sites)
                {
                    //Column titled with the node number
                    columns.Add(new Column(string.Format("Node {0}", site.Node.NodeNumber), true, Column.ColumnTypes.Node, false, site.Node));
                }
            }
            return columns;
        }

        public override List<List<object>> GetDataItems()
        {
            List<List<object>> dataItems = new List<List<object>>();

            foreach (UsageVtEntry entry in this.ReportResults)
            {
                List<object> vtAssignment = new List<object>();

                // Same layout as GetColumns: the zero-based Sts1ID becomes a one-based STS-3 and
                // STS-1 on R622 (Sts1ID 4 gives STS-3 2, STS-1 2), or Sts1ID + 1 otherwise,
                // followed by LineVtID + 1.
                if (this.SelectedRing.OpticRate == OpticUnit.OpticRates.R622)
                {
                    vtAssignment.Add((entry.Sts1ID / 3) + 1);
                    vtAssignment.Add((entry.Sts1ID % 3) + 1);
                }
                else vtAssignment.Add(entry.Sts1ID + 1);

                vtAssignment.Add(entry.LineVtID + 1);

                // Each used node gets the side string of this entry's site on it, or an empty
                // cell, keeping each row as wide as the column list.
                List<SiteInfo> sites = LogicalEntry.GetUsedNodes(this.ReportResults);

                bool foundUnit;

                //build data items skip sites without units
                foreach (SiteInfo site in sites)
                {
                    foundUnit = false;
                    foreach (SiteInfo nodeInfo in entry.Sites)
                    {
                        if (nodeInfo.Node.NodeId == site.Node.NodeId)
                        {
                            vtAssignment.Add(Unit.SideAsString(nodeInfo.SideInfo.Side));
                            foundUnit = true;
                            break;
                        }
                    }
                    if (!foundUnit)
                    {
                        vtAssignment.Add(string.Empty);
                    }
                }

                dataItems.Add(vtAssignment);
            }
            return dataItems;
        }

        /// <summary>
        /// Builds the same title shape as the unit-type report but starts it with GenericTitle; the
        /// node list appears only when ShowNodesList is true and fewer nodes than NodesPerRing were
        /// selected.
        /// </summary>
        public override string GetReportTitle()
        {
            if (this.ShowNodesList && this.SelectedNodeIDs.Count < this.SelectedRing.NodesPerRing)
            {
                string nodesList = ReportAnalyserBase.GetSelectedNodesNumsForTitle(this.SelectedRing, this.SelectedNodeIDs);

                if (nodesList.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", this.GenericTitle, nodesList, this.SelectedRing.RingNumber);
                }
            }
            return string.Format("{0} in Ring {1}", this.GenericTitle, this.SelectedRing.RingNumber);
        }

        /// <summary>
        /// Unlike UsageVt, there is a single pass with no unit-type or node filtering. Every node's
        /// ATR-enabled optics are read from BackupConfigImage, and each qualifying VT either starts
        /// an entry or adds its node and side to the entry with the same STS-1 ID and VT.
        /// </summary>
        protected override void CalculateResults(Dictionary<UInt64, Ring> rings)
        {
            this.ReportResults.Clear();

            //just set the ring the user selected
            Ring ring;
            // Only the first selected ring ID is used; TryGetValue leaves ring null when that ID
            // is not in the dictionary.
            rings.TryGetValue(this.SelectedRingIDs[0], out ring);
            this.SelectedRing = ring;

            // These loop variables are declared once and reassigned on each pass.
            Node node;
            List<OpticUnit> opticUnits;
            OpticUnit.OpticRates nodeOpticRate;
            int stsCfgImageSTS1sCount;
            CbwPort.CbwModes cbwMode;
            bool lineCheck;
            int lineSts1;
            Sts1 lineSts1Object;
            int lineVt;

            UsageVtEntry result;
            bool foundSide;

            foreach (KeyValuePair<UInt64, Node> nodeKvp in ring.Nodes)
            {
                node = nodeKvp.Value;
                opticUnits = node.OpticUnits;
                nodeOpticRate = node.OpticRate;

                foreach (OpticUnit optic in opticUnits)
                {
                    // Only optics that both support ATR and have it enabled contribute.
                    if (optic.SupportsAtr && optic.AtrEnabled)
                    {
                        stsCfgImageSTS1sCount = optic.BackupConfigImage.STS1s.Count;

                        foreach (CbwPort cbwPort in optic.BackupConfigImage.CbwPorts)
                        {

                            cbwMode = cbwPort.CbwMode;
                            // lineCheck starts false, so any mode not listed below is skipped.
                            lineCheck = false;

                            //specifically looking for these line types
                            switch (cbwMode)
                            {
                                // These modes count only when the port carries VT data.
                                case CbwPort.CbwModes.LINE_REG:
                                case CbwPort.CbwModes.LINE_STS:
                                case CbwPort.CbwModes.LINE_VT:
                                case CbwPort.CbwModes.LINE_SPE_VC1:
                                case CbwPort.CbwModes.LINE_SPE_VC3:
                                    if (cbwPort.VtDataOnPort) lineCheck = true;
                                    break;
                                // STS1 and SPE line ports are scanned whatever VtDataOnPort says.
                                case CbwPort.CbwModes.LINE_STS1:
                                case CbwPort.CbwModes.LINE_SPE:
                                    lineCheck = true;
                                    break;
                            }

                            if (lineCheck)
                            {
                                // Every VT of the port is scanned, with no cap on the count.
                                foreach (VT lineVtu in cbwPort.VTs)
                                {
                                    if (lineVtu.Assigned && !lineVtu.Hairpinned)
                                    {
                                        lineSts1 = Sts1.Sts1FromCbwVt(lineVtu, nodeOpticRate);

                                        // The index from Sts1FromCbwVt must fall inside the backup
                                        // image's STS1s; null, negative-ID and bulk STS-1s are
                                        // then skipped.
                                        if (lineSts1 >= 0 && lineSts1 < stsCfgImageSTS1sCount)
                                        {
                                            lineSts1Object = optic.BackupConfigImage.STS1s[lineSts1];

                                            if (lineSts1Object != null && lineSts1Object.ID >= 0 && !lineSts1Object.IsBulk)
                                            {
                                                lineVt = lineVtu.Vt;

                                                result = null;

                                                // Finds the existing entry for this STS-1 ID and VT,
                                                // passing over items that are not UsageVtEntry.
                                                foreach (var item in this.ReportResults)
                                                {
                                                    UsageVtEntry castedItem = item as UsageVtEntry;
                                                    if (null == castedItem)
                                                    {
                                                        continue;
                                                    }
                                                    if (castedItem.Sts1ID == lineSts1Object.ID && castedItem.LineVtID == lineVt)
                                                    {
                                                        result = castedItem;
                                                        break;
                                                    }
                                                }

                                                // A new pair starts an entry with this node as its
                                                // first site; no SPE-JIF VT is passed.
                                                if (result == null)
                                                {
                                                    result = new UsageVtEntry();
                                                    result.Sts1ID = lineSts1Object.ID;
                                                    result.LineVtID = lineVt;
                                                    result.Sites = new List<SiteInfo>();

                                                    result.AddNewSiteInfo(node, optic, cbwPort, lineVtu, null, 0, Unit.UnitTypes.SDH_Logical_Unit);
                                                    this.ReportResults.Add(result);
                                                }
                                                else
                                                {
                                                    foundSide = false;
                                                    // A node already listed gets the optic's side bits
                                                    // ORed in, so a VT seen on both sides of a node
                                                    // keeps both.
                                                    foreach (SiteInfo info in result.Sites)
                                                    {
                                                        if (info.Node.NodeId == node.ID)
                                                        {
                                                            info.SideInfo.Side = (Sides)((byte)info.SideInfo.Side | optic.Side);
                                                            foundSide = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!foundSide)
                                                    {
                                                        result.AddNewSiteInfo(node, optic, cbwPort, lineVtu, null, 0, Unit.UnitTypes.SDH_Logical_Unit);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            this.SortResults();
        }

        //specific code to extract the given report params object and set the local
        //tag fields appropriately.
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            // The lists are rebuilt on each call; unit-type and other parameters are ignored here.
            this.SelectedRingIDs = new List<UInt64>();
            this.SelectedNodeIDs = new List<UInt64>();

            foreach (Parameter param in parameters)
            {
                switch (param.Type)
                {
                    case Parameter.ParamType.RingId:
                        this.SelectedRingIDs.Add(param.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        this.SelectedNodeIDs.Add(param.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Same ordering as UsageVt: Sts1ID, then LineVtID, ascending. Pairs that are not both
        /// UsageVtEntry compare as 0 or 1, a case CalculateResults never produces.
        /// </summary>
        private void SortResults()
        {
            //sort the results by Line Sts-1 then Line Vt ...
            this.ReportResults.Sort(
                delegate(LogicalEntry entry1, LogicalEntry entry2)
                {
                    int result = 1;
                    //We should not mix both LogicalEntry and UsageVTEntry classes in a single collection...
                    //Work with UsageVTEntry classes for now
                    UsageVtEntry uEntry1 = entry1 as UsageVtEntry;
                    UsageVtEntry uEntry2 = entry2 as UsageVtEntry;

                    if (null != uEntry1 && null == uEntry2)
                    {
                        result = 0;
                    }
                    else if (null == uEntry1 && null != uEntry2)
                    {
                        result = 0;
                    }
                    else if (null != uEntry1 && null != uEntry2)
                    {
                        if (uEntry1.Sts1ID.Equals(uEntry2.Sts1ID))
                        {
                            result = uEntry1.LineVtID.CompareTo(uEntry2.LineVtID);
                        }
                        else
                        {
                            result = uEntry1.Sts1ID.CompareTo(uEntry2.Sts1ID);
                        }
                    }
                    return result;
                });
        }
        #endregion methods
    }

    public class UsageVtEntry : LogicalEntry
    {
        public UsageVtEntry()
            : base()
        {
            // -1 marks an entry whose line VT has not been set; both reports assign it whenever
            // they create an entry.
            LineVtID = -1;
        }

        public int LineVtID { get; set; }
    }
}
