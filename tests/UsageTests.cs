/*
 * Checks the STS-1, VT, DS0 and ATR usage reports. Rings come from the TestRing helpers, with
 * backup images through AtrOptic and a two-ended DS0 circuit through Ds0Ring, and each report's
 * grid is compared. Active-image reports read ActiveConfigImage. The ATR variants read
 * BackupConfigImage and count only optics with ATR both supported and enabled. Expected numbers
 * are one-based. Node cells show letters, side names or unit-type names depending on the report.
 */
using System.Linq;
using NetworkModel;
using TrafficAnalyser.ReportBase;
using TrafficAnalyser.Usage;
using Xunit;
using static TrafficAnalyser.Helpers.Parameter.ParamType;
using static TrafficAnalyser.Tests.TestRing;
using Modes = NetworkModel.CbwPort.CbwModes;
using Types = NetworkModel.Unit.UnitTypes;

namespace TrafficAnalyser.Tests
{
    public class UsageTests
    {
        private const OpticUnit.OpticRates Sts3 = OpticUnit.OpticRates.Rate_STS3;

        /// <summary>
        /// Renumbers the given backup image to 2, so it differs from the active image, which Image
        /// numbers 1.
        /// </summary>
        private static OpticUnit AtrOptic(Sides side, bool enabled, ConfigImage backup)
        {
            var optic = Optic(side, "BVV");
            optic.SupportsAtr = true;
            optic.AtrEnabled = enabled;
            optic.BackupConfigImage = backup;
            backup.ImageNumber = "2";
            return optic;
        }

        [Fact]
        public void Sts1Utilization_splits_the_active_sts1s_into_bulk_vt_and_unused()
        {
            // Slot 0 of the bulk port maps line STS-1 index 0 and the VT sits on index 1, leaving
            // index 2 of BVV unused.
            var port = BulkPort(0, Modes.LINE_STS1, Types.Unknown, 0);
            port.VTs.Add(Vt(0, 1, 2));
            var report = new Sts1Utilization();

            // Both nodes share the same port, yet each count is 1: the expected counts are per
            // STS-1 of the ring, not per optic.
            var grid = Run(report, Ring(Sts3, Node(1, Optic(Sides.Left, "BVV", port)), Node(2, Optic(Sides.Left, "BVV", port))), RingId, RingSeven);

            Assert.Equal(ReportAnalyserBase.ReportTypes.PieChart, report.ReportType);
            Assert.Equal("Active Traffic Routing utilization for Ring 7 (STS-3)", grid.Title);
            Assert.Equal(new[] { "STS-1 Type", "Utilization" }, grid.Columns);
            Assert.Equal(new[] { new[] { "Bulk-Structured", "1" }, new[] { "VT-Structured", "1" }, new[] { "Unused", "1" } }, grid.Rows);
        }

        [Fact]
        public void Sts1UtilizationAtr_counts_the_backup_images_of_atr_enabled_optics_only()
        {
            // Node 1's backup bulk port maps STS-1s 0 and 1, giving Bulk 2. Node 2's backup VT on
            // STS-1 2 is ignored since its ATR is disabled, so VT is 0 and Unused 1.
            var ring = Ring(Sts3,
                Node(1, AtrOptic(Sides.Left, true, Image("BBV", BulkPort(0, Modes.LINE_STS1, Types.Unknown, 0, 1)))),
                Node(2, AtrOptic(Sides.Left, false, Image("BVV", Port(0, Modes.TU_11, Types.Unknown, Vt(0, 2, 0))))));

            var grid = Run(new Sts1UtilizationAtr(), ring, RingId, RingSeven);

            Assert.Equal("Alternative Traffic Routing utilization for Ring 7 (STS-3)", grid.Title);
            Assert.Equal(new[] { new[] { "Bulk-Structured", "2" }, new[] { "VT-Structured", "0" }, new[] { "Unused", "1" } }, grid.Rows);

            // With no ATR-enabled optic left, the report gives no rows rather than three zero
            // counts.
            ring.Nodes[101].OpticUnits[0].AtrEnabled = false;
            Assert.Empty(Run(new Sts1UtilizationAtr(), ring, RingId, RingSeven).Rows);
        }

