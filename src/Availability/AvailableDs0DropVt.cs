/*
 * Finds DS0 line channels that are still free inside clear-channel or framed DS1 drops at the
 * selected nodes of one ring, and turns them into grid columns, rows and a title. Calculate in the
 * base class runs ExtractParameters, which fills the ring and node ID lists, and then
 * CalculateResults. CalculateResults walks each selected node's optic units, CBW ports, drop VTs
 * and JIF/JVT ports, and marks each of the 24 line channels as used or free. It merges the free
 * channels across nodes by STS-1, line VT and channel, removes any channel that some node uses,
 * and sorts what is left. GetColumns, GetDataItems, GetReportTitle and RingAlias read SelectedRing
 * and ReportResults, so they give meaningful output only after Calculate has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.EntriesBase;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Availability
{
    public class AvailableDs0DropVt : ReportAnalyserBase
    {

        #region Constructors (1) 

        /// <summary>
        /// SelectedRing stays null until CalculateResults sets it, so RingAlias, GetColumns and
        /// GetReportTitle must not be called before Calculate.
        /// </summary>
        public AvailableDs0DropVt()
        {
            SelectedRing = null;
            ReportResults = new List<LogicalEntry>();
        }

        #endregion Constructors 

        #region Properties (8) 

        public override bool AllowMultipleNodes
        {
            get
            {
                // allows users to select multiple nodes
                return true;
            }
        }

        public override ReportCategories Category
        {
            get { return ReportCategories.Available; }
        }

        public override string Description
        {
            get { return "Finds available DS0 channels within existing Bulk or Shared VT/TU's between selected sites."; }
        }

        public override string GenericTitle
        {
            get { return "DS0 Circuits"; }
        }

        public override ReportOrientation Orientation
        {
            get { return ReportOrientation.Traffic; }
        }

        public override ReportHierarchies ReportHierarchy
        {
            get { return ReportHierarchies.DS0; }
        }

        public override string RingAlias
        {
            get { return SelectedRing.Alias; }
        }

        /// <summary>
        /// Besides showing the node list, this flag decides in GetReportTitle whether the selected
        /// node numbers appear in the title.
        /// </summary>
        public override bool ShowNodesList
        {
            get { return true; }
        }

        #endregion Properties 

        #region Methods (10) 

        // Public Methods (4) 

        public override List<Column> GetColumns()
        {
            // Column order here must match the order in which GetDataItems appends values to each
            // row: the optional STS-3 column, then STS-1, Line VT, Drop VT, Unit Type, Port Mode
            // and Line CH, then one column per node.
            List<Column> columns = new List<Column>();

            // Need to show STS-3 colum for STS-3 rings
            if (SelectedRing.OpticRate == OpticUnit.OpticRates.Rate_STS3)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info));
            }

            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info));
            columns.Add(new Column("Line VT", true, Column.ColumnTypes.Info));
            // only one Drop per Line Vt is possible because the report only shows full Bulk and full Shared Vts as available
            columns.Add(new Column("Drop VT", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Unit Type", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Port Mode", false, Column.ColumnTypes.Info));
            // Add column for available Line Ch
            columns.Add(new Column("Line CH", true, Column.ColumnTypes.Info));

            // Add a column for each site
            List<SiteInfo> sites = LogicalEntry.GetUsedNodes(ReportResults);

            // GetUsedNodes returns the distinct nodes in sorted order, and GetDataItems calls it
            // on the same results, so the node columns and the '*' cells line up. Empty results
            // give no node columns.
            if (sites.Count > 0)
            {
                foreach (SiteInfo site in sites)
                {
                    // The header uses the node number, so NodeNumber 4 gives 'Node 4'. The column
                    // also carries that site's NodeInfo.
                    columns.Add(new Column(string.Format("Node {0}", site.Node.NodeNumber), true, Column.ColumnTypes.Node, false, site.Node));
                }
            }

            return columns;
        }

        /// <summary>
        /// Builds one row per entry of ReportResults, which CalculateResults has already sorted, so
        /// no ordering happens here.
        /// </summary>
        public override List<List<object>> GetDataItems()
        {
            List<List<object>> dataItems = new List<List<object>>();

            List<object> row;

            List<SiteInfo> sites = LogicalEntry.GetUsedNodes(ReportResults);

            // The foreach casts each LogicalEntry to AvailableDs0Entry. This holds because
            // CalculateResults adds nothing else to ReportResults.
            foreach (AvailableDs0Entry entry in ReportResults)
            {
                row = new List<object>();

                // IDs are zero-based. On an STS-3 ring the STS-1 index is split into a one-based
                // STS-3 group and a position inside it, so Sts1ID 7 gives STS-3 '3' and STS-1 '2'.
                if (SelectedRing.OpticRate == OpticUnit.OpticRates.Rate_STS3)
                {
                    // Show STS-3 and STS-1 colums for STS-3 rings
                    row.Add((entry.Sts1ID / 3 + 1).ToString());
                    row.Add((entry.Sts1ID % 3 + 1).ToString());
                }
                else
                {
                    // Show just STS-1 column for STS-1 rings
                    row.Add(entry.Sts1ID + 1);
                }

                // Line VT, drop VT and line channel are shown one-based, so LineChID 0 appears as
                // 1.
                row.Add(entry.LineVtID + 1);
                row.Add(entry.DropVtID + 1);
                // An Unknown unit type, which is the AvailableDs0Entry default, is shown as '-'.
                row.Add(entry.UnitType == Unit.UnitTypes.Unknown ? "-" : Unit.UnitTypeNameByUnitType(entry.UnitType));
                row.Add(JvtPort.JvtModeAsString(entry.PortModeType));
                row.Add(entry.LineChID + 1);

                // For each node column, the cell gets '*' when the entry has a site whose NodeId
                // matches that node. Otherwise an empty string is added, which keeps the row as
                // long as the column list.
                foreach (SiteInfo sInfo in sites)
                {
                    bool foundInSite = false;
                    foreach (SiteInfo siteInfo in entry.Sites)
                    {
                        if (siteInfo.Node.NodeId == sInfo.Node.NodeId)
                        {
                            row.Add("*");
                            foundInSite = true;
                            break;
                        }
                    }

                    if (foundInSite == false)
                    {
                        row.Add(string.Empty);
                    }
                }

                dataItems.Add(row);
            }

            return dataItems;
        }

        public override string GetReportTitle()
        {
            // Node numbers are listed only when fewer nodes are selected than the ring has. Nodes
            // 1 and 4 of ring 2 give 'DS0 Circuits for Nodes 1, 4 in Ring 2'. Selecting every
            // node, or only IDs that are not in the ring, falls back to 'DS0 Circuits in Ring 2'.
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string nodes = GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);

                if (nodes.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", GenericTitle, nodes, SelectedRing.RingNumber);
                }
            }

            return string.Format("{0} in Ring {1}", GenericTitle, SelectedRing.RingNumber);
        }

        // Protected Methods (3) 

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            // Clearing first makes a repeated Calculate replace the previous results instead of
            // adding to them.
            ReportResults.Clear();

            Ring ring;
            // Only the first ring ID collected by ExtractParameters is read.
            rings.TryGetValue(SelectedRingIDs[0], out ring);

            // Results are built in two passes. The first pass fills usedChannelsDictionary with
            // every STS-1/VT/channel key that is in use at any selected node, and fills
            // availableResults with one entry per free key, holding a site for each node where
            // that key is free. The second pass keeps only the free keys that no node uses.
            SelectedRing = ring;

            // we'll keep record of nodes where everything is connected so they don't appear in the list of available Ds0s
            Dictionary<string, bool> usedChannelsDictionary = new Dictionary<string, bool>();

            // we'll keep a list of available results while we keep track below of the nodes that have open ports/ds0s
            List<AvailableDs0Entry> availableResults = new List<AvailableDs0Entry>();

            // go through the nodes that were selected
            foreach (KeyValuePair<ulong, Node> nodeKvp in ring.Nodes)
            {
                // check the report's parameters for the selected node IDs to
                // verify that this node has been selected
                if (nodeKvp.Value != null && SelectedNodeIDs.Contains(nodeKvp.Value.ID))
                {
                    Node node = nodeKvp.Value;
                    VT vtSpeJifDrop;

                    // The optic rate is needed further down, where Sts1.Sts1FromCbwVt maps the
                    // drop VT to its line STS-1.
                    OpticUnit.OpticRates opticRate = node.OpticRate;

                    List<OpticUnit> opticUnits = node.OpticUnits;
                    foreach (OpticUnit opticUnit in opticUnits)
                    {
                        // go through cbw ports and select only those that match our criteria
                        foreach (CbwPort cbwPort in opticUnit.ActiveConfigImage.CbwPorts)
                        {
                            // Ports in None, DataOnly, Generic or JdsData mode are skipped. A
                            // continue inside this switch moves on to the next CBW port.
                            switch (cbwPort.CbwMode)
                            {
                                case CbwPort.CbwModes.None:
                                case CbwPort.CbwModes.DataOnly:
                                case CbwPort.CbwModes.Generic:
                                case CbwPort.CbwModes.JdsData:
                                    continue;
                                default:
                                    // cbw mode ports are only used when they carry VT data
                                    if (CbwPort.IsCbwMode(cbwPort.CbwMode) && !cbwPort.VtDataOnPort)
                                    {
                                        continue;
                                    }

                                    // A port whose VflagAlarm is CsmStsMissmatch is skipped. Every
                                    // other alarm value goes on to scan the port's VTs.
                                    switch (cbwPort.VflagAlarm)
                                    {
                                        case CbwPort.CbwVflagAlarms.CsmStsMissmatch:
                                            continue;
                                        default:
                                            foreach (VT vtDrop in cbwPort.VTs)
                                            {
                                                // Unassigned or hairpinned VTs are passed over.
                                                if (vtDrop.Assigned && !vtDrop.Hairpinned)
                                                {
                                                    // continue to the next vts and ds0s if this drop is not pointing to a JIF port - can't get port info
                                                    if (vtDrop.IsDrop == true && vtDrop.JifPortVtAssigned == false)
                                                    {
                                                        // not pointing to a drop port
                                                        continue;
                                                    }

                                                    // When GetSpeJifDropVt returns a VT, that VT
                                                    // supplies the unit type here and the JIF port and
                                                    // slot in AddNewSiteInfo. When it returns null,
                                                    // vtDrop's own values are used.
                                                    vtSpeJifDrop = SpeJifUnit.GetSpeJifDropVt(cbwPort.CbwMode, opticUnit, node,
                                                                                     cbwPort, vtDrop.ID);
                                                    int unitTypeIdForVtDrop = vtSpeJifDrop != null ? vtSpeJifDrop.UnitTypeID : vtDrop.UnitTypeID;

                                                    Unit.UnitTypes unitType = Unit.UnitTypeByUnitTypeID(unitTypeIdForVtDrop);
                                                    // gone through all of the DS1s right now
                                                    switch (unitType)
                                                    {
                                                        // Any unit type other than clear-channel or framed
                                                        // DS1 moves on to the next VT.
                                                        default:
                                                            continue;
                                                        case Unit.UnitTypes.ClearChannelDS1:
                                                        case Unit.UnitTypes.FramedDS1:
                                                            // get the associated jif unit
                                                            JifUnit jif = node.FindJifUnit(opticUnit, cbwPort.ID, vtDrop, vtSpeJifDrop);

                                                            // make sure we have a valid jif unit with our port
                                                            if (jif != null)
                                                            {
                                                                // This stays Undefined for framed DS1, because only
                                                                // the clear-channel branch reads a JVT port's mode.
                                                                JvtPort.JvtModes portModeType = JvtPort.JvtModes.Undefined;

                                                                // check the jif slot - is it going to a jvt port?
                                                                int slotID = jif.GetJifSlotIdForDropVt(vtDrop.ID);
                                                                // Slots outside 0 to 3 are passed over, so such a VT
                                                                // adds neither used nor free channels. For
                                                                // clear-channel DS1 the same slot ID picks the entry
                                                                // of jif.JvtPorts that is read.
                                                                if (slotID >= 0 && slotID <= 3)
                                                                {
                                                                    // One flag for each of the 24 DS0 line channels in a DS1.
                                                                    bool[] usedChannels = new bool[24];

                                                                    switch (unitType)
                                                                    {
                                                                        case Unit.UnitTypes.ClearChannelDS1:
                                                                            // Clear-channel DS1 reads only the JVT port at
                                                                            // slotID. If that port is missing, unassigned or
                                                                            // offline, or has no channel array, the continue
                                                                            // skips this whole VT, so none of its 24 channels is
                                                                            // reported as free.
                                                                            JvtPort jvt = jif.JvtPorts[slotID];
                                                                            if (jvt == null || !jvt.Assigned || !jvt.Online)
                                                                            {
                                                                                continue;
                                                                            }

                                                                            portModeType = jvt.Mode;
                                                                            if (jvt.Channels == null)
                                                                            {
                                                                                continue;
                                                                            }

                                                                            // Only assigned NX64Data channels count as used, and
                                                                            // each marks the line channel it maps to rather than
                                                                            // its own JDS index. JDS channel 0 carried on line
                                                                            // channel 5 sets usedChannels[5]. Line channels
                                                                            // outside 0 to 23 are ignored.
                                                                            for (int jdsCh = 0; jdsCh < 24; jdsCh++)
                                                                            {
                                                                                Channel ch = jvt.Channels[jdsCh];
                                                                                if (ch != null && ch.Assigned)
                                                                                {
                                                                                    if (ch.Mode == Channel.PortChannelMode.NX64Data)
                                                                                    {
                                                                                        int lineCh = ch.LineChannel;
                                                                                        if (lineCh > -1 && lineCh < 24)
                                                                                        {
                                                                                            usedChannels[lineCh] = true;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                            break;
                                                                        case Unit.UnitTypes.FramedDS1:
                                                                            // go through all the JVT ports and see which ones know about this jif slot
                                                                            // and update their used channel information for those channels
                                                                            foreach (JvtPort item in jif.JvtPorts)
                                                                            {
                                                                                // Unlike the clear-channel branch, a port that fails
                                                                                // these checks skips only that port, because here
                                                                                // the continue applies to the foreach over JvtPorts.
                                                                                // A channel counts only when its Slot equals slotID,
                                                                                // so a channel with Slot 2 marks nothing while
                                                                                // slotID is 1.
                                                                                if (item == null || !item.Assigned || !item.Online)
                                                                                {
                                                                                    continue;
                                                                                }

                                                                                if (item.Channels == null)
                                                                                {
                                                                                    continue;
                                                                                }

                                                                                for (int jdsCh = 0; jdsCh < 24; jdsCh++)
                                                                                {
                                                                                    Channel ch = item.Channels[jdsCh];
                                                                                    if (ch != null && ch.Assigned)
                                                                                    {
                                                                                        if (ch.Mode == Channel.PortChannelMode.NX64Data)
                                                                                        {
                                                                                            int chSlotId = ch.Slot;
                                                                                            if (chSlotId == slotID)
                                                                                            {
                                                                                                int chLineCh = ch.LineChannel;
                                                                                                if (chLineCh > -1 && chLineCh < 24)
                                                                                                {
                                                                                                    // Marked by line channel, as the loop below reads it.
                                                                                                    usedChannels[chLineCh] = true;
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                            break;
                                                                    }

                                                                    // The line STS-1 and line VT place this DS1 on the
                                                                    // ring. The same line channel seen at different
                                                                    // nodes therefore yields the same key and merges
                                                                    // into one entry.
                                                                    int lineSts1Id = Sts1.Sts1FromCbwVt(vtDrop, opticRate);
                                                                    int lineVtId = vtDrop.Vt;

                                                                    // Each of the 24 channels ends up either as a key in
                                                                    // usedChannelsDictionary or as a site on an
                                                                    // available entry.
                                                                    for (int lineChanId = 0; lineChanId < 24; lineChanId++)
                                                                    {
                                                                        if (usedChannels[lineChanId])
                                                                        {
                                                                            // The ContainsKey check lets several nodes report
                                                                            // the same used key without Add throwing on the
                                                                            // duplicate.
                                                                            string key = GetUsedChansDictionaryKey(lineSts1Id, lineVtId, lineChanId);
                                                                            if (!usedChannelsDictionary.ContainsKey(key))
                                                                            {
                                                                                usedChannelsDictionary.Add(key, true);
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // Free channels merge on STS-1, line VT and line
                                                                            // channel only. The DropVtID, unit type and port
                                                                            // mode stored on an entry come from the node that
                                                                            // created it first. The lookup is a linear scan of
                                                                            // availableResults.
                                                                            AvailableDs0Entry availableEntry = availableResults.FirstOrDefault(usageEntry => usageEntry.Sts1ID == lineSts1Id &&
                                                                                usageEntry.LineVtID == lineVtId && usageEntry.LineChID == lineChanId);

                                                                            if (availableEntry == null)
                                                                            {
                                                                                availableEntry = new AvailableDs0Entry
                                                                                {
                                                                                    Sts1ID = lineSts1Id,
                                                                                    LineVtID = lineVtId,
                                                                                    DropVtID = vtDrop.ID,
                                                                                    LineChID = lineChanId,
                                                                                    UnitType = unitType,
                                                                                    PortModeType = portModeType,
                                                                                    Sites = new List<Helpers.SiteInfo>()
                                                                                };

                                                                                // The site records a node where this channel is
                                                                                // free, and GetDataItems later shows it as '*' in
                                                                                // that node's column.
                                                                                availableEntry.AddNewSiteInfo(node, opticUnit, cbwPort, vtDrop, vtSpeJifDrop, lineChanId, unitType);
                                                                                availableResults.Add(availableEntry);
                                                                            }
                                                                            else if (!availableEntry.SiteInfoExists(node.ID, opticUnit.Side))
                                                                            {
                                                                                // On a match, SiteInfoExists also ORs this optic
                                                                                // unit's side into the existing site for the node. A
                                                                                // second side on the same node therefore widens that
                                                                                // site instead of adding a duplicate.
                                                                                availableEntry.AddNewSiteInfo(node, opticUnit, cbwPort, vtDrop, vtSpeJifDrop, lineChanId, unitType);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Create a list of non-exhausted Drops/Lines that can be used as available for viewing
            foreach (AvailableDs0Entry availableEntry in availableResults)
            {
                // An available entry is kept only if no selected node uses the same key. A channel
                // keyed '2/5/17' that is free at one node but used at another is left out
                // entirely.
                string key = GetUsedChansDictionaryKey(availableEntry.Sts1ID,
                    availableEntry.LineVtID, availableEntry.LineChID);

                if (!usedChannelsDictionary.ContainsKey(key))
                {
                    ReportResults.Add(availableEntry);
                }
            }

            // Because sorting happens here, GetDataItems and GetColumns can rely on the order of
            // ReportResults.
            SortResults();
        }

        /// <summary>
        /// Only RingId and NodeId parameters are read, and any other type is ignored. New lists
        /// replace the earlier selections on each Calculate.
        /// </summary>
        protected override void ExtractParameters(List<Helpers.Parameter> parameters)
        {
            SelectedRingIDs = new List<UInt64>();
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

        // Private Methods (2) 

        private static string GetUsedChansDictionaryKey(int stsId, int lineVtId, int lineChId)
        {
            // The key joins the three IDs with slashes, so (2, 5, 17) gives '2/5/17'. The
            // separator keeps different triples from producing the same key.
            return string.Format("{0}/{1}/{2}", stsId, lineVtId, lineChId);
        }

        private void SortResults()
        {
            // Orders by STS-1, then line VT, then line channel, so (0,3,10) comes before (0,4,0),
            // which comes before (1,0,0). An entry that is not an AvailableDs0Entry compares as 0
            // against one that is. CalculateResults adds only AvailableDs0Entry objects, so the
            // keyed branch is the one that runs.
            ReportResults.Sort(delegate(LogicalEntry entry1, LogicalEntry entry2)
            {
                int sortingResult = 1;

                AvailableDs0Entry usageEntry1 = entry1 as AvailableDs0Entry;
                AvailableDs0Entry usageEntry2 = entry2 as AvailableDs0Entry;

                if (usageEntry1 != null && usageEntry2 == null)
                {
                    sortingResult = 0;
                }
                else if (usageEntry1 == null && usageEntry2 != null)
                {
                    sortingResult = 0;
                }
                else if (usageEntry1 != null && usageEntry2 != null)
                {
                    if (usageEntry1.Sts1ID.Equals(usageEntry2.Sts1ID))
                    {
                        if (usageEntry1.LineVtID.Equals(usageEntry2.LineVtID))
                        {
                            sortingResult = usageEntry1.LineChID.CompareTo(usageEntry2.LineChID);
                        }
                        else
                        {
                            sortingResult = usageEntry1.LineVtID.CompareTo(usageEntry2.LineVtID);
                        }
                    }
                    else
                    {
                        sortingResult = usageEntry1.Sts1ID.CompareTo(usageEntry2.Sts1ID);
                    }
                }

                return sortingResult;
            });
        }

        #endregion Methods 

        #region Fields (2)

        /// <summary>
        /// ExtractParameters fills this from the NodeId parameters, and CalculateResults scans only
        /// the nodes in this list.
        /// </summary>
        protected List<UInt64> SelectedNodeIDs { get; set; }
        /// <summary>
        /// CalculateResults reads only the first ID.
        /// </summary>
        protected List<UInt64> SelectedRingIDs { get; set; }
        /// <summary>
        /// Holds only AvailableDs0Entry objects, sorted by SortResults. GetColumns and GetDataItems
        /// both read it.
        /// </summary>
        private List<LogicalEntry> ReportResults { get; set; }
        private Ring SelectedRing { get; set; }

        #endregion Fields 
    }
}
