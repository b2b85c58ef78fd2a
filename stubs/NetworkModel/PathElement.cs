// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    public class PathElement
    {
        public enum PortTypes
        {
            Anonymous,
            Branch,
            Cbw,
            Jif,
            Jvt,
            VideoPort,
            Ether,
            Ds0,
            Dsc,
            Dsv
        }

        /// <summary>
        /// The full name for titles, or the short prefix put before a port number.
        /// </summary>
        public static string PortTypeAsString(PortTypes portType, bool fullName)
        {
            switch (portType)
            {
                case PortTypes.Branch:
                    return fullName ? "Branch" : "B";
                case PortTypes.Cbw:
                    return fullName ? "CBW" : "C";
                case PortTypes.Jif:
                    return fullName ? "JIF" : "J";
                case PortTypes.Jvt:
                    return fullName ? "JVT" : "T";
                case PortTypes.VideoPort:
                case PortTypes.Dsv:
                    return fullName ? "Video" : "V";
                case PortTypes.Ether:
                    return fullName ? "Ethernet" : "E";
                case PortTypes.Ds0:
                case PortTypes.Dsc:
                    return fullName ? "DS0" : "D";
                default:
                    return fullName ? "Anonymous" : string.Empty;
            }
        }
    }
}