        [Fact]
        public void UsageAtrEnabled_lists_optics_with_atr_supported_and_enabled()
        {
            // AtrEnabled is set without SupportsAtr, and this optic is not listed.
            var notSupported = Optic(Sides.Right, "BVV");
            notSupported.AtrEnabled = true;
            var ring = Ring(Sts3,
                Node(1, AtrOptic(Sides.Left, true, Image("BVV")), notSupported),
                Node(2, AtrOptic(Sides.Left, false, Image("BVV"))),
                Node(3, AtrOptic(Sides.Right, true, Image("BVV"))));

            // Node 3 is filtered out and node 2's ATR is disabled, leaving node 1's left optic.
            // Without the node filter, node 3's optic is also listed, for two rows.
            var grid = Run(new UsageAtrEnabled(), ring, RingId, RingSeven, NodeId, 101, NodeId, 102);

            Assert.Equal("ATR-Enabled Optics", grid.Title);
            Assert.Equal(new[] { "Ring", "Ring Alias", "Node", "Node Alias", "Rate", "Side", "Active Image", "Backup Image" }, grid.Columns);
            Assert.Equal(new[] { new[] { "7", "Ring Seven", "1", "N1", "STS-3", "Left", "1", "2" } }, grid.Rows);
            Assert.Equal(2, Run(new UsageAtrEnabled(), ring, RingId, RingSeven).Rows.Count);
        }

