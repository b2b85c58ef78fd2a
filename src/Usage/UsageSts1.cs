/*
 * Builds an STS-1 usage report for one ring from the parameters it is given. ExtractParameters
 * sorts those parameters into ring, node and unit type ID lists. CalculateResults then scans the
 * ring in two passes through GetResults. The first pass finds bulk STS-1s carried on CBW ports of
 * the chosen unit type. The second pass is limited to those STS-1 IDs but ignores unit type, and
 * it adds the other nodes and optic sides where they terminate. The result is one LogicalEntry per
 * STS-1, which GetColumns and GetDataItems lay out as a table. SelectedRing and ReportResults are
 * filled only by CalculateResults, so the table, title and ring alias members depend on it having
 * run first.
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
    public class UsageSts1 : ReportAnalyserBase
    {
        /// <summary>
        /// Starts with an empty result list and no ring. UnitTypeID 0 is replaced by the first
        /// selected unit type when CalculateResults runs.
        /// </summary>
        public UsageSts1()
        {
            UnitTypeID = 0;
            SelectedRing = null;
            ReportResults = new List<LogicalEntry>();
        }

        public override bool AllowMultipleNodes
        {
            get
            {
                return true;
            }
        }

        public override ReportCategories Category
        {
            get
            {
                return ReportCategories.Usage;
            }
        }

        public override string Description
        {
            get
            {
                return "Provides an ability to find the circuit's interconnect end points for the STS-1 level units.";
            }
        }

        public override string GenericTitle
        {
            get
            {
                return "STS-1 by Unit Type";
            }
        }

        public override ReportOrientation Orientation
        {
            get
            {
                return ReportOrientation.CircuitTrace;
            }
        }

        public override ReportHierarchies ReportHierarchy
        {
            get
            {
                return ReportHierarchies.STS;
            }
        }

        /// <summary>
        /// Valid only after CalculateResults has set SelectedRing from the ring dictionary.
        /// </summary>
        public override string RingAlias
        {
            get
            {
                return SelectedRing.Alias;
            }
        }

        public override bool ShowNodesList
        {
            get
            {
                return true;
            }
        }

        public override bool ShowUnitsList
        {
            get
            {
                return true;
            }
        }

        public override Unit.UnitLevels UnitLevel
        {
            get
            {
                return Unit.UnitLevels.Sts1;
            }
        }

        /// <summary>
        /// Its count, compared with the ring's NodesPerRing, decides whether CalculateResults scans
        /// the whole ring or a chosen subset, and whether the title lists node numbers.
        /// </summary>
        protected List<ulong> SelectedNodeIDs
        {
            get;
            set;
        }

        protected List<ulong> SelectedRingIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Only the first entry is read: it is the unit type filter for the first scan and the name
        /// shown in the title.
        /// </summary>
        protected List<ulong> SelectedUnitIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Holds one entry per STS-1 ID, because GetResults looks up an existing entry by Sts1ID
        /// before it creates a new one.
        /// </summary>
        private List<LogicalEntry> ReportResults
        {
            get;
            set;
        }

        private Ring SelectedRing
        {
            get;
            set;
        }

        private int UnitTypeID
        {
            get;
            set;
        }

        public override List<Column> GetColumns()
        {
            List<Column> columns = new List<Column>();

            // On OC-48 rings an extra STS-3 column comes first, matching the two leading values
            // GetDataItems writes for each row.
            if (SelectedRing.OpticRate == OpticUnit.OpticRates.Oc48)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info, false, null));
            }

            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info, false, null));

            // Adds one Node column per node found in any entry, in GetUsedNodes order.
            // GetDataItems walks the same list so its cells line up with these columns.
            List<SiteInfo> usedNodes = LogicalEntry.GetUsedNodes(ReportResults);

            if (usedNodes.Count > 0)
            {
                foreach (SiteInfo siteInfo in usedNodes)
                {
                    columns.Add(new Column(string.Format("Node {0}", siteInfo.Node.NodeNumber), true, Column.ColumnTypes.Node, false, siteInfo.Node));
                }
            }

            return columns;
        }

        public override List<List<object>> GetDataItems()
        {
            List<List<object>> dataItems = new List<List<object>>();
            List<object> dataItem;

            List<SiteInfo> usedNodes = LogicalEntry.GetUsedNodes(ReportResults);
            bool nodeFound;

            foreach (LogicalEntry resultEntry in ReportResults)
            {
                dataItem = new List<object>();

                if (SelectedRing.OpticRate == OpticUnit.OpticRates.Oc48)
                {
                    // Splits the zero-based ID into a 1-based STS-3 group and a position within
                    // it. For example, Sts1ID 7 gives STS-3 3 (7/3+1) and STS-1 2 (7%3+1).
                    dataItem.Add((resultEntry.Sts1ID / 3) + 1);
                    dataItem.Add((resultEntry.Sts1ID % 3) + 1);
                }
                else
                {
                    // Other rates show the zero-based ID as a 1-based number, so 0 is shown as 1.
                    dataItem.Add((resultEntry.Sts1ID) + 1);
                }

                // Either show the data or keep all the columns lined up
                foreach (SiteInfo usedNode in usedNodes)
                {
                    nodeFound = false;

                    foreach (SiteInfo resultSiteInfo in resultEntry.Sites)
                    {
                        if (resultSiteInfo.Node.NodeId == usedNode.Node.NodeId)
                        {
                            // The side value may hold several optic units' sides, OR'd together in
                            // GetResults.
                            dataItem.Add(Unit.SideAsString(resultSiteInfo.SideInfo.Side, false, Unit.UnitLevels.Undefined));
                            nodeFound = true;

                            break;
                        }
                    }

                    if (!nodeFound)
                    {
                        dataItem.Add(string.Empty);
                    }
                }

                dataItems.Add(dataItem);
            }

            return dataItems;
        }

        public override string GetReportTitle()
        {
            // Node numbers go into the title only for a partial selection. An empty number string
            // falls through to the plain ring title.
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string nodeNums = ReportAnalyserBase.GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);

                if (nodeNums.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", Unit.UnitTypeNameByUnitTypeID(UnitTypeID), nodeNums, SelectedRing.RingNumber);
                }
            }

            return string.Format("{0} in Ring {1}", Unit.UnitTypeNameByUnitTypeID(UnitTypeID), SelectedRing.RingNumber);
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            ReportResults.Clear();

            // Only the first unit type ID and the first ring ID are read; any others are ignored.
            UnitTypeID = (int)SelectedUnitIDs[0];

            Ring ring;
            rings.TryGetValue(SelectedRingIDs[0], out ring);
            SelectedRing = ring;

            int selectedNodeCount = SelectedNodeIDs.Count;

            // All nodes selected: both passes cover every node, and only the first keeps the unit
            // type filter. If more node IDs than NodesPerRing were given, neither branch runs and
            // the report stays empty.
            if (selectedNodeCount == SelectedRing.NodesPerRing)
            {
                GetResults(ring, false, true);

                // Collects the STS-1 IDs found by the first pass. With this filter the second pass
                // can only extend these entries, never create new ones.
                List<int> stsIDs = ReportResults.Where(usageEntry => usageEntry != null && usageEntry.Sts1ID >= 0).Select(usageEntry => usageEntry.Sts1ID).ToList();

                GetResults(ring, false, false, false, true, stsIDs);
            }
            else if (selectedNodeCount < SelectedRing.NodesPerRing)
            {
                // Subset selected: the first pass covers only the selected nodes with the unit
                // type filter. The second pass covers only the other nodes, so end points outside
                // the selection are added.
                GetResults(ring, true, true);

                List<int> stsIDs = ReportResults.Where(usageEntry => usageEntry != null && usageEntry.Sts1ID >= 0).Select(usageEntry => usageEntry.Sts1ID).ToList();

                GetResults(ring, true, false, true, true, stsIDs);
            }

            // Orders entries by LogicalEntry's default comparison before the rows are built.
            ReportResults.Sort();
        }

        /// <summary>
        /// Builds fresh lists on each call, so IDs from an earlier run don't carry over. Parameter
        /// types other than ring, node and unit type are ignored.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();
            SelectedUnitIDs = new List<ulong>();

            foreach (Parameter parameter in parameters)
            {
                switch (parameter.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        SelectedNodeIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.UnitTypeId:
                        SelectedUnitIDs.Add(parameter.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Scans the active config image of each optic unit on the nodes that pass the node filter,
        /// and merges each qualifying bulk STS-1 into ReportResults. performNodeCheck turns that
        /// filter on, and excludeSelectedNodes switches it from keeping the selected nodes to
        /// skipping them. firstRun adds the unit type check. checkStsIds, with a non-null stsIDs,
        /// keeps only the listed STS-1 IDs.
        /// </summary>
        private void GetResults(Ring ring, bool performNodeCheck, bool firstRun, bool excludeSelectedNodes = false, bool checkStsIds = false, List<int> stsIDs = null)
        {
            foreach (KeyValuePair<ulong, Node> nodeInfo in ring.Nodes)
            {
                if (performNodeCheck)
                {
                    if (excludeSelectedNodes)
                    {
                        if (SelectedNodeIDs.Contains(nodeInfo.Value.ID))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (!SelectedNodeIDs.Contains(nodeInfo.Value.ID))
                        {
                            continue;
                        }
                    }
                }

                Node node = nodeInfo.Value;
                List<OpticUnit> opticUnits = node.OpticUnits;
                OpticUnit.OpticRates nodeOpticRate = node.OpticRate;

                foreach (OpticUnit opticUnit in opticUnits)
                {
                    int sts1Count = opticUnit.ActiveConfigImage.STS1s.Count;

                    foreach (CbwPort cbwPort in opticUnit.ActiveConfigImage.CbwPorts)
                    {
                        if (cbwPort == null || cbwPort.ID < 0)
                        {
                            continue;
                        }

                        CbwPort.CbwModes cbwMode = cbwPort.CbwMode;

                        if (cbwMode == CbwPort.CbwModes.None || cbwMode == CbwPort.CbwModes.Ds3 || cbwMode == CbwPort.CbwModes.Timeslot)
                        {
                            continue;
                        }

                        // Only the first pass restricts ports to the chosen unit type. The second
                        // pass accepts any unit type, so the other end of each STS-1 is found.
                        if (firstRun && cbwPort.UnitTypeID != UnitTypeID)
                        {
                            continue;
                        }

                        if (cbwPort.VflagAlarm == CbwPort.CbwVflagAlarms.Missing)
                        {
                            continue;
                        }

                        // Bounded by both the mode's slot count and the slots actually present, so
                        // the slot index below stays in range.
                        int portSlotCount = Math.Min(CbwPort.CbwSlotsPerCbwMode(cbwMode), cbwPort.CbwSlots.Count);

                        for (int slotNum = 0; slotNum < portSlotCount; slotNum++)
                        {
                            CbwSlot cbwSlot = cbwPort.CbwSlots[slotNum];

                            if (cbwSlot == null)
                            {
                                continue;
                            }

                            if (cbwSlot.ID == 0 && cbwPort.VtDataOnPort)
                            {
                                continue;
                            }

                            if (!cbwSlot.Assigned || cbwSlot.Hairpinned)
                            {
                                continue;
                            }

                            // Maps the slot to a zero-based STS-1 index using the node's optic
                            // rate. Results outside this optic unit's STS-1 table are dropped.
                            int sts1Id = Sts1.Sts1FromCbwSlot(cbwSlot, nodeOpticRate);

                            if (sts1Id < 0 || sts1Id >= sts1Count)
                            {
                                continue;
                            }

                            Sts1 sts1Slot = opticUnit.ActiveConfigImage.STS1s[sts1Id];

                            if (sts1Slot == null)
                            {
                                continue;
                            }

                            // Keeps only bulk STS-1s with a non-negative ID. Entries are keyed by
                            // sts1Slot.ID, not by the index sts1Id.
                            if (sts1Slot.ID < 0 || !sts1Slot.IsBulk)
                            {
                                continue;
                            }

                            if (checkStsIds && stsIDs != null)
                            {
                                if (!stsIDs.Contains(sts1Slot.ID))
                                {
                                    continue;
                                }
                            }

                            // Merge step that finds the entry for this STS-1 ID, if one exists,
                            // across all nodes scanned so far.
                            LogicalEntry logicalEntry = null;

                            foreach (LogicalEntry resultEntry in ReportResults)
                            {
                                if (resultEntry.Sts1ID == sts1Slot.ID)
                                {
                                    logicalEntry = resultEntry;

                                    break;
                                }
                            }

                            if (logicalEntry == null)
                            {
                                logicalEntry = new LogicalEntry()
                                {
                                    Sts1ID = sts1Slot.ID,
                                    Sites = new List<SiteInfo>()
                                };

                                logicalEntry.AddNewSiteInfo(node, opticUnit, cbwPort, cbwSlot);
                                ReportResults.Add(logicalEntry);
                            }
                            else
                            {
                                bool nodeFound = false;

                                foreach (SiteInfo siteInfo in logicalEntry.Sites)
                                {
                                    if (siteInfo.Node.NodeId == node.ID)
                                    {
                                        // When the same node is seen again for this STS-1, on
                                        // another optic unit or port, its side is OR'd into the
                                        // existing flags instead of adding a second site.
                                        siteInfo.SideInfo.Side |= (Sides)opticUnit.Side;

                                        nodeFound = true;

                                        break;
                                    }
                                }

                                if (!nodeFound)
                                {
                                    logicalEntry.AddNewSiteInfo(node, opticUnit, cbwPort, cbwSlot);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
