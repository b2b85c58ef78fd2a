/*
 * Holds one free DS0 line channel for the availability report: its line VT, drop VT, line channel,
 * unit type and port mode, on top of the STS-1 and per-node sites it inherits from LogicalEntry.
 */
using NetworkModel;
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Availability
{
    public class AvailableDs0Entry : LogicalEntry
    {
        #region Constructors (1)

        /// <summary>
        /// A value of -1 marks an ID that has not been set.
        /// </summary>
        public AvailableDs0Entry()
        {
            LineChID = -1;
            LineVtID = -1;
            DropVtID = -1;
            UnitType = Unit.UnitTypes.Unknown;    // D3 or DS1
            PortModeType = JvtPort.JvtModes.Undefined;
        }

        #endregion Constructors

        #region Properties (5)

        public int DropVtID { get; set; }
        public int LineChID { get; set; }
        public int LineVtID { get; set; }
        public JvtPort.JvtModes PortModeType { get; set; }
        public Unit.UnitTypes UnitType { get; set; }

        #endregion Properties
    }
}
