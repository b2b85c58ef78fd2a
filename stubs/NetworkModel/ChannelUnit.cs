// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    /// <summary>
    /// A DS0 channel unit; Channels are its ports.
    /// </summary>
    public class ChannelUnit : Unit
    {
        public ChannelUnit()
        {
            Channels = new List<Channel>();
        }

        public List<Channel> Channels { get; set; }

        public List<int> GetAvailablePorts()
        {
            var ports = new List<int>();
            for (int i = 0; i < PortCapacityByTypeID(TypeID); i++)
            {
                if (i >= Channels.Count || Channels[i] == null || !Channels[i].Assigned)
                {
                    ports.Add(i);
                }
            }

            return ports;
        }
    }
}
