/*
 * Lists the VT/TU capacity that is still free in one ring. ExtractParameters collects the ring and
 * node IDs. CalculateResults scans every node's optic units and records usage in one shared
 * matrix: CheckVts marks single VTs, and assigned CBW slots mark whole STS-1s. It then turns the
 * free cells into AvailableLineVtEntry rows, which GetColumns, GetDataItems and GetReportTitle
 * format. CalculateResults must run before those formatting members, because it sets SelectedRing
 * and they all read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.EntriesBase;
using NetworkModel;

namespace TrafficAnalyser.Availability
{
    public class AvailableLineVt : TrafficAnalyser.ReportBase.ReportAnalyserBase
    {
        #region "Constructors"

        public AvailableLineVt() : base()
        {
            // SelectedRing stays null until CalculateResults assigns it, so RingAlias, GetColumns,
            // GetDataItems and GetReportTitle all depend on that call having happened first.
            SelectedRing = null;
            ReportResults = new List<AvailableLineVtEntry>();
        }

        #endregion

        #region "Properties"

        public override TrafficAnalyser.ReportBase.ReportAnalyserBase.ReportCategories Category
        {
            get { return TrafficAnalyser.ReportBase.ReportAnalyserBase.ReportCategories.Available; }
        }

        public override string Description
        {
            get { return "Finds available VT/TU's between selected sites"; }
        }

        public override string GenericTitle
        {
            get { return "VT Circuits"; }
        }

        public override TrafficAnalyser.ReportBase.ReportAnalyserBase.ReportOrientation Orientation
        {
            get { return TrafficAnalyser.ReportBase.ReportAnalyserBase.ReportOrientation.Traffic; }
        }

        public override ReportHierarchies ReportHierarchy
        {
            get { return ReportHierarchies.VT; }
        }

        public override string RingAlias
        {
            get { return SelectedRing.Alias; }
        }

        /// <summary>
        /// Node IDs affect only the title wording here. The availability calculation scans every
        /// node of the ring whatever is selected.
        /// </summary>
        protected List<ulong> SelectedNodeIDs { get; set; }
        /// <summary>
        /// CalculateResults reads only the first entry of this list.
        /// </summary>
        protected List<ulong> SelectedRingIDs { get; set; }
        private List<AvailableLineVtEntry> ReportResults { get; set; }
        private Ring SelectedRing { get; set; }

        #endregion

        public override List<Column> GetColumns()
        {
            List<Column> _list = new List<Column>();
            // The STS-3 column appears only for the Vts_48 rate. This matches the extra leading
            // value that GetDataItems emits for that rate, so the header count and the row width
            // stay equal.
            if (SelectedRing.OpticRate == OpticUnit.OpticRates.Vts_48)
                _list.Add(new Column("STS-3", true, Column.ColumnTypes.Info, false));
            _list.Add(new Column("STS-1", true, Column.ColumnTypes.Info, false));
            _list.Add(new Column("STS-1 Type", false, Column.ColumnTypes.Info, false));
            _list.Add(new Column("Line VT", true, Column.ColumnTypes.Info, false));

            return _list;
        }

        public override List<List<object>> GetDataItems()
        {
            List<List<object>> _outerList = new List<List<object>>();
            List<object> _subList;

            foreach (AvailableLineVtEntry _subItem in ReportResults)
            {
                _subList = new List<object>();
                if (SelectedRing.OpticRate == OpticUnit.OpticRates.Vts_48)
                {
                    // For Vts_48, the zero-based Sts1ID is split into a 1-based STS-3 group of
                    // three and a 1-based position within that group. For example, Sts1ID 7 gives
                    // STS-3 3 and STS-1 2.
                    _subList.Add(_subItem.Sts1ID / 3 + 1);
                    _subList.Add((_subItem.Sts1ID % 3) + 1);
                }
                else
                {
                    // Other rates show the STS-1 as a single 1-based number, so Sts1ID 0 displays
                    // as 1.
                    _subList.Add(_subItem.Sts1ID + 1);
                }
                _subList.Add(_subItem.IsBulk ? "Bulk" : "VT");
                // Range entries already carry 1-based bounds (1-28), while single entries carry a
                // zero-based LineVtID that is shifted by one for display.
                if (_subItem.UseRange)
                    _subList.Add(string.Format("{0}-{1}", _subItem.VtRange.Start, _subItem.VtRange.End));
                else
                    _subList.Add(_subItem.LineVtID + 1);
                _outerList.Add(_subList);
            }

            return _outerList;
        }

        public override string GetReportTitle()
        {
            // Node numbers go into the title only when fewer than all of the ring's nodes are
            // selected and the helper returns a non-empty list. Otherwise the title covers the
            // whole ring.
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string _nodeNameList = GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);
                if (_nodeNameList.Length > 0)
                {
                    return string.Format("{0} for {1} in Ring {2}", GenericTitle, _nodeNameList, SelectedRing.RingNumber);
                }
            }
            return string.Format("{0} in Ring {1}", GenericTitle, SelectedRing.RingNumber);
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            // Clearing first keeps repeated runs from piling entries on top of earlier results.
            ReportResults.Clear();

            Ring _ring;
            // Only the first selected ring ID is analysed. The ring found here is the one all
            // later formatting refers to.
            rings.TryGetValue(SelectedRingIDs[0], out _ring);

            SelectedRing = _ring;

            // The matrix has one row per STS-1 at the ring's optic rate and 28 VT columns in each
            // row. A true cell means that VT is in use at some node of the ring.
            int _maxSts1 = Sts1.Sts1CountByOpticRate(SelectedRing.OpticRate);
            bool[,] _usedVts = new bool[_maxSts1, 28];
            // An STS-1 is flagged non-bulk if any optic unit on any node reports it as non-bulk.
            bool[] _nonBulkSts1s = new bool[_maxSts1];

            Node _node;
            List<OpticUnit> _opticUnits;
            // Usage is merged across every node in the ring, so a VT counts as used if any node
            // uses it. Null node entries are skipped.
            foreach (KeyValuePair<ulong, Node> _entry in _ring.Nodes)
            {
                if (_entry.Value != null)
                {
                    _node = _entry.Value;
                    _opticUnits = _node.OpticUnits;
                    foreach (OpticUnit _oUnit in _opticUnits)
                    {
                        foreach (Sts1 _sts1 in _oUnit.ActiveConfigImage.STS1s)
                        {
                            if (!_sts1.IsBulk)
                                _nonBulkSts1s[_sts1.ID] = true;
                        }

                        foreach (CbwPort _port in _oUnit.ActiveConfigImage.CbwPorts)
                        {
                            // TU-11 and TU-12 ports mark the VTs they carry. The data and line
                            // modes listed below mark VTs only when the port carries VT data, and
                            // they also consume whole STS-1s through their slots. Any other mode
                            // contributes nothing.
                            switch (_port.CbwMode)
                            {
                                case CbwPort.CbwModes.TU_11:
                                    CheckVts(ref _usedVts, _port.VTs);
                                    break;
                                case CbwPort.CbwModes.TU_12:
                                    CheckVts(ref _usedVts, _port.VTs);
                                    break;
                                case CbwPort.CbwModes.DS3E3:
                                case CbwPort.CbwModes.Ds1:
                                case CbwPort.CbwModes.E1:
                                case CbwPort.CbwModes.EC1:
                                case CbwPort.CbwModes.Ether1_100:
                                case CbwPort.CbwModes.Eether1_1GB:
                                case CbwPort.CbwModes.FC_SM:
                                    if (_port.VtDataOnPort)
                                        CheckVts(ref _usedVts, _port.VTs);
                                    if (_port.CbwSlots != null)
                                    {
                                        foreach (CbwSlot _slot in _port.CbwSlots)
                                        {
                                            // Each assigned, non-hairpinned slot marks all 28 VTs
                                            // of its STS-1 as used. A negative STS-1 from
                                            // Sts1FromCbwSlot means no STS-1 applies, and the slot
                                            // is ignored.
                                            if (_slot.Assigned && !_slot.Hairpinned)
                                            {
                                                int _coveredSts1 = Sts1.Sts1FromCbwSlot(_slot, SelectedRing.OpticRate);
                                                if (_coveredSts1 >= 0)
                                                {
                                                    for (int _vtCounter = 0; _vtCounter < 28; _vtCounter++)
                                                    {
                                                        _usedVts[_coveredSts1, _vtCounter] = true;

                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Create the entries
            for (int _sts1Counter = 0; _sts1Counter < _maxSts1; _sts1Counter++)
            {
                // A non-bulk STS-1 that is completely free becomes one Bulk entry covering VTs
                // 1-28. Otherwise each free VT is listed on its own as a VT entry. For example,
                // with VTs 0 and 5 used, 26 entries are produced with LineVtID 1-4 and 6-27.
                if (_nonBulkSts1s[_sts1Counter])
                {
                    int _freeVtsInSts1 = 0;
                    // GetUpperBound(1) is 27, so these loops visit all 28 VT columns.
                    for (int _compVt = 0; _compVt <= _usedVts.GetUpperBound(1); _compVt++)
                    {
                        if (!_usedVts[_sts1Counter, _compVt])
                            _freeVtsInSts1++;
                    }

                    if (_freeVtsInSts1 == _usedVts.GetUpperBound(1) + 1)
                    {
                        // we need to report the entire STS-1 as a Bulk
                        ReportResults.Add(new AvailableLineVtEntry() { Sts1ID = _sts1Counter, IsBulk = true, UseRange = true, VtRange = new Range() { Start = 1, End = 28 } });
                    }
                    else
                    {
                        // we need to report Bulk/VTs
                        for (int _vtCounter = 0; _vtCounter <= _usedVts.GetUpperBound(1); _vtCounter++)
                        {
                            if (!_usedVts[_sts1Counter, _vtCounter])
                                ReportResults.Add(new AvailableLineVtEntry() { LineVtID = _vtCounter, Sts1ID = _sts1Counter, UseRange = false, IsBulk = false });
                        }
                    }
                }
                else
                {
                    // For a bulk STS-1, no used VT at all gives a single 1-28 range entry. If some
                    // VTs are taken, the remaining free VTs are listed individually but keep
                    // IsBulk true, so their type column still reads Bulk.
                    bool _hasUsedVts = false;
                    for (int _vtCounter = 0; _vtCounter <= _usedVts.GetUpperBound(1); _vtCounter++)
                    {
                        if (_usedVts[_sts1Counter, _vtCounter])
                        {
                            _hasUsedVts = true;
                            break;
                        }
                    }
                    if (_hasUsedVts == false)
                        ReportResults.Add(new AvailableLineVtEntry() { Sts1ID = _sts1Counter, IsBulk = true, UseRange = true, VtRange = new Range() { Start = 1, End = 28 } });
                    else
                    {
                        // we need to report Bulk/VTs
                        for (int _vtCounter = 0; _vtCounter <= _usedVts.GetUpperBound(1); _vtCounter++)
                        {
                            if (!_usedVts[_sts1Counter, _vtCounter])
                                ReportResults.Add(new AvailableLineVtEntry() { LineVtID = _vtCounter, Sts1ID = _sts1Counter, UseRange = false, IsBulk = true });
                        }
                    }
                }
            }
        }

        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            // Both lists are rebuilt on every call, so IDs from a previous run do not carry over.
            // Parameters of any other type are ignored.
            SelectedNodeIDs = new List<ulong>();

            // [0] = Ring, [1] = Node
            foreach (Parameter _param in parameters)
            {
                switch (_param.Type)
                {
                    case Parameter.ParamType.RingId:
                        SelectedRingIDs.Add(_param.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        SelectedNodeIDs.Add(_param.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Marks entries in the shared used-VT matrix for each VT that has a non-negative ID, is
        /// assigned and is not hairpinned. The VT is recorded only when both the mapped STS-1 index
        /// and its VT number are non-negative. The mapping reads SelectedRing.OpticRate, so
        /// SelectedRing must be set before this is called.
        /// </summary>
        private void CheckVts(ref bool[,] usedVts, IEnumerable<VT> opticVts)
        {
            foreach (VT _vt in opticVts)
            {
                if (_vt.ID >= 0 && _vt.Assigned && !_vt.Hairpinned)
                {
                    int _sts1 = Sts1.Sts1FromCbwVt(_vt, SelectedRing.OpticRate);
                    int _vtNum = _vt.Vt;
                    if (_sts1 > -1 && _vtNum > -1)
                        usedVts[_sts1, _vtNum] = true;
                }
            }
        }
    }
}
