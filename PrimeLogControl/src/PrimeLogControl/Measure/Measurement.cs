/*
 * Pairs each selectable measurement interval in seconds with a localized label and an analogue
 * sample percentage, and builds the full list of choices on demand.
 */
using System.Resources;
using System.Reflection;
namespace DalleRex.PrimeLogControl.Measure
{
	public class sMeasureInterval
	{
		/// <summary>
		/// Stored as given; this class does no arithmetic with it.
		/// </summary>
		private int m_intAnaSampPer; // percentage of measure interval
		private long m_lngMeasSeconds;
		private string m_strString;
	
		public sMeasureInterval(long a_lngMeasSeconds, string a_strString, int a_intAnaSampPer)
		{
			m_lngMeasSeconds = a_lngMeasSeconds;
			m_strString = a_strString;
			m_intAnaSampPer = a_intAnaSampPer;
		}

		public long MeasureSeconds
		{
			get { return m_lngMeasSeconds; }
			set { m_lngMeasSeconds = value; }
		}

		public string Text
		{
			get { return m_strString; }
			set { m_strString = value; }
		}

		public int AnalogueSamplePercentage
		{
			get { return m_intAnaSampPer; }
			set { m_intAnaSampPer = value; }
		}

		/// <summary>
		/// Each access creates a new ResourceManager and a new array, so callers can change the
		/// entries without affecting later calls. Entries are in ascending order of seconds, from
		/// the 0-second "not set" entry to 86400. A missing resource key gives a null Text.
		/// </summary>
		public static sMeasureInterval[] Intervals
		{
			get
			{
                ResourceManager objRes = new ResourceManager("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
				sMeasureInterval[] arrMeasureIntervals = new sMeasureInterval[]
				{
					new sMeasureInterval(0, objRes.GetString("srNotset"), 0),
					new sMeasureInterval(1, objRes.GetString("sr1sec"), 10),
					new sMeasureInterval(2, objRes.GetString("sr2sec"), 1),
					new sMeasureInterval(3, objRes.GetString("sr3sec"), 1),
					new sMeasureInterval(4, objRes.GetString("sr4sec"), 1),
					new sMeasureInterval(5, objRes.GetString("sr5sec"), 1),
					new sMeasureInterval(10, objRes.GetString("sr10sec"), 2),
					new sMeasureInterval(15, objRes.GetString("sr15sec"), 3),
					new sMeasureInterval(20, objRes.GetString("sr20sec"), 4),
					new sMeasureInterval(30, objRes.GetString("sr30sec"), 6),
					new sMeasureInterval(60, objRes.GetString("sr1min"), 8),
					new sMeasureInterval(120, objRes.GetString("sr2min"), 10),
					new sMeasureInterval(180, objRes.GetString("sr3min"), 11),
					new sMeasureInterval(240, objRes.GetString("sr4min"), 11),
					new sMeasureInterval(300, objRes.GetString("sr5min"), 12),
					new sMeasureInterval(600, objRes.GetString("sr10min"), 13),
					new sMeasureInterval(900, objRes.GetString("sr15min"), 14),
					new sMeasureInterval(1200, objRes.GetString("sr20min"), 15),
					new sMeasureInterval(1800, objRes.GetString("sr30min"), 16),
					new sMeasureInterval(3600, objRes.GetString("sr1hour"), 16),
					new sMeasureInterval(7200, objRes.GetString("sr2hour"), 16),
					new sMeasureInterval(10800, objRes.GetString("sr3hour"), 16),
					new sMeasureInterval(14400, objRes.GetString("sr4hour"), 16),
					new sMeasureInterval(21600, objRes.GetString("sr6hour"), 18),
					new sMeasureInterval(43200, objRes.GetString("sr12hour"), 18),
					new sMeasureInterval(86400, objRes.GetString("sr24hour"), 18)
				};

				return arrMeasureIntervals;
			}
		}
	}
}
