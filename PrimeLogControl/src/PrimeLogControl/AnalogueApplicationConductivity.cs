
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Conductivity Logging Function
	/// </summary>
	public class ConductivityApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public ConductivityApplication()
		{
		}
	}
}
