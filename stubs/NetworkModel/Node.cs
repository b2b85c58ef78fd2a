// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace NetworkModel
{
    public class Node
    {
        public Node()
        {
            Alias = string.Empty;
            Units = new List<Unit>();
        }

        public ulong ID { get; set; }
        public uint NodeNumber { get; set; }
        public string Alias { get; set; }
        public ulong RightNodeID { get; set; }
        public OpticUnit.OpticRates OpticRate { get; set; }
        public List<Unit> Units { get; set; }

        public List<OpticUnit> OpticUnits
        {
            get { return Units.OfType<OpticUnit>().ToList(); }
        }

        public OpticUnit LeftOptic
        {
            get { return OpticUnits.FirstOrDefault(optic => optic.Side == (byte)Sides.Left); }
        }

        public OpticUnit RightOptic
        {
            get { return OpticUnits.FirstOrDefault(optic => optic.Side == (byte)Sides.Right); }
        }

        public List<Unit> GetUnitsByUnitTypeID(int typeId)
        {
            return Units.Where(unit => unit.TypeID == typeId).ToList();
        }

        public List<Unit> GetUnitsByPortTypeID(PathElement.PortTypes portType)
        {
            switch (portType)
            {
                case PathElement.PortTypes.Cbw:
                    return Units.Where(unit => unit is OpticUnit).ToList();
                case PathElement.PortTypes.Jif:
                    return Units.Where(unit => unit is OpticUnit || unit is SpeJifUnit).ToList();
                case PathElement.PortTypes.Jvt:
                    return Units.Where(unit => unit is JifUnit).ToList();
                case PathElement.PortTypes.VideoPort:
                    return Units.Where(unit => unit is VMapperUnit).ToList();
                case PathElement.PortTypes.Ether:
                    return Units.Where(unit => unit is EtherUnit).ToList();
                case PathElement.PortTypes.Ds0:
                    return Units.Where(unit => unit is ChannelUnit).ToList();
                default:
                    return new List<Unit>();
            }
        }

        public Unit FindUnitBySubpath(ulong subpathValue)
        {
            return Units.FirstOrDefault(unit => unit.Subpath != null && unit.Subpath.Value == subpathValue);
        }

        /// <summary>
        /// The units at the SPE level on the same side and CBW as a unit at the Channel level.
        /// </summary>
        public List<Unit> GetParents(Unit unit)
        {
            if (unit.Subpath == null || unit.Subpath.Level != Subpath.PathLevel.Channel)
            {
                return new List<Unit>();
            }

            return Units.Where(parent => parent.Subpath != null && parent.Subpath.Level == Subpath.PathLevel.SPE &&
                parent.Subpath.Side == unit.Subpath.Side && parent.Subpath.Cbw == unit.Subpath.Cbw).ToList();
        }

        /// <summary>
        /// The JIF unit on the optic's side and the port's CBW whose port is the drop VT's JIF
        /// port (the SPE JIF drop VT's where there is one).
        /// </summary>
        public JifUnit FindJifUnit(OpticUnit optic, int cbwPortId, VT vtDrop, VT vtSpeJifDrop)
        {
            byte cbw = CbwPort.SubpathCbwFromCbwPortIndex(cbwPortId, Unit.UnitTypeByUnitTypeID(optic.TypeID), optic.Option);
            int jifPort = (vtSpeJifDrop ?? vtDrop).JifPort + 1;

            return Units.OfType<JifUnit>().FirstOrDefault(jif => jif.Subpath != null && jif.Subpath.Side == optic.Side &&
                jif.Subpath.Cbw == cbw && jif.Subpath.Port == jifPort);
        }
    }
}
