
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// REDOX Logging Function
	/// </summary>
	public class REDOXApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public REDOXApplication()
		{
		}
	}
}
