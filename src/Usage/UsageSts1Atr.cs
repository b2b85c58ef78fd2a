/*
 * Lists bulk STS-1 assignments found in the backup config image of optic units that support ATR
 * and have it enabled, for one ring. ExtractParameters collects ring and node IDs.
 * CalculateResults then scans every node of the first selected ring in a single pass, merging hits
 * into one LogicalEntry per STS-1. GetColumns and GetDataItems lay these out as an STS-1 column,
 * plus an STS-3 column on OC-48, followed by one side column per node. The selected node IDs
 * affect only the title, and the table, title and ring alias members depend on CalculateResults
 * having filled SelectedRing and ReportResults.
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
    public class UsageSts1Atr : ReportAnalyserBase
    {
        /// <summary>
        /// There is no ring until CalculateResults sets one; RingAlias and the table members read
        /// SelectedRing after that.
        /// </summary>
        public UsageSts1Atr()
        {
            SelectedRing = null;
            ReportResults = new List<LogicalEntry>();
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
                return "Provides an ability to find all STS-1 assignments in the optic backup image configuration (ATR or Alternative Traffic Routing).";
            }
        }

        public override string GenericTitle
        {
            get
            {
                return "STS-1 (ATR)";
            }
        }

        public override ReportOrientation Orientation
        {
            get
            {
                return ReportOrientation.ATR;
            }
        }

        public override ReportHierarchies ReportHierarchy
        {
            get
            {
                return ReportHierarchies.STS;
            }
        }

        public override string RingAlias
        {
            get
            {
                return SelectedRing.Alias;
            }
        }

        /// <summary>
        /// Collected from the parameters but only compared in GetReportTitle; CalculateResults
        /// scans all nodes regardless of this list.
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
        /// Holds one LogicalEntry per STS-1 ID, merged by a linear search on Sts1ID in
        /// CalculateResults.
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

        public override List<Column> GetColumns()
        {
            List<Column> columns = new List<Column>();

            // The STS-3 column on OC-48 rings matches the two leading values GetDataItems writes
            // for each row.
            if (SelectedRing.OpticRate == OpticUnit.OpticRates.Oc48)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info, false, null));
            }

            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info, false, null));

            // Node columns follow GetUsedNodes order, which GetDataItems also walks to keep the
            // cells aligned.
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
                    // On OC-48, zero-based ID 7 is shown as STS-3 3 and STS-1 2. On other rates
                    // the same ID is shown as 8.
                    dataItem.Add((resultEntry.Sts1ID / 3) + 1);
                    dataItem.Add((resultEntry.Sts1ID % 3) + 1);
                }
                else
                {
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
            // Uses GenericTitle rather than a unit type name. Node numbers appear only for a
            // partial selection that yields a non-empty string.
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string nodeNums = ReportAnalyserBase.GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);

                if (nodeNums.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", GenericTitle, nodeNums, SelectedRing.RingNumber);
                }
            }

            return string.Format("{0} in Ring {1}", GenericTitle, SelectedRing.RingNumber);
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            ReportResults.Clear();

            Ring ring;
            // Only the first ring ID is used.
            rings.TryGetValue(SelectedRingIDs[0], out ring);
            SelectedRing = ring;

            // Applies no node filter and no unit type filter, so every node of the ring is scanned
            // once.
            foreach (KeyValuePair<ulong, Node> nodeInfo in ring.Nodes)
            {
                Node node = nodeInfo.Value;
                List<OpticUnit> opticUnits = node.OpticUnits;
                OpticUnit.OpticRates nodeOpticRate = node.OpticRate;

                foreach (OpticUnit opticUnit in opticUnits)
                {
                    // Units that lack ATR support or have it disabled are skipped, so only enabled
                    // units' backup images are read.
                    if (!opticUnit.SupportsAtr || !opticUnit.AtrEnabled)
                    {
                        continue;
                    }

                    // Bounds the STS-1 index by the backup image's table, not the active one.
                    int sts1Count = opticUnit.BackupConfigImage.STS1s.Count;

                    foreach (CbwPort cbwPort in opticUnit.BackupConfigImage.CbwPorts)
                    {
                        // Ports are filtered here only by mode, with no unit type or Vflag alarm
                        // check.
                        CbwPort.CbwModes cbwMode = cbwPort.CbwMode;

                        if (cbwMode == CbwPort.CbwModes.None || cbwMode == CbwPort.CbwModes.Ds3 || cbwMode == CbwPort.CbwModes.Timeslot)
                        {
                            continue;
                        }

                        // The slot loop is bounded by the smaller of the mode's slot count and the
                        // slots present.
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
                            // rate. Indexes outside the backup STS-1 table are dropped.
                            int sts1Id = Sts1.Sts1FromCbwSlot(cbwSlot, nodeOpticRate);

                            if (sts1Id < 0 || sts1Id >= sts1Count)
                            {
                                continue;
                            }

                            Sts1 sts1Slot = opticUnit.BackupConfigImage.STS1s[sts1Id];

                            if (sts1Slot == null)
                            {
                                continue;
                            }

                            // Only bulk STS-1s with a non-negative ID are reported, and entries
                            // are keyed by sts1Slot.ID.
                            if (sts1Slot.ID < 0 || !sts1Slot.IsBulk)
                            {
                                continue;
                            }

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
                                        // A node already listed for this STS-1 gets this optic
                                        // unit's side OR'd in, so one cell can show more than one
                                        // side.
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

            // Orders entries by LogicalEntry's default comparison before the rows are built.
            ReportResults.Sort();
        }

        /// <summary>
        /// Rebuilds both lists on each call; unit type and any other parameter types are ignored.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();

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
                }
            }
        }
    }
}
