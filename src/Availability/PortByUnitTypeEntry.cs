namespace TrafficAnalyser.Availability
{
    using NetworkModel;
    using TrafficAnalyser.EntriesBase;

    /// <summary>
    /// Unit ports by UNIT TYPE entry.
    /// </summary>
    public class PortByUnitTypeEntry : PhysicalEntry
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PortByUnitTypeEntry"/> class.
        /// </summary>
        public PortByUnitTypeEntry()
        {
            // A new entry starts with the Anonymous port type until AddUsageEntry sets the real
            // type.
            this.PortType = PathElement.PortTypes.Anonymous;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the port type of the entries.
        /// </summary>
        /// <value>The port type.</value>
        public PathElement.PortTypes PortType
        {
            get;
            set;
        }
        #endregion
    }
}
