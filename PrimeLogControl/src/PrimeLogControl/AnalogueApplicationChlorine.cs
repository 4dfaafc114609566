
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Chlorine Logging Function
	/// </summary>
	public class ChlorineApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public ChlorineApplication()
		{
		}
	}
}
