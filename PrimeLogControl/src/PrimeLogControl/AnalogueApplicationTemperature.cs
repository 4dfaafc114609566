
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Temperature Logging Function
	/// </summary>
	public class TemperatureApplication : AnalogueApplication
	{
		/// <summary>
        /// Default ctor
		/// </summary>
		public TemperatureApplication()
		{
		}
	}
}
