// Stand-in for the host application's network model (see README.md).
using System.Collections.Generic;

namespace NetworkModel
{
    public class JifUnit : Unit
    {
        public JifUnit()
        {
            JvtPorts = new List<JvtPort>();
            JifSlots = new List<JifSlot>();
        }

        public List<JvtPort> JvtPorts { get; set; }
        public List<JifSlot> JifSlots { get; set; }

        /// <summary>
        /// The index of the JIF slot that holds the drop VT vtId, or -1.
        /// </summary>
        public int GetJifSlotIdForDropVt(int vtId)
        {
            return JifSlots.FindIndex(slot => slot != null && slot.VT == vtId + 1);
        }
    }
}
