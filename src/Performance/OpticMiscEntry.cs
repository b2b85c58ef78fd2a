/*
 * One row of the maintenance report, filled by OpticMisc from an optic unit. The constructor sets
 * the three text fields to empty and the five measurements to 0.0. The BER strings and CV counters
 * get their values only when OpticMisc assigns them.
 */
using System;
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Performance
{
	/// <summary>
	/// OpticMisc calculations based on optic-c results
	/// </summary>
	public class OpticMiscEntry : ListingEntry
	{
		public OpticMiscEntry()
		{
			Nms = string.Empty;
			XmtTrace = string.Empty;
			RcvTrace = string.Empty;

			FotTemperature = 0.0;
			UnitTemperature = 0.0;
			Laser = 0.0;
			XmtPll = 0.0;
			Pwm = 0.0;
		}

		public string BerLine { get; set; }
		public string BerSection { get; set; }
		public UInt32 CvLine { get; set; }
		public UInt32 CvSection { get; set; }
		public double FotTemperature { get; set; }
		public double Laser { get; set; }
		public string Nms { get; set; }
		public double Pwm { get; set; }
		public string RcvTrace { get; set; }
		public double UnitTemperature { get; set; }
		public double XmtPll { get; set; }
		public string XmtTrace { get; set; }
	}
}
