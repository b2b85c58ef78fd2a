// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    /// <summary>
    /// A CBW port of an optic's config image: its VTs, and its STS-1 slots for bulk modes.
    /// </summary>
    public class CbwPort
    {
        public enum CbwModes
        {
            None,
            Undefined,
            UNKNOWN,
            UNASSIGNED,
            EMPTY,
            ATR,
            OLRU1,
            DataNotInUse,
            DataOnly,
            Generic,
            JdsData,
            Timeslot,
            TU_11,
            TU_12,
            Ds1,
            E1,
            Ds3,
            DS3E3,
            EC1,
            Ether1_100,
            Eether1_1GB,
            FC_SM,
            BulkLinear,
            PortLinear,
            VcaLinear,
            VcgLinear,
            VcgGlobal,
            LcasLinear,
            LcasGlobal,
            FriendsLinear,
            FriendsGlobal,
            LINE_REG,
            LINE_STS,
            LINE_STS1,
            LINE_VT,
            LINE_SPE,
            LINE_SPE_VC1,
            LINE_SPE_VC3,
            LINE_SPE_VC4
        }

        public enum CbwVflagAlarms
        {
            None,
            On,
            Missing,
            CsmStsMissmatch,
            LSS_KBLK_LOCAL_CFG_OUT_OF_RCVM
        }

        public CbwPort()
        {
            VTs = new List<VT>();
            CbwSlots = new List<CbwSlot>();
        }

        public int ID { get; set; }
        public CbwModes CbwMode { get; set; }
        public CbwVflagAlarms VflagAlarm { get; set; }
        public bool VtDataOnPort { get; set; }

        /// <summary>
        /// The unit the port feeds.
        /// </summary>
        public int UnitTypeID { get; set; }

        public List<VT> VTs { get; set; }
        public List<CbwSlot> CbwSlots { get; set; }

        /// <summary>
        /// The modes that carry bandwidth in CBW slots, and VTs only with VtDataOnPort.
        /// </summary>
        public static bool IsCbwMode(CbwModes mode)
        {
            switch (mode)
            {
                case CbwModes.DS3E3:
                case CbwModes.Ds1:
                case CbwModes.E1:
                case CbwModes.EC1:
                case CbwModes.Ether1_100:
                case CbwModes.Eether1_1GB:
                case CbwModes.FC_SM:
                case CbwModes.VcaLinear:
                case CbwModes.VcgLinear:
                case CbwModes.VcgGlobal:
                case CbwModes.LcasLinear:
                case CbwModes.LcasGlobal:
                case CbwModes.FriendsLinear:
                case CbwModes.FriendsGlobal:
                case CbwModes.LINE_REG:
                case CbwModes.LINE_STS:
                case CbwModes.LINE_VT:
                case CbwModes.LINE_SPE_VC1:
                case CbwModes.LINE_SPE_VC3:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// How many STS-1 slots a port in that mode holds; 0 for modes that carry no bulk STS-1.
        /// </summary>
        public static int CbwSlotsPerCbwMode(CbwModes mode)
        {
            switch (mode)
            {
                case CbwModes.DS3E3:
                case CbwModes.EC1:
                case CbwModes.BulkLinear:
                case CbwModes.PortLinear:
                case CbwModes.LINE_STS1:
                case CbwModes.LINE_SPE:
                case CbwModes.LINE_SPE_VC3:
                    return 1;
                case CbwModes.LINE_SPE_VC4:
                    return 3;
                case CbwModes.DataOnly:
                case CbwModes.Generic:
                case CbwModes.JdsData:
                case CbwModes.Ether1_100:
                case CbwModes.Eether1_1GB:
                case CbwModes.FC_SM:
                case CbwModes.VcaLinear:
                case CbwModes.VcgLinear:
                case CbwModes.VcgGlobal:
                case CbwModes.LcasLinear:
                case CbwModes.LcasGlobal:
                case CbwModes.FriendsLinear:
                case CbwModes.FriendsGlobal:
                case CbwModes.LINE_REG:
                case CbwModes.LINE_STS:
                    return 48;
                default:
                    return 0;
            }
        }

        public static byte SubpathCbwFromCbwPortIndex(int index, Unit.UnitTypes opticType, int option)
        {
            return (byte)(index + 1);
        }

        public static int CbwPortIndexFromSubpathCbw(int cbw, Unit.UnitTypes opticType, int option)
        {
            return cbw - 1;
        }

        public static string GetCbwLetter(int id, bool fullName)
        {
            string letter = ((char)('A' + id)).ToString();
            return fullName ? string.Format("{0} {1}", PathElement.PortTypeAsString(PathElement.PortTypes.Cbw, true), letter) : letter;
        }
    }
}
