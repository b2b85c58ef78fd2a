// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace NetworkModel
{
    public class EtherUnit : Unit
    {
        public EtherUnit()
        {
            EtherPorts = new List<EtherPort>();
        }

        public List<EtherPort> EtherPorts { get; set; }

        public List<EtherPort> GetAvailableEtherPorts()
        {
            return EtherPorts.Where(port => !port.Assigned).ToList();
        }
    }
}
