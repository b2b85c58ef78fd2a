// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    /// <summary>
    /// A DS0 channel: of a JVT port (Slot is its JIF slot, LineChannel the line DS0 channel 0-23)
    /// or a port of a DS0 channel unit.
    /// </summary>
    public class Channel
    {
        public enum PortChannelMode
        {
            Jif,
            NX64Data
        }

        public int ID { get; set; }
        public bool Assigned { get; set; }
        public PortChannelMode Mode { get; set; }
        public int Slot { get; set; }
        public int LineChannel { get; set; }
        public int UnitTypeIDs { get; set; }

        public static int GetChannelFromSubpath(Unit.UnitTypes unitType, Subpath subpath)
        {
            return subpath.Channel - 1;
        }
    }
}
