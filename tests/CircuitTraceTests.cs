/*
 * Checks the circuit-tracing usage reports. Each test builds a ring with the TestRing helpers,
 * often starting from TraceRing and then adding units or VTs to one node. It runs a report with
 * parameter type/value pairs and compares the title, headers and string rows. The shared arrays
 * hold the expected rows of TraceRing. Cells are one-based where the model is zero-based: line
 * STS-1 index 1, VT index 4 and channel 7 show as 2, 5 and 8. Node cells hold the side letters on
 * which that node carries the circuit.
 */
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Usage;
using Xunit;
using static TrafficAnalyser.Helpers.Parameter.ParamType;
using static TrafficAnalyser.Tests.TestRing;
using Modes = NetworkModel.CbwPort.CbwModes;
using Types = NetworkModel.Unit.UnitTypes;

namespace TrafficAnalyser.Tests
{
    public class CircuitTraceTests
    {
        /// <summary>
        /// All headers appear when no filter is given. Filtered runs drop the column of a node with
        /// no kept site, as the node 2 and left-side runs below show.
        /// </summary>
        private static readonly string[] Columns = { "STS-3", "STS-1", "Line VT", "Drop VT", "Unit Type", "Port Mode", "Line CH", "Node 1", "Node 2", "Node 3" };

        /// <summary>
        /// Node 1's JVT channel 2 and node 2's channel 5 both carry line channel 7 of STS-1 index
        /// 1, VT index 4. They form one row, with L under node 1 and R under node 2, and drop VT 1
        /// from node 1's VT index 0.
        /// </summary>
        private static readonly string[] Ds0Seven = { "1", "2", "5", "1", "Framed DS1", "Undefined", "8", "L", "R", "" };

        /// <summary>
        /// Only node 1's channel 3 carries line channel 9, so only node 1 is marked. Its NX64Data
        /// mode still yields a row in this report.
        /// </summary>
        private static readonly string[] Ds0Nine = { "1", "2", "5", "1", "Framed DS1", "Undefined", "10", "L", "", "" };

        /// <summary>
        /// The Ethernet VT has no line channel, shown as "-". Node 1's right optic and node 3's
        /// left optic both carry STS-1 index 2, VT index 0.
        /// </summary>
        private static readonly string[] Ethernet = { "1", "3", "1", "1", "Ethernet 4-Port", "Undefined", "-", "R", "", "L" };

