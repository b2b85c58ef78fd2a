/*
 * Checks the optic performance reports. ThreeNodes gives every optic distinct transmit and receive
 * levels. Reports run through Run, or directly through Calculate when raw cell values are wanted.
 * The asymmetric-loss tests show a node's right optic paired with the next node's left optic, by
 * RightNodeID links, or by ring order when the links do not give the order. The sync and
 * maintenance tests check filtering by node or ring, row order and typed values.
 */
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Performance;
using Xunit;
using static TrafficAnalyser.Helpers.Parameter.ParamType;
using static TrafficAnalyser.Tests.TestRing;

namespace TrafficAnalyser.Tests
{
    public class PerformanceTests
    {
        private static OpticUnit Levels(Sides side, double xmt, double rcv)
        {
            var optic = Optic(side, "VVV");
            optic.XmtLevel = xmt;
            optic.RcvLevel = rcv;
            return optic;
        }

        /// <summary>
        /// Ring links these as 1, 2, 3 and back to 1, so node 3's right optic faces node 1's left.
        /// </summary>
        private static Node[] ThreeNodes()
        {
            return new[]
            {
                Node(1, Levels(Sides.Left, -2, -10), Levels(Sides.Right, -3, -12.5)),
                Node(2, Levels(Sides.Left, -2.5, -11.5), Levels(Sides.Right, -1, -9)),
                Node(3, Levels(Sides.Left, -4, -13), Levels(Sides.Right, -2, -10.5))
            };
        }

        [Fact]
        public void AsymmetricLoss_pairs_each_right_optic_with_the_next_left_optic_around_the_ring()
        {
            var grid = Run(new AsymmetricLoss(), Ring(OpticUnit.OpticRates.Rate_STS3, ThreeNodes()), RingId, RingSeven);

            Assert.Equal("Asymmetric Loss for Ring 7", grid.Title);
            Assert.Equal(new[] { "Ring", "Node", "Node Alias", "Rate", "Side", "XMT Level (dBm)", "RCV Level (dBm)", "L -> R (dB)", "R -> L (dB)", "Asymmetric Loss" }, grid.Columns);
            // Node 1 right to node 2 left: L -> R is node 2's XMT minus node 1's RCV, -2.5 -
            // (-12.5) = 10. R -> L is -3 - (-11.5) = 8.5, and the asymmetry is their difference,
            // 1.5. Node 2 gives 5 and 12, so 7. Node 3 wraps to node 1 for 8.5, 8 and 0.5. Left
            // rows leave these columns blank.
            Assert.Equal(new[]
            {
                new[] { "7", "1", "N1", "STS-3", "Left", "-2", "-10", "", "", "" },
                new[] { "7", "1", "N1", "STS-3", "Right", "-3", "-12.5", "10", "8.5", "1.5" },
                new[] { "7", "2", "N2", "STS-3", "Left", "-2.5", "-11.5", "", "", "" },
                new[] { "7", "2", "N2", "STS-3", "Right", "-1", "-9", "5", "12", "7" },
                new[] { "7", "3", "N3", "STS-3", "Left", "-4", "-13", "", "", "" },
                new[] { "7", "3", "N3", "STS-3", "Right", "-2", "-10.5", "8.5", "8", "0.5" }
            }, grid.Rows);
        }

        [Fact]
        public void AsymmetricLoss_follows_right_node_links_and_falls_back_to_ring_order_pairing_only_neighbours()
        {
            var nodes = ThreeNodes();
            var ring = Ring(OpticUnit.OpticRates.Rate_STS3, nodes);
            // Same links, but the ring holds the nodes in another order.
            ring.Nodes = new[] { nodes[0], nodes[2], nodes[1] }.ToDictionary(node => node.ID);

            var linked = Run(new AsymmetricLoss(), ring, RingId, RingSeven);
            // Rows follow the links 1, 2, 3 rather than the dictionary order, and node 1's span
            // still gives 10.
            Assert.Equal(new[] { "1", "1", "2", "2", "3", "3" }, linked.Rows.Select(row => row[1]));
            Assert.Equal("10", linked.Rows[1][7]);

            // With node 2's link cut, rows fall back to the ring's order 1, 3, 2.
            nodes[1].RightNodeID = 0;
            var unlinked = Run(new AsymmetricLoss(), ring, RingId, RingSeven);
            Assert.Equal(new[] { "1", "1", "3", "3", "2", "2" }, unlinked.Rows.Select(row => row[1]));
            // No node is followed by its right node, so no span is paired.
            Assert.Equal(new[] { "0", "0", "0" }, new[] { 1, 3, 5 }.Select(i => unlinked.Rows[i][7]));

            // Nodes 1 and 3 both have node 2 as right node: only node 3's right side faces the next node.
            nodes[1].RightNodeID = nodes[2].ID;
            nodes[2].RightNodeID = nodes[1].ID;
            // The rows again keep ring order 1, 3, 2.
            var shared = Run(new AsymmetricLoss(), ring, RingId, RingSeven);
            Assert.Equal(new[] { "1", "1", "3", "3", "2", "2" }, shared.Rows.Select(row => row[1]));
            // Only node 3's right side is paired, with node 2's left: -2.5 - (-10.5) = 8. Unpaired
            // right sides show 0, not a blank.
            Assert.Equal(new[] { "0", "8", "0" }, new[] { 1, 3, 5 }.Select(i => shared.Rows[i][7]));
        }

