
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// DissolvedOxygen Logging Function
	/// </summary>
	public class DissolvedOxygenApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public DissolvedOxygenApplication()
		{
		}
	}
}
