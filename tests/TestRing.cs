using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.ReportBase;

namespace TrafficAnalyser.Tests
{
    /// <summary>
    /// Builds small rings with the network model stand-in, and runs a report on them the way the
    /// host does.
    /// </summary>
    internal static class TestRing
    {
        public const ulong RingSeven = 70;

        /// <summary>
        /// A ring whose nodes are linked to the right in the order given.
        /// </summary>
        public static Ring Ring(OpticUnit.OpticRates rate, params Node[] nodes)
        {
            var ring = new Ring { Alias = "Ring Seven", RingNumber = 7, OpticRate = rate };
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i].OpticRate = rate;
                nodes[i].RightNodeID = nodes[(i + 1) % nodes.Length].ID;
                ring.Nodes.Add(nodes[i].ID, nodes[i]);
            }

            return ring;
        }

        /// <summary>
        /// Node number n has the ID 100 + n.
        /// </summary>
        public static Node Node(uint number, params Unit[] units)
        {
            return new Node { ID = 100 + number, NodeNumber = number, Alias = "N" + number, Units = units.ToList() };
        }

        /// <summary>
        /// sts1s gives one letter a line STS-1 of the active image: B bulk, V VT-structured.
        /// </summary>
        public static OpticUnit Optic(Sides side, string sts1s, params CbwPort[] ports)
        {
            var optic = new OpticUnit { TypeID = (int)Unit.UnitTypes.SDH_Logical_Unit, Side = (byte)side, SerialNumber = 10 + (ulong)side };
            optic.ActiveConfigImage = Image(sts1s, ports);
            return optic;
        }

        public static ConfigImage Image(string sts1s, params CbwPort[] ports)
        {
            return new ConfigImage
            {
                ImageNumber = "1",
                STS1s = sts1s.Select((type, id) => new Sts1 { ID = id, IsBulk = type == 'B' }).ToList(),
                CbwPorts = ports.ToList()
            };
        }

        public static CbwPort Port(int id, CbwPort.CbwModes mode, Unit.UnitTypes feeds, params VT[] vts)
        {
            return new CbwPort { ID = id, CbwMode = mode, UnitTypeID = (int)feeds, VTs = vts.ToList() };
        }

        public static CbwPort BulkPort(int id, CbwPort.CbwModes mode, Unit.UnitTypes feeds, params int[] lineSts1s)
        {
            var port = Port(id, mode, feeds);
            port.CbwSlots = lineSts1s.Select((sts1, slot) => new CbwSlot { ID = slot, Assigned = true, LineSts1 = sts1 }).ToList();
            return port;
        }

        /// <summary>
        /// An assigned VT, dropped to a JIF slot (JIF port 0) when it drops to a DS1.
        /// </summary>
        public static VT Vt(int id, int lineSts1, int lineVt, Unit.UnitTypes dropsTo = Unit.UnitTypes.Unknown, int jifSlot = 0)
        {
            bool ds1 = dropsTo == Unit.UnitTypes.FramedDS1 || dropsTo == Unit.UnitTypes.ClearChannelDS1;
            return new VT
            {
                ID = id, LineSts1 = lineSts1, Vt = lineVt, Assigned = true, UnitTypeID = (int)dropsTo,
                IsDrop = ds1, JifPortVtAssigned = ds1, JifSlot = jifSlot
            };
        }

        /// <summary>
        /// A JIF unit on JIF port 0 of CBW port 0 (Subpath Cbw 1): slot i holds drop VT
        /// dropVts[i], and JVT port 0 is assigned and online with the given channels.
        /// </summary>
        public static JifUnit Jif(Sides side, int[] dropVts, params Channel[] channels)
        {
            var jif = new JifUnit
            {
                TypeID = (int)Unit.UnitTypes.JifUnit, Side = (byte)side, SerialNumber = 20 + (ulong)side,
                Subpath = new Subpath(Subpath.PathLevel.SPE, (byte)side, 1, 0, 1),
                JifSlots = dropVts.Select(vt => new JifSlot { VT = vt + 1 }).ToList()
            };
            var jvt = new JvtPort { ID = 0, Assigned = true, Online = true };
            for (int i = 0; i < 24; i++)
            {
                jvt.Channels.Add(channels.FirstOrDefault(ch => ch.ID == i) ?? new Channel { ID = i });
            }

            jif.JvtPorts.Add(jvt);
            jif.JvtPorts.AddRange(Enumerable.Range(1, 3).Select(id => new JvtPort { ID = id }));
            return jif;
        }

        /// <summary>
        /// An assigned JVT channel carrying a line DS0 channel through a JIF slot.
        /// </summary>
        public static Channel Ds0(int id, int slot, int lineChannel, Channel.PortChannelMode mode, Unit.UnitTypes unitType = Unit.UnitTypes.Unknown)
        {
            return new Channel { ID = id, Assigned = true, Slot = slot, LineChannel = lineChannel, Mode = mode, UnitTypeIDs = (int)unitType };
        }

        public static List<Parameter> Params(params object[] typeValuePairs)
        {
            var parameters = new List<Parameter>();
            for (int i = 0; i < typeValuePairs.Length; i += 2)
            {
                parameters.Add(new Parameter { Type = (Parameter.ParamType)typeValuePairs[i], Value = System.Convert.ToUInt64(typeValuePairs[i + 1]) });
            }

            return parameters;
        }

        /// <summary>
        /// Runs the report as the host does and returns its title, column headers and rows.
        /// </summary>
        public static Grid Run(ReportAnalyserBase report, Ring ring, params object[] typeValuePairs)
        {
            report.Calculate(new Dictionary<ulong, Ring> { { RingSeven, ring } }, Params(typeValuePairs));
            return new Grid
            {
                Title = report.GetReportTitle(),
                Columns = report.GetColumns().Select(column => column.Header).ToArray(),
                Rows = report.GetDataItems().Select(row => row.Select(cell => System.Convert.ToString(cell, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToList()
            };
        }
    }

    internal class Grid
    {
        public string Title { get; set; }
        public string[] Columns { get; set; }
        public List<string[]> Rows { get; set; }
    }
}
