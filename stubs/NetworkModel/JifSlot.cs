// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    public class JifSlot
    {
        /// <summary>
        /// The 1-based drop VT the slot holds; 0 = free.
        /// </summary>
        public int VT { get; set; }
    }
}
