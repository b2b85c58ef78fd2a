/*
 * Builds small rings through the TestRing helpers, runs each availability report on one of them,
 * and checks the title, columns and rows of the grid it returns. Every report gets its parameters
 * as type-value pairs: RingId with RingSeven, NodeId with a node id, and PortTypeId or UnitTypeId
 * with an enum value cast to int. Each test builds its own ring, so no state carries from one test
 * to the next. The expected rows are strings with 1-based numbers, and each selected node's column
 * reads "*".
 */
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Availability;
using Xunit;
using static TrafficAnalyser.Helpers.Parameter.ParamType;
using static TrafficAnalyser.Tests.TestRing;
using Modes = NetworkModel.CbwPort.CbwModes;
using Types = NetworkModel.Unit.UnitTypes;

namespace TrafficAnalyser.Tests
{
    public class AvailabilityTests
    {
        /// <summary>
        /// Most rings run at STS-3 and so hold three STS-1s, which keeps STS-1 numbers in the
        /// expected rows within 1 to 3.
        /// </summary>
        private const OpticUnit.OpticRates Sts3 = OpticUnit.OpticRates.Rate_STS3;

        /// <summary>
        /// Node 1 drops line VT 5 of STS-1 2 as a framed DS1 through JIF slot 0; its JVT channel
        /// 0 carries line DS0 channel 5.
        /// </summary>
        private static Node Ds1DropNode(uint number, Sides side, params Channel[] channels)
        {
            // Only the JIF unit gets the channels, and the optic is the same on every call, so a
            // node built with no channels leaves every line channel of the drop free.
            return Node(number,
                Optic(side, "BVV", Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1))),
                Jif(side, new[] { 0 }, channels));
        }

        [Fact]
        public void AvailableDs0DropVt_lists_the_free_line_channels_of_a_framed_ds1_drop()
        {
            // Node 2 is in the ring but not selected, so the title names only Node 1 and the grid
            // has one node column.
            var ring = Ring(Sts3, Ds1DropNode(1, Sides.Left, Ds0(0, 0, 5, Channel.PortChannelMode.NX64Data)), Node(2));

            // The title shows NodeId 101 as Node 1, and the same holds for 102 and 103 in later
            // tests.
            var grid = Run(new AvailableDs0DropVt(), ring, RingId, RingSeven, NodeId, 101);

            Assert.Equal("DS0 Circuits for Node 1 in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-3", "STS-1", "Line VT", "Drop VT", "Unit Type", "Port Mode", "Line CH", "Node 1" }, grid.Columns);
            // Helper indexes are 0-based and the grid shows them 1-based: STS-1 index 1 and line
            // VT 4 appear as 2 and 5, and drop VT ID 0 appears as 1.
            Assert.Equal(new[] { "1", "2", "5", "1", "Framed DS1", "Undefined", "1", "*" }, grid.Rows[0]);
            // JVT channel 0 uses line channel 5 (shown 6): that one, and only that one, is not free.
            Assert.Equal(Enumerable.Range(1, 24).Where(ch => ch != 6).Select(ch => ch.ToString()), grid.Rows.Select(row => row[6]));
        }

        [Fact]
        public void AvailableDs0DropVt_a_channel_used_at_one_selected_node_is_free_at_none()
        {
            var ring = Ring(Sts3,
                Ds1DropNode(1, Sides.Left, Ds0(3, 0, 0, Channel.PortChannelMode.NX64Data)),
                Ds1DropNode(2, Sides.Right),
                Node(3));

            // Node 1 uses line channel 0 through JVT channel 3 and node 2 uses none, yet that
            // channel leaves the grid as a whole, because a row needs its channel free at every
            // selected node.
            var grid = Run(new AvailableDs0DropVt(), ring, RingId, RingSeven, NodeId, 101, NodeId, 102);

            Assert.Equal("DS0 Circuits for Nodes 1, 2 in Ring 7", grid.Title);
            Assert.Equal(new[] { "Node 1", "Node 2" }, grid.Columns.Skip(7));
            // 24 line channels less the one used at node 1 gives 23 rows, and the first of them is
            // line channel 1, shown as 2.
            Assert.Equal(23, grid.Rows.Count);
            Assert.Equal("2", grid.Rows[0][6]);
            Assert.All(grid.Rows, row => Assert.Equal(new[] { "*", "*" }, row.Skip(7)));
        }

        [Fact]
        public void AvailableDs0DropVt_skips_ports_by_mode_and_alarm_and_other_drops()
        {
            var alarmed = Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1));
            alarmed.VflagAlarm = CbwPort.CbwVflagAlarms.CsmStsMissmatch;
            var dataOnly = Port(0, Modes.DataOnly, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1));
            var cbwWithoutVts = Port(0, Modes.DS3E3, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1));
            var notDs1 = Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.A6000FourEth));
            var noJifPort = Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1));
            noJifPort.VTs[0].JifPortVtAssigned = false;

            // Each port differs from a working framed DS1 drop in one thing only (alarm, mode,
            // drop unit type or JIF port flag) and gets a ring of its own, so each empty grid
            // comes from that one cause.
            foreach (var port in new[] { alarmed, dataOnly, cbwWithoutVts, notDs1, noJifPort })
            {
                var ring = Ring(Sts3, Node(1, Optic(Sides.Left, "BVV", port), Jif(Sides.Left, new[] { 0 })));

                Assert.Empty(Run(new AvailableDs0DropVt(), ring, RingId, RingSeven, NodeId, 101).Rows);
            }
        }

        [Fact]
        public void AvailableDs0DropVt_clear_channel_ds1_needs_its_own_jvt_port_online()
        {
            var node = Node(1,
                Optic(Sides.Left, "BVV", Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.ClearChannelDS1))),
                Jif(Sides.Left, new[] { 0 }, Ds0(2, 0, 7, Channel.PortChannelMode.NX64Data)));
            var ring = Ring(Sts3, node);

            var grid = Run(new AvailableDs0DropVt(), ring, RingId, RingSeven, NodeId, 101);

            // The ring's only node is selected, so the title drops the node list, as it does
            // whenever every node of the ring is selected.
            Assert.Equal("DS0 Circuits in Ring 7", grid.Title);
            Assert.Equal(23, grid.Rows.Count);
            Assert.Equal("Clear Channel DS1", grid.Rows[0][4]);
            // JVT channel 2 carries line channel 7 (shown 8); line channel 2 (shown 3) stays free.
            Assert.DoesNotContain(grid.Rows, row => row[6] == "8");
            Assert.Contains(grid.Rows, row => row[6] == "3");

            ((JifUnit)node.Units[1]).JvtPorts[0].Online = false;
            Assert.Empty(Run(new AvailableDs0DropVt(), ring, RingId, RingSeven, NodeId, 101).Rows);
        }

        [Fact]
        public void AvailableLineVt_lists_free_vts_and_whole_free_sts1s()
        {
            var ring = Ring(Sts3,
                Node(1, Optic(Sides.Left, "BVV", BulkPort(0, Modes.DS3E3, Types.Unknown, 0), Port(1, Modes.TU_11, Types.Unknown, Vt(0, 1, 0)))),
                Node(2, Optic(Sides.Right, "BVV")));

            // No NodeId is passed, so the grid has no node columns.
            var grid = Run(new AvailableLineVt(), ring, RingId, RingSeven);

            Assert.Equal("VT Circuits in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-1", "STS-1 Type", "Line VT" }, grid.Columns);
            // STS-1 1 is held by the bulk port. On STS-1 2 the VT at line VT index 0 is in use,
            // which leaves VTs 2 to 28 as 27 rows. The whole free STS-1 3 adds one Bulk row
            // reading 1-28, for 28 rows in all.
            Assert.Equal(28, grid.Rows.Count);
            Assert.Equal(new[] { "2", "VT", "2" }, grid.Rows[0]);
            Assert.Equal(new[] { "2", "VT", "28" }, grid.Rows[26]);
            Assert.Equal(new[] { "3", "Bulk", "1-28" }, grid.Rows[27]);
        }

        [Fact]
        public void AvailableLineVt_hairpinned_and_data_only_use_leaves_vts_free()
        {
            var hairpinned = Vt(0, 1, 0);
            hairpinned.Hairpinned = true;
            var dataPort = BulkPort(1, Modes.Ether1_100, Types.Unknown, 2);
            dataPort.CbwSlots[0].Hairpinned = true;
            var ring = Ring(Sts3, Node(1, Optic(Sides.Left, "VVB", Port(0, Modes.TU_12, Types.Unknown, hairpinned), dataPort,
                Port(2, Modes.Ether1_100, Types.Unknown, Vt(0, 2, 3)))));

            var grid = Run(new AvailableLineVt(), ring, RingId, RingSeven);

            // Neither the hairpinned VT, the hairpinned slot nor the VT on the Ether1_100 port
            // counts as use, so all three STS-1s come back whole.
            Assert.Equal(new[] { new[] { "1", "Bulk", "1-28" }, new[] { "2", "Bulk", "1-28" }, new[] { "3", "Bulk", "1-28" } }, grid.Rows);
        }

        [Fact]
        public void AvailablePortByPortType_lists_free_ethernet_ports_per_unit()
        {
            var ether = new EtherUnit { TypeID = (int)Types.A6000FourEth, Side = (byte)Sides.Left, SerialNumber = 1234 };
            ether.EtherPorts.AddRange(Enumerable.Range(0, 4).Select(id => new EtherPort { ID = id, Assigned = id == 1 }));
            var ring = Ring(Sts3, Node(1, ether), Node(2));

            var grid = Run(new AvailablePortByPortType(), ring, RingId, RingSeven, NodeId, 101, PortTypeId, (int)PathElement.PortTypes.Ether);

            Assert.Equal("Ethernet port for Node 1 in Ring 7", grid.Title);
            Assert.Equal(new[] { "Unit Serial#", "Unit Side", "Unit Type", "# of Free Ports", "Port Names", "Node 1" }, grid.Columns);
            // Serial 1234 is padded to eight digits. Of the four ports, ID 1 is assigned, so three
            // are left, named by the E prefix and their 1-based IDs.
            Assert.Equal(new[] { new[] { "00001234", "Left", "Ethernet 4-Port", "3", "E1, E3, E4", "*" } }, grid.Rows);
        }

        [Fact]
        public void AvailablePortByPortType_free_cbw_and_jif_ports_of_optics()
        {
            var free = Port(1, Modes.DataNotInUse, Types.Unknown);
            var used = Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 0, Types.FramedDS1, 3));
            // The node is the ring's only node, so neither title below carries a node list.
            var ring = Ring(Sts3, Node(1, Optic(Sides.Left, "BVV", used, free)));

            var cbw = Run(new AvailablePortByPortType(), ring, RingId, RingSeven, NodeId, 101, PortTypeId, (int)PathElement.PortTypes.Cbw);
            var jif = Run(new AvailablePortByPortType(), ring, RingId, RingSeven, NodeId, 101, PortTypeId, (int)PathElement.PortTypes.Jif);

            Assert.Equal("CBW port in Ring 7", cbw.Title);
            // The used port 0 drops a DS1 and so is not free. Free port ID 1 is listed by the
            // letter B.
            Assert.Equal(new[] { "00000011", "Left", "Optic", "1", "B", "*" }, cbw.Rows.Single());
            // J1X is missing from the list, so the used port's framed DS1 drop holds one of the
            // four JIF ports and three are left.
            Assert.Equal(new[] { "00000011", "Left", "Optic", "3", "J2X, J3X, J4X", "*" }, jif.Rows.Single());
        }

        [Fact]
        public void AvailablePort_reports_skip_an_optic_whose_image_has_no_cbw_port_list()
        {
            var optic = Optic(Sides.Left, "BVV");
            optic.ActiveConfigImage.CbwPorts = null;
            var ring = Ring(Sts3, Node(1, optic));

            // A null CBW port list gives an empty grid in both reports instead of failing.
            Assert.Empty(Run(new AvailablePortByPortType(), ring, RingId, RingSeven, NodeId, 101, PortTypeId, (int)PathElement.PortTypes.Cbw).Rows);
            Assert.Empty(Run(new AvailablePortByUnitType(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.SDH_Logical_Unit).Rows);
        }

        [Fact]
        public void AvailablePortByUnitType_lists_free_jvt_ports_of_jif_units()
        {
            var ring = Ring(Sts3, Node(1, Jif(Sides.Left, new[] { 0 })), Node(2, Jif(Sides.Right, new[] { 0 })));

            // Only node 1 is selected, so node 2's right-side JIF unit is not listed.
            var grid = Run(new AvailablePortByUnitType(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.JifUnit);

            Assert.Equal("JIF for Node 1 in Ring 7", grid.Title);
            Assert.Equal(new[] { "Unit Serial#", "Unit Side", "Port Type", "# of Free Ports", "Port Names", "Node 1" }, grid.Columns);
            // Of four JVT ports, the first (A) is not free, and the rest are named B to D.
            Assert.Equal(new[] { new[] { "00000021", "Left", "JVT", "3", "B, C, D", "*" } }, grid.Rows);
        }

        [Fact]
        public void AvailablePortByUnitType_free_ds0_ethernet_and_video_ports()
        {
            var dsc = new ChannelUnit { TypeID = (int)Types.A6000FourDsc, Side = (byte)Sides.Right, SerialNumber = 5 };
            dsc.Channels.Add(new Channel { ID = 0, Assigned = true });
            var video = new VMapperUnit { TypeID = (int)Types.A6000TwoDsVms, SerialNumber = 6 };
            video.VideoPorts.AddRange(new[] { new VideoPort { ID = 0 }, new VideoPort { ID = 1, Assigned = true } });
            var ether = new EtherUnit { TypeID = (int)Types.A6000FourEth, SerialNumber = 7 };
            ether.EtherPorts.AddRange(new[] { new EtherPort { ID = 0 }, new EtherPort { ID = 1 } });
            var ring = Ring(Sts3, Node(1, dsc, video, ether));

            var ds0 = Run(new AvailablePortByUnitType(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourDsc);
            var dsv = Run(new AvailablePortByUnitType(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000TwoDsVms);

            Assert.Equal("Ports for DS0 Channel 4-Port in Ring 7", ds0.Title);
            // Only channel 0 was added, and it is assigned, yet the row counts three free of the
            // type's four ports and names D2 to D4.
            Assert.Equal(new[] { "00000005", "Right", "DS0", "3", "D2, D3, D4", "*" }, ds0.Rows.Single());
            // The video unit's Side is left at 0, which shows as "-". Its port 1 is assigned, so
            // only V1 is free.
            Assert.Equal(new[] { "00000006", "-", "Video", "1", "V1", "*" }, dsv.Rows.Single());
            // Unlike the DS0 row, the Ethernet row names only the two ports the unit holds, not
            // the four its type name gives.
            Assert.Equal("E1, E2", Run(new AvailablePortByUnitType(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourEth).Rows.Single()[4]);
        }

        [Fact]
        public void Titles_name_the_selected_nodes_found_in_the_ring_in_the_order_selected()
        {
            var ring = Ring(Sts3, Node(1), Node(2), Node(3));
            // The NodeId pairs come before the ring and unit-type pairs, so the report must not
            // depend on parameter order.
            string Title(params ulong[] nodeIds) => Run(new AvailablePortByUnitType(), ring,
                nodeIds.SelectMany(id => new object[] { NodeId, id }).Concat(new object[] { RingId, RingSeven, UnitTypeId, (int)Types.JifUnit }).ToArray()).Title;

            // Names follow the order of selection, and an unknown id such as 999 is dropped. When
            // no node is found, or every node of the ring is selected, the title turns to the
            // "Ports for" form with no node list.
            Assert.Equal("JIF for Nodes 3, 1 in Ring 7", Title(103, 101));
            Assert.Equal("JIF for Node 3 in Ring 7", Title(103, 999));
            Assert.Equal("Ports for JIF in Ring 7", Title(999));
            Assert.Equal("Ports for JIF in Ring 7", Title(101, 102, 103));
        }

        [Fact]
        public void AvailableSts1Bulk_lists_bulk_sts1s_with_no_vt_in_use()
        {
            var ring = Ring(Sts3, Node(1, Optic(Sides.Left, "BBV", Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 5)))));

            // Only STS-1 1 is listed, and the VT in use on STS-1 index 1 keeps STS-1 2 out.
            var grid = Run(new AvailableSts1Bulk(), ring, RingId, RingSeven, NodeId, 101);

            Assert.Equal("STS-1 Circuits in Ring 7", grid.Title);
            // At STS-3 this report has no STS-3 column, while the STM-1 test below gets one.
            Assert.Equal(new[] { "STS-1", "STS-1 Type" }, grid.Columns);
            Assert.Equal(new[] { new[] { "1", "Bulk" } }, grid.Rows);
        }

        [Fact]
        public void AvailableSts1Bulk_checks_spe_jif_drops_and_concatenated_slots_on_stm1()
        {
            // A bulk port feeding an SPE JIF uses its STS-1 only where the SPE JIF's VT reaches a
            // JIF port; a concatenated port uses its slots.
            var bulk = Port(1, Modes.BulkLinear, Types.SpeUnit, Vt(0, 0, 0), Vt(1, 1, 0));
            var speJif = new SpeJifUnit { TypeID = (int)Types.SpeUnit, Side = (byte)Sides.Left, Subpath = new Subpath(Subpath.PathLevel.SPE, (byte)Sides.Left, 2) };
            speJif.CbwPorts.Add(Port(0, Modes.None, Types.Unknown, Vt(0, 0, 0), Vt(1, 1, 0, Types.FramedDS1)));
            speJif.CbwPorts[0].VTs[1].JifPortVtAssigned = false;
            var ring = Ring(OpticUnit.OpticRates.Stm1, Node(1, Optic(Sides.Left, "BBB", bulk, BulkPort(2, Modes.VcgLinear, Types.Unknown, 2)), speJif));

            var grid = Run(new AvailableSts1Bulk(), ring, RingId, RingSeven);

            Assert.Equal(new[] { "STS-3", "STS-1", "STS-1 Type" }, grid.Columns);
            // Bulk VT 0 on STS-1 1 meets SPE JIF VT 0, which still reaches a JIF port, so STS-1 1
            // is in use. SPE JIF VT 1 was taken off its JIF port, so STS-1 2 stays free. The
            // VcgLinear port's slot uses STS-1 3.
            Assert.Equal(new[] { new[] { "1", "2", "Bulk" } }, grid.Rows);
        }
    }
}
