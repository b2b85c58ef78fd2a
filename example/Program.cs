/*
 * Builds a two-node STS-3 sample ring in memory, runs a fixed list of twenty reports on it and
 * writes each report's name, title, column headers and rows to the console. Main pairs each report
 * with its parameters through the Report and Param helpers. It then calls Calculate on each
 * report, with the one-entry ring dictionary, before reading anything back from that report.
 * BuildSampleRing assembles the nodes from small factories (Optic, Image, Port, BulkPort, Vt,
 * Ds1Drop, Jif). These set the line positions, JIF slots and channels that the reports trace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Availability;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.Performance;
using TrafficAnalyser.ReportBase;
using TrafficAnalyser.Usage;

namespace TrafficAnalyser.Example
{
    /// <summary>
    /// Does the host's part: builds one sample ring with the network model stand-in, runs every
    /// report on it as the host does and prints each report's title, columns and rows.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The ring is stored under RingId and passed as the RingId parameter. CentralId and
        /// BranchId are the node IDs, and each node's RightNodeID names the other node.
        /// </summary>
        private const ulong RingId = 1;
        private const ulong CentralId = 1001;
        private const ulong BranchId = 1002;

        public static void Main()
        {
            // The key of this dictionary is the same value that the RingId parameter carries.
            var rings = new Dictionary<ulong, Ring> { { RingId, BuildSampleRing() } };
            var ring = Param(Parameter.ParamType.RingId, RingId);
            var central = Param(Parameter.ParamType.NodeId, CentralId);
            var branch = Param(Parameter.ParamType.NodeId, BranchId);

            // The parameter values point into BuildSampleRing. For UsageByBandwidthDrop, DropVtId
            // 0 is the ID of the Ds1Drop VT on the branch right optic's CBW port 0, and DropDs0Id
            // 4 is the ID of the branch JIF's only assigned JVT channel.
            var reports = new List<Tuple<ReportAnalyserBase, List<Parameter>>>
            {
                Report(new AvailableDs0DropVt(), ring, central, branch),
                Report(new AvailableLineVt(), ring, central, branch),
                Report(new AvailablePortByPortType(), ring, central, branch, Param(Parameter.ParamType.PortTypeId, (ulong)PathElement.PortTypes.Ether)),
                Report(new AvailablePortByUnitType(), ring, central, branch, Param(Parameter.ParamType.UnitTypeId, (ulong)Unit.UnitTypes.JifUnit)),
                Report(new AvailableSts1Bulk(), ring, central, branch),
                Report(new AsymmetricLoss(), ring),
                Report(new NetworkSyncSetup(), ring),
                Report(new OpticMisc(), ring, central, branch),
                Report(new Sts1Utilization(), ring),
                Report(new Sts1UtilizationAtr(), ring),
                Report(new UsageAtrEnabled(), ring),
                Report(new UsageDs0(), ring, central, Param(Parameter.ParamType.UnitTypeId, (ulong)Unit.UnitTypes.A6000FourDsc)),
                Report(new UsageSts1(), ring, central, Param(Parameter.ParamType.UnitTypeId, (ulong)Unit.UnitTypes.A6000FourEth)),
                Report(new UsageSts1Atr(), ring, central, branch),
                Report(new UsageVt(), ring, central, branch, Param(Parameter.ParamType.UnitTypeId, (ulong)Unit.UnitTypes.FramedDS1)),
                Report(new UsageVtAtr(), ring, central, branch),
                Report(new UsageByBandwidthLine(), ring),
                Report(new UsageByBandwidthDrop(), ring, branch, Param(Parameter.ParamType.CbusPortId, 0), Param(Parameter.ParamType.DropVtId, 0),
                    Param(Parameter.ParamType.DropDs0Id, 4)),
                Report(new UsageByUnitAndPort(), ring, Param(Parameter.ParamType.UnitTypeId, (ulong)Unit.UnitTypes.FramedDS1), Param(Parameter.ParamType.PortId, 0)),
                Report(new UsageByBandwidthLineAtr(), ring)
            };

            foreach (var report in reports)
            {
                // Each report receives the whole ring dictionary plus only its own parameter list.
                report.Item1.Calculate(rings, report.Item2);

                Console.WriteLine("== {0}: {1}", report.Item1.Name, report.Item1.GetReportTitle());
                Console.WriteLine(string.Join(" | ", report.Item1.GetColumns().Select(column => column.Header)));
                foreach (var row in report.Item1.GetDataItems())
                {
                    // string.Join writes each cell with its ToString and writes a null cell as
                    // empty text.
                    Console.WriteLine(string.Join(" | ", row));
                }

                Console.WriteLine();
            }
        }

        /// <summary>
        /// ToList copies the params array into a fresh list for each report.
        /// </summary>
        private static Tuple<ReportAnalyserBase, List<Parameter>> Report(ReportAnalyserBase report, params Parameter[] parameters)
        {
            return Tuple.Create(report, parameters.ToList());
        }

        /// <summary>
        /// Every parameter value is a ulong, so enum members such as port or unit types are cast
        /// before being passed here.
        /// </summary>
        private static Parameter Param(Parameter.ParamType type, ulong value)
        {
            return new Parameter { Type = type, Value = value };
        }

        /// <summary>
        /// Two nodes on an STS-3 ring. Line STS-1 1 is bulk: an Ethernet unit at the central node
        /// reaches the branch node on it. Line STS-1 2 is VT-structured: both nodes drop its VT 1
        /// to a framed DS1 through their JIF units, and the central node drops VT 2 to its video
        /// mapper. Line STS-1 3 is bulk and free but for one VT of the central node's SPE JIF.
        /// </summary>
        private static Ring BuildSampleRing()
        {
            // Port 0 drops the line DS1 of Ds1Drop. Port 1 is a VcgLinear bulk slot on line STS-1
            // index 0, feeding the Ethernet unit.
            var centralLeft = Optic(11001, Sides.Left, -2.0, -12.5,
                Port(0, CbwPort.CbwModes.PortLinear, Unit.UnitTypes.Unknown, Ds1Drop()),
                BulkPort(1, CbwPort.CbwModes.VcgLinear, Unit.UnitTypes.A6000FourEth, 0));
            // Both flags are set because CircuitTraceHelper reads an optic's backup image only
            // when SupportsAtr and AtrEnabled are both true.
            centralLeft.SupportsAtr = true;
            centralLeft.AtrEnabled = true;
            centralLeft.BackupConfigImage = Image("2", BulkPort(0, CbwPort.CbwModes.LINE_STS1, Unit.UnitTypes.Unknown, 0));
            // This adds an assigned, non-drop VT to the backup port: ID 0, on line STS-1 index 1,
            // line VT index 3.
            centralLeft.BackupConfigImage.CbwPorts[0].VTs.Add(Vt(0, 1, 3, Unit.UnitTypes.Unknown));

            // On port 0, VT 0 sits on STS-1 index 1, VT index 1, and goes to the video mapper.
            // Port 2 is BulkLinear, feeds the SPE unit, and carries STS-1 index 2, VT index 5.
            var centralRight = Optic(11002, Sides.Right, -3.0, -11.5,
                Port(0, CbwPort.CbwModes.TU_11, Unit.UnitTypes.Unknown, Vt(0, 1, 1, Unit.UnitTypes.A6000TwoDsVms)),
                Port(2, CbwPort.CbwModes.BulkLinear, Unit.UnitTypes.SpeUnit, Vt(0, 2, 5, Unit.UnitTypes.Unknown)));

            var speJif = new SpeJifUnit
            {
                TypeID = (int)Unit.UnitTypes.SpeUnit, SerialNumber = 12001, Side = (byte)Sides.Right,
                Subpath = new Subpath(Subpath.PathLevel.SPE, (byte)Sides.Right, 3)
            };
            // This repeats the line position of the right optic's port 2 VT (STS-1 index 2, VT 5)
            // but types it as ClearChannelDS1. CircuitTraceHelper uses the unit type of an SPE JIF
            // drop VT ahead of the optic VT's own type, which is Unknown here.
            var speVt = Vt(0, 2, 5, Unit.UnitTypes.ClearChannelDS1);
            speVt.IsDrop = true;
            speJif.CbwPorts.Add(Port(0, CbwPort.CbwModes.BulkLinear, Unit.UnitTypes.Unknown, speVt));

            var dsc = new ChannelUnit
            {
                TypeID = (int)Unit.UnitTypes.A6000FourDsc, SerialNumber = 14001, Side = (byte)Sides.Left,
                Subpath = new Subpath(Subpath.PathLevel.Channel, (byte)Sides.Left, 1, 0, 1, 1)
            };
            // Only channel 0 is listed, and it is assigned. GetAvailablePorts treats every missing
            // index below the unit's port capacity as free.
            dsc.Channels.Add(new Channel { ID = 0, Assigned = true });

            var ether = new EtherUnit { TypeID = (int)Unit.UnitTypes.A6000FourEth, SerialNumber = 15001, Side = (byte)Sides.Left };
            // Four ports with IDs 0 to 3 are created, and only port 0 is assigned, so
            // GetAvailableEtherPorts returns ports 1 to 3.
            ether.EtherPorts.AddRange(Enumerable.Range(0, 4).Select(id => new EtherPort { ID = id, Assigned = id == 0 }));

            var video = new VMapperUnit { TypeID = (int)Unit.UnitTypes.A6000TwoDsVms, SerialNumber = 16001, Side = (byte)Sides.Right };
            video.VideoPorts.AddRange(new[] { new VideoPort { ID = 0, Assigned = true }, new VideoPort { ID = 1 } });

            var central = new Node
            {
                ID = CentralId, NodeNumber = 1, Alias = "Central", RightNodeID = BranchId,
                Units = new List<Unit>
                {
                    centralLeft, centralRight, speJif, dsc, ether, video,
                    Jif(13001, Sides.Left,
                        new Channel { ID = 0, Assigned = true, Mode = Channel.PortChannelMode.Jif, Slot = 0, LineChannel = 0, UnitTypeIDs = (int)Unit.UnitTypes.A6000FourDsc },
                        new Channel { ID = 1, Assigned = true, Mode = Channel.PortChannelMode.NX64Data, Slot = 0, LineChannel = 1 })
                }
            };

            // The branch JIF has only channel 4 assigned, on slot 0, line channel 0. A Ds1Drop
            // that reaches this JIF gives one circuit at line channel 0, and its drop channel ID
            // is 4.
            var branch = new Node
            {
                ID = BranchId, NodeNumber = 2, Alias = "Branch", RightNodeID = CentralId,
                Units = new List<Unit>
                {
                    Optic(21001, Sides.Left, -2.5, -13.0, BulkPort(0, CbwPort.CbwModes.LINE_STS1, Unit.UnitTypes.Unknown, 0)),
                    Optic(21002, Sides.Right, -1.5, -12.0, Port(0, CbwPort.CbwModes.PortLinear, Unit.UnitTypes.Unknown, Ds1Drop())),
                    Jif(23001, Sides.Right,
                        new Channel { ID = 4, Assigned = true, Mode = Channel.PortChannelMode.Jif, Slot = 0, LineChannel = 0, UnitTypeIDs = (int)Unit.UnitTypes.FramedDS1 })
                }
            };

            var ring = new Ring { Alias = "Sample Ring", RingNumber = 1, OpticRate = OpticUnit.OpticRates.Rate_STS3 };
            foreach (var node in new[] { central, branch })
            {
                // The ring's rate is copied to each node because CircuitTraceHelper reads
                // node.OpticRate, not the ring's rate, when it maps a VT to its line STS-1.
                node.OpticRate = ring.OpticRate;
                ring.Nodes.Add(node.ID, node);
            }

            return ring;
        }

        /// <summary>
        /// Every optic gets the SDH_Logical_Unit type and active image "1". The trace strings are
        /// built from the serial number, so serial 11001 gives "NMS-11001", "TX11001" and
        /// "RX11001". The left side is Primary and every other side is Secondary. SyncPriority is
        /// the numeric value of the side, written as text.
        /// </summary>
        private static OpticUnit Optic(ulong serialNumber, Sides side, double xmtLevel, double rcvLevel, params CbwPort[] ports)
        {
            return new OpticUnit
            {
                TypeID = (int)Unit.UnitTypes.SDH_Logical_Unit, SerialNumber = serialNumber, Side = (byte)side,
                ActiveConfigImage = Image("1", ports),
                XmtLevel = xmtLevel, RcvLevel = rcvLevel,
                Nms = "NMS-" + serialNumber, TraceXmt = "TX" + serialNumber, TraceRcv = "RX" + serialNumber,
                FotTemp = 41.5, UnitTemp = 38.0, Laser = 22.5, XmtPll = 1.5, Pwm = 2.5,
                BerSection = "1E-9", BerLine = "1E-10", CvSection = 3, CvLine = 1,
                SyncNodeType = side == Sides.Left ? "Primary" : "Secondary", SyncPriority = ((int)side).ToString(),
                TimingSource = "Line", SsmMode = "SSM", SsmXmt = "PRS", SsmRcv = "ST2"
            };
        }

        /// <summary>
        /// STS-1s 1 and 3 bulk, STS-1 2 VT-structured.
        /// </summary>
        private static ConfigImage Image(string imageNumber, params CbwPort[] ports)
        {
            // Every image, active or backup, gets the same three STS-1s with IDs 0 to 2. ToList
            // copies the ports into the image's own list.
            return new ConfigImage
            {
                ImageNumber = imageNumber,
                STS1s = new List<Sts1> { new Sts1 { ID = 0, IsBulk = true }, new Sts1 { ID = 1 }, new Sts1 { ID = 2, IsBulk = true } },
                CbwPorts = ports.ToList()
            };
        }

        private static CbwPort Port(int id, CbwPort.CbwModes mode, Unit.UnitTypes feeds, params VT[] vts)
        {
            // The feeds argument becomes the port's UnitTypeID, meaning the unit the port feeds,
            // not the unit a VT drops to.
            return new CbwPort { ID = id, CbwMode = mode, UnitTypeID = (int)feeds, VTs = vts.ToList() };
        }

        private static CbwPort BulkPort(int id, CbwPort.CbwModes mode, Unit.UnitTypes feeds, int lineSts1)
        {
            var port = Port(id, mode, feeds);
            // A bulk port holds one assigned slot, ID 0, that occupies the given line STS-1 index,
            // and it has no VTs.
            port.CbwSlots.Add(new CbwSlot { ID = 0, Assigned = true, LineSts1 = lineSts1 });
            return port;
        }

        private static VT Vt(int id, int lineSts1, int lineVt, Unit.UnitTypes dropsTo)
        {
            // Every VT built here is assigned, and IsDrop stays false unless the caller sets it.
            return new VT { ID = id, LineSts1 = lineSts1, Vt = lineVt, Assigned = true, UnitTypeID = (int)dropsTo };
        }

        /// <summary>
        /// Line VT 1 of STS-1 2, dropped to a framed DS1 on JIF port 1, slot 1.
        /// </summary>
        private static VT Ds1Drop()
        {
            var vt = Vt(0, 1, 0, Unit.UnitTypes.FramedDS1);
            vt.IsDrop = true;
            // CircuitTraceHelper looks up a JIF for a dropped DS1 only when JifPortVtAssigned is
            // set. Without this flag, the drop gives a single circuit with no line channel.
            vt.JifPortVtAssigned = true;
            return vt;
        }

        /// <summary>
        /// A JIF unit on JIF port 1 of CBW port 0: its slot 1 holds drop VT 1, and JVT port A is
        /// assigned and online with the given channels; ports B to D are free.
        /// </summary>
        private static JifUnit Jif(ulong serialNumber, Sides side, params Channel[] channels)
        {
            var jif = new JifUnit
            {
                TypeID = (int)Unit.UnitTypes.JifUnit, SerialNumber = serialNumber, Side = (byte)side,
                Subpath = new Subpath(Subpath.PathLevel.SPE, (byte)side, 1, 0, 1)
            };
            // JifSlot.VT is 1-based, so a value of 1 makes GetJifSlotIdForDropVt(0) return slot
            // index 0.
            jif.JifSlots.Add(new JifSlot { VT = 1 });

            var jvtA = new JvtPort { ID = 0, Assigned = true, Online = true };
            // Each given channel is placed at its own ID, and FirstOrDefault keeps the first one
            // when IDs repeat. Channels with IDs outside 0 to 23 are never placed. For example,
            // the branch's channel 4 fills index 4, and indices 0 to 3 and 5 to 23 get new,
            // unassigned channels.
            for (int i = 0; i < 24; i++)
            {
                jvtA.Channels.Add(channels.FirstOrDefault(channel => channel.ID == i) ?? new Channel { ID = i });
            }

            jif.JvtPorts.Add(jvtA);
            // JVT ports with IDs 1 to 3 are added as unassigned and offline.
            jif.JvtPorts.AddRange(Enumerable.Range(1, 3).Select(id => new JvtPort { ID = id }));
            return jif;
        }
    }
}
