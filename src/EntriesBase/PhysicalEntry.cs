namespace TrafficAnalyser.EntriesBase
{
    using System;
    using System.Collections.Generic;

    using Helpers;

    using NetworkModel;

    /// <summary>
    ///   Aggregated physical inventory found...
    /// </summary>
    public class PhysicalEntry
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="PhysicalEntry" /> class.
        /// </summary>
        protected PhysicalEntry()
        {
            this.UnitSerialNumber = 0;
            // The lists start out empty rather than null, so callers can add to them or count them
            // right away.
            this.PortNames = new List<string>();
            this.Side = Sides.Even;
            this.Nodes = new List<NodeInfo>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets the Nodes this entry represents.
        /// </summary>
        /// <value>The nodes.</value>
        public List<NodeInfo> Nodes
        {
            get;
            private set;
        }

        /// <summary>
        ///   Gets or sets the port names.
        /// </summary>
        /// <value>The port names.</value>
        public List<string> PortNames
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the side of the unit the ports belong to.
        /// </summary>
        /// <value>The side.</value>
        public Sides Side
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the serialNumber of the unit the ports belong to.
        /// </summary>
        /// <value>The serialNumber.</value>
        public ulong UnitSerialNumber
        {
            get;
            set;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Gets the nodes used for an entire physical result set.
        /// </summary>
        /// <param name="usageResults">The usage results.</param>
        /// <returns>The nodes found in the report results.</returns>
        public static List<NodeInfo> GetUsedNodes(List<PhysicalEntry> usageResults)
        {
            // This returns each distinct node ID once, keeping the first NodeInfo seen, sorted by
            // NodeInfo's own ordering. Null or empty input gives an empty list.
            var retVal = new List<NodeInfo>();
            if (usageResults != null)
            {
                foreach (var usageResult in usageResults)
                {
                    if (usageResult.Nodes == null)
                    {
                        continue;
                    }

                    foreach (var node in usageResult.Nodes)
                    {
                        var nodeId = node.NodeId;
                        var found = false;
                        foreach (var usedNode in retVal)
                        {
                            if (usedNode.NodeId != nodeId)
                            {
                                continue;
                            }

                            found = true;
                            break;
                        }

                        if (!found)
                        {
                            retVal.Add(node);
                        }
                    }
                }
            }

            // This sort uses NodeInfo's default comparer and needs NodeInfo to be comparable.
            retVal.Sort();
            return retVal;
        }

        #endregion

        #region Other Methods

        /// <summary>
        ///   Adds a new node to the Nodes.
        /// </summary>
        /// <param name="node">The add node.</param>
        public void AddNewNodeInfo(Node node)
        {
            // Only a snapshot of the node's ID, alias, number and right-hand neighbour is kept,
            // not the node itself.
            this.Nodes.Add(new NodeInfo { NodeId = node.ID, NodeAlias = node.Alias, NodeNumber = node.NodeNumber, RightNodeId = node.RightNodeID });
            // The list is re-sorted after every add, so Nodes stays ordered by node number.
            this.SortNodes();
        }

        /// <summary>
        ///   Sorts the Nodes by NodeNumber.
        /// </summary>
        private void SortNodes()
        {
            this.Nodes.Sort(delegate(NodeInfo entry1, NodeInfo entry2)
                {
                    // When exactly one entry is null the pair compares as equal. When both are
                    // null the result is 1.
                    var comparisonResult = 1;
                    if ((entry1 != null) && (entry2 == null))
                    {
                        comparisonResult = 0;
                    }
                    else if ((entry1 == null) && (entry2 != null))
                    {
                        comparisonResult = 0;
                    }
                    else if ((entry1 != null) && (entry2 != null))
                    {
                        comparisonResult = entry1.NodeNumber.CompareTo(entry2.NodeNumber);
                    }

                    return comparisonResult;
                });
        }
        #endregion
    }
}