        /// <summary>
        /// Nodes 1 and 2 drop line VT 5 of STS-1 2 as framed DS1s through JIF units: node 1's JVT
        /// channels 2 and 3 carry line channels 7 and 9, node 2's channel 5 line channel 7. Node 1
        /// (right) and node 3 drop line VT 1 of STS-1 3 to Ethernet units.
        /// </summary>
        private static Ring TraceRing()
        {
            var jifChannel = Channel.PortChannelMode.Jif;
            // Node 1's channel 4 names JIF slot 1, but node 1's JIF unit has a single slot for
            // drop VT 0, and no expected row carries line channel 12.
            return Ring(OpticUnit.OpticRates.Rate_STS3,
                Node(1,
                    Optic(Sides.Left, "BVV", Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1))),
                    Optic(Sides.Right, "BVV", Port(1, Modes.TU_11, Types.Unknown, Vt(0, 2, 0, Types.A6000FourEth))),
                    Jif(Sides.Left, new[] { 0 }, Ds0(2, 0, 7, jifChannel), Ds0(3, 0, 9, Channel.PortChannelMode.NX64Data), Ds0(4, 1, 11, jifChannel))),
                Node(2,
                    Optic(Sides.Right, "BVV", Port(0, Modes.PortLinear, Types.Unknown, Vt(3, 1, 4, Types.FramedDS1, 2))),
                    Jif(Sides.Right, new[] { 1, 2, 3 }, Ds0(5, 2, 7, jifChannel))),
                Node(3, Optic(Sides.Left, "BVV", Port(0, Modes.TU_11, Types.Unknown, Vt(0, 2, 0, Types.A6000FourEth)))));
        }

        [Fact]
        public void UsageByBandwidthLine_traces_every_circuit_to_the_nodes_that_drop_it()
        {
            // Only the ring is given, so every node and side is kept.
            var grid = Run(new UsageByBandwidthLine(), TraceRing(), RingId, RingSeven);

            Assert.Equal("By Bandwidth (Line) in Ring 7", grid.Title);
            Assert.Equal(Columns, grid.Columns);
            // Rows come in line order: STS-1 2 before 3, and on the shared VT channel 8 before 10.
            Assert.Equal(new[] { Ds0Seven, Ds0Nine, Ethernet }, grid.Rows);
        }

        [Fact]
        public void UsageByBandwidthLine_keeps_the_selected_nodes_sides_line_positions_and_traffic_types()
        {
            var ring = TraceRing();

            // With node 2 selected, the title names it and only its node column remains. The STS-3
            // header is left out of the comparison.
            var node2 = Run(new UsageByBandwidthLine(), ring, RingId, RingSeven, NodeId, 102);
            Assert.Equal("By Bandwidth (Line) for Node 2 in Ring 7", node2.Title);
            Assert.Equal(new[] { "STS-1", "Line VT", "Drop VT", "Unit Type", "Port Mode", "Line CH", "Node 2" }, node2.Columns.Skip(1));
            // The entry takes its drop from its first kept site: node 2's drop VT 4.
            Assert.Equal(new[] { new[] { "1", "2", "5", "4", "Framed DS1", "Undefined", "8", "R" } }, node2.Rows);

            // Node 2 has right-side units only, so its column goes. The Ethernet row stays because
            // node 3 carries it on the left, while node 1's right site is blanked.
            var left = Run(new UsageByBandwidthLine(), ring, RingId, RingSeven, SideId, (int)Sides.Left);
            Assert.Equal(new[] { "Node 1", "Node 3" }, left.Columns.Skip(7));
            Assert.Equal(new[] { new[] { "L", "" }, new[] { "L", "" }, new[] { "", "L" } }, left.Rows.Select(row => row.Skip(7).ToArray()));

            // Line parameters are zero-based: STS 1, VT 4 and channel 9 pick the row shown as 2,
            // 5, 10. Repeated LineDs0Id values act as alternatives, and 20, which matches nothing,
            // does not empty the result.
            var line = Run(new UsageByBandwidthLine(), ring, RingId, RingSeven, StsId, 1, LineVtId, 4, LineDs0Id, 9, LineDs0Id, 20);
            // Only the first eight cells are compared, so node columns after node 1 are not
            // checked.
            Assert.Equal(new[] { Ds0Nine.Take(8) }, line.Rows.Select(row => row.Take(8)));

            // Filtering on the Ethernet type keeps just that circuit, with columns for nodes 1 and
            // 3.
            var ethernet = Run(new UsageByBandwidthLine(), ring, RingId, RingSeven, TrafficTypeId, (int)Types.A6000FourEth);
            Assert.Equal(new[] { "3", "1", "1", "Ethernet 4-Port", "Undefined", "-", "R", "L" }, ethernet.Rows.Single().Skip(1));
        }

        [Fact]
        public void UsageByBandwidthLine_ors_the_sides_of_a_node_and_skips_hairpinned_vts()
        {
            var ring = TraceRing();
            var hairpinned = Vt(1, 0, 0, Types.A6000FourEth);
            hairpinned.Hairpinned = true;
            // Node 3 gets a second, right-side optic carrying the same Ethernet VT plus a
            // hairpinned VT on STS-1 index 1.
            ring.Nodes[103].Units.Add(Optic(Sides.Right, "BVV", Port(0, Modes.TU_11, Types.Unknown, Vt(0, 2, 0, Types.A6000FourEth), hairpinned)));

            var grid = Run(new UsageByBandwidthLine(), ring, RingId, RingSeven, NodeId, 103);

            // Node 3 now carries the circuit on both sides, so its cell joins the letters as LR.
            // The hairpinned VT yields no row.
            Assert.Equal(new[] { new[] { "1", "3", "1", "1", "Ethernet 4-Port", "Undefined", "-", "LR" } }, grid.Rows);
        }

        [Fact]
        public void UsageByBandwidthLine_gives_a_ds1_that_reaches_no_jvt_channel_one_circuit_with_no_line_channel()
        {
            var ring = TraceRing();
            // Node 3's DS1 does not point to a JIF port, though its JIF slot 0 would carry it; node 2's
            // DS1 lies in JIF slot 0, which no JVT channel uses.
            var notOnJifPort = Vt(1, 1, 5, Types.ClearChannelDS1);
            notOnJifPort.JifPortVtAssigned = false;
            ring.Nodes[103].Units.Add(Optic(Sides.Right, "BVV", Port(0, Modes.PortLinear, Types.Unknown, notOnJifPort)));
            ring.Nodes[103].Units.Add(Jif(Sides.Right, new[] { 1 }, Ds0(0, 0, 3, Channel.PortChannelMode.Jif)));
            ring.Nodes[102].RightOptic.ActiveConfigImage.CbwPorts[0].VTs.Add(Vt(1, 1, 6, Types.FramedDS1));

            // LineVtId 5 and 6 pick the two new VTs. Each becomes its own row with Line CH "-",
            // and the two node cells are nodes 2 and 3, the only nodes with a kept site.
            var grid = Run(new UsageByBandwidthLine(), ring, RingId, RingSeven, StsId, 1, LineVtId, 5, LineVtId, 6);

            Assert.Equal(new[]
            {
                new[] { "1", "2", "6", "2", "Clear Channel DS1", "Undefined", "-", "", "R" },
                new[] { "1", "2", "7", "2", "Framed DS1", "Undefined", "-", "R", "" }
            }, grid.Rows);
        }

        [Fact]
        public void UsageByBandwidthDrop_keeps_the_circuits_dropped_at_the_selected_drop_with_all_their_sites()
        {
            // Node 2, CBW port 0, drop VT index 3 and JVT channel 5 all describe node 2's site of
            // the channel 7 circuit. The row still shows node 1's site, and the title does not
            // name the node.
            var grid = Run(new UsageByBandwidthDrop(), TraceRing(), RingId, RingSeven, NodeId, 102, CbusPortId, 0, DropVtId, 3, DropDs0Id, 5);

            Assert.Equal("By Bandwidth (Drop) in Ring 7", grid.Title);
            // Node 3 has no site on this circuit, so its column is absent.
            Assert.Equal(Columns.Take(9), grid.Columns);
            Assert.Equal(new[] { Ds0Seven.Take(9) }, grid.Rows.Select(row => row.Take(9)));
        }

        [Fact]
        public void UsageByBandwidthDrop_matches_every_given_part_of_the_drop_on_one_site()
        {
            var ring = TraceRing();

            Assert.Equal(new[] { new[] { "1", "3", "1", "1", "Ethernet 4-Port", "Undefined", "-", "R", "L" } },
                Run(new UsageByBandwidthDrop(), ring, RingId, RingSeven, NodeId, 103, CbusPortId, 0).Rows);
            // Without a node, channel 3 matches node 1's NX64Data channel.
            Assert.Equal(new[] { Ds0Nine.Take(8) }, Run(new UsageByBandwidthDrop(), ring, RingId, RingSeven, DropDs0Id, 3).Rows);
            // Node 2 has channel 5 but no channel 3, so no single site matches both.
            Assert.Empty(Run(new UsageByBandwidthDrop(), ring, RingId, RingSeven, NodeId, 102, DropDs0Id, 3).Rows);
            // Drop VT index 3 exists only at node 2, while node 1's port 0 holds VT index 0, so
            // nothing matches.
            Assert.Empty(Run(new UsageByBandwidthDrop(), ring, RingId, RingSeven, NodeId, 101, CbusPortId, 0, DropVtId, 3).Rows);
        }

        [Fact]
        public void UsageByUnitAndPort_keeps_the_circuits_of_a_unit_type_on_a_port_with_all_their_sites()
        {
            // Port 1 is node 1's right port with the Ethernet VT. Node 3's site, on port 0, is
            // still listed.
            var grid = Run(new UsageByUnitAndPort(), TraceRing(), RingId, RingSeven, UnitTypeId, (int)Types.A6000FourEth, PortId, 1);

            Assert.Equal("By Unit and Port in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-3", "STS-1", "Line VT", "Drop VT", "Unit Type", "Port Mode", "Line CH", "Node 1", "Node 3" }, grid.Columns);
            Assert.Equal(new[] { new[] { "1", "3", "1", "1", "Ethernet 4-Port", "Undefined", "-", "R", "L" } }, grid.Rows);
        }

        [Fact]
        public void UsageByUnitAndPort_needs_the_unit_type_and_the_port_on_the_same_site()
        {
            var ring = TraceRing();

            // Node 1's port 0 drops the framed DS1 that both DS0 circuits ride on.
            Assert.Equal(new[] { Ds0Seven.Take(9), Ds0Nine.Take(9) }, Run(new UsageByUnitAndPort(), ring, RingId, RingSeven, UnitTypeId, (int)Types.FramedDS1, PortId, 0).Rows);
            // Node 1's port 1 carries only the Ethernet VT, so no site has a framed DS1 on port 1.
            Assert.Empty(Run(new UsageByUnitAndPort(), ring, RingId, RingSeven, UnitTypeId, (int)Types.FramedDS1, PortId, 1).Rows);
        }

        [Fact]
        public void UsageByBandwidthLineAtr_traces_the_backup_images_of_atr_enabled_optics_only()
        {
            var ring = TraceRing();
            var optic = ring.Nodes[101].LeftOptic;
            optic.SupportsAtr = true;
            optic.AtrEnabled = true;
            // Node 1's left optic gets an enabled backup image with a clear-channel DS1 on STS-1
            // index 0, VT index 3.
            optic.BackupConfigImage = Image("BVV", Port(2, Modes.LINE_STS1, Types.Unknown, Vt(0, 0, 3, Types.ClearChannelDS1)));
            ring.Nodes[102].RightOptic.SupportsAtr = true;
            // Node 2's optic supports ATR with a backup on the same line VT, but AtrEnabled is
            // left unset here.
            ring.Nodes[102].RightOptic.BackupConfigImage = Image("BVV", Port(0, Modes.LINE_STS1, Types.Unknown, Vt(0, 0, 3)));

            var grid = Run(new UsageByBandwidthLineAtr(), ring, RingId, RingSeven);

            Assert.Equal("By Bandwidth (Line) in Ring 7", grid.Title);
            Assert.Equal(Columns.Take(8), grid.Columns);
            // The single row is node 1's backup circuit. None of TraceRing's active-image circuits
            // appear.
            Assert.Equal(new[] { new[] { "1", "1", "4", "1", "Clear Channel DS1", "Undefined", "-", "L" } }, grid.Rows);
        }
    }
}
