using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Pressure Logging Function
	/// </summary>
	public class PressureApplication  : AnalogueApplication
	{
        /// <summary>
        /// Default: ctor 
        /// </summary>
        public PressureApplication()
		{
		}
	}
}
