/*
 * Holds one program's settings: clock sync choice, time band seconds, two auto-zero flags, and a
 * Logger set to the PrimeLog_4 type on construction.
 */
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	public class ProgramStruct
	{

		public enSync					m_enUpdateClock;
		public int 						m_intTimeBandSecs;

		public bool m_bolAutoZero1 = false;
		public bool m_bolAutoZero2 = false;

		public Logger m_objLogger;
		
		public bool ReadbackFromLogger = false;

		public ProgramStruct()
		{
			m_objLogger = new Logger();
			m_objLogger.SetLoggerType(enLoggerType.PrimeLog_4);
		}

	}
}