        /// <summary>
        /// Node 1: a DS0 channel unit on JVT port A, channel 3, reaching line channel 8 of line VT
        /// 5 in STS-1 2 through JIF slot 0; node 2 drops the same line VT to a framed DS1 whose
        /// JVT channel 6 carries line channel 8 too.
        /// </summary>
        private static Ring Ds0Ring(Channel.PortChannelMode nearMode = Channel.PortChannelMode.Jif)
        {
            var channelUnit = new ChannelUnit
            {
                TypeID = (int)Types.A6000FourDsc, Side = (byte)Sides.Left,
                Subpath = new Subpath(Subpath.PathLevel.Channel, (byte)Sides.Left, 1, 0, 1, 3)
            };
            return Ring(Sts3,
                Node(1,
                    Optic(Sides.Left, "BVV", Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1))),
                    Jif(Sides.Left, new[] { 0 }, Ds0(2, 0, 7, nearMode, Types.A6000FourDsc)),
                    channelUnit),
                Node(2,
                    Optic(Sides.Right, "BVV", Port(0, Modes.PortLinear, Types.Unknown, Vt(0, 1, 4, Types.FramedDS1))),
                    Jif(Sides.Right, new[] { 0 }, Ds0(5, 0, 7, Channel.PortChannelMode.Jif, Types.FramedDS1))),
                Node(3));
        }

        [Fact]
        public void UsageDs0_traces_ds0_circuits_of_a_unit_type_to_their_far_ends()
        {
            var grid = Run(new UsageDs0(), Ds0Ring(), RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourDsc);

            Assert.Equal("DS0 Channel 4-Port for Node 1 in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-3", "STS-1", "Line VT", "Line CH", "Node 1", "Node 2" }, grid.Columns);
            // Node 1's cell holds the channel unit's type and node 2's the framed DS1 at the far
            // end. Node 3 has no units and gets no column.
            Assert.Equal(new[] { new[] { "1", "2", "5", "8", "DS0 Channel 4-Port", "Framed DS1" } }, grid.Rows);
        }

        [Fact]
        public void UsageDs0_a_unit_whose_own_subpath_has_no_channel_uses_its_alternative_channels()
        {
            var ring = Ds0Ring();
            var node = ring.Nodes[101];
            var unit = node.Units.OfType<ChannelUnit>().Single();
            unit.Subpath = new Subpath(Subpath.PathLevel.Channel, (byte)Sides.Left, 1, 1, 1);
            unit.AlternativeSubpaths.Add(new Subpath(Subpath.PathLevel.Channel, (byte)Sides.Left, 1, 1, 1, 3));

            // Under its JIF unit, the unit's drop VT is found through its own channel: there is none.
            Assert.Empty(Run(new UsageDs0(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourDsc).Rows);

            // Under an SPE unit, the drop VT is the subpath's VT, and alternative channel 3 carries the circuit.
            node.Units.Insert(0, new SpeJifUnit { TypeID = (int)Types.SpeUnit, Subpath = new Subpath(Subpath.PathLevel.SPE, (byte)Sides.Left, 1) });
            var grid = Run(new UsageDs0(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourDsc);
            Assert.Equal(new[] { new[] { "1", "2", "5", "8", "DS0 Channel 4-Port", "Framed DS1" } }, grid.Rows);
        }

        [Fact]
        public void UsageDs0_finds_no_circuit_where_the_jvt_channel_is_not_a_jif_channel()
        {
            // Unlike the line trace, where TraceRing's NX64Data channel still forms a row, an
            // NX64Data near channel here gives no circuit at all.
            Assert.Empty(Run(new UsageDs0(), Ds0Ring(Channel.PortChannelMode.NX64Data), RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourDsc).Rows);
        }

        [Fact]
        public void UsageSts1_lists_bulk_sts1s_of_a_unit_type_with_their_other_ends()
        {
            // Only node 1's port feeds Ethernet 4-Port. The other nodes' ports on STS-1 index 0
            // become its other ends, while node 3's index 1 gets no row.
            var ring = Ring(Sts3,
                Node(1, Optic(Sides.Left, "BVV", BulkPort(0, Modes.LINE_STS1, Types.A6000FourEth, 0))),
                Node(2, Optic(Sides.Right, "BVV", BulkPort(3, Modes.LINE_STS1, Types.Unknown, 0))),
                Node(3, Optic(Sides.Left, "BBV", BulkPort(0, Modes.LINE_STS1, Types.Unknown, 0), BulkPort(1, Modes.LINE_STS1, Types.Unknown, 1))));

            var grid = Run(new UsageSts1(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourEth);

            Assert.Equal("Ethernet 4-Port for Node 1 in Ring 7", grid.Title);
            // At STS-3 rate the STS-3 column is left out, unlike the OC-48 case below.
            Assert.Equal(new[] { "STS-1", "Node 1", "Node 2", "Node 3" }, grid.Columns);
            Assert.Equal(new[] { new[] { "1", "L", "R", "L" } }, grid.Rows);
        }

        [Fact]
        public void UsageSts1_ors_the_sides_of_a_node_and_skips_modes_and_alarms()
        {
            // This alarmed port carries STS-1 index 1, which gets no row.
            var alarmed = BulkPort(1, Modes.LINE_STS1, Types.A6000FourEth, 1);
            alarmed.VflagAlarm = CbwPort.CbwVflagAlarms.Missing;
            var ring = Ring(OpticUnit.OpticRates.Oc48,
                Node(1,
                    Optic(Sides.Left, new string('B', 48), BulkPort(0, Modes.LINE_STS1, Types.A6000FourEth, 4), alarmed,
                        BulkPort(2, Modes.Ds3, Types.A6000FourEth, 2), BulkPort(3, Modes.Timeslot, Types.A6000FourEth, 3)),
                    Optic(Sides.Right, new string('B', 48), BulkPort(0, Modes.LINE_STS1, Types.A6000FourEth, 4))));

            // Of node 1's left ports, only the LINE_STS1 port to index 4 yields a row. The Ds3,
            // Timeslot and alarmed ports give none.
            var grid = Run(new UsageSts1(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.A6000FourEth);

            Assert.Equal("Ethernet 4-Port in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-3", "STS-1", "Node 1" }, grid.Columns);
            // Index 4 shows as STS-3 2, STS-1 2, the second STS-1 of the second group of three.
            // Both optics carry it, so the cell is LR.
            Assert.Equal(new[] { new[] { "2", "2", "LR" } }, grid.Rows);
        }

        [Fact]
        public void UsageSts1Atr_lists_bulk_sts1s_of_the_backup_images()
        {
            var ring = Ring(Sts3,
                Node(1, AtrOptic(Sides.Left, true, Image("BVV", BulkPort(0, Modes.LINE_STS1, Types.Unknown, 0)))),
                Node(2, AtrOptic(Sides.Right, true, Image("BVV", BulkPort(2, Modes.LINE_STS1, Types.Unknown, 0)))),
                Node(3, AtrOptic(Sides.Left, false, Image("BVV", BulkPort(0, Modes.LINE_STS1, Types.Unknown, 0)))));

            // Node 2's backup reaches STS-1 index 0 through port 2. Node 3's ATR is disabled, so
            // it has no column though its backup matches.
            var grid = Run(new UsageSts1Atr(), ring, RingId, RingSeven, NodeId, 101);

            Assert.Equal("STS-1 (ATR) in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-1", "Node 1", "Node 2" }, grid.Columns);
            Assert.Equal(new[] { new[] { "1", "L", "R" } }, grid.Rows);
        }

        [Fact]
        public void UsageVt_lists_vts_of_a_unit_type_with_their_other_ends()
        {
            var ring = Ring(Sts3,
                Node(1, Optic(Sides.Left, "BVV", Port(0, Modes.TU_11, Types.Unknown, Vt(0, 1, 3, Types.FramedDS1), Vt(1, 2, 0, Types.A6000FourEth)))),
                Node(2, Optic(Sides.Right, "BVV", Port(0, Modes.TU_11, Types.Unknown, Vt(0, 1, 3, Types.ClearChannelDS1), Vt(1, 2, 0)))));

            var grid = Run(new UsageVt(), ring, RingId, RingSeven, NodeId, 101, NodeId, 102, UnitTypeId, (int)Types.FramedDS1);

            Assert.Equal("Framed DS1 in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-1", "Line VT", "Node 1", "Node 2" }, grid.Columns);
            // The framed-DS1 filter keeps node 1's VT, and node 2's end is listed by side name
            // though it is a clear-channel DS1. The Ethernet VT gets no row.
            Assert.Equal(new[] { new[] { "2", "4", "Left", "Right" } }, grid.Rows);
        }

        [Fact]
        public void UsageVt_ors_the_sides_of_a_node_and_skips_modes_and_alarms()
        {
            var alarmed = Port(1, Modes.TU_11, Types.Unknown, Vt(0, 4, 1, Types.FramedDS1));
            // The alarmed port repeats port 0's VT, and only one row results.
            alarmed.VflagAlarm = CbwPort.CbwVflagAlarms.LSS_KBLK_LOCAL_CFG_OUT_OF_RCVM;
            var ring = Ring(OpticUnit.OpticRates.R622,
                Node(1,
                    Optic(Sides.Left, new string('V', 12), Port(0, Modes.TU_11, Types.Unknown, Vt(0, 4, 1, Types.FramedDS1)), alarmed,
                        Port(2, Modes.EMPTY, Types.Unknown, Vt(0, 5, 1, Types.FramedDS1)), Port(3, Modes.DS3E3, Types.Unknown, Vt(0, 6, 1, Types.FramedDS1))),
                    Optic(Sides.Right, new string('V', 12), Port(0, Modes.TU_11, Types.Unknown, Vt(0, 4, 1, Types.FramedDS1)))));

            var grid = Run(new UsageVt(), ring, RingId, RingSeven, NodeId, 101, UnitTypeId, (int)Types.FramedDS1);

            Assert.Equal(new[] { "STS-3", "STS-1", "Line VT", "Node 1" }, grid.Columns);
            // The EMPTY and DS3E3 ports on STS-1s 5 and 6 give no rows. Index 4, VT 1 shows as 2,
            // 2, 2, and both sides join as Left-Right.
            Assert.Equal(new[] { new[] { "2", "2", "2", "Left-Right" } }, grid.Rows);
        }

        [Fact]
        public void UsageVtAtr_lists_vts_of_line_ports_in_the_backup_images()
        {
            // A LINE_VT port in the backup image. Its VT at STS-1 index 2, VT 9 gets no row.
            var withoutVtData = Port(1, Modes.LINE_VT, Types.Unknown, Vt(0, 2, 9));
            var ring = Ring(Sts3,
                Node(1, AtrOptic(Sides.Left, true, Image("BVV", Port(0, Modes.LINE_STS1, Types.Unknown, Vt(0, 1, 6)), withoutVtData))),
                Node(2, AtrOptic(Sides.Right, false, Image("BVV", Port(0, Modes.LINE_STS1, Types.Unknown, Vt(0, 2, 6))))));

            var grid = Run(new UsageVtAtr(), ring, RingId, RingSeven, NodeId, 101, NodeId, 102);

            Assert.Equal("VT (ATR) in Ring 7", grid.Title);
            Assert.Equal(new[] { "STS-1", "Line VT", "Node 1" }, grid.Columns);
            // Only node 1's LINE_STS1 backup VT, index 1 and 6, shown as 2 and 7, remains. Node 2
            // is ATR-disabled and has no column.
            Assert.Equal(new[] { new[] { "2", "7", "Left" } }, grid.Rows);
        }
    }
}
