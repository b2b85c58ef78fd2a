// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    /// <summary>
    /// A JVT port of a JIF unit, with its 24 channels.
    /// </summary>
    public class JvtPort
    {
        public enum JvtModes
        {
            Undefined
        }

        public JvtPort()
        {
            Channels = new List<Channel>();
        }

        public int ID { get; set; }
        public bool Assigned { get; set; }
        public bool Online { get; set; }
        public JvtModes Mode { get; set; }
        public List<Channel> Channels { get; set; }

        public static string GetJvtLetter(int id, bool fullName)
        {
            string letter = ((char)('A' + id)).ToString();
            return fullName ? string.Format("{0} {1}", PathElement.PortTypeAsString(PathElement.PortTypes.Jvt, true), letter) : letter;
        }

        public static string JvtModeAsString(JvtModes mode)
        {
            return mode.ToString();
        }

        public static int JvtPortIndexFromUnitSubpath(Unit.UnitTypes unitType, Subpath subpath)
        {
            return subpath.Port - 1;
        }
    }
}