        [Fact]
        public void NetworkSyncSetup_lists_every_optic_sorted_by_ring_node_and_side()
        {
            var nodes = ThreeNodes();
            // Every optic gets the same sync values except the priority, which is its side byte as
            // text: 1 for left, 2 for right.
            foreach (var optic in nodes.SelectMany(node => node.OpticUnits))
            {
                optic.SyncNodeType = "Primary";
                optic.SyncPriority = optic.Side.ToString();
                optic.TimingSource = "Line";
                optic.SsmMode = "SSM";
                optic.SsmXmt = "PRS";
                optic.SsmRcv = "STU";
            }

            // Nodes are asked as 103 then 101 and node 2 is left out. Rows come node 1 first,
            // right side before left.
            var grid = Run(new NetworkSyncSetup(), Ring(OpticUnit.OpticRates.Stm1, nodes), RingId, RingSeven, NodeId, 103, NodeId, 101);

            Assert.Equal("Synchronization", grid.Title);
            Assert.Equal(new[] { "Ring", "Node", "Node Alias", "Rate", "Side", "Node Type", "Sync Priority", "Timing Source", "SSM Mode", "XMT SSM", "RCV SSM" }, grid.Columns);
            Assert.Equal(new[]
            {
                new[] { "7", "1", "N1", "STM-1", "Right", "Primary", "2", "Line", "SSM", "PRS", "STU" },
                new[] { "7", "1", "N1", "STM-1", "Left", "Primary", "1", "Line", "SSM", "PRS", "STU" },
                new[] { "7", "3", "N3", "STM-1", "Right", "Primary", "2", "Line", "SSM", "PRS", "STU" },
                new[] { "7", "3", "N3", "STM-1", "Left", "Primary", "1", "Line", "SSM", "PRS", "STU" }
            }, grid.Rows);
        }

        [Fact]
        public void OpticMisc_lists_the_maintenance_values_of_every_optic_of_the_selected_rings()
        {
            var optic = Levels(Sides.Left, 0, 0);
            optic.Nms = "NMS-1";
            optic.TraceXmt = "TX";
            optic.TraceRcv = "RX";
            optic.FotTemp = 41.5;
            optic.UnitTemp = 38;
            optic.Laser = 22.25;
            optic.XmtPll = 1.5;
            optic.Pwm = 2.75;
            optic.BerSection = "1E-9";
            optic.BerLine = "1E-10";
            optic.CvSection = 3;
            optic.CvLine = 4;
            var other = Ring(OpticUnit.OpticRates.Oc48, Node(9, Levels(Sides.Right, 0, 0)));
            other.RingNumber = 8;
            // A second ring, keyed 80 with ring number 8, holds one right optic.
            var rings = new Dictionary<ulong, Ring> { { RingSeven, Ring(OpticUnit.OpticRates.Oc48, Node(1, optic)) }, { 80, other } };
            var report = new OpticMisc();

            // RingId 99 names no ring in the dictionary and adds no rows.
            report.Calculate(rings, Params(RingId, 80, RingId, RingSeven, RingId, 99));

            Assert.Equal("Maintenance", report.GetReportTitle());
            Assert.Equal(17, report.GetColumns().Count);
            var rows = report.GetDataItems();
            // Ring 7 comes first though ring 80 was asked first. Cells stay typed: uint ring and
            // node numbers, double measurements, so UnitTemp 38 reads back as 38.0.
            Assert.Equal(new object[] { 7u, 1u, "N1", "OC-48", "Left", "NMS-1", "TX", "RX", 41.5, 38.0, 22.25, 1.5, 2.75, "1E-9", 3u, "1E-10", 4u }, rows[0]);
            Assert.Equal(new object[] { 8u, 9u, "N9", "OC-48", "Right" }, rows[1].Take(5));
        }
    }
}
