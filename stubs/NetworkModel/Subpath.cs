// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    /// <summary>
    /// Where a unit hangs off an optic: its side and CBW, then VT, port, channel and slot
    /// (1-based, 0 = none).
    /// </summary>
    public class Subpath
    {
        public enum PathLevel
        {
            SPE,
            Channel
        }

        public Subpath(PathLevel level, byte side, byte cbw, byte vt = 0, byte port = 0, byte channel = 0, byte slot = 0)
        {
            Level = level;
            Side = side;
            Cbw = cbw;
            Vt = vt;
            Port = port;
            Channel = channel;
            Slot = slot;
        }

        public PathLevel Level { get; set; }
        public byte Side { get; set; }
        public byte Cbw { get; set; }
        public byte Vt { get; set; }
        public byte Port { get; set; }
        public byte Channel { get; set; }
        public byte Slot { get; set; }

        /// <summary>
        /// Side to Slot in one number, without Level, so a look-up built at either level finds the
        /// same unit.
        /// </summary>
        public ulong Value
        {
            get
            {
                return ((ulong)Side << 40) | ((ulong)Cbw << 32) | ((ulong)Vt << 24) | ((ulong)Port << 16) |
                    ((ulong)Channel << 8) | Slot;
            }
        }
    }
}
