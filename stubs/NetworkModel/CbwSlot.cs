// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    /// <summary>
    /// One STS-1 slot of a CBW port; LineSts1 is the line STS-1 it occupies.
    /// </summary>
    public class CbwSlot
    {
        public int ID { get; set; }
        public bool Assigned { get; set; }
        public bool Hairpinned { get; set; }
        public int LineSts1 { get; set; }
    }
}
