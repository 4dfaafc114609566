namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// This class contains all information relating to the digital outputs state on the logger
	/// </summary>
	public class DigitalOutput
	{	
		private bool m_blnOutputAvail;
		/// <summary>
		/// When false, the output is active low, which is what the constructor sets.
		/// </summary>
		private bool m_blnActiveHigh;
		/// <summary>
		/// Held in hundredths of a percent, so 100% is 10000; the setter does no range check.
		/// </summary>
		private uint m_ulVolThreshold;

		/// <summary>
		/// Check if it is possible for digital output to be turned on
		/// </summary>
		/// <value>
		/// true if vdd is available to drive digital output
		/// </value>
		/// <remarks>
		/// The driving of the digital out puts is controlled by the vdd, if vdd is
		/// not available then they will be disabled
		/// </remarks>
		public bool OutputAvailable
		{
			get {return m_blnOutputAvail;}
			set {m_blnOutputAvail = value;}
		}

		/// <summary>
		/// Check if digital output is electrically active high
		/// </summary>
		public bool ActiveHigh
		{
			get {return m_blnActiveHigh;}
			set {m_blnActiveHigh = value;}
		}

		/// <summary>
		/// Check or set volume threshold in <b>1 hundredth of 1 percent</b> 1% = 100
		/// </summary>
		/// <value>
		/// A <b>uint</b> representing the threshold as a percentage
		/// </value>
		/// <example>
		/// To set the threshold to 45.23%
		/// <code>
		/// myDigitalOutput.VolumeThreshold = (uint) (45.23 * 100);
		/// </code>
		/// </example>
		public uint VolumeThreshold
		{
			get {return m_ulVolThreshold;}
			set {m_ulVolThreshold = value;}
		}
		/// <summary>
		/// Construct a new instance of a <c>DigitalOutput</c> class
		/// </summary>
		public DigitalOutput()
		{
			// A new output starts drivable, active low and with a zero threshold.
			m_blnOutputAvail = true;
			m_blnActiveHigh = false;
			m_ulVolThreshold = 0;
		}
	}
}
