/*
 * Builds a VT usage report for one ring: it finds line VTs assigned on the chosen unit type and
 * lists, per STS-1 and VT, the side string each node uses for that VT. ExtractParameters fills the
 * ring, node and unit-type ID lists, and CalculateResults reads them and sets SelectedRing and
 * UnitTypeID. When no more nodes are selected than the ring holds, it then runs GetResults twice.
 * The first run records matching VTs on the selected nodes, and the second scans the other nodes
 * (or every node, when all are selected), adding sites only to VTs already recorded. GetColumns
 * and GetDataItems then turn the sorted ReportResults into a table whose node columns come from
 * the same used-node list.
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
    public class UsageVt : ReportAnalyserBase
    {
        #region constructors

        /// <summary>
        /// UnitTypeID and SelectedRing stay unset until CalculateResults runs, so RingAlias,
        /// GetColumns, GetDataItems and GetReportTitle all need CalculateResults to have run first;
        /// the selection lists are created by ExtractParameters.
        /// </summary>
        public UsageVt()
        {
            //initialize the required members

            //1) the user selection, our local use stuff
            this.UnitTypeID = 0;
            this.SelectedRing = null;

            //2) the report results
            this.ReportResults = new List<LogicalEntry>();
        }

        #endregion constructors

        #region properties

        public override bool AllowMultipleNodes
        {
            get { return true; }
        }

        public override ReportAnalyserBase.ReportCategories Category
        {
            get { return ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Provides an ability to find the circuit's interconnect end points for the VT level units."; }
        }

        public override string GenericTitle
        {
            get { return "VT by Unit Type"; }
        }

        public override ReportAnalyserBase.ReportOrientation Orientation
        {
            get { return ReportAnalyserBase.ReportOrientation.CircuitTrace; }
        }

        public override ReportAnalyserBase.ReportHierarchies ReportHierarchy
        {
            get { return ReportAnalyserBase.ReportHierarchies.VT; }
        }

        public override string RingAlias
        {
            get { return this.SelectedRing.Alias; }
        }

        public override bool ShowNodesList
        {
            get { return true; }
        }

        public override bool ShowUnitsList
        {
            get { return true; }
        }

        public override Unit.UnitLevels UnitLevel
        {
            get { return Unit.UnitLevels.VLevel; }
        }

        /// <summary>
        /// Node IDs from the parameters; their count compared with NodesPerRing picks how
        /// CalculateResults scans, and GetResults uses them to include or exclude nodes.
        /// </summary>
        protected List<UInt64> SelectedNodeIDs { get; set; }

        protected List<UInt64> SelectedRingIDs { get; set; }

        /// <summary>
        /// Only the first entry is used, cast to int as the unit type to match.
        /// </summary>
        protected List<UInt64> SelectedUnitIDs { get; set; }

        private List<LogicalEntry> ReportResults { get; set; }

        private Ring SelectedRing { get; set; }

        /// <summary>
        /// Unit type that first-run VTs, or their SPE-JIF VTs, must carry; it is also named in the
        /// report title.
        /// </summary>
        private int UnitTypeID { get; set; }

        #endregion properties

        #region methods

        /// <summary>
        /// Builds the header row: STS-3 only for R622 rings, then STS-1 and Line VT, then one Node
        /// column per node that appears in the results. GetDataItems writes each row in this same
        /// column order, so the two must change together.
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

            // Same call that GetDataItems makes for each row, so node columns and row cells line
            // up.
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
            //Here, we're constructing a "2D" list (kind of like a table of values)
            //that defines the report results for the list view to display.

            //The item count of the result list must match the number of columns
            //returned by GetColumns.

            List<List<object>> dataItems = new List<List<object>>();

            //build data items, let's adopt working with UsageVTEntries
            foreach (UsageVtEntry entry in this.ReportResults)
            {
                List<object> vtAssignment = new List<object>();

                if (this.SelectedRing.OpticRate == OpticUnit.OpticRates.R622)
                {
                    // Sts1ID is zero-based; on R622 it splits into a one-based STS-3 and an STS-1
                    // within it, e.g. Sts1ID 7 gives STS-3 3 and STS-1 2, while other rates show
                    // Sts1ID + 1.
                    vtAssignment.Add((entry.Sts1ID / 3) + 1);
                    vtAssignment.Add((entry.Sts1ID % 3) + 1);
                }
                else vtAssignment.Add(entry.Sts1ID + 1);

                // LineVtID is zero-based as well and is shown one-based.
                vtAssignment.Add(entry.LineVtID + 1);

                // Recomputed for each row over all results, so every row gets one cell per node
                // column.
                List<SiteInfo> sites = LogicalEntry.GetUsedNodes(this.ReportResults);

                bool foundUnit;

                //build data items skip sites without units
                foreach (SiteInfo site in sites)
                {
                    foundUnit = false;
                    // Takes the side of this entry's site on that node, or leaves an empty cell
                    // when the VT is not used there.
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
        /// Names the unit type and ring; when fewer nodes are selected than the ring holds and the
        /// node list is non-empty, the selected node numbers are included too.
        /// </summary>
        public override string GetReportTitle()
        {
            if (this.ShowNodesList && this.SelectedNodeIDs.Count < this.SelectedRing.NodesPerRing)
            {
                string nodesList = ReportAnalyserBase.GetSelectedNodesNumsForTitle(this.SelectedRing, this.SelectedNodeIDs);

                if (nodesList.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", Unit.UnitTypeNameByUnitTypeID(this.UnitTypeID), nodesList, this.SelectedRing.RingNumber);
                }
            }
            return string.Format("{0} in Ring {1}", Unit.UnitTypeNameByUnitTypeID(this.UnitTypeID), this.SelectedRing.RingNumber);
        }

        /// <summary>
        /// Resets the results, reads the first ring and unit-type selections, then scans in two
        /// runs. With every node selected, the first run takes all nodes with the unit-type filter,
        /// and the second revisits all nodes without that filter, only adding to existing entries.
        /// With a subset, the first run takes only the selected nodes and the second only the
        /// others, finding the far ends of the VTs found first. With more node IDs than
        /// NodesPerRing, neither run happens and the results stay empty.
        /// </summary>
        protected override void CalculateResults(Dictionary<UInt64, Ring> rings)
        {
            this.ReportResults.Clear();

            //just set the ring the user selected
            this.UnitTypeID = (int)this.SelectedUnitIDs[0];
            Ring ring;
            // TryGetValue leaves ring null when the first selected ring ID is not in the
            // dictionary.
            rings.TryGetValue(this.SelectedRingIDs[0], out ring);
            this.SelectedRing = ring;

            int selectedNodeIdCount = this.SelectedNodeIDs.Count;

            if (selectedNodeIdCount == this.SelectedRing.NodesPerRing)
            {
                // Order matters: the second run, with checkVtIds set, only extends entries the
                // first run created.
                this.GetResults(ring, false, true);
                this.GetResults(ring, false, false, false, true);
            }
            else if (selectedNodeIdCount < this.SelectedRing.NodesPerRing)
            {
                this.GetResults(ring, true, true);
                // excludeSelectedNodes makes this run visit only the unselected nodes.
                this.GetResults(ring, true, false, true, true);
            }

            // Sorted by STS-1, then VT, before the table is built.
            this.SortResults();
        }

        //specific code to extract the given report params object and set the local
        //tag fields appropriately.
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            // The lists are rebuilt on each call, so an earlier selection is dropped; repeated
            // parameters of one type accumulate, and other parameter types are ignored.
            this.SelectedRingIDs = new List<UInt64>();
            this.SelectedNodeIDs = new List<UInt64>();
            this.SelectedUnitIDs = new List<UInt64>();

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
                    case Parameter.ParamType.UnitTypeId:
                        this.SelectedUnitIDs.Add(param.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds one port's VTs to ReportResults for a given node and optic. A VT counts when it is
        /// assigned and not hairpinned, passes the unit-type filter, and maps to a non-bulk STS-1
        /// with a non-negative ID within the active image. A matching entry gains the node as a
        /// site; if the node is already a site, the optic's side is ORed in.
        /// </summary>
        private void AnalyzeVts(CbwPort cbwPort, bool hasSpeJif, CbwPort cbwSpeJifPort, OpticUnit.OpticRates nodeOpticRate, OpticUnit opticUnit, Node node, bool firstRun, bool checkVtIds = false)
        {
            // At most the first 28 VTs of the port are examined.
            int vtCount = Math.Min(28, cbwPort.VTs.Count);
            int stsCfgImageSTS1sCount = opticUnit.ActiveConfigImage.STS1s.Count;

            for (int vt = 0; vt < vtCount; vt++)
            {
                VT line = cbwPort.VTs[vt];
                //one last check... only continue if VT is assigned and is not hairpinned
                if (line != null && line.Assigned && !line.Hairpinned)
                {
                    VT speJifVt = null;

                    // With an SPE-JIF port, the unit type is taken from its VT at the same index,
                    // in both runs; without one, only the first run checks the line VT's own unit
                    // type.
                    if (hasSpeJif && cbwSpeJifPort != null)
                    {
                        speJifVt = cbwSpeJifPort.VTs[vt];

                        if (speJifVt == null) continue;

                        if (speJifVt.UnitTypeID != this.UnitTypeID) continue;
                    }
                    else if (firstRun && this.UnitTypeID != line.UnitTypeID) continue;

                    // Sts1FromCbwVt gives an index into the active image's STS1s; any index
                    // outside that range is skipped.
                    int lineSts1 = Sts1.Sts1FromCbwVt(line, nodeOpticRate);
                    int lineVt = line.Vt;

                    if (lineSts1 >= 0 && lineSts1 < stsCfgImageSTS1sCount)
                    {
                        Sts1 lineSts1Object = opticUnit.ActiveConfigImage.STS1s[lineSts1];

                        if (lineSts1Object != null && lineSts1Object.ID >= 0 && !lineSts1Object.IsBulk)
                        {
                            // Second-run mode: only VTs already found in the first run are
                            // considered, so other nodes add sites but never add new rows.
                            if (checkVtIds)
                            {
                                bool exists = this.ReportResults.Cast<UsageVtEntry>().Any(usageResult => usageResult.Sts1ID == lineSts1 && usageResult.LineVtID == lineVt);
                                if (!exists)
                                {
                                    continue;
                                }
                            }

                            // The lookup is by STS-1 and VT, so one entry collects every node that
                            // uses the same STS-1/VT pair.
                            UsageVtEntry result = this.ReportResults.Cast<UsageVtEntry>().FirstOrDefault(usageEntry => usageEntry.Sts1ID == lineSts1 && usageEntry.LineVtID == lineVt);
                            if (result == null)
                            {
                                result = new UsageVtEntry();
                                result.Sts1ID = lineSts1Object.ID;
                                result.LineVtID = lineVt;
                                result.Sites = new List<SiteInfo>();

                                result.AddNewSiteInfo(node, opticUnit, cbwPort, line, speJifVt, 0, Unit.UnitTypes.SDH_Logical_Unit);

                                this.ReportResults.Add(result);
                            }
                            else
                            {
                                //walk the result's site info collection to either add this unit or append
                                //the unit's side
                                bool foundSide = false;
                                // A node seen through two optics keeps both sides: the optic's
                                // side bits are ORed into the site's side, and seeing the same
                                // optic again leaves the value unchanged.
                                foreach (SiteInfo info in result.Sites)
                                {
                                    //check here for this Node ID info
                                    if (info.Node.NodeId == node.ID)
                                    {
                                        info.SideInfo.Side = (Sides)((byte)info.SideInfo.Side | opticUnit.Side);
                                        foundSide = true;
                                        break;
                                    }
                                }
                                if (!foundSide)
                                {
                                    result.AddNewSiteInfo(node, opticUnit, cbwPort, line, speJifVt, 0, Unit.UnitTypes.SDH_Logical_Unit);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the ring's nodes, their optics and each optic's active-image CBW ports, passing
        /// every usable port to AnalyzeVts. performNodeCheck limits the nodes to the selected IDs,
        /// or, with excludeSelectedNodes, to the unselected ones; without it every non-null node is
        /// visited.
        /// </summary>
        private void GetResults(Ring ring, bool performNodeCheck, bool firstRun, bool excludeSelectedNodes = false, bool checkVtIds = false)
        {
            foreach (KeyValuePair<ulong, Node> nodeKvp in ring.Nodes)
            {
                //guard against null node
                if (nodeKvp.Value == null) continue;

                if (performNodeCheck)
                {
                    if (excludeSelectedNodes)
                    {
                        if (this.SelectedNodeIDs.Contains(nodeKvp.Value.ID)) continue;
                    }
                    else
                    {
                        if (!this.SelectedNodeIDs.Contains(nodeKvp.Value.ID)) continue;
                    }
                }

                Node node = nodeKvp.Value;
                List<OpticUnit> opticUnits = node.OpticUnits;
                OpticUnit.OpticRates nodeOpticRate = node.OpticRate;

                foreach (OpticUnit optic in opticUnits)
                {
                    //another guard against null objects in optics
                    if (optic == null) continue;

                    //another guard, need to make sure the image is populated...
                    if (optic.ActiveConfigImage.STS1s == null) continue;

                    int stsCfgImageSTS1sCount = optic.ActiveConfigImage.STS1s.Count;
                    //only continue when the image holds STS1s
                    if (stsCfgImageSTS1sCount >= 1)
                    {
                        foreach (CbwPort cbwPort in optic.ActiveConfigImage.CbwPorts)
                        {
                            if (cbwPort == null || cbwPort.ID < 0) continue;

                            CbwPort.CbwModes cbwMode = cbwPort.CbwMode;

                            // EMPTY, ATR and UNASSIGNED ports are skipped; any other mode passes
                            // unless IsCbwMode is true and the port has no VT data.
                            switch (cbwMode)
                            {
                                case CbwPort.CbwModes.EMPTY: continue;
                                case CbwPort.CbwModes.ATR: continue;
                                case CbwPort.CbwModes.UNASSIGNED: continue;
                                //let's skip line modes that carry no VT data
                                default: if (CbwPort.IsCbwMode(cbwMode) && !cbwPort.VtDataOnPort) continue; break;
                            }

                            if (cbwPort.VflagAlarm == CbwPort.CbwVflagAlarms.LSS_KBLK_LOCAL_CFG_OUT_OF_RCVM) continue;

                            //we need to identify some items special this time around...
                            CbwPort cbwSpeJifPort = null;
                            bool hasSpeJif = false;

                            // For an SPE VC4 line port whose unit type is at the SpecialtyJif
                            // level, the SPE-JIF unit on the same optic side is found by subpath.
                            // Its first CBW port then supplies the per-VT unit types to
                            // AnalyzeVts.
                            if (cbwMode == CbwPort.CbwModes.LINE_SPE_VC4 && Unit.UnitLevelByUnitTypeID(cbwPort.UnitTypeID) == Unit.UnitLevels.SpecialtyJif)
                            {
                                byte speCbw = CbwPort.SubpathCbwFromCbwPortIndex(cbwPort.ID, Unit.UnitTypeByUnitTypeID(optic.TypeID), (int)optic.Option);

                                Subpath subpath = new Subpath(Subpath.PathLevel.SPE, optic.Side, speCbw);

                                //And there, we get SPE-JIF as well...
                                SpeJifUnit speJif = node.FindUnitBySubpath(subpath.Value) as SpeJifUnit;

                                // Without a SpeJifUnit holding at least one port, hasSpeJif stays
                                // false and AnalyzeVts falls back to the line VT's unit type.
                                if (speJif != null && speJif.CbwPorts != null && speJif.CbwPorts.Count > 0)
                                {
                                    cbwSpeJifPort = speJif.CbwPorts[0];
                                    hasSpeJif = true;
                                }
                            }

                            this.AnalyzeVts(cbwPort, hasSpeJif, cbwSpeJifPort, nodeOpticRate, optic, node, firstRun, checkVtIds);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders entries by Sts1ID, then by LineVtID, both ascending.
        /// </summary>
        private void SortResults()
        {
            //sort the results by Line Sts-1 then Line Vt ...
            this.ReportResults.Sort(
                delegate(LogicalEntry entry1, LogicalEntry entry2)
                {
                    // Two entries that are both not UsageVtEntry compare as 1, and a mixed pair
                    // compares as 0; entries built here are all UsageVtEntry, so only the last
                    // branch applies.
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
}
