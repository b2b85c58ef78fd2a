/*
 * Counts a ring's STS-1s by how they are used. CalculateResults gives every STS-1 of the ring's
 * rate a Sts1UtilizationData record. It then walks each node's optic units and the chosen
 * configuration image of each. Whenever an assigned, non-hairpinned CBW slot or VT maps onto an
 * STS-1, it marks that STS-1 as bulk-dropped or marks the individual VT as dropped. The marks are
 * then folded into three entries (bulk, VT, unused) whose counts add up to the STS-1 count, and
 * GetColumns supplies the two matching chart columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetworkModel;
using TrafficAnalyser.Helpers;

namespace TrafficAnalyser.Usage
{
    /// <summary>
    /// Per-STS-1 scratch record: one bulk flag plus 28 VT flags indexed by VT ID, all starting
    /// false.
    /// </summary>
    public class Sts1UtilizationData
    {
        public Sts1UtilizationData()
        {
            Dropped = false;

            VTDropped = new List<bool>(28);

            for (int i = 0; i < 28; i++)
            {
                VTDropped.Add(false);
            }
        }

        /// <summary>
        /// True as soon as one VT flag is set, and false while all 28 are still false.
        /// </summary>
        public bool AnyVtDropped
        {
            get
            {
                foreach (var vtDropped in VTDropped)
                {
                    if (vtDropped)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool Dropped { get; set; }

        public List<bool> VTDropped { get; set; }
    }

    public static class Sts1UtilizationHelper
    {
        /// <summary>
        /// The opticRate argument decides how slots and VTs map to STS-1s, while ring.OpticRate
        /// decides how many STS-1s are tracked. Both callers shown pass the ring's own rate for
        /// both.
        /// </summary>
        public static List<Sts1UtilizationEntry> CalculateResults(Ring ring, OpticUnit.OpticRates opticRate, bool isActiveImage)
        {
            var results = new List<Sts1UtilizationEntry>();
            var sts1Count = Sts1.Sts1CountByOpticRate(ring.OpticRate);
            var sts1UtilizationData = new List<Sts1UtilizationData>(sts1Count);

            for (int i = 0; i < sts1Count; i++)
            {
                var sts1Ud = new Sts1UtilizationData();

                sts1UtilizationData.Add(sts1Ud);
            }

            // Counts the optic units whose image was scanned, which tells an empty image set apart
            // from a ring whose STS-1s are all unused.
            int configImagesExamined = 0;

            //first locate all non-hairpinned traffic, that is traffic that comes in, gets pulled out, and then put back in
            //and travels to another ring. This traffic passes through a base node which is bound to another ring
            //...have to look at it from the perspective of all nodes on the ring, and see which sts-1s are allocated to an ADM by traffic types
            foreach (var inKvp in ring.Nodes)
            {
                var currentNode = inKvp.Value;

                var inOpticUnits = currentNode.OpticUnits;

                foreach (var inOpticUnit in inOpticUnits)
                {
                    // For backup images, only optics with ATR both supported and enabled count;
                    // active images are read from every optic unit.
                    if (!isActiveImage && (!inOpticUnit.SupportsAtr || !inOpticUnit.AtrEnabled))
                    {
                        continue;
                    }

                    var configImage = isActiveImage ? inOpticUnit.ActiveConfigImage : inOpticUnit.BackupConfigImage;

                    var cbwPorts = configImage.CbwPorts;

                    foreach (var sts1 in configImage.STS1s)
                    {
                        // Every CBW port is checked against every STS-1 of the image, so the work
                        // grows as STS-1s times ports times slots or VTs.
                        foreach (var cbwPort in cbwPorts)
                        {
                            if (sts1.IsBulk)
                            {
                                if (cbwPort.CbwSlots != null && cbwPort.CbwSlots.Count > 0)
                                {
                                    foreach (var cbwSlot in cbwPort.CbwSlots)
                                    {
                                        if (!cbwSlot.Assigned ||
                                            cbwSlot.Hairpinned)
                                        {
                                            continue;
                                        }

                                        // Flags are OR-ed across all nodes and optic units, so an
                                        // STS-1 dropped at any node counts as used. The STS-1 ID
                                        // indexes the data list and must lie in 0..sts1Count-1.
                                        if (sts1.ID == Sts1.Sts1FromCbwSlot(cbwSlot, opticRate))
                                        {
                                            //found a bulk that is allocated to the sts-1 belonging to current image of current node on the passed optic rate ring
                                            sts1UtilizationData[(int)sts1.ID].Dropped = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //must be use VT
                                if (cbwPort.VTs != null && cbwPort.VTs.Count > 0)
                                {
                                    foreach (var vt in cbwPort.VTs)
                                    {
                                        if (!vt.Assigned ||
                                            vt.Hairpinned)
                                        {
                                            continue;
                                        }

                                        if (sts1.ID == Sts1.Sts1FromCbwVt(vt, opticRate))
                                        {
                                            // vt.ID indexes the 28 VT flags, so it must lie in
                                            // 0..27.
                                            sts1UtilizationData[(int)sts1.ID].VTDropped[(int)vt.ID] = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    configImagesExamined++;
                }
            }

            // When no image was examined, for instance an ATR report on a ring with no ATR-enabled
            // optic, the result stays empty and no zero-count slices are produced.
            if (configImagesExamined > 0)
            {
                int bulkUsed = 0;
                int vtsUsed = 0;
                int unUsed = 0;

                // Each STS-1 falls into exactly one bucket, and bulk takes precedence over VT.
                // Example: with three STS-1s, where the first is bulk-dropped, the second has VT 5
                // dropped and the third has nothing, the counts are 1, 1 and 1. An STS-1 flagged
                // both ways counts only as bulk.
                foreach (var outSts1 in sts1UtilizationData)
                {
                    if (outSts1.Dropped)
                    {
                        bulkUsed++;
                    }
                    else if (outSts1.AnyVtDropped)
                    {
                        vtsUsed++;
                    }
                    else
                    {
                        unUsed++;
                    }
                }

                Sts1UtilizationEntry bulkResult = new Sts1UtilizationEntry();
                bulkResult.Type = Sts1UtilizationEntry.UtilizationTypes.BulkUsed;
                bulkResult.Utilization = bulkUsed;

                Sts1UtilizationEntry vtResult = new Sts1UtilizationEntry();
                vtResult.Type = Sts1UtilizationEntry.UtilizationTypes.VtUsed;
                vtResult.Utilization = vtsUsed;

                Sts1UtilizationEntry unusedResult = new Sts1UtilizationEntry();
                unusedResult.Type = Sts1UtilizationEntry.UtilizationTypes.Unused;
                unusedResult.Utilization = unUsed;

                // The order bulk, VT, unused is the row order the reports show.
                results.Add(bulkResult);
                results.Add(vtResult);
                results.Add(unusedResult);
            }

            return results;
        }

        public static List<Column> GetColumns()
        {
            return new List<Column>
            {
                new Column("STS-1 Type", true, Column.ColumnTypes.Chart),
                new Column("Utilization", true, Column.ColumnTypes.Chart)
            };
        }
    }
}
