
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// PH Logging Function
	/// </summary>
	public class PHApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public PHApplication()
		{
		}
	}
}
