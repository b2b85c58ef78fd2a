// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    public class Ring
    {
        public Ring()
        {
            Alias = string.Empty;
            Nodes = new Dictionary<ulong, Node>();
        }

        public string Alias { get; set; }
        public uint RingNumber { get; set; }
        public OpticUnit.OpticRates OpticRate { get; set; }

        /// <summary>
        /// Keyed by Node.ID.
        /// </summary>
        public Dictionary<ulong, Node> Nodes { get; set; }

        public int NodesPerRing
        {
            get { return Nodes.Count; }
        }
    }
}
