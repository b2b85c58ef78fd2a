/*
 * Holds one row of available line-VT capacity: either a single zero-based VT or a whole STS-1
 * range. Rows are ordered by STS-1 and then by VT.
 */
using System;
using TrafficAnalyser.Helpers;
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Availability
{
    public class AvailableLineVtEntry : LogicalEntry, IComparable<AvailableLineVtEntry>
    {

        /// <summary>
        /// Defaults describe a bulk row with no VT chosen. A LineVtID of -1 sorts ahead of every
        /// real zero-based VT.
        /// </summary>
        public AvailableLineVtEntry()
            : base()
        {
            LineVtID = -1;
            IsBulk = true;
            UseRange = false;
            VtRange = new Range();
        }

        public bool IsBulk { get; set; }
        public int LineVtID { get; set; }
        public bool UseRange { get; set; }
        public Range VtRange { get; set; }
        /// <summary>
        /// Orders rows by Sts1ID and falls back to LineVtID when the STS-1s match. A null argument
        /// compares as equal, returning 0.
        /// </summary>
        public int CompareTo(AvailableLineVtEntry otherEntry)
        {
            int _returnVal = 1;
            if (otherEntry == null)
                _returnVal = 0;
            else if (Sts1ID.Equals(otherEntry.Sts1ID))
                _returnVal = LineVtID.CompareTo(otherEntry.LineVtID);
            else
                _returnVal = Sts1ID.CompareTo(otherEntry.Sts1ID);
            return _returnVal;
        }
    }
}
