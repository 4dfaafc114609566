
namespace DalleRex.PrimeLogControl
{
    /// <summary>
	/// Depth Logging Function for Depth Transducer (Floater) 
	/// </summary>
	public class DepthApplication : AnalogueApplication
	{
	
		/// <summary>
		/// Default: ctor
		/// </summary>
		public DepthApplication()
		{
		}

		/// <summary>
		/// Depth values from a 1st Order depth transducer need no conversion
		/// </summary>
		/// <param name="a_dblValue">Value from channel</param>
		/// <returns>The unchanged value</returns>
		public override double CalAppValue(double a_dblValue)
		{
			// If the depth transducer is a simple slope, there is no conversion
			return a_dblValue;
		}
	}
}
