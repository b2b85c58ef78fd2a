// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    public class ConfigImage
    {
        public ConfigImage()
        {
            ImageNumber = string.Empty;
            CbwPorts = new List<CbwPort>();
            STS1s = new List<Sts1>();
        }

        public string ImageNumber { get; set; }
        public List<CbwPort> CbwPorts { get; set; }
        public List<Sts1> STS1s { get; set; }
    }
}
