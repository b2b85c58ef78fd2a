/*
 * Builds a DS0-level circuit-trace report for one ring. For a chosen unit type on the selected
 * nodes, it finds each occupied line channel, keyed by STS-1, line VT and line channel, then
 * records every other node whose JIF channel lands on the same key. ExtractParameters must run
 * first to fill the ring, node and unit-type IDs. CalculateResults then runs a near-end pass that
 * creates entries and a far-end pass that only adds sites to them, then sorts. GetColumns,
 * GetDataItems and GetReportTitle read ReportResults and SelectedRing, so they rely on
 * CalculateResults having run.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Helpers;
using Column = TrafficAnalyser.Helpers.Column;

#endregion

namespace TrafficAnalyser.Usage
{
    public class UsageDs0 : ReportBase.ReportAnalyserBase
    {
        #region Constructors

        public UsageDs0()
        {
            UnitTypeID = 0;
            // Stays null until CalculateResults looks the ring up; RingAlias, GetColumns,
            // GetDataItems and GetReportTitle all read it, so they need that call first.
            SelectedRing = null;

            ReportResults = new List<EntriesBase.LogicalEntry>();
        }

        #endregion

        #region Overriden methods

        public override bool AllowMultipleNodes
        {
            get { return true; }
        }

        public override ReportBase.ReportAnalyserBase.ReportCategories Category
        {
            get { return ReportBase.ReportAnalyserBase.ReportCategories.Usage; }
        }

        public override string Description
        {
            get { return "Provides an ability to find the circuit's interconnect end points for the DS0 level units."; }
        }

        public override string GenericTitle
        {
            get { return "DS0 by Unit Type"; }
        }

        public override ReportBase.ReportAnalyserBase.ReportOrientation Orientation
        {
            get { return ReportBase.ReportAnalyserBase.ReportOrientation.CircuitTrace; }
        }

        public override ReportBase.ReportAnalyserBase.ReportHierarchies ReportHierarchy
        {
            get { return ReportBase.ReportAnalyserBase.ReportHierarchies.DS0; }
        }

        public override string RingAlias
        {
            // Reads SelectedRing, which is null until CalculateResults has assigned it.
            get { return SelectedRing.Alias; }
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
            get { return Unit.UnitLevels.Ds0; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Filled by ExtractParameters from NodeId parameters. Only these nodes are scanned in the
        /// near-end pass, and their count against NodesPerRing decides how the far-end pass runs
        /// and whether the title lists nodes.
        /// </summary>
        protected List<ulong> SelectedNodeIDs { get; set; }

        /// <summary>
        /// Only the first ID is used by CalculateResults to pick the ring.
        /// </summary>
        protected List<ulong> SelectedRingIDs { get; set; }

        /// <summary>
        /// Only the first ID is used; CalculateResults casts it to int and stores it in UnitTypeID.
        /// </summary>
        protected List<ulong> SelectedUnitIDs { get; set; }

        /// <summary>
        /// Holds UsageDs0Entry items, one per STS-1, line VT and line channel triple, because the
        /// near-end pass looks up that triple before creating an entry and the far-end pass never
        /// creates one.
        /// </summary>
        private List<EntriesBase.LogicalEntry> ReportResults { get; set; }

        private Ring SelectedRing { get; set; }

        /// <summary>
        /// Set from the first selected unit-type ID; the near-end pass picks units of this type and
        /// the title names it.
        /// </summary>
        private int UnitTypeID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The leading info columns must match the leading cells built in GetDataItems: an STS-3
        /// ring gets an extra STS-3 column before STS-1. Node columns follow, one per node returned
        /// by GetUsedNodes on ReportResults, in that order.
        /// </summary>
        public override List<Column> GetColumns()
        {
            List<Column> columns = new List<Column>();

            if (SelectedRing.OpticRate == OpticUnit.OpticRates.Rate_STS3)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info));
            }

            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info));
            columns.Add(new Column("Line VT", true, Column.ColumnTypes.Info));
            columns.Add(new Column("Line CH", true, Column.ColumnTypes.Info));

            // Same call on the same list as in GetDataItems, so node headers and node cells come
            // out in matching order.
            List<SiteInfo> usedNodes = EntriesBase.LogicalEntry.GetUsedNodes(ReportResults);

            if (usedNodes.Count > 0)
            {
                foreach (SiteInfo node in usedNodes)
                {
                    columns.Add(new Column(string.Format("Node {0}", node.Node.NodeNumber), true,
                        Column.ColumnTypes.Node, false, node.Node));
                }
            }

            return columns;
        }

        /// <summary>
        /// Builds one row per entry, in ReportResults order, which CalculateResults has already
        /// sorted. Indexes are stored zero-based and shown one-based.
        /// </summary>
        public override List<List<object>> GetDataItems()
        {
            List<List<object>> dataItems = new List<List<object>>();

            List<object> row;
            List<SiteInfo> usedNodes = EntriesBase.LogicalEntry.GetUsedNodes(ReportResults);
            bool found;

            foreach (UsageDs0Entry entry in ReportResults)
            {
                row = new List<object>();

                // Splits the ring-wide STS-1 index into an STS-3 group and a member within it:
                // Sts1ID 4 gives STS-3 (4/3)+1 = 2 and STS-1 (4%3)+1 = 2, while Sts1ID 0 gives 1
                // and 1.
                if (SelectedRing.OpticRate == OpticUnit.OpticRates.Rate_STS3)
                {
                    row.Add((entry.Sts1ID / 3) + 1);
                    row.Add((entry.Sts1ID % 3) + 1);
                }
                else
                {
                    row.Add(entry.Sts1ID + 1);
                }

                row.Add(entry.LineVtID + 1);
                row.Add(entry.LineChID + 1);

                // For each header node, the cell is the unit type name of the entry's first site
                // on that node. It is "*" when that type is Unknown, or empty when the entry has
                // no site there, so every row has one cell per column.
                foreach (SiteInfo node in usedNodes)
                {
                    found = false;

                    foreach (SiteInfo site in entry.Sites)
                    {
                        if (site.Node.NodeId == node.Node.NodeId)
                        {
                            row.Add(site.UnitType != Unit.UnitTypes.Unknown
                                ? Unit.UnitTypeNameByUnitType(site.UnitType)
                                : "*");

                            found = true;

                            break;
                        }
                    }

                    if (!found)
                    {
                        row.Add(string.Empty);
                    }
                }

                dataItems.Add(row);
            }

            return dataItems;
        }

        /// <summary>
        /// With the nodes list shown and only part of the ring selected, the title names the
        /// selected nodes if the helper returns a non-empty suffix; otherwise it falls back to the
        /// unit type and ring number alone.
        /// </summary>
        public override string GetReportTitle()
        {
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string nodesSuffix = GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);

                if (nodesSuffix.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", Unit.UnitTypeNameByUnitTypeID(UnitTypeID),
                        nodesSuffix, SelectedRing.RingNumber);
                }
            }

            return string.Format("{0} in Ring {1}", Unit.UnitTypeNameByUnitTypeID(UnitTypeID), SelectedRing.RingNumber);
        }

        /// <summary>
        /// Rebuilds the results from scratch on each call, using only the first ring ID and the
        /// first unit-type ID.
        /// </summary>
        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            ReportResults.Clear();
            UnitTypeID = (int)SelectedUnitIDs[0];

            Ring ring;

            // If the ring ID is not in the dictionary, ring stays null and is still assigned to
            // SelectedRing.
            rings.TryGetValue(SelectedRingIDs[0], out ring);

            SelectedRing = ring;

            GetNearEndResults(ring);

            // The far-end pass only adds sites to entries the near-end pass created, so it is
            // skipped when there are none.
            if (ReportResults.Count > 0)
            {
                // When every ring node is selected, the far-end pass scans all nodes and relies on
                // SiteInfoExists to skip sites already added. With a subset, it scans only the
                // unselected nodes. A count above NodesPerRing runs no far-end pass at all.
                int selNodesCount = SelectedNodeIDs.Count;

                // create an entry for each node to represent the connection end points
                if (selNodesCount == SelectedRing.NodesPerRing)
                {
                    GetFarEndResults(ring, false);
                }
                else
                {
                    if (selNodesCount < SelectedRing.NodesPerRing)
                    {
                        GetFarEndResults(ring, true);
                    }
                }
            }

            // Sorting last gives the display order: ascending by STS-1, then line VT, then line
            // channel.
            SortResults();
        }

        /// <summary>
        /// Replaces all three ID lists on every call; other parameter types are ignored, and
        /// repeated values are kept in arrival order.
        /// </summary>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();
            SelectedUnitIDs = new List<ulong>();

            foreach (Parameter param in parameters)
            {
                switch (param.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(param.Value);
                        break;
                    case Parameter.ParamType.UnitTypeId:
                        SelectedUnitIDs.Add(param.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        SelectedNodeIDs.Add(param.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps a unit to the zero-based drop VT index on its CBW port, by way of its first
        /// parent's type. It returns -1 when that type is neither SPE nor JIF, or when no matching
        /// JIF channel is found.
        /// </summary>
        private static int GetDropVtIndex(Node node, Unit selectedUnit)
        {
            // return a VT index
            List<Unit> parents = node.GetParents(selectedUnit);
            // Only the first parent's type decides the path; with no parents the result is Unknown
            // and the method returns -1.
            Unit.UnitTypes parentTypeId = parents != null && parents.Count > 0
                ? Unit.UnitTypeByUnitTypeID(parents[0].TypeID)
                : Unit.UnitTypes.Unknown;

            if (parentTypeId == Unit.UnitTypes.SpeUnit)
            {
                // The subpath VT is one-based, so Vt 5 gives index 4.
                return selectedUnit.Subpath.Vt - 1;
            }

            // this should be the JIF unit
            if (parentTypeId == Unit.UnitTypes.JifUnit)
            {
                // The port and channel indexes come from the unit's own subpath and stay fixed
                // across the parent loop; only the JIF unit changes from one pass to the next.
                int jvtPortIndex = JvtPort.JvtPortIndexFromUnitSubpath(parentTypeId, selectedUnit.Subpath);

                // also find the channel
                foreach (Unit parent in parents)
                {
                    // find the appropriate JVT port index
                    JifUnit jif = parent as JifUnit;

                    // A port index past the end, or a channel index past the end or -1, gives null
                    // rather than an exception, so that parent is skipped.
                    JvtPort jvtPort = jif.JvtPorts.Count > jvtPortIndex ? jif.JvtPorts[jvtPortIndex] : null;
                    int jvtChannelIndex = Channel.GetChannelFromSubpath(
                        Unit.UnitTypeByUnitTypeID(selectedUnit.TypeID), selectedUnit.Subpath);
                    Channel jvtChannel = jvtPort?.Channels != null && jvtChannelIndex > -1 && jvtPort.Channels.Count > jvtChannelIndex
                        ? jvtPort.Channels[jvtChannelIndex]
                        : null;

                    // here's the adjacent Jif slot
                    if (jvtChannel != null && jvtChannel.Assigned && jvtChannel.Mode == Channel.PortChannelMode.Jif)
                    {
                        // The channel's slot picks the JIF slot whose one-based VT becomes the
                        // result; the first parent holding such a channel wins.
                        int adjacentJifSlotIndex = jvtChannel.Slot;
                        JifSlot jifSlot = jif.JifSlots[adjacentJifSlotIndex];

                        return jifSlot.VT - 1;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns distinct channel indexes, the primary subpath's first and then those of the
        /// alternative subpaths. For example, a primary mapping to 3 and alternatives mapping to 3,
        /// -1 and 5 give [3, 5].
        /// </summary>
        private static List<int> GetOccupiedChannels(Unit unit)
        {
            List<int> occupiedChannels = new List<int>();

            Unit.UnitTypes unitType = Unit.UnitTypeByUnitTypeID(unit.TypeID);
            int occupiedChannelIndex = Channel.GetChannelFromSubpath(unitType, unit.Subpath);

            // A primary subpath that maps to no channel (-1) adds none; alternative channels are
            // also filtered for duplicates.
            if (occupiedChannelIndex > -1) occupiedChannels.Add(occupiedChannelIndex);

            // see any alternative paths
            foreach (Subpath path in unit.AlternativeSubpaths)
            {
                occupiedChannelIndex = Channel.GetChannelFromSubpath(unitType, path);

                if (occupiedChannelIndex > -1 && !occupiedChannels.Contains(occupiedChannelIndex))
                {
                    occupiedChannels.Add(occupiedChannelIndex);
                }
            }

            return occupiedChannels;
        }

        /// <summary>
        /// Adds far-end sites to existing entries without ever creating one. For each node it walks
        /// every optic unit's CBW ports and VTs and follows a VT through SPE/JIF to a JIF slot. For
        /// each JVT channel on that slot, it adds the node when an entry with the same STS-1, line
        /// VT and line channel exists.
        /// </summary>
        private void GetFarEndResults(Ring ring, bool excludeSelectedNodes)
        {
            foreach (KeyValuePair<ulong, Node> nodeKvp in ring.Nodes)
            {
                Node node = nodeKvp.Value;

                // excludeSelectedNodes is true when only some nodes were picked, so the near-end
                // nodes are not scanned again.
                if (excludeSelectedNodes && SelectedNodeIDs.Contains(nodeKvp.Value.ID)) continue;

                // cycle through OLRU/3 for STS-1 at VT level
                List<OpticUnit> olrus = node.OpticUnits;
                OpticUnit.OpticRates opticRates = node.OpticRate;

                foreach (OpticUnit olru in olrus)
                {
                    // Optic units with no CBW ports, no STS-1 list or an empty STS-1 list cannot
                    // place a VT on the line and are skipped.
                    if (olru == null || olru.ActiveConfigImage.CbwPorts == null ||
                        olru.ActiveConfigImage.STS1s == null) continue;

                    int olrSts1sCount = olru.ActiveConfigImage.STS1s.Count;

                    if (olrSts1sCount < 1) continue;

                    // local CBWs
                    foreach (CbwPort cbwPort in olru.ActiveConfigImage.CbwPorts)
                    {
                        if (cbwPort == null || cbwPort.ID < 0) continue;
                        if (cbwPort.VTs == null) continue;

                        CbwPort.CbwModes cbwMode = cbwPort.CbwMode;

                        // Ports in UNKNOWN, UNASSIGNED or OLRU1 mode are skipped. So are CBW-mode
                        // ports without VT data and ports with the V-flag alarm on.
                        switch (cbwMode)
                        {
                            case CbwPort.CbwModes.UNKNOWN:
                                continue;
                            case CbwPort.CbwModes.UNASSIGNED:
                                continue;
                        }

                        if (cbwMode == CbwPort.CbwModes.OLRU1) continue;

                        if (CbwPort.IsCbwMode(cbwMode) && cbwPort.VtDataOnPort == false)
                            continue;

                        if (cbwPort.VflagAlarm == CbwPort.CbwVflagAlarms.On) continue;

                        foreach (VT vt in cbwPort.VTs)
                        {
                            if (!vt.Assigned || vt.Hairpinned) continue;
                            // A drop VT is followed only when its JIF port VT is assigned.
                            if (vt.IsDrop && !vt.JifPortVtAssigned) continue;

                            int stsId = Sts1.Sts1FromCbwVt(vt, opticRates);

                            // Keeps the STS-1 index within this optic unit's STS-1 list; with 3
                            // STS-1s, only 0 to 2 pass.
                            if (stsId < 0 || stsId >= olrSts1sCount) continue;

                            int lineVtId = vt.Vt;
                            // A cheap filter before the JIF lookup: only STS-1/VT pairs already
                            // found by the near-end pass are followed.
                            bool foundSts1VtEntry =
                                ReportResults.Cast<UsageDs0Entry>().Any(
                                    usageEntry => usageEntry.Sts1ID == stsId && usageEntry.LineVtID == lineVtId);

                            if (!foundSts1VtEntry) continue;

                            // find the spe VT channel
                            VT vtSpeJifDrop = SpeJifUnit.GetSpeJifDropVt(cbwMode, olru, node, cbwPort, vt.ID);

                            // hey, we got the Spe channel now find the Spe
                            JifUnit jif = node.FindJifUnit(olru, cbwPort.ID, vt, vtSpeJifDrop);

                            if (jif == null) continue;

                            // now match the Jif slot to the drop VT
                            int jifSlotId = jif.GetJifSlotIdForDropVt(vt.ID);

                            if (jifSlotId < 0) continue;

                            // Every assigned JVT port is checked here, because no far-end unit
                            // subpath is available to pick a single port as the near-end pass
                            // does.
                            foreach (JvtPort jvtPort in jif.JvtPorts)
                            {
                                if (jvtPort == null || !jvtPort.Assigned || jvtPort.Channels == null) continue;

                                foreach (Channel jvtChan in jvtPort.Channels)
                                {
                                    if (jvtChan == null || !jvtChan.Assigned || jvtChan.Mode != Channel.PortChannelMode.Jif)
                                        continue;

                                    int jvtSlotId = jvtChan.Slot;

                                    if (jvtSlotId != jifSlotId) continue;

                                    int lineChanId = jvtChan.LineChannel;
                                    UsageDs0Entry usageEntry =
                                        ReportResults.Cast<UsageDs0Entry>().FirstOrDefault(
                                            useEntry =>
                                                useEntry.Sts1ID == stsId && useEntry.LineVtID == lineVtId &&
                                                useEntry.LineChID == lineChanId);

                                    // add each node/unit to the sites list in the entry
                                    if (usageEntry == null) continue;

                                    // Allows one site per node and optic unit side in each entry.
                                    if (usageEntry.SiteInfoExists(node.ID, olru.Side)) continue;

                                    // add the site
                                    usageEntry.AddNewSiteInfo(node, olru, cbwPort, vt, vtSpeJifDrop, jvtChan.ID,
                                        Unit.UnitTypeByUnitTypeID(jvtChan.UnitTypeIDs));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates entries from the selected nodes. For each unit of UnitTypeID, it finds the VT
        /// its drop maps to on each optic unit and follows it to the JIF slot. For each channel the
        /// unit occupies whose JVT channel uses that slot, it finds or creates the entry for that
        /// STS-1, line VT and line channel, then adds this node as a site.
        /// </summary>
        private void GetNearEndResults(Ring ring)
        {
            foreach (KeyValuePair<ulong, Node> nodeKvp in ring.Nodes)
            {
                Node node = nodeKvp.Value;

                if (!SelectedNodeIDs.Contains(nodeKvp.Value.ID)) continue;

                List<Unit> selectedUnits = node.GetUnitsByUnitTypeID(UnitTypeID);

                foreach (Unit unit in selectedUnits)
                {
                    int subpathCbw = unit.Subpath.Cbw;
                    // Computed once per unit and reused for every optic unit on the node.
                    List<int> occupiedChannels = GetOccupiedChannels(unit);

                    // access the olrus
                    OpticUnit.OpticRates opticRates = node.OpticRate;
                    List<OpticUnit> olrus = node.OpticUnits;

                    foreach (OpticUnit olru in olrus)
                    {
                        // find the VT on the CBW port
                        int cbwPortIndex = CbwPort.CbwPortIndexFromSubpathCbw(subpathCbw,
                            Unit.UnitTypeByUnitTypeID(olru.TypeID), (int)olru.Option);
                        // An index past the end of the port list gives null; cbwMode then becomes
                        // UNKNOWN and vt becomes null, so this optic unit is skipped.
                        CbwPort cbwPort = olru.ActiveConfigImage.CbwPorts.Count > cbwPortIndex
                            ? olru.ActiveConfigImage.CbwPorts[cbwPortIndex]
                            : null;
                        CbwPort.CbwModes cbwMode = cbwPort != null ? cbwPort.CbwMode : CbwPort.CbwModes.UNKNOWN;
                        int dropVtIndex = GetDropVtIndex(node, unit);

                        // The drop VT index depends only on the node and unit, not on the optic
                        // unit, so a negative result ends the search for this unit across all
                        // optic units.
                        if (dropVtIndex < 0) break;

                        VT vt = cbwPort != null && cbwPort.VTs != null && cbwPort.VTs.Count > dropVtIndex
                            ? cbwPort.VTs[dropVtIndex]
                            : null;

                        if (vt == null || !vt.Assigned || vt.Hairpinned) continue;

                        // get the Spe channel for the VT
                        VT vtSpeJifDrop = SpeJifUnit.GetSpeJifDropVt(cbwMode, olru, node, cbwPort, dropVtIndex);

                        // create a logical entry to represent the application of the circuit on common OLRU ports
                        int lineSts1Id = Sts1.Sts1FromCbwVt(vt, opticRates);
                        int lineVtId = vt.Vt;

                        // find the SPE and the Jif that this channel belongs to
                        JifUnit jif = node.FindJifUnit(olru, cbwPort.ID, vt, vtSpeJifDrop);

                        if (jif == null) continue;

                        // now match the Jif slot to the drop VT
                        int jifSlotId = jif.GetJifSlotIdForDropVt(vt.ID);

                        if (jifSlotId < 0) continue;

                        // The unit's own subpath picks the JVT port on the JIF unit that was
                        // found.
                        int jifPortIndex = JvtPort.JvtPortIndexFromUnitSubpath(Unit.UnitTypeByUnitTypeID(jif.TypeID),
                            unit.Subpath);
                        JvtPort jvtPort = jif.JvtPorts[jifPortIndex];

                        // go through each occupied channel
                        foreach (int ch in occupiedChannels)
                        {
                            // GetOccupiedChannels returns only non-negative indexes, which are
                            // narrowed to byte for the lookup.
                            byte channelNumber = (byte)ch;
                            Channel jvtChan = jvtPort.Channels[channelNumber];

                            if (jvtChan == null || !jvtChan.Assigned || jvtChan.Mode != Channel.PortChannelMode.Jif)
                                continue;

                            int jvtSlotId = jvtChan.Slot;

                            // Only channels routed to the same JIF slot as the drop VT belong to
                            // this line VT.
                            if (jvtSlotId == jifSlotId)
                            {
                                int lineChanId = jvtChan.LineChannel;
                                UsageDs0Entry usageEntry =
                                    ReportResults.Cast<UsageDs0Entry>().FirstOrDefault(
                                        useEntry =>
                                            useEntry.Sts1ID == lineSts1Id && useEntry.LineVtID == lineVtId &&
                                            useEntry.LineChID == lineChanId);

                                // The first match for a given STS-1, VT and channel creates the
                                // entry with this node as its first site. Later matches from other
                                // units or optic units add a site only if the node and side pair
                                // is new.
                                if (usageEntry == null)
                                {
                                    usageEntry = new UsageDs0Entry
                                    {
                                        Sts1ID = lineSts1Id,
                                        LineVtID = lineVtId,
                                        LineChID = lineChanId,
                                        Sites = new List<SiteInfo>()
                                    };

                                    // The line channel is passed as the channel ID here, whereas
                                    // the far-end pass passes the JVT channel's own ID.
                                    usageEntry.AddNewSiteInfo(node, olru, cbwPort, vt, vtSpeJifDrop, lineChanId,
                                        Unit.UnitTypeByUnitTypeID(unit.TypeID));

                                    ReportResults.Add(usageEntry);
                                }
                                else
                                {
                                    // add each node/unit to the sites list in the entry
                                    if (usageEntry.SiteInfoExists(node.ID, olru.Side)) continue;

                                    // add the site
                                    usageEntry.AddNewSiteInfo(node, olru, cbwPort, vt, vtSpeJifDrop, lineChanId,
                                        Unit.UnitTypeByUnitTypeID(unit.TypeID));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders entries ascending by STS-1, then line VT, then line channel, so (0,2,5) comes
        /// before (0,3,0), which comes before (1,0,0). An entry of another type compares as 0
        /// against a UsageDs0Entry.
        /// </summary>
        private void SortResults()
        {
            ReportResults.Sort(delegate(EntriesBase.LogicalEntry entry1, EntriesBase.LogicalEntry entry2)
            {
                int result = 1;
                UsageDs0Entry ds0Entry1 = entry1 as UsageDs0Entry;
                UsageDs0Entry ds0Entry2 = entry2 as UsageDs0Entry;

                if (ds0Entry1 != null && ds0Entry2 == null)
                {
                    result = 0;
                }
                else if (ds0Entry1 == null && ds0Entry2 != null)
                {
                    result = 0;
                }
                else if (ds0Entry1 != null && ds0Entry2 != null)
                {
                    if (ds0Entry1.Sts1ID.Equals(ds0Entry2.Sts1ID))
                    {
                        if (ds0Entry1.LineVtID.Equals(ds0Entry2.LineVtID))
                        {
                            result = ds0Entry1.LineChID.CompareTo(ds0Entry2.LineChID);
                        }
                        else
                        {
                            result = ds0Entry1.LineVtID.CompareTo(ds0Entry2.LineVtID);
                        }
                    }
                    else
                    {
                        result = ds0Entry1.Sts1ID.CompareTo(ds0Entry2.Sts1ID);
                    }
                }

                return result;
            });
        }

        #endregion
    }
}
