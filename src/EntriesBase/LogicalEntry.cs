/*
 * Base record for report rows: an STS-1 index plus a list of SiteInfo, one for each node where the
 * entry applies. AddNewSiteInfo builds each SiteInfo from a node, optic unit and CBW port, copying
 * the node fields into a NodeInfo. SiteInfoExists checks for a node before another site is added,
 * and merges optic sides when it finds one. GetUsedNodes collects the distinct nodes across all
 * entries, which reports use for their node columns.
 */
using System;
using System.Collections.Generic;
using NetworkModel;
using TrafficAnalyser.Helpers;

namespace TrafficAnalyser.EntriesBase
{
    public class LogicalEntry : IComparable<LogicalEntry>
    {

        #region Constructors (1) 

        public LogicalEntry()
        {
            Sts1ID = -1;
            Sites = new List<SiteInfo>();
        }

        #endregion Constructors 

        #region Properties (2) 

        public List<SiteInfo> Sites { get; set; }
        public int Sts1ID { get; set; }

        #endregion Properties 

        #region Methods (5) 

        // Public Methods (5) 

        public static List<SiteInfo> GetUsedNodes(List<LogicalEntry> usageResults)
        {
            // Keeps the first SiteInfo seen for each NodeId across all entries, skipping entries
            // whose Sites list is null. A null argument yields an empty list. The result is sorted
            // by SiteInfo's own ordering, so repeated calls on the same results return the nodes
            // in the same order.
            var nodes = new List<SiteInfo>();
            if (usageResults != null)
            {
                ulong tempId;
                bool found;
                foreach (LogicalEntry entry in usageResults)
                {
                    if (entry.Sites != null)
                    {
                        foreach (SiteInfo siteInfo in entry.Sites)
                        {
                            tempId = siteInfo.Node.NodeId;
                            found = false;
                            foreach (SiteInfo node in nodes)
                            {
                                if (node.Node.NodeId == tempId)
                                {
                                    found = true;
                                    break;
                                }
                            }

                            if (found == false)
                            {
                                nodes.Add(siteInfo);
                            }
                        }
                    }
                }
            }

            nodes.Sort();

            return nodes;
        }

        /// <summary>
        /// The JIF port and slot come from vtSpeJifDrop when it is given, and from vtDrop
        /// otherwise. The optic unit's side is cast to Sides. No duplicate check is made here, and
        /// CalculateResults calls SiteInfoExists before adding a site to an existing entry.
        /// </summary>
        public void AddNewSiteInfo(Node node, Unit opticUnit, CbwPort cbwPort, VT vtDrop, VT vtSpeJifDrop, int dropChID, Unit.UnitTypes unitType = Unit.UnitTypes.Unknown)
        {
            SiteInfo siteInfo = new SiteInfo
            {
                Node = CreateNewNode(node),
                SideInfo = new SidesInfo
                {
                    CbwID = cbwPort.ID,
                    Side = (Sides)opticUnit.Side,
                    DropVtID = vtDrop.ID,
                    OpticJifPortID = vtSpeJifDrop != null ? vtSpeJifDrop.JifPort : vtDrop.JifPort,
                    OpticJifSlotID = vtSpeJifDrop != null ? vtSpeJifDrop.JifSlot : vtDrop.JifSlot,
                    DropChannelID = dropChID
                },
                UnitType = unitType
            };
            Sites.Add(siteInfo);
        }

        /// <summary>
        /// This variant records the CBW slot ID instead of the drop VT, JIF and channel details.
        /// </summary>
        public void AddNewSiteInfo(Node node, Unit opticUnit, CbwPort cbwPort, CbwSlot cbwSlot)
        {
            SiteInfo siteInfo = new SiteInfo
            {
                Node = CreateNewNode(node),
                SideInfo = new SidesInfo
                {
                    CbwID = cbwPort.ID,
                    Side = (Sides)opticUnit.Side,
                    CbwSlot = cbwSlot.ID
                }
            };
            Sites.Add(siteInfo);
        }

        /// <summary>
        /// Used to sort the appropriate dictionaries by STS-1
        /// </summary>
        /// <param name="otherEntry">entry to campare with current</param>
        /// <returns>value from a range of integers which mean whether current instance is less, equal 
        ///   or greater than the passed entry: 1 = greater, 0 = equal, -1 = less
        /// </returns>
        public int CompareTo(LogicalEntry otherEntry)
        {
            int result = 1;
            // A null other entry compares as equal (0) rather than greater. Otherwise only Sts1ID
            // is compared.
            result = otherEntry == null ? 0 : Sts1ID.CompareTo(otherEntry.Sts1ID);
            return result;
        }

        /// <summary>
        /// Matches by node ID only. On a match it also ORs side into the stored side, so a stored 1
        /// and a side of 2 give 3, which means calling it changes state as well as answering.
        /// </summary>
        public bool SiteInfoExists(ulong nodeId, byte side)
        {
            foreach (SiteInfo siteInfo in Sites)
            {
                if (siteInfo.Node.NodeId == nodeId)
                {
                    siteInfo.SideInfo.Side = (Sides)((byte)siteInfo.SideInfo.Side | side);
                    return true;
                }
            }

            return false;
        }
        // Private Methods (1) 

        private NodeInfo CreateNewNode(Node node)
        {
            // Copies the ID, number, alias and right neighbour ID into a new NodeInfo, so a site
            // holds its own NodeInfo rather than the Node.
            return new NodeInfo
            {
                NodeId = node.ID,
                NodeNumber = node.NodeNumber,
                NodeAlias = node.Alias,
                RightNodeId = node.RightNodeID
            };
        }

        #endregion Methods 
    }
}
