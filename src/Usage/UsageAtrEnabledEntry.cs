/*
 * One row of the ATR-enabled optics listing, adding the active and backup image numbers as text,
 * which stay empty until set.
 */
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Usage
{
    public class UsageAtrEnabledEntry : ListingEntry
    {
        public string ActiveImage { get; set; }

        public string BackupImage { get; set; } 

        public UsageAtrEnabledEntry()
        {
            ActiveImage = string.Empty;

            BackupImage = string.Empty;
        }       
    }
}
