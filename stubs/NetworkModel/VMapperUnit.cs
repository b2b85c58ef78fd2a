// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;
using System.Linq;

namespace NetworkModel
{
    /// <summary>
    /// A video mapper unit.
    /// </summary>
    public class VMapperUnit : Unit
    {
        public VMapperUnit()
        {
            VideoPorts = new List<VideoPort>();
        }

        public List<VideoPort> VideoPorts { get; set; }

        public List<VideoPort> GetAvailableVideoPorts()
        {
            return VideoPorts.Where(port => !port.Assigned).ToList();
        }
    }
}
