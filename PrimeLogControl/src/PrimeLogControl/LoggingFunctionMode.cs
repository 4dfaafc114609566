/*
 * Maps a logging mode to its localised description from the PrimeLogControl.Language resources.
 * LoggerData's LoggingMode setter calls this and caches the result.
 */
using System.Resources;
using System.Reflection;

namespace DalleRex.PrimeLogControl
{	
	public class LoggingFunctionMode
	{
		private static ResourceManager resourceManager = new ResourceManager ("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
		
		public static string GetDescription (enLogFuncMode a_enLogFuncMode)
		{
			string l_sDescriptionString = "";
			// Build description string
			switch ( a_enLogFuncMode )
			{
				case enLogFuncMode.LOG_CYCLIC:	
					l_sDescriptionString = resourceManager.GetString("srLogCyclic");				
					break;
				case enLogFuncMode.LOG_STARTSTOP:
					l_sDescriptionString = resourceManager.GetString("srLogStartStop");				
					break;
				case enLogFuncMode.LOG_STOPWHENFULL:
					l_sDescriptionString = resourceManager.GetString("srLogStopWhenFull");			
					break;
				// Any mode not listed above gets the same text as LOG_NOTHING.
				default:
				case enLogFuncMode.LOG_NOTHING:
					l_sDescriptionString = resourceManager.GetString("srLogNothing");				
					break;
			}
			return l_sDescriptionString;			
		}
	}
}
