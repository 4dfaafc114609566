namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Used to map battery voltage ranges to state
	/// </summary>
	/// <since>1.1.3.18</since>
	public class BatteryLevel
	{
		public float LoggerLow;
		public float ModemLow;
		public float AuxLow;

		/// <summary>
		/// Reserved raw reading patterns; keep them distinct from each other and from any valid
		/// reading.
		/// </summary>
		public const uint LOGGER_NO_VALUE = 0x82828282;
		public const uint LOGGER_OVER_RANGE = 0x7f7f7f7f;
		public const uint LOGGER_UNDER_RANGE = 0x81818181;
	
		public int BatteryVoltage;
		public int BatteryEvents;
		public int BatteryDialOut;

		/// <summary>
		/// All thresholds and counts start at zero; callers set them after construction.
		/// </summary>
		public BatteryLevel()
		{
		}
	}
}
