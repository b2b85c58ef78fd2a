// Stand-in for the host application's network model (see README.md).
using System;
using System.Collections.Generic;

namespace NetworkModel
{
    public class Unit
    {
        public enum UnitLevels
        {
            Unknown,
            Optic,
            SpecialtyJif,
            Jif,
            Protocol,
            Tributary,
            VLevel,
            Second,
            Sts1,
            Ds0,
            Undefined
        }

        /// <summary>
        /// A unit's TypeID is the int value of its member.
        /// </summary>
        public enum UnitTypes
        {
            Unknown,
            SDH_Logical_Unit,
            SpeUnit,
            JifUnit,
            A6000FourEth,
            A6000EightEth,
            A6000TwoDsVms,
            A6000FourDsVms,
            A6000FourDsc,
            ClearChannelDS1,
            FramedDS1,
            Invalid,
            Undefined
        }

        public Unit()
        {
            AlternativeSubpaths = new List<Subpath>();
        }

        public int TypeID { get; set; }
        public ulong SerialNumber { get; set; }

        /// <summary>
        /// Sides bits.
        /// </summary>
        public byte Side { get; set; }

        public Subpath Subpath { get; set; }
        public List<Subpath> AlternativeSubpaths { get; set; }

        public static string SideAsString(Sides side, bool fullName = true, UnitLevels level = UnitLevels.Undefined)
        {
            switch (side)
            {
                case Sides.Left:
                    return fullName ? "Left" : "L";
                case Sides.Right:
                    return fullName ? "Right" : "R";
                case Sides.Even:
                    return fullName ? "Left-Right" : "LR";
                default:
                    return "-";
            }
        }

        public static UnitLevels UnitLevelByUnitType(UnitTypes unitType)
        {
            switch (unitType)
            {
                case UnitTypes.SDH_Logical_Unit:
                    return UnitLevels.Optic;
                case UnitTypes.SpeUnit:
                    return UnitLevels.SpecialtyJif;
                case UnitTypes.JifUnit:
                    return UnitLevels.Protocol;
                case UnitTypes.A6000FourEth:
                case UnitTypes.A6000EightEth:
                case UnitTypes.A6000TwoDsVms:
                case UnitTypes.A6000FourDsVms:
                    return UnitLevels.Jif;
                case UnitTypes.A6000FourDsc:
                    return UnitLevels.Tributary;
                case UnitTypes.ClearChannelDS1:
                case UnitTypes.FramedDS1:
                    return UnitLevels.VLevel;
                case UnitTypes.Undefined:
                    return UnitLevels.Undefined;
                default:
                    return UnitLevels.Unknown;
            }
        }

        public static UnitLevels UnitLevelByUnitTypeID(int typeId)
        {
            return UnitLevelByUnitType(UnitTypeByUnitTypeID(typeId));
        }

        public static string UnitSerialNumToString(ulong serialNumber)
        {
            return serialNumber.ToString("D8");
        }

        /// <summary>
        /// An int that names no member is Unknown.
        /// </summary>
        public static UnitTypes UnitTypeByUnitTypeID(int typeId)
        {
            return Enum.IsDefined(typeof(UnitTypes), typeId) ? (UnitTypes)typeId : UnitTypes.Unknown;
        }

        public static string UnitTypeNameByUnitType(UnitTypes unitType)
        {
            switch (unitType)
            {
                case UnitTypes.SDH_Logical_Unit:
                    return "Optic";
                case UnitTypes.SpeUnit:
                    return "SPE JIF";
                case UnitTypes.JifUnit:
                    return "JIF";
                case UnitTypes.A6000FourEth:
                    return "Ethernet 4-Port";
                case UnitTypes.A6000EightEth:
                    return "Ethernet 8-Port";
                case UnitTypes.A6000TwoDsVms:
                    return "Video Mapper 2-Port";
                case UnitTypes.A6000FourDsVms:
                    return "Video Mapper 4-Port";
                case UnitTypes.A6000FourDsc:
                    return "DS0 Channel 4-Port";
                case UnitTypes.ClearChannelDS1:
                    return "Clear Channel DS1";
                case UnitTypes.FramedDS1:
                    return "Framed DS1";
                default:
                    return unitType.ToString();
            }
        }

        public static string UnitTypeNameByUnitTypeID(int typeId)
        {
            return UnitTypeNameByUnitType(UnitTypeByUnitTypeID(typeId));
        }

        /// <summary>
        /// The number of ports a unit of that type holds; 0 where it has none.
        /// </summary>
        public int PortCapacityByTypeID(int typeId)
        {
            switch (UnitTypeByUnitTypeID(typeId))
            {
                case UnitTypes.A6000TwoDsVms:
                    return 2;
                case UnitTypes.JifUnit:
                case UnitTypes.A6000FourEth:
                case UnitTypes.A6000FourDsVms:
                case UnitTypes.A6000FourDsc:
                    return 4;
                case UnitTypes.A6000EightEth:
                    return 8;
                default:
                    return 0;
            }
        }
    }
}
