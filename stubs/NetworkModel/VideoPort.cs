// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    public class VideoPort
    {
        public int ID { get; set; }
        public bool Assigned { get; set; }
    }
}
