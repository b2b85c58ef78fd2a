/*
 * Lists the free ports of one chosen port type on the selected nodes of a ring, one row per unit.
 * ExtractParameters gathers ring, node and port-type IDs. CalculateResults scans each selected
 * node, takes its units of that type and hands them to a type-specific Check method. That method
 * builds the free port names and passes them to AddUsageEntry, which records a
 * PortByPortTypeEntry. GetColumns and GetDataItems render the results with one marker column per
 * contributing node. All formatting members read SelectedRing and PortType, so CalculateResults
 * must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TrafficAnalyser.ReportBase;
using TrafficAnalyser.Helpers;
using NetworkModel;
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Availability
{
    public class AvailablePortByPortType : TrafficAnalyser.ReportBase.ReportAnalyserBase
    {
        #region "Constructors"
        public AvailablePortByPortType() : base()
        {
            // SelectedRing remains null until CalculateResults assigns it, so the title, alias and
            // formatting members need that call first.
            SelectedRing = null;
            ReportResults = new List<PhysicalEntry>();
        }
        #endregion

        #region "Properties"
        public override bool AllowMultipleNodes
        {
            get { return true; }
        }
        public override TrafficAnalyser.ReportBase.ReportAnalyserBase.ReportCategories Category
        {
            get { return ReportCategories.Available; }
        }

        public override string Description
        {
            get { return "Finds available PORTS by user-specified PORT TYPE at selected nodes."; }
        }

        public override string GenericTitle
        {
            get { return "By Port Type"; }
        }

        public override TrafficAnalyser.ReportBase.ReportAnalyserBase.ReportOrientation Orientation
        {
            get { return ReportOrientation.Port; }
        }

        public override string RingAlias
        {
            get { return SelectedRing.Alias; }
        }

        public override bool ShowNodesList
        {
            get { return true; }
        }

        public override bool ShowPortsList
        {
            get { return true; }
        }

        /// <summary>
        /// Node IDs filter which nodes CalculateResults scans and decide whether the title names
        /// nodes.
        /// </summary>
        protected List<ulong> SelectedNodeIDs { get; set; }
        /// <summary>
        /// These IDs are port-type values rather than port IDs. Only the first one is used, and it
        /// is converted to PortType.
        /// </summary>
        protected List<ulong> SelectedPortIDs { get; set; }
        protected List<ulong> SelectedRingIDs { get; set; }
        /// <summary>
        /// PortType is set in CalculateResults and also supplies the port-type text of the title.
        /// </summary>
        private PathElement.PortTypes PortType { get; set; }
        private List<PhysicalEntry> ReportResults { get; set; }
        private Ring SelectedRing { get; set; }
        #endregion

        #region "Inherited Methods"
        public override List<Column> GetColumns()
        {
            List<Column> _list = new List<Column>();

            // The five fixed info columns line up with the first five values of each row built in
            // GetDataItems.
            _list.Add(new Column("Unit Serial#", true, Column.ColumnTypes.Info, false));
            _list.Add(new Column("Unit Side", false, Column.ColumnTypes.Info, false));
            _list.Add(new Column("Unit Type", false, Column.ColumnTypes.Info, false));
            _list.Add(new Column("# of Free Ports", false, Column.ColumnTypes.Info, false));
            _list.Add(new Column("Port Names", false, Column.ColumnTypes.Info, false));

            // Node columns come from the current results, so only nodes that produced at least one
            // entry get a column. GetDataItems calls the same helper on the same list, which keeps
            // the column order and the row cells aligned.
            List<NodeInfo> _nodes = PhysicalEntry.GetUsedNodes(ReportResults);
            // now we need to add node columns
            if (_nodes.Count > 0)
            {
                foreach (NodeInfo _node in _nodes)
                    _list.Add(new Column(string.Format("Node {0}", _node.NodeNumber), true, Column.ColumnTypes.Node, false, _node));
            }
            return _list;
        }

        public override List<List<object>> GetDataItems()
        {
            List<List<object>> _outerList = new List<List<object>>();
            List<object> _subList;

            List<NodeInfo> _nodes = PhysicalEntry.GetUsedNodes(ReportResults);

            // Every entry reaches ReportResults through AddUsageEntry as a PortByPortTypeEntry,
            // which is why the foreach can cast the PhysicalEntry items this way.
            foreach (PortByPortTypeEntry _entry in ReportResults)
            {
                _subList = new List<object>();
                _subList.Add(Unit.UnitSerialNumToString(_entry.UnitSerialNumber));
                _subList.Add(Unit.SideAsString((Sides)_entry.Side, true, Unit.UnitLevelByUnitType(_entry.UnitType)));
                _subList.Add(Unit.UnitTypeNameByUnitType(_entry.UnitType));
                _subList.Add(_entry.PortNames.Count);
                string _usableNames = string.Empty;
                // Joins the names with ", ". For example, A, B and C become "A, B, C", and an
                // empty list leaves an empty string.
                foreach (string _currName in _entry.PortNames)
                    _usableNames = string.IsNullOrEmpty(_usableNames) ? _currName : string.Format("{0}, {1}", _usableNames, _currName);
                _subList.Add(_usableNames);

                // Each row gets one cell per node column: "*" when the entry belongs to that node
                // and an empty string otherwise, so every row matches the header width.
                foreach (NodeInfo _node in _nodes)
                {
                    bool _addedMarker = false;
                    foreach (NodeInfo _entryNode in _entry.Nodes)
                    {
                        if (_entryNode.NodeId == _node.NodeId)
                        {
                            _subList.Add("*");
                            _addedMarker = true;
                            break;
                        }
                    }

                    if (!_addedMarker)
                        _subList.Add(string.Empty);
                }
                _outerList.Add(_subList);
            }

            return _outerList;
        }

        public override string GetReportTitle()
        {
            // This uses the same rule as the VT report: nodes are named only for a partial
            // selection that yields a non-empty node list.
            if (ShowNodesList && SelectedNodeIDs.Count < SelectedRing.NodesPerRing)
            {
                string _nodeNameList = GetSelectedNodesNumsForTitle(SelectedRing, SelectedNodeIDs);
                if (_nodeNameList.Length > 0)
                {
                    return string.Format("{0} port for {1} in Ring {2}", PathElement.PortTypeAsString(PortType, true), _nodeNameList, SelectedRing.RingNumber);
                }
            }
            return string.Format("{0} port in Ring {1}", PathElement.PortTypeAsString(PortType, true), SelectedRing.RingNumber);
        }

        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            ReportResults.Clear();

            // The port-type parameter value is narrowed to int and then read as a PortTypes value.
            PortType = (PathElement.PortTypes)(int)SelectedPortIDs[0];

            Ring _ring;
            // Only the first selected ring ID is analysed.
            rings.TryGetValue(SelectedRingIDs[0], out _ring);

            SelectedRing = _ring;

            foreach (KeyValuePair<ulong, Node> _entry in _ring.Nodes)
            {
                // Only nodes that are both present and selected are scanned. Each node's units of
                // the chosen type are fetched once and passed to the matching Check method.
                if (_entry.Value != null && SelectedNodeIDs.Contains(_entry.Value.ID))
                {
                    Node _node = _entry.Value;
                    List<Unit> _selectedUnits = _node.GetUnitsByPortTypeID(PortType);

                    // Each supported port type has its own way of finding free ports. A port type
                    // without a case here adds no entries.
                    switch (PortType)
                    {
                        case PathElement.PortTypes.Cbw:
                            CheckCbwPorts(_selectedUnits, _node);
                            break;
                        case PathElement.PortTypes.Jif:
                            CheckJifPorts(_selectedUnits, _node);
                            break;
                        case PathElement.PortTypes.Jvt:
                            CheckJvtPorts(_selectedUnits, _node);
                            break;
                        case PathElement.PortTypes.VideoPort:
                            CheckVideoPorts(_selectedUnits, _node);
                            break;
                        case PathElement.PortTypes.Ether:
                            CheckEtherPorts(_selectedUnits, _node);
                            break;
                        case PathElement.PortTypes.Ds0:
                            CheckDs0Ports(_selectedUnits, _node);
                            break;
                    }
                }
            }
        }

        protected override void ExtractParameters(List<Parameter> parameters)
        {
            SelectedRingIDs = new List<ulong>();
            SelectedNodeIDs = new List<ulong>();
            SelectedPortIDs = new List<ulong>();

            // [0] = Ring, [1] = PortType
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
                    case Parameter.ParamType.PortTypeId:
                        SelectedPortIDs.Add(_param.Value);
                        break;
                }
            }
        }
        #endregion

        #region "Private Methods"
        private static List<string> GetCbwPorts(List<CbwPort> cbwPorts)
        {
            // A CBW port counts as free when its mode is DataNotInUse. Null ports and ports with
            // negative IDs are skipped, and the result is the list of their letters.
            return (from cbwPort in cbwPorts
                    where cbwPort != null && cbwPort.ID >= 0 && cbwPort.CbwMode == CbwPort.CbwModes.DataNotInUse
                    select CbwPort.GetCbwLetter(cbwPort.ID, false)).ToList();
        }

        private static List<string> GetJifPorts(List<VT> vts)
        {
            List<string> _JIFs = new List<string>();

            // Records usage for 4 JIF ports with 7 slots each. Only VTs flagged as assigned to a
            // JIF port count, and any port or slot index outside that grid is ignored.
            bool[,] _usedJifPorts = new bool[4, 7];
            foreach (VT _vt in vts)
            {
                if (_vt.JifPortVtAssigned)
                {
                    int _jifPort = _vt.JifPort;
                    int _jifSlot = _vt.JifSlot;

                    if (_jifPort > -1 && _jifPort < 4 && _jifSlot > -1 && _jifSlot < 7)
                        _usedJifPorts[_jifPort, _jifSlot] = true;
                }
            }

            // A JIF port is reported free only when none of its seven slots is used. For example,
            // if any slot of port index 1 is used, port 2 is omitted and ports 1, 3 and 4 are
            // listed with an X suffix.
            for (int _jifPortIndex = 0; _jifPortIndex <= _usedJifPorts.GetUpperBound(0); _jifPortIndex++)
            {
                bool _hasUsedSlot = false;
                for (int _jifSlot = 0; _jifSlot <= _usedJifPorts.GetUpperBound(1); _jifSlot++)
                {
                    if (_usedJifPorts[_jifPortIndex, _jifSlot])
                    {
                        _hasUsedSlot = true;
                        break;
                    }
                }
                if (!_hasUsedSlot)
                    _JIFs.Add(string.Format("{0}{1}X", PathElement.PortTypeAsString(PathElement.PortTypes.Jif, false), _jifPortIndex + 1));
            }
            return _JIFs;
        }

        private void AddUsageEntry(List<string> portNames, Node node, Unit selectedUnit)
        {
            // A unit with no free ports produces no row. Each entry records exactly one node, the
            // one being scanned.
            if (portNames.Count > 0)
            {
                PortByPortTypeEntry _entry = new PortByPortTypeEntry()
                {
                    UnitSerialNumber = selectedUnit.SerialNumber,
                    PortNames = portNames,
                    Side = (Sides)selectedUnit.Side,
                    UnitType = Unit.UnitTypeByUnitTypeID(selectedUnit.TypeID)
                };
                _entry.AddNewNodeInfo(node);
                ReportResults.Add(_entry);
            }
        }
        #endregion

        #region "Port Methods"
        private void CheckCbwPorts(List<Unit> selectedUnits, Node node)
        {
            // Each unit is treated as an OpticUnit. Units whose active configuration image has no
            // CBW port list are skipped.
            foreach (Unit _unit in selectedUnits)
            {
                OpticUnit _cbwUnit = _unit as OpticUnit;
                if (_cbwUnit.ActiveConfigImage.CbwPorts != null)
                    AddUsageEntry(GetCbwPorts(_cbwUnit.ActiveConfigImage.CbwPorts), node, _cbwUnit);
            }
        }

        private void CheckDs0Ports(List<Unit> selectedUnits, Node node)
        {
            foreach (Unit _unit in selectedUnits)
            {
                ChannelUnit _ds0Unit = _unit as ChannelUnit;
                // Only units whose capacity exceeds one channel are listed. Free channel indexes
                // are shown 1-based, so channel 0 appears as the first DS0.
                int _maxChans = _ds0Unit.PortCapacityByTypeID(_ds0Unit.TypeID);
                if (_maxChans > 1)
                {
                    List<int> _freeDs0s = _ds0Unit.GetAvailablePorts();
                    List<string> _usableNames = (from chan in _freeDs0s
                                                 select string.Format("{0}{1}", PathElement.PortTypeAsString(PathElement.PortTypes.Ds0, false), chan + 1)).ToList();
                    AddUsageEntry(_usableNames, node, _unit);
                }
            }
        }

        private void CheckEtherPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (Unit _unit in selectedUnits)
            {
                EtherUnit _etherUnit = _unit as EtherUnit;
                List<EtherPort> _freeEthers = _etherUnit.GetAvailableEtherPorts();
                // Port IDs are 0-based and shown 1-based, as other port types are.
                List<string> _usableNames = (from etherPort in _freeEthers select string.Format("{0}{1}", PathElement.PortTypeAsString(PathElement.PortTypes.Ether, false), etherPort.ID + 1)).ToList();
                AddUsageEntry(_usableNames, node, _unit);
            }
        }

        private void CheckJifPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (Unit _unit in selectedUnits)
            {
                List<VT> _vts = null;
                // Where the VTs come from depends on the unit level. Optic units use the first CBW
                // port of the active configuration image, and specialty JIF units use their own
                // first CBW port. Other levels, or units with no ports, are skipped.
                Unit.UnitLevels _level = Unit.UnitLevelByUnitTypeID(_unit.TypeID);

                switch (_level)
                {
                    case Unit.UnitLevels.Optic:
                        OpticUnit _cbwUnit = _unit as OpticUnit;
                        if (_cbwUnit != null && _cbwUnit.ActiveConfigImage != null && _cbwUnit.ActiveConfigImage.CbwPorts != null)
                            if (_cbwUnit.ActiveConfigImage.CbwPorts.Count > 0)
                                _vts = _cbwUnit.ActiveConfigImage.CbwPorts[0].VTs;
                        break;
                    case Unit.UnitLevels.SpecialtyJif:
                        SpeJifUnit _jifUnit = _unit as SpeJifUnit;
                        if (_jifUnit != null && _jifUnit.CbwPorts != null)
                            if (_jifUnit.CbwPorts.Count > 0)
                                _vts = _jifUnit.CbwPorts[0].VTs;
                        break;
                }
                if (_vts != null)
                    AddUsageEntry(GetJifPorts(_vts), node, _unit);
            }
        }

        private void CheckJvtPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (Unit _unit in selectedUnits)
            {
                JifUnit _jvtUnit = _unit as JifUnit;
                List<string> _jvtLetters = new List<string>();
                // Any JVT port not marked assigned is free and is listed by its letter.
                foreach (JvtPort _jvtPort in _jvtUnit.JvtPorts)
                {
                    if (!_jvtPort.Assigned)
                        _jvtLetters.Add(JvtPort.GetJvtLetter(_jvtPort.ID, false));
                }
                AddUsageEntry(_jvtLetters, node, _unit);
            }
        }

        private void CheckVideoPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (Unit _unit in selectedUnits)
            {
                VMapperUnit _video = _unit as VMapperUnit;
                List<VideoPort> _videoPorts = _video.GetAvailableVideoPorts();
                // Null entries in the available list are dropped, and IDs are shown 1-based as
                // with the other port types.
                List<string> _usableNames = (from port in _videoPorts where port != null select string.Format("{0}{1}", PathElement.PortTypeAsString(PathElement.PortTypes.VideoPort, false), port.ID + 1)).ToList();
                AddUsageEntry(_usableNames, node, _unit);
            }
        }
        #endregion

    }
}
