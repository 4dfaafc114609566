
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Volume Logging Function
	/// </summary>
	public class VolumeApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public VolumeApplication()
		{
		}
	}
}
