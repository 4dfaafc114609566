using System;
using System.Text;
using System.Resources;
using System.Reflection;
using DalleRex.CommonData;
using DalleRex.CommonLib;
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Class containing all logger type dependent data
	/// </summary>
	public class sLoggerType
	{
		/// <summary>
		/// Represent bit index values into byte for channel configuration detection
		/// </summary>
		private const int CHANNEL1_DIGA = 1;
		/// <summary>
		/// Each input has one bit, bits 0 to 5, and bits 6 and 7 are not used. Example: a PrimeLog
		/// 2 has 4 | 2 | 1 = 7, and a PrimeLog 4 sets all six bits, 63 (0x3F).
		/// </summary>
		private const int CHANNEL1_DIGB = 2;
		private const int CHANNEL2_ANA = 4;
		private const int CHANNEL3_DIGA = 8;
		private const int CHANNEL3_DIGB = 16;
		private const int CHANNEL4_ANA = 32;

		/// <summary>
		/// Represent bit index values into byte for digital output management
		/// </summary>
		private const int DIGITAL_OUT1 = 1;
		/// <summary>
		/// Each output has one bit, so two outputs give 1 | 2 = 3 and four give 15. A value of 0
		/// means no digital outputs, as on the 1P and 1PM entries.
		/// </summary>
		private const int DIGITAL_OUT2 = 2;
		private const int DIGITAL_OUT3 = 4;
		private const int DIGITAL_OUT4 = 8;
		
		/// <summary>
		/// The manufactures description for this logger type
		/// </summary>
		private string m_strLoggerDescription;

		/// <summary>
		/// The byte indication which channels are fitted
		/// </summary>
		private byte m_bytChannelConfig;

		/// <summary>
		/// The byte indicated which digital output channels are fitted
		/// </summary>
		private byte m_bytOutputConfig;

		/// <summary>
		/// The identifier for this logger type
		/// </summary>
		private ushort m_untLoggerType;

		/// <summary>
		/// Public constructor for a logger type containing all logger type dendent data
		/// </summary>
		/// <since>Prime Logger Control V 1.1.3.13</since>
		/// <param name="a_strLoggerDescription">Manufacture's description for this logger type</param>
		/// <param name="a_bytChannelConfig">Byte indicating which channels are fitted</param>
		/// <param name="a_bytOutputConfig">Byte indicating which digital output channels are fitted</param>
		/// <param name="a_untLoggerType">Identifier for this logger type</param>
		public sLoggerType(string a_strLoggerDescription, byte a_bytChannelConfig, byte a_bytOutputConfig, ushort a_untLoggerType)
		{
			m_strLoggerDescription = a_strLoggerDescription;
			m_bytChannelConfig = a_bytChannelConfig;
			m_bytOutputConfig = a_bytOutputConfig;
			m_untLoggerType = a_untLoggerType;
		}

		/// <summary>
		/// Returns and sets the manufacture's description for this type of logger
		/// </summary>
		/// <since>Prime Logger Control V1.1.3.13</since>
		public string LoggerDescription
		{
			get{return m_strLoggerDescription;}
			set{m_strLoggerDescription = value;}
		}

		/// <summary>
		/// Returns/sets a byte indicating which channels are fitted
		/// </summary>
		/// <since>Prime Logger Control V1.1.3.13</since>
		public byte ChannelConfig
		{
			get{return m_bytChannelConfig;}
			set{m_bytChannelConfig = value;}
		}

		/// <summary>
		/// Returns/sets a bytes indicating which digital output channels are fitted
		/// </summary>
		/// <since>Prime Logger Control V1.1.3.13</since>
		public byte OutputConfig
		{
			get{return m_bytOutputConfig;}
			set{m_bytOutputConfig = value;}
		}

		/// <summary>
		/// Returns/sets the identifier for this logging configuration
		/// </summary>
		/// <since>Prime Logger Control V1.1.3.13</since>
		public ushort LoggerType
		{
			get{return m_untLoggerType;}
			set{m_untLoggerType = value;}
		} 

		/// <summary>
		/// Returns an array of valid loggers, with their channel configurations and logger types
		/// </summary>
		/// <since>Prime Logger Control V1.1.3.13</since>
		public static sLoggerType[] Types
		{
			get
			{
				// This is built fresh on each get, as is the array, so changing a returned entry
				// does not alter the table seen by later callers. GetString uses the current UI
				// culture, and a missing key gives a null description.
				ResourceManager m_ResourceManager = new ResourceManager("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
		
				// The OR-ed constants are constant int expressions that fit in a byte, so they
				// convert to the byte parameters implicitly; a combination above 255 would stop
				// this compiling. Each LoggerType identifier appears only once in the table, so a
				// lookup by identifier finds at most one entry.
				sLoggerType [] LoggerType = 
				{
					//PrimeLog 1 Loggers
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog1P"), CHANNEL2_ANA, 0, 0x0101),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog1PM"), CHANNEL2_ANA, 0, 0x0111),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog1A"), CHANNEL2_ANA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0001),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog1F"), CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0000),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog1FM"), CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0010),

					//PrimeLog 2 Loggers
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog2"), CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0002),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog2MCM"), CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0012),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog2i"), CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0102),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog2iM"), CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2, 0x0112),

					//PrimeLog 4 Loggers
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog4"), CHANNEL4_ANA | CHANNEL3_DIGB | CHANNEL3_DIGA | CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2 | DIGITAL_OUT3 | DIGITAL_OUT4, 0x0003),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog4MCM"), CHANNEL4_ANA | CHANNEL3_DIGB | CHANNEL3_DIGA | CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2 | DIGITAL_OUT3 | DIGITAL_OUT4, 0x0013),
					new sLoggerType(m_ResourceManager.GetString("srPrimeLog4i"), CHANNEL4_ANA | CHANNEL3_DIGB | CHANNEL3_DIGA | CHANNEL2_ANA | CHANNEL1_DIGB | CHANNEL1_DIGA, DIGITAL_OUT1 | DIGITAL_OUT2 | DIGITAL_OUT3 | DIGITAL_OUT4, 0x0103)
				};

				return LoggerType;
			}
		}
	}
}
