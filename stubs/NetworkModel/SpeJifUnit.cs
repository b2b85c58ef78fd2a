// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    public class SpeJifUnit : Unit
    {
        public SpeJifUnit()
        {
            CbwPorts = new List<CbwPort>();
        }

        public List<CbwPort> CbwPorts { get; set; }

        /// <summary>
        /// For a bulk or VC-4 port that feeds an SPE JIF, the VT vtId on the first CBW port of the
        /// SPE JIF unit at the optic's side and the port's CBW; else null.
        /// </summary>
        public static VT GetSpeJifDropVt(CbwPort.CbwModes mode, OpticUnit optic, Node node, CbwPort port, int vtId)
        {
            if ((mode != CbwPort.CbwModes.BulkLinear && mode != CbwPort.CbwModes.LINE_SPE_VC4) ||
                UnitLevelByUnitTypeID(port.UnitTypeID) != UnitLevels.SpecialtyJif)
            {
                return null;
            }

            byte cbw = CbwPort.SubpathCbwFromCbwPortIndex(port.ID, UnitTypeByUnitTypeID(optic.TypeID), optic.Option);
            SpeJifUnit speJif = node.FindUnitBySubpath(new Subpath(Subpath.PathLevel.SPE, optic.Side, cbw).Value) as SpeJifUnit;

            if (speJif == null || speJif.CbwPorts.Count == 0 || vtId < 0 || vtId >= speJif.CbwPorts[0].VTs.Count)
            {
                return null;
            }

            return speJif.CbwPorts[0].VTs[vtId];
        }
    }
}
