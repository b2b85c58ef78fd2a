/*
 * One synchronization report row, holding six text fields that NetworkSyncSetup copies from an
 * optic unit. All start as empty strings, and the sort order comes from ListingEntry.
 */
using TrafficAnalyser.EntriesBase;

namespace TrafficAnalyser.Performance
{
	/// <summary>
	/// NetworkSyncSetup calculations based on optic-c results
	/// </summary>
	public class NetworkSyncSetupEntry : ListingEntry
	{
		public NetworkSyncSetupEntry()
		{
			NodeType = string.Empty;
			SyncPriority = string.Empty;
			TimingSource = string.Empty;
			SsmMode = string.Empty;
			XmtSsm = string.Empty;
			RcvSsm = string.Empty;
		}

		public string NodeType { get; set; }
		public string RcvSsm { get; set; }
		public string SsmMode { get; set; }
		public string SyncPriority { get; set; }
		public string TimingSource { get; set; }
		public string XmtSsm { get; set; }
	}
}
