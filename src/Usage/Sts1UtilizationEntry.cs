/*
 * Holds one slice of the STS-1 utilization chart: a category and the number of STS-1s in it, with
 * the category shown through a fixed label.
 */
using System;

namespace TrafficAnalyser.Usage
{
    public class Sts1UtilizationEntry
    {
        public enum UtilizationTypes
        {
            BulkUsed,
            VtUsed,
            Unused
        }

        public Sts1UtilizationEntry()
        {
            Type = UtilizationTypes.Unused;

            // Utilization is a double, but the helper stores whole STS-1 counts in it rather than
            // fractions.
            Utilization = 0;
        }

        public UtilizationTypes Type { get; set; }

        public string TypeAsString
        {
            get
            {
                switch (Type)
                {
                    case UtilizationTypes.BulkUsed: return "Bulk-Structured";
                    case UtilizationTypes.VtUsed: return "VT-Structured";
                    case UtilizationTypes.Unused: return "Unused";
                    default: return "Invalid";
                }
            }
        }

        public double Utilization { get; set; }
    }
}
