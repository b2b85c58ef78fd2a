using System;

namespace TrafficAnalyser.Helpers
{
	/// <summary>
	/// Represents a GetReportData parameter.
	/// </summary>
	public class Parameter
	{
        //**********************************************************************
		// Public Properties 
        //**********************************************************************

		/// <summary>
		/// Type of this parameter.
		/// </summary>
		public ParamType Type { get; set; }

		/// <summary>
		/// Value of this parameter.
		/// </summary>
		public ulong Value { get; set; }

		//**********************************************************************
		// Public Enumerations
		//**********************************************************************

		public enum ParamType
		{
			/// <summary>
			/// RingID.
			/// </summary>
			RingId,
			/// <summary>
			/// NodeID.
			/// </summary>
			NodeId,
			/// <summary>
			/// SideID.
			/// </summary>
			SideId,
			/// <summary>
			/// TrafficTypeID.
			/// </summary>
			TrafficTypeId,
			/// <summary>
			/// UnitTypeID.
			/// </summary>
			UnitTypeId,
			/// <summary>
			/// PortTypeID.
			/// </summary>
			PortTypeId,
			/// <summary>
			/// PortID.
			/// </summary>
			PortId,
			/// <summary>
			/// StsID.
			/// </summary>
			StsId,
			/// <summary>
			/// LineVtID.
			/// </summary>
			LineVtId,
			/// <summary>
			/// LineDs0ID.
			/// </summary>
			LineDs0Id,
			/// <summary>
			/// SpeSlotID.
			/// </summary>
			SpeSlotId,
			/// <summary>
			/// DropVtID.
			/// </summary>
			DropVtId,
			/// <summary>
			/// CbusPortID.
			/// </summary>
			CbusPortId,
			/// <summary>
			/// DropDs0ID.
			/// </summary>
			DropDs0Id,
			/// <summary>
			/// Invalid parameter
			/// </summary>
			Invalid
		}
	}

    /// <summary>
    /// Both bounds start at 0 and nothing here checks that Start is not greater than End.
    /// </summary>
    public class Range
    {
        //**********************************************************************
        // Constructors
        //**********************************************************************
        public Range()
        {
            // A fresh range covers the single value 0 until a caller sets the bounds.
            Start = 0;
            End = 0;
        }

        //**********************************************************************
        // Public Properties 
        //**********************************************************************
        public int End { get; set; }

        /// <summary>
        /// Whether End is inclusive is decided by the code that reads it.
        /// </summary>
        public int Start { get; set; }
    }
}
