
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Turbidity Logging Function
	/// </summary>
	public class TurbidityApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor
		/// </summary>
		public TurbidityApplication()
		{
		}
	}
}
