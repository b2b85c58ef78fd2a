/*
 * Holds one DS0 report row key: the base entry's STS-1 and sites, plus zero-based line VT and line
 * channel, both -1 until set.
 */
namespace TrafficAnalyser.Usage
{
    public class UsageDs0Entry : EntriesBase.LogicalEntry
    {
        #region Constructors

        public UsageDs0Entry()
        {
            LineChID = -1;
            LineVtID = -1;
        }

        #endregion

        #region Properties

        public int LineChID { get; set; }

        public int LineVtID { get; set; }

        #endregion
    }
}
