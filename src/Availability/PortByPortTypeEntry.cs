namespace TrafficAnalyser.Availability
{
    using NetworkModel;
    using TrafficAnalyser.EntriesBase;

    /// <summary>
    /// Unit ports by PORT TYPE entry.
    /// </summary>
    public class PortByPortTypeEntry : PhysicalEntry
    {
        /// <summary>
        ///   Initializes a new instance of the <see cref="PortByPortTypeEntry" /> class.
        /// </summary>
        public PortByPortTypeEntry()
        {
            // Undefined is used until a unit type is assigned.
            this.UnitType = Unit.UnitTypes.Undefined;
        }

        /// <summary>
        ///   Gets or sets the unit type of the entries.
        /// </summary>
        /// <value>The unit type.</value>
        public Unit.UnitTypes UnitType
        {
            get;
            set;
        }
    }
}
