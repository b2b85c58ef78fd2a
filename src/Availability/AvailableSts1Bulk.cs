namespace TrafficAnalyser.Availability
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using EntriesBase;

    using NetworkModel;

    using Helpers;

    using ReportBase;

    /// <summary>
    ///   Implements the available STS-1 BULK report.
    /// </summary>
    public class AvailableSts1Bulk : ReportAnalyserBase
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="AvailableSts1Bulk" /> class.
        /// </summary>
        public AvailableSts1Bulk()
        {
            // SelectedRing stays null until CalculateResults runs, and the column, row and title
            // methods all read it.
            this.SelectedRing = null;
            this.ReportResults = new List<LogicalEntry>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets the category of the report.
        /// </summary>
        /// <value>The report category.</value>
        public override ReportCategories Category
        {
            get
            {
                return ReportCategories.Available;
            }
        }

        /// <summary>
        ///   Gets the description of the report.
        /// </summary>
        /// <value>The report description.</value>
        public override string Description
        {
            get
            {
                return "Finds available STS-1/TUG-3s between selected sites.";
            }
        }

        /// <summary>
        ///   Gets generic title used for display in trees, list headers and report selection menus.
        /// </summary>
        public override string GenericTitle
        {
            get
            {
                return "STS-1 Circuits";
            }
        }

        /// <summary>
        ///   Gets the orientation of the report.
        /// </summary>
        /// <value>The report orientation.</value>
        public override ReportOrientation Orientation
        {
            get
            {
                return ReportOrientation.Traffic;
            }
        }

        /// <summary>
        ///   Gets the hierarchy this report processes.
        /// </summary>
        /// <value>The report hierarchy.</value>
        public override ReportHierarchies ReportHierarchy
        {
            get
            {
                return ReportHierarchies.STS;
            }
        }

        /// <summary>
        ///   Displayed alias of the selected ring.
        /// </summary>
        public override string RingAlias
        {
            get
            {
                return this.SelectedRing.Alias;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        ///   The IDs of the nodes selected for the report.
        /// </summary>
        protected List<ulong> SelectedNodeIDs
        {
            get;
            set;
        }

        /// <summary>
        ///   The IDs of the rings selected for the report.
        /// </summary>
        protected List<ulong> SelectedRingIDs
        {
            get;
            set;
        }

        /// <summary>
        ///   The results to the report query.
        /// </summary>
        private List<LogicalEntry> ReportResults
        {
            get;
            set;
        }

        /// <summary>
        ///   The ring pertaining to the selected report rings.
        /// </summary>
        private Ring SelectedRing
        {
            get;
            set;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///   Gets the result set columns.
        /// </summary>
        /// <returns>A list of column headers.</returns>
        public override List<Column> GetColumns()
        {
            var columns = new List<Column>();
            // STM-1 rings get an extra leading STS-3 column. GetDataItems must add a matching
            // extra cell for the same rate.
            if (this.SelectedRing.OpticRate == OpticUnit.OpticRates.Stm1)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info));
            }

            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info));
            columns.Add(new Column("STS-1 Type", false, Column.ColumnTypes.Info));
            return columns;
        }

        /// <summary>
        ///   Processes report results into data records.
        /// </summary>
        /// <returns>The ListView item source.</returns>
        public override List<List<object>> GetDataItems()
        {
            var dataItems = new List<List<object>>();
            foreach (AvailableSts1BulkEntry item in this.ReportResults)
            {
                var dataItem = new List<object>();
                
                    // STS-3s & STS-1 - Row output is statically specified - the alternatives can't be decided at declaration...
                if (this.SelectedRing.OpticRate == OpticUnit.OpticRates.Stm1)
                {
                    // A 0-based STS-1 ID is split into a 1-based STS-3 group and a 1-based STS-1
                    // position within it. For example, ID 4 gives STS-3 2, STS-1 2.
                    dataItem.Add((item.Sts1ID / 3) + 1);
                    dataItem.Add(item.Sts1ID % 3 + 1);
                }
                else
                {
                    // STS-1 only...
                    dataItem.Add(item.Sts1ID + 1);
                }

                // Every result is created with IsBulk set to true, so this column always shows
                // "Bulk".
                dataItem.Add(item.IsBulk ? "Bulk" : "VT");
                dataItems.Add(dataItem);
            }

            return dataItems;
        }

        /// <summary>
        ///   Returns the report title.
        /// </summary>
        /// <returns>The report title.</returns>
        public override string GetReportTitle()
        {
            // Specific nodes are named in the title only when fewer than all the ring's nodes are
            // selected.
            if (this.ShowNodesList && this.SelectedNodeIDs.Count < this.SelectedRing.NodesPerRing)
            {
                var nodesStr = GetSelectedNodesNumsForTitle(this.SelectedRing, this.SelectedNodeIDs);
                if (nodesStr.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", this.GenericTitle, nodesStr, this.SelectedRing.RingNumber);
                }
            }

            return string.Format("{0} in Ring {1}", this.GenericTitle, this.SelectedRing.RingNumber);
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Calculates the report results.
        /// </summary>
        /// <param name="rings">A list of rings to be processed.</param>
        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            // Results are cleared first, so a recalculation replaces the earlier results instead
            // of adding to them.
            this.ReportResults.Clear();
            Ring selectedRing;
            // Only the first ring ID is used. If it is missing, selectedRing is null and the
            // following reads throw.
            rings.TryGetValue(this.SelectedRingIDs[0], out selectedRing);
            this.SelectedRing = selectedRing;
            // Container to keep track of the STS-1s which are already in use...
            var sts1Count = Sts1.Sts1CountByOpticRate(this.SelectedRing.OpticRate);
            // There is one row per STS-1 and 28 VT slots in each row. A cell is marked true when
            // that VT is in use by any optic unit on any node.
            var usedVts = new bool[sts1Count, 28];
            // This flag is set for any STS-1 that is not bulk on any optic unit. Such an STS-1 is
            // never reported.
            var nonBulkSts1s = new bool[sts1Count];
            // Here's a function applied to each node...
            foreach (var nodeKvp in selectedRing.Nodes)
            {
                if (nodeKvp.Value == null)
                {
                    continue;
                }

                var node = nodeKvp.Value;
                var opticUnits = node.OpticUnits;
                // foreach OPTIC unit...
                foreach (var opticUnit in opticUnits)
                {
                    // Mark all STS-1s not assigned as BULK...
                    foreach (var sts1 in opticUnit.ActiveConfigImage.STS1s)
                    {
                        if (sts1.IsBulk)
                        {
                            continue;
                        }

                        // sts1.ID is used directly as an index, so it must be below the STS-1
                        // count for the ring's optic rate.
                        nonBulkSts1s[sts1.ID] = true;
                    }

                    // Check for all subpaths in the OPTIC unit configuration...
                    foreach (var cbwPort in opticUnit.ActiveConfigImage.CbwPorts)
                    {
                        // Check SPE paths passing through this OPTIC...
                        byte cbw;
                        switch (cbwPort.CbwMode)
                        {
                            case CbwPort.CbwModes.BulkLinear:
                                // A bulk port with ID 0 or less, or one that does not feed an
                                // SpeJif unit, has its own VTs checked directly.
                                if (cbwPort.ID <= 0 || Unit.UnitLevelByUnitTypeID(cbwPort.UnitTypeID) != Unit.UnitLevels.SpecialtyJif)
                                {
                                    this.CheckVts(ref usedVts, cbwPort.VTs);
                                    break;
                                }

                                // Bulk SPE JIF...
                                cbw = CbwPort.SubpathCbwFromCbwPortIndex(cbwPort.ID, Unit.UnitTypeByUnitTypeID(opticUnit.TypeID), (int)opticUnit.Option);
                                // The SPE JIF unit is found from a channel-level subpath built
                                // from the optic's side and the CBW derived from this port.
                                var speSubpath = new Subpath(Subpath.PathLevel.Channel, opticUnit.Side, cbw, 0, 0, 0, 0);
                                // The cast throws if the unit found is some other type. A null
                                // result is tolerated by the check below.
                                var speUnit = (SpeJifUnit)node.FindUnitBySubpath(speSubpath.Value);
                                if (speUnit != null && speUnit.CbwPorts != null && speUnit.CbwPorts.Count > 0)
                                {
                                    var speCbwPort = speUnit.CbwPorts[0];
                                    // VT usage is judged together with the SPE unit's VTs, which
                                    // are indexed by the optic VT's ID.
                                    this.CheckVts(ref usedVts, cbwPort.VTs, true, speCbwPort.VTs);
                                }

                                break;
                            case CbwPort.CbwModes.PortLinear:
                                this.CheckVts(ref usedVts, cbwPort.VTs);
                                break;
                            case CbwPort.CbwModes.VcaLinear:
                            case CbwPort.CbwModes.VcgLinear:
                            case CbwPort.CbwModes.VcgGlobal:
                            case CbwPort.CbwModes.LcasLinear:
                            case CbwPort.CbwModes.LcasGlobal:
                            case CbwPort.CbwModes.FriendsLinear:
                            case CbwPort.CbwModes.FriendsGlobal:

                                // Concatenated or friends...
                                if (cbwPort.VtDataOnPort)
                                {
                                    // ... with VT data...
                                    this.CheckVts(ref usedVts, cbwPort.VTs);
                                }

                                // ... using CBW slots...
                                if (cbwPort.CbwSlots != null)
                                {
                                    foreach (var cbwSlot in cbwPort.CbwSlots)
                                    {
                                        // Unassigned or hairpinned slots do not use capacity.
                                        if (!cbwSlot.Assigned || cbwSlot.Hairpinned)
                                        {
                                            continue;
                                        }

                                        var index = Sts1.Sts1FromCbwSlot(cbwSlot, this.SelectedRing.OpticRate);
                                        // A negative index means the slot does not map to an STS-1
                                        // at this rate, so it is skipped.
                                        if (index < 0)
                                        {
                                            continue;
                                        }

                                        // A concatenated slot takes up the whole STS-1, so all 28
                                        // VT cells are marked.
                                        for (var i = 0; i < 28; i++)
                                        {
                                            usedVts[index, i] = true;
                                        }
                                    }
                                }

                                break;
                        }
                    }
                }
            }

            // Generate result entries...
            for (var i = 0; i < sts1Count; i++)
            {
                // An STS-1 is reported only when it is not flagged as non-bulk and none of its 28
                // VT cells is marked.
                if (nonBulkSts1s[i])
                {
                    continue;
                }

                var sts1HasUsedVt = false;
                for (var j = 0; j <= usedVts.GetUpperBound(1); j++)
                {
                    if (!usedVts[i, j])
                    {
                        continue;
                    }

                    sts1HasUsedVt = true;
                    break;
                }

                if (sts1HasUsedVt)
                {
                    continue;
                }

                this.ReportResults.Add(new AvailableSts1BulkEntry { Sts1ID = i, IsBulk = true });
            }

            // Sorting relies on the ordering defined by LogicalEntry.
            this.ReportResults.Sort();
        }

        /// <summary>
        ///   Processes the report parameters from the generic input array.
        /// </summary>
        /// <param name="parameters">The standard report parameters.</param>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            // Parameter count and types are checked by the validation process...
            this.SelectedRingIDs = new List<ulong>();
            this.SelectedNodeIDs = new List<ulong>();
            foreach (var parameter in parameters)
            {
                switch (parameter.Type)
                {
                    case Parameter.ParamType.RingId:
                        this.SelectedRingIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        this.SelectedNodeIDs.Add(parameter.Value);
                        break;
                }
            }
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Checks the channel assignments to see if a STS-1 is available or not.
        /// </summary>
        /// <param name="usedVts">Sts-3 x 28 or Sts-1 1 x 28.</param>
        /// <param name="opticVts">The VTs to check for usage.</param>
        /// <param name="checkSpe">If an SPE VT should also be examined.</param>
        /// <param name="speVts">A spe VT.</param>
        private void CheckVts(ref bool[,] usedVts, List<VT> opticVts, bool checkSpe = false, List<VT> speVts = null)
        {
            // Only VTs with a non-negative ID that are assigned and not hairpinned can mark
            // capacity.
            foreach (var opticVt in opticVts.Where(opticVt => opticVt.ID >= 0 && opticVt.Assigned && !opticVt.Hairpinned))
            {
                if (checkSpe && speVts != null)
                {
                    // Got to check for JIF ports...
                    var speVt = speVts[opticVt.ID];
                    // A drop VT without a JIF port assignment carries no traffic, so it does not
                    // use the STS-1.
                    if (speVt.IsDrop && !speVt.JifPortVtAssigned)
                    {
                        continue;
                    }
                }
                else
                {
                    // Not connected to MPB, so ignore JIF...
                    if (opticVt.IsDrop && !opticVt.JifPortVtAssigned)
                    {
                        continue;
                    }
                }

                var index = Sts1.Sts1FromCbwVt(opticVt, this.SelectedRing.OpticRate);
                var vtIndex = opticVt.Vt;
                // Negative STS-1 or VT indexes are skipped. Indexes beyond the array bounds are
                // not checked.
                if (index > -1 && vtIndex > -1)
                {
                    usedVts[index, vtIndex] = true;
                }
            }
        }
        #endregion
    }
}
