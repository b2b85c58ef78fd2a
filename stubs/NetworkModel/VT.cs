// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    /// <summary>
    /// A VT of a CBW port: ID is its index on the port, Vt the line VT (0-27) in LineSts1, and
    /// UnitTypeID what it drops to.
    /// </summary>
    public class VT
    {
        public int ID { get; set; }
        public int Vt { get; set; }
        public int LineSts1 { get; set; }
        public bool Assigned { get; set; }
        public bool Hairpinned { get; set; }
        public bool IsDrop { get; set; }
        public bool JifPortVtAssigned { get; set; }
        public int JifPort { get; set; }
        public int JifSlot { get; set; }
        public int UnitTypeID { get; set; }
    }
}
