using System.Collections.Generic;
using System.Linq;

namespace TrafficAnalyser.Availability
{
    using EntriesBase;

    using NetworkModel;

    using Helpers;

    using ReportBase;

    /// <summary>
    ///   Implements the available PORTS BY UNIT TYPE report.
    /// </summary>
    public class AvailablePortByUnitType : ReportAnalyserBase
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="AvailablePortByUnitType" /> class.
        /// </summary>
        public AvailablePortByUnitType()
        {
            // SelectedRing stays null until CalculateResults runs, so RingAlias and GetReportTitle
            // must not be called before then.
            this.SelectedRing = null;
            // The result list is created once and cleared on each calculation, so references to it
            // stay valid across recalculations.
            this.ReportResults = new List<PhysicalEntry>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets a value indicating whether [allow multiple nodes].
        /// </summary>
        /// <value><c>true</c> if [allow multiple nodes]; otherwise, <c>false</c>.</value>
        public override bool AllowMultipleNodes
        {
            get
            {
                // Several nodes can be selected. Each entry records the node it came from, and
                // GetColumns adds one node column per distinct node.
                return true;
            }
        }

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
                return "Finds available PORTS suitable for a user-specified UNIT TYPE at selected nodes.";
            }
        }

        /// <summary>
        ///   Gets generic title used for display in trees, list headers and report selection menus.
        /// </summary>
        public override string GenericTitle
        {
            get
            {
                return "By Unit Type";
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
                return ReportOrientation.Port;
            }
        }

        /// <summary>
        ///   Displayed alias of the selected ring.
        /// </summary>
        public override string RingAlias
        {
            get
            {
                // This throws if read before CalculateResults has set SelectedRing, or if the ring
                // ID was not found in the ring dictionary.
                return this.SelectedRing.Alias;
            }
        }

        /// <summary>
        ///   Gets a value indicating whether to show the nodes list.
        /// </summary>
        /// <value><c>true</c> if the nodes list is to be shown; otherwise, <c>false</c>.</value>
        public override bool ShowNodesList
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        ///   Gets a value indicating whether to show the units list.
        /// </summary>
        /// <value><c>true</c> if the units list is to be shown; otherwise, <c>false</c>.</value>
        public override bool ShowUnitsList
        {
            get
            {
                return true;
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
        ///   The IDs of the units selected for the report.
        /// </summary>
        protected List<ulong> SelectedUnitIDs
        {
            get;
            set;
        }

        /// <summary>
        ///   The results to the report query.
        /// </summary>
        private List<PhysicalEntry> ReportResults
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

        /// <summary>
        ///   The unit type ID pertaining to the selected report units.
        /// </summary>
        private int UnitTypeID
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
            // The five info columns must stay in the same order as the values GetDataItems adds to
            // each row, because rows are positional.
            var columns = new List<Column>();
            columns.Add(new Column("Unit Serial#", true, Column.ColumnTypes.Info));
            columns.Add(new Column("Unit Side", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Port Type", false, Column.ColumnTypes.Info));
            columns.Add(new Column("# of Free Ports", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Port Names", false, Column.ColumnTypes.Info));
            // There is one node column per distinct node in the results, sorted by GetUsedNodes.
            // An empty result set gives no node columns.
            var usedNodes = PhysicalEntry.GetUsedNodes(ReportResults);
            if (usedNodes.Count > 0)
            {
                foreach (var node in usedNodes)
                {
                    columns.Add(new Column(string.Format("Node {0}", node.NodeNumber), true, Column.ColumnTypes.Node, false, node));
                }
            }

            return columns;
        }

        /// <summary>
        ///   Processes report results into data records.
        /// </summary>
        /// <returns>The ListView item source.</returns>
        public override List<List<object>> GetDataItems()
        {
            var dataItems = new List<List<object>>();
            // This must be the same node list, in the same order, that GetColumns used, so that
            // each marker lands under its own node column.
            var usedNodes = PhysicalEntry.GetUsedNodes(ReportResults);
            // The cast assumes every result is a PortByUnitTypeEntry. AddUsageEntry is the only
            // place that adds results.
            foreach (PortByUnitTypeEntry item in ReportResults)
            {
                var dataItem = new List<object>();
                dataItem.Add(Unit.UnitSerialNumToString(item.UnitSerialNumber));
                // The side text depends on the unit level of the selected unit type, not on the
                // individual unit.
                dataItem.Add(Unit.SideAsString(item.Side, true, Unit.UnitLevelByUnitTypeID(UnitTypeID)));
                dataItem.Add(PathElement.PortTypeAsString(item.PortType, true));
                // The count comes from the name list, so it always matches the joined names in the
                // next column.
                dataItem.Add(item.PortNames.Count);
                var ports = string.Empty;
                foreach (string port in item.PortNames)
                {
                    // This builds a comma-separated list. For example, names "A", "B", "C" become
                    // "A, B, C"; an empty list gives an empty string.
                    ports = string.IsNullOrEmpty(ports) ? port : string.Format("{0}, {1}", ports, port);
                }

                dataItem.Add(ports);
                // Each used node adds exactly one cell, either "*" or empty, so every row has as
                // many cells as there are columns.
                foreach (var usedNode in usedNodes)
                {
                    var found = false;
                    foreach (var foundNode in item.Nodes)
                    {
                        if (foundNode.NodeId == usedNode.NodeId)
                        {
                            dataItem.Add("*");
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        dataItem.Add(string.Empty);
                    }
                }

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
            // selected. Otherwise the title refers to the whole ring.
            if (this.ShowNodesList && this.SelectedNodeIDs.Count < this.SelectedRing.NodesPerRing)
            {
                var nodesStr = GetSelectedNodesNumsForTitle(this.SelectedRing, this.SelectedNodeIDs);
                if (nodesStr.Length > 0)
                {
                    return string.Format(
                        "{0} for {1} in Ring {2}", Unit.UnitTypeNameByUnitTypeID(this.UnitTypeID), nodesStr, this.SelectedRing.RingNumber);
                }
            }

            // This is also used when the node string comes back empty, even though only some of
            // the nodes were selected.
            return string.Format("Ports for {0} in Ring {1}", Unit.UnitTypeNameByUnitTypeID(this.UnitTypeID), this.SelectedRing.RingNumber);
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Calculates the report results.
        /// </summary>
        /// <param name="rings">A list of rings to be processed.</param>
        protected override void CalculateResults(Dictionary<ulong, Ring> rings)
        {
            // Results are cleared first, so repeated calculations do not add entries on top of
            // earlier ones.
            this.ReportResults.Clear();
            // Only the first selected unit type is used; any others in the list are ignored.
            this.UnitTypeID = (int)this.SelectedUnitIDs[0];
            Ring selectedRing;
            // If the ring ID is missing, selectedRing stays null and the loop below throws.
            rings.TryGetValue(this.SelectedRingIDs[0], out selectedRing);
            this.SelectedRing = selectedRing;
            var selectedUnitLevel = Unit.UnitLevelByUnitTypeID(this.UnitTypeID);
            var selectedUnitType = Unit.UnitTypeByUnitTypeID(this.UnitTypeID);
            // Here's a function applied to each node...
            foreach (var nodeKvp in selectedRing.Nodes)
            {
                // Null nodes are skipped, and so are nodes that were not selected. An empty node
                // selection therefore gives no results.
                if (nodeKvp.Value == null || !this.SelectedNodeIDs.Contains(nodeKvp.Value.ID))
                {
                    continue;
                }

                var node = nodeKvp.Value;
                // The unit level decides which port check is applied to all units of the chosen
                // type on this node.
                var selectedUnits = node.GetUnitsByUnitTypeID(this.UnitTypeID);
                switch (selectedUnitLevel)
                {
                    case Unit.UnitLevels.Optic:
                        // If it's a unit that holds CBW ports we can check its paths for free ports...
                        this.CheckOpticPorts(selectedUnits, node);
                        break;
                    case Unit.UnitLevels.SpecialtyJif:
                        this.CheckSpeJifPorts(selectedUnits, node);
                        break;
                    case Unit.UnitLevels.Jif:
                        // Jif-level units are split further by unit type. A type not listed here
                        // adds nothing.
                        switch (selectedUnitType)
                        {
                            case Unit.UnitTypes.A6000FourDsc:

                                // Nothing to report for DSC ports.
                                break;
                            case Unit.UnitTypes.A6000FourEth:
                            case Unit.UnitTypes.A6000EightEth:
                                this.CheckEtherPorts(selectedUnits, node);
                                break;
                            case Unit.UnitTypes.A6000TwoDsVms:
                            case Unit.UnitTypes.A6000FourDsVms:
                                this.CheckVideoPorts(selectedUnits, node);
                                break;
                        }

                        break;
                    case Unit.UnitLevels.Protocol:
                        // We check the VT ports on the unit - if any are unmapped, we list them...
                        if (selectedUnitType == Unit.UnitTypes.A6000FourDsc)
                        {
                            this.CheckVideoPorts(selectedUnits, node);
                        }
                        else
                        {
                            this.CheckJvtPorts(selectedUnits, node);
                        }

                        break;
                    case Unit.UnitLevels.Tributary:
                        this.CheckDs0Ports(selectedUnits, node);
                        break;
                }
            }
        }

        /// <summary>
        ///   Processes the report parameters from the generic input array.
        /// </summary>
        /// <param name="parameters">The standard report parameters.</param>
        protected override void ExtractParameters(List<Parameter> parameters)
        {
            // Parameter count and types are checked by the validation process...
            this.SelectedRingIDs = new List<ulong>();
            // The lists are rebuilt on every call, so parameters from an earlier run do not carry
            // over.
            this.SelectedNodeIDs = new List<ulong>();
            this.SelectedUnitIDs = new List<ulong>();
            foreach (var parameter in parameters)
            {
                // Parameter types other than these three are ignored.
                switch (parameter.Type)
                {
                    case Parameter.ParamType.RingId:
                        this.SelectedRingIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.NodeId:
                        this.SelectedNodeIDs.Add(parameter.Value);
                        break;
                    case Parameter.ParamType.UnitTypeId:
                        this.SelectedUnitIDs.Add(parameter.Value);
                        break;
                }
            }
        }
        #endregion

        #region Other Methods

        /// <summary>
        ///   Returns the names of free BRANCH or CBW ports on a CBW
        /// </summary>
        /// <param name="cbwPorts">The PATH ELEMENT to examine</param>
        /// <returns>The names of the port</returns>
        private static List<string> GetCbwPorts(List<CbwPort> cbwPorts)
        {
            // A CBW port counts as free only when it is non-null, its ID is not negative and its
            // mode is Undefined. Its name comes from its ID.
            return cbwPorts.Where(cbwPort => cbwPort != null && cbwPort.ID >= 0 && cbwPort.CbwMode == CbwPort.CbwModes.Undefined)
                .Select(cbwPort => CbwPort.GetCbwLetter(cbwPort.ID, false)).ToList();
        }

        /// <summary>
        ///   Returns the names of JIF ports on a OPTIC
        /// </summary>
        /// <param name="vts">The VTs to examine</param>
        /// <returns>The names of the JIF ports without assigned VTs.</returns>
        private static List<string> GetJifPorts(List<VT> vts)
        {
            var portNames = new List<string>();
            // The grid is 4 JIF ports by 7 slots. A cell is true when some VT is assigned to that
            // port and slot.
            var jifPortsUsed = new bool[4, 7];
            foreach (var vt in vts)
            {
                if (!vt.JifPortVtAssigned)
                {
                    continue;
                }

                var port = vt.JifPort;
                var slot = vt.JifSlot;
                // Port and slot values outside the grid are ignored rather than allowed to throw.
                if (port > -1 && port < 4 && slot > -1 && slot < 7)
                {
                    jifPortsUsed[port, slot] = true;
                }
            }

            // A JIF port is listed only when none of its 7 slots is marked. For example, with one
            // VT on port 1, slot 3, ports 2 to 4 are listed and port 1 is not.
            for (var i = 0; i <= jifPortsUsed.GetUpperBound(0); i++)
            {
                var portIsUsed = false;
                for (var j = 0; j <= jifPortsUsed.GetUpperBound(1); j++)
                {
                    if (!jifPortsUsed[i, j])
                    {
                        continue;
                    }

                    portIsUsed = true;
                    break;
                }

                if (!portIsUsed)
                {
                    // Names are 1-based: array index 0 is shown as port number 1, followed by "X".
                    portNames.Add(string.Format("{0}{1}X", PathElement.PortTypeAsString(PathElement.PortTypes.Jif, false), i + 1));
                }
            }

            return portNames;
        }

        /// <summary>
        /// Adds a new entry to the report result list.
        /// </summary>
        /// <param name="portNames">The names of all the available ports of the given port type.</param>
        /// <param name="node">What node the units with available ports are on.</param>
        /// <param name="selectedUnit">The unit that contains available ports of the given port type.</param>
        /// <param name="portType">The type of port being added.</param>
        private void AddUsageEntry(List<string> portNames, Node node, Unit selectedUnit, PathElement.PortTypes portType)
        {
            // A unit with no free ports of this type adds no row, so every entry has at least one
            // port name.
            if (portNames.Count > 0)
            {
                var usageEntry = new PortByUnitTypeEntry
                                     {
                                         UnitSerialNumber = selectedUnit.SerialNumber,
                                         PortNames = portNames,
                                         Side = (Sides)selectedUnit.Side,
                                         PortType = portType
                                     };
                // Each entry holds only the single node the unit sits on.
                usageEntry.AddNewNodeInfo(node);
                this.ReportResults.Add(usageEntry);
            }
        }

        /// <summary>
        /// Checks to see if the DSC has available ports.
        /// </summary>
        /// <param name="selectedUnits">The selected units.</param>
        /// <param name="node">The node.</param>
        private void CheckDs0Ports(List<Unit> selectedUnits, Node node)
        {
            foreach (var unit in selectedUnits)
            {
                var dsCard = unit as ChannelUnit;
                // Units whose capacity for their own type is 1 or less are skipped without listing
                // any ports.
                var portsFree = dsCard.PortCapacityByTypeID(dsCard.TypeID);
                if (portsFree <= 1)
                {
                    continue;
                }

                var channels = dsCard.GetAvailablePorts();
                var availablePorts = channels.Select(
                    chan => string.Format("{0}{1}", PathElement.PortTypeAsString(PathElement.PortTypes.Dsc, false), chan + 1)).ToList();
                this.AddUsageEntry(availablePorts, node, unit, PathElement.PortTypes.Dsc);
            }
        }

        /// <summary>
        /// Checks to see if the ETHER has available ports.
        /// </summary>
        /// <param name="selectedUnits">The selected units.</param>
        /// <param name="node">The node.</param>
        private void CheckEtherPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (var unit in selectedUnits)
            {
                var etherCard = unit as EtherUnit;
                var availablePorts = etherCard.GetAvailableEtherPorts();
                // Port IDs are 0-based and shown 1-based, as other port types are.
                var portNames = availablePorts.Select(etherPort => string.Format("{0}{1}", PathElement.PortTypeAsString(PathElement.PortTypes.Ether, false), etherPort.ID + 1)).ToList();
                this.AddUsageEntry(portNames, node, unit, PathElement.PortTypes.Ether);
            }
        }

        /// <summary>
        /// Checks to see if the JIF has available ports.
        /// </summary>
        /// <param name="selectedUnits">The selected units.</param>
        /// <param name="node">The node.</param>
        private void CheckJvtPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (var unit in selectedUnits)
            {
                var jifUnit = unit as JifUnit;
                var jvtNames = new List<string>();
                foreach (var jvtPort in jifUnit.JvtPorts)
                {
                    // Only JVT ports that are not assigned are listed.
                    if (jvtPort.Assigned)
                    {
                        continue;
                    }

                    jvtNames.Add(JvtPort.GetJvtLetter(jvtPort.ID, false));
                }

                this.AddUsageEntry(jvtNames, node, unit, PathElement.PortTypes.Jvt);
            }
        }

        /// <summary>
        /// Checks to see if the OPTIC has available CBW and JIF ports.
        /// </summary>
        /// <param name="selectedUnits">The selected units.</param>
        /// <param name="node">The node.</param>
        private void CheckOpticPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (var unit in selectedUnits)
            {
                var opticCard = unit as OpticUnit;
                // Units that are not optic units, or that have no active configuration image or no
                // CBW port list in it, are skipped.
                if (opticCard == null || opticCard.ActiveConfigImage == null || opticCard.ActiveConfigImage.CbwPorts == null)
                {
                    continue;
                }

                // Free CBW ports are reported with the Branch port type.
                this.AddUsageEntry(GetCbwPorts(opticCard.ActiveConfigImage.CbwPorts), node, opticCard, PathElement.PortTypes.Branch);
                // JIF availability is read from the VTs of the first CBW port only, and only when
                // there is at least one CBW port.
                if (opticCard.ActiveConfigImage.CbwPorts != null && opticCard.ActiveConfigImage.CbwPorts.Count > 0)
                {
                    this.AddUsageEntry(GetJifPorts(opticCard.ActiveConfigImage.CbwPorts[0].VTs), node, unit, PathElement.PortTypes.Jif);
                }
            }
        }

        /// <summary>
        /// Checks to see if the SPEJIF has available ports.
        /// </summary>
        /// <param name="selectedUnits">The selected units.</param>
        /// <param name="node">The node.</param>
        private void CheckSpeJifPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (var unit in selectedUnits)
            {
                var speJifCard = unit as SpeJifUnit;
                // This assumes every unit is a SpeJifUnit with at least one CBW port. JIF
                // availability is read from the first port's VTs.
                this.AddUsageEntry(GetJifPorts(speJifCard.CbwPorts[0].VTs), node, unit, PathElement.PortTypes.Jif);
            }
        }

        /// <summary>
        /// Checks to see if the VMAPPER has available ports.
        /// </summary>
        /// <param name="selectedUnits">The selected units.</param>
        /// <param name="node">The node.</param>
        private void CheckVideoPorts(List<Unit> selectedUnits, Node node)
        {
            foreach (var unit in selectedUnits)
            {
                var vMapCard = unit as VMapperUnit;
                var availablePorts = vMapCard.GetAvailableVideoPorts();
                // Null ports are dropped, and port IDs are shown 1-based.
                var portNames = availablePorts.Where(port => port != null).Select(port => string.Format("{0}{1}", PathElement.PortTypeAsString(PathElement.PortTypes.Dsv, false), port.ID + 1)).ToList();
                this.AddUsageEntry(portNames, node, unit, PathElement.PortTypes.Dsv);
            }
        }
        #endregion
    }
}
