
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Colour Logging Function
	/// </summary>
	public class ColourApplication : AnalogueApplication
	{
		/// <summary>
        /// Default: ctor 
		/// </summary>
		public ColourApplication()
		{
		}
	}
}
