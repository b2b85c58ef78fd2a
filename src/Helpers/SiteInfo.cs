/*
 * Bundles a node's details, the side and unit placement, and a unit type into one sortable record.
 * The constructor creates a NodeInfo and a SidesInfo, so Node and SideInfo start non-null.
 * CompareTo sorts sites by the node number held in Node.
 */
using System;
using NetworkModel;

namespace TrafficAnalyser.Helpers
{
    /// <summary>
    /// Node and related unit and port information
    /// </summary>
    public class SiteInfo : IComparable<SiteInfo>
    {
        //**********************************************************************
		// Constructors
		//**********************************************************************
        public SiteInfo()
        {
            Node = new NodeInfo();
            SideInfo = new SidesInfo();
            UnitType = Unit.UnitTypes.Invalid;
        }

        //**********************************************************************
		// Public Properties 
		//**********************************************************************
        
        public NodeInfo Node { get; set; }
        public SidesInfo SideInfo { get; set; }
        public Unit.UnitTypes UnitType { get; set; }

        //**********************************************************************
        // Public Methods
        //**********************************************************************
        public int CompareTo(SiteInfo other)
        {
            Int32 result = 1;
            if (other == null)
            {
                result = 0;
            }
            else
            {
                // Only Node.NodeNumber decides the order. Two sites on the same node with
                // different sides or unit types compare as 0.
                result = Node.NodeNumber.CompareTo(other.Node.NodeNumber);
            }
            return result;
        }
    }
}
