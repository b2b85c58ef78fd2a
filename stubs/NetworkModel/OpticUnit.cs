// Stand-in for the host application's network model (see README.md).
namespace NetworkModel
{
    /// <summary>
    /// One of a ring's aggregate optics, with its config images and the values the optic reports.
    /// </summary>
    public class OpticUnit : Unit
    {
        public enum OpticRates
        {
            Invalid,
            Rate_STS3,
            Stm1,
            R622,
            Oc48,
            Vts_48
        }

        public OpticUnit()
        {
            ActiveConfigImage = new ConfigImage();
            BackupConfigImage = new ConfigImage();
        }

        public int Option { get; set; }
        public ConfigImage ActiveConfigImage { get; set; }
        public ConfigImage BackupConfigImage { get; set; }
        public bool SupportsAtr { get; set; }
        public bool AtrEnabled { get; set; }

        public double XmtLevel { get; set; }
        public double RcvLevel { get; set; }

        public string Nms { get; set; }
        public string TraceXmt { get; set; }
        public string TraceRcv { get; set; }
        public double FotTemp { get; set; }
        public double UnitTemp { get; set; }
        public double Laser { get; set; }
        public double XmtPll { get; set; }
        public double Pwm { get; set; }
        public string BerSection { get; set; }
        public string BerLine { get; set; }
        public uint CvSection { get; set; }
        public uint CvLine { get; set; }

        public string SyncNodeType { get; set; }
        public string SyncPriority { get; set; }
        public string TimingSource { get; set; }
        public string SsmMode { get; set; }
        public string SsmXmt { get; set; }
        public string SsmRcv { get; set; }

        public static string OpticRateAsString(OpticRates rate)
        {
            switch (rate)
            {
                case OpticRates.Rate_STS3:
                    return "STS-3";
                case OpticRates.Stm1:
                    return "STM-1";
                case OpticRates.R622:
                    return "622M";
                case OpticRates.Oc48:
                    return "OC-48";
                case OpticRates.Vts_48:
                    return "VTS-48";
                default:
                    return "Invalid";
            }
        }
    }
}
