// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    public class EtherPort
    {
        public int ID { get; set; }
        public bool Assigned { get; set; }
    }
}
