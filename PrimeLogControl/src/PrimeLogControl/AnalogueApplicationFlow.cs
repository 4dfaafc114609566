
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Flow Logging Function
	/// </summary>
	public class FlowApplication  : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public FlowApplication()
		{
		}
	}
}
