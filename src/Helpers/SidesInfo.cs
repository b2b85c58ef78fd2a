/*
 * Holds one side's unit placement: the side, the unit type and a set of integer slot, port,
 * channel and VT identifiers.
 */
using System;
using NetworkModel;

namespace TrafficAnalyser.Helpers
{
    /// <summary>
    /// Side and related unit information
    /// </summary>
    public class SidesInfo
    {
        //**********************************************************************
		// Constructors
		//**********************************************************************

        public SidesInfo()
        {
            // Every identifier starts at -1, and side and unit type start at Invalid. This way an
            // identifier that was never assigned can be told apart from one set to 0.
            Side = Sides.Invalid;
            CbwID = -1;
            CbwSlot = -1;
            DropVtID = -1;
            OpticJifPortID = -1;
            OpticJifSlotID = -1;
            JifDropPortID = -1;
            DropChannelID = -1;
            UnitType = Unit.UnitTypes.Invalid;
        }

		//**********************************************************************
		// Public Properties 
		//**********************************************************************

        public Int32 CbwID { get; set; }
        public Int32 CbwSlot { get; set; }
        public Int32 DropChannelID { get; set; }
        public Int32 DropVtID { get; set; }
        public Int32 JifDropPortID { get; set; }
        public Int32 OpticJifPortID { get; set; }
        public Int32 OpticJifSlotID { get; set; }
        public Sides Side { get; set; }
        public Unit.UnitTypes UnitType { get; set; }
    }
}
