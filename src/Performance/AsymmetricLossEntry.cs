/*
 * One asymmetric loss row: an optic unit's transmit and receive levels, plus the direction losses
 * and their absolute difference. All are 0.0 until AsymmetricLoss computes them for a neighbour
 * pair.
 */
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Performance
{
	/// <summary>
	/// Asymmetric Loss calculations based on optic c results
	/// </summary>
	public class AsymmetricLossEntry : ListingEntry
	{
		public AsymmetricLossEntry()
		{
			XmtLevel = 0.0;
			RcvLevel = 0.0;
			LeftToRight = 0.0;
			RightToLeft = 0.0;
			Loss = 0.0;
		}

		public double LeftToRight
		{
			get;
			set;
		}
		public double Loss
		{
			get;
			set;
		}
		public double RcvLevel
		{
			get;
			set;
		}
		public double RightToLeft
		{
			get;
			set;
		}
		public double XmtLevel
		{
			get;
			set;
		}
	}
}
