namespace TrafficAnalyser.Availability
{
    using TrafficAnalyser.EntriesBase;

    /// <summary>
    ///   A helper class to aggregate available STS-1 (TUG-3) entries.
    /// </summary>
    public class AvailableSts1BulkEntry : LogicalEntry
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="AvailableSts1BulkEntry" /> class.
        /// </summary>
        public AvailableSts1BulkEntry()
        {
            // Entries default to bulk, and the STS-1 report creates no other kind.
            this.IsBulk = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets or sets if the STS-1 is bulk or not.
        /// </summary>
        /// <value><c>true</c> if the STS-1 is bulk, otherwise <c>false</c>.</value>
        public bool IsBulk
        {
            get;
            set;
        }

        #endregion
    }
}
