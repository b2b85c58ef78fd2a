using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Availability;
using TrafficAnalyser.EntriesBase;
using TrafficAnalyser.Helpers;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// The circuit trace shared by the By Bandwidth and By Unit and Port reports: every line
    /// position dropped in a ring, with one site per node that drops it.
    /// </summary>
    public static class CircuitTraceHelper
    {
        /// <summary>
        /// Traces the circuits dropped by the optics of a ring: an assigned, not hairpinned VT on a
        /// CBW port of the active config image, or of the backup image of optics with ATR
        /// supported and enabled. A framed or clear-channel DS1 on a JIF port gives one circuit per
        /// line DS0 channel that the JVT channels of its JIF slot carry; any other dropped VT, or a
        /// DS1 that gives no such channel, is one circuit with no line channel. Only the drops that
        /// keepDrop accepts add sites.
        /// </summary>
        public static List<AvailableDs0Entry> CalculateResults(Ring ring, bool isActiveImage, Func<Node, Sides, Unit.UnitTypes, bool> keepDrop = null)
        {
            var results = new List<AvailableDs0Entry>();

            foreach (var nodeKvp in ring.Nodes)
            {
                var node = nodeKvp.Value;

                if (node == null)
                {
                    continue;
                }

                foreach (var opticUnit in node.OpticUnits)
                {
                    if (!isActiveImage && (!opticUnit.SupportsAtr || !opticUnit.AtrEnabled))
                    {
                        continue;
                    }

                    var configImage = isActiveImage ? opticUnit.ActiveConfigImage : opticUnit.BackupConfigImage;

                    foreach (var cbwPort in configImage.CbwPorts)
                    {
                        foreach (var vtDrop in cbwPort.VTs)
                        {
                            if (!vtDrop.Assigned || vtDrop.Hairpinned)
                            {
                                continue;
                            }

                            int lineSts1Id = Sts1.Sts1FromCbwVt(vtDrop, node.OpticRate);

                            if (lineSts1Id < 0)
                            {
                                continue;
                            }

                            var vtSpeJifDrop = SpeJifUnit.GetSpeJifDropVt(cbwPort.CbwMode, opticUnit, node, cbwPort, vtDrop.ID);
                            var unitType = Unit.UnitTypeByUnitTypeID(vtSpeJifDrop != null ? vtSpeJifDrop.UnitTypeID : vtDrop.UnitTypeID);

                            if (keepDrop != null && !keepDrop(node, (Sides)opticUnit.Side, unitType))
                            {
                                continue;
                            }

                            // A drop that does not point to a JIF port has no JIF.
                            var jif = (unitType == Unit.UnitTypes.FramedDS1 || unitType == Unit.UnitTypes.ClearChannelDS1) &&
                                !(vtDrop.IsDrop && !vtDrop.JifPortVtAssigned)
                                ? node.FindJifUnit(opticUnit, cbwPort.ID, vtDrop, vtSpeJifDrop)
                                : null;
                            int jifSlotId = jif != null ? jif.GetJifSlotIdForDropVt(vtDrop.ID) : -1;
                            bool carried = false;

                            foreach (var jvtPort in jifSlotId < 0 ? Enumerable.Empty<JvtPort>() : jif.JvtPorts.Where(port => port != null && port.Channels != null))
                            {
                                foreach (var jvtChannel in jvtPort.Channels)
                                {
                                    if (jvtChannel != null && jvtChannel.Assigned && jvtChannel.Slot == jifSlotId &&
                                        jvtChannel.LineChannel > -1 && jvtChannel.LineChannel < 24)
                                    {
                                        AddSite(results, node, opticUnit, cbwPort, vtDrop, vtSpeJifDrop, lineSts1Id, jvtChannel.LineChannel,
                                            jvtChannel.ID, jvtPort.Mode, unitType);
                                        carried = true;
                                    }
                                }
                            }

                            if (!carried)
                            {
                                AddSite(results, node, opticUnit, cbwPort, vtDrop, vtSpeJifDrop, lineSts1Id, -1, -1, JvtPort.JvtModes.Undefined, unitType);
                            }
                        }
                    }
                }
            }

            // Ordered by STS-1, then line VT, then line channel.
            return results.OrderBy(entry => entry.Sts1ID).ThenBy(entry => entry.LineVtID).ThenBy(entry => entry.LineChID).ToList();
        }

        /// <summary>
        /// STS-3 (on STS-3 rings), the line position, the drop of the first site, then one column
        /// per node that drops any of the circuits.
        /// </summary>
        public static List<Column> GetColumns(Ring ring, List<AvailableDs0Entry> results)
        {
            var columns = new List<Column>();

            if (ring.OpticRate == OpticUnit.OpticRates.Rate_STS3)
            {
                columns.Add(new Column("STS-3", true, Column.ColumnTypes.Info));
            }

            columns.Add(new Column("STS-1", true, Column.ColumnTypes.Info));
            columns.Add(new Column("Line VT", true, Column.ColumnTypes.Info));
            columns.Add(new Column("Drop VT", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Unit Type", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Port Mode", false, Column.ColumnTypes.Info));
            columns.Add(new Column("Line CH", true, Column.ColumnTypes.Info));

            foreach (var site in LogicalEntry.GetUsedNodes(results.Cast<LogicalEntry>().ToList()))
            {
                columns.Add(new Column(string.Format("Node {0}", site.Node.NodeNumber), true, Column.ColumnTypes.Node, false, site.Node));
            }

            return columns;
        }

        /// <summary>
        /// One row per circuit, lined up with GetColumns; a node's cell shows the side(s) it drops
        /// the circuit on.
        /// </summary>
        public static List<List<object>> GetDataItems(Ring ring, List<AvailableDs0Entry> results)
        {
            var dataItems = new List<List<object>>();
            var usedNodes = LogicalEntry.GetUsedNodes(results.Cast<LogicalEntry>().ToList());

            foreach (var entry in results)
            {
                var row = new List<object>();

                if (ring.OpticRate == OpticUnit.OpticRates.Rate_STS3)
                {
                    row.Add((entry.Sts1ID / 3) + 1);
                    row.Add((entry.Sts1ID % 3) + 1);
                }
                else
                {
                    row.Add(entry.Sts1ID + 1);
                }

                row.Add(entry.LineVtID + 1);
                row.Add(entry.DropVtID + 1);
                row.Add(entry.UnitType == Unit.UnitTypes.Unknown ? "-" : Unit.UnitTypeNameByUnitType(entry.UnitType));
                row.Add(JvtPort.JvtModeAsString(entry.PortModeType));
                row.Add(entry.LineChID < 0 ? (object)"-" : entry.LineChID + 1);

                foreach (var usedNode in usedNodes)
                {
                    var site = entry.Sites.FirstOrDefault(siteInfo => siteInfo.Node.NodeId == usedNode.Node.NodeId);
                    row.Add(site != null ? Unit.SideAsString(site.SideInfo.Side, false) : string.Empty);
                }

                dataItems.Add(row);
            }

            return dataItems;
        }

        /// <summary>
        /// True when no value of a parameter type was given, or when the value is one of them.
        /// </summary>
        public static bool Selects(List<ulong> selectedIDs, long value)
        {
            return selectedIDs.Count == 0 || (value >= 0 && selectedIDs.Contains((ulong)value));
        }

        /// <summary>
        /// The first site of a circuit creates its entry, which takes that site's drop VT, unit type
        /// and port mode; another optic of the same node only ORs its side in.
        /// </summary>
        private static void AddSite(List<AvailableDs0Entry> results, Node node, OpticUnit opticUnit, CbwPort cbwPort, VT vtDrop, VT vtSpeJifDrop,
            int lineSts1Id, int lineChId, int dropChId, JvtPort.JvtModes portMode, Unit.UnitTypes unitType)
        {
            var entry = results.FirstOrDefault(result => result.Sts1ID == lineSts1Id && result.LineVtID == vtDrop.Vt && result.LineChID == lineChId);

            if (entry == null)
            {
                entry = new AvailableDs0Entry
                {
                    Sts1ID = lineSts1Id,
                    LineVtID = vtDrop.Vt,
                    LineChID = lineChId,
                    DropVtID = vtDrop.ID,
                    UnitType = unitType,
                    PortModeType = portMode
                };
                results.Add(entry);
            }
            else if (entry.SiteInfoExists(node.ID, opticUnit.Side))
            {
                return;
            }

            entry.AddNewSiteInfo(node, opticUnit, cbwPort, vtDrop, vtSpeJifDrop, dropChId, unitType);
        }
    }
}
