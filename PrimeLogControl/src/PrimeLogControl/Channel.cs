/*
 * Represents one logger input channel, digital or analogue, and passes calibration,
 * logging-function setup and value derivation to the sensor object that the constructor created
 * for that channel type. The channel keeps four LoggerData entries, one per logging function,
 * indexed by enLogFuncType cast to int. SetMeasType sets their measurement types, and
 * SetApplication rebuilds them when the sensor accepts a new application. Most methods branch on
 * the channel type, so a digital channel uses only the digital sensor and any other channel uses
 * only the analogue sensor. The constructor sets the entries, the measurement type, the sensor and
 * then the application, in that order.
 */
using System;
using System.Resources;
using System.Reflection;

using DalleRex.PrimeLogComms;
using DalleRex.PrimeLogControl.Sensors;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
	public class Channel
	{
		// enumerated types
		private enChanType m_intChannelType;
		private enChanNum m_intChannelNum;

		// base types
		private bool m_blnChannelAvail;
		private int m_intSensorType;
		private LoggingFunctionEnum m_intMeasType;

		/// <summary>
		/// Holds four entries indexed by (int)enLogFuncType; SetApplication replaces every element,
		/// so a reference to an old entry kept elsewhere stops tracking the channel.
		/// </summary>
		public LoggerData[]     m_objLoggerData;
		/// <summary>
		/// Only one of the two sensor fields is set by the constructor; the other stays null unless
		/// assigned through DigSensor or AnaSensor, so ChannelType must keep matching the sensor
		/// that exists.
		/// </summary>
		private DigitalSensor   m_objDigitalSensor;
		private AnalogueSensor  m_objAnalogueSensor;
		private double m_dblCurrentValue;
		private double m_dblCurrentTotal;
	
		public DigitalSensor DigSensor
		{
			get { return m_objDigitalSensor; }
			set { m_objDigitalSensor = value; }
		}

		public AnalogueSensor AnaSensor
		{
			get { return m_objAnalogueSensor; }
			set { m_objAnalogueSensor = value; }
		}

		public bool ChannelAvailable
		{
			get { return m_blnChannelAvail; }
			set { m_blnChannelAvail = value; }
		}

		public enChanType ChannelType
		{
			get { return m_intChannelType; }
			set { m_intChannelType = value; }
		}

		public LoggingFunctionEnum MeasType
		{
			get { return m_intMeasType; }
			set { m_intMeasType = value; }
		}

		public int ChannelNum
		{
			// The setter below casts any int to enChanNum without a range check.
			get { return Convert.ToInt32(m_intChannelNum); }
			set { m_intChannelNum = (enChanNum)value; }
		}

		public int ChanNumEx
		{
			get 
			{
				// Pairs digital A/B inputs and numbers analogue inputs from zero, e.g.
				// CHANNEL_DIG2B gives 1 and CHANNEL_ANA1 gives 0; unmatched values fall to 0.
				switch(m_intChannelNum)
				{
					case enChanNum.CHANNEL_DIG1A:
						return 0;
				
					case enChanNum.CHANNEL_DIG1B:
						return 0;

					case enChanNum.CHANNEL_DIG2A:
						return 1;

					case enChanNum.CHANNEL_DIG2B:
						return 1;

					case enChanNum.CHANNEL_ANA1:
						return 0;

					case enChanNum.CHANNEL_ANA2:
						return 1;

					default:
						return 0;
				}
			}
		}

		public int SensorType
		{
			get { return m_intSensorType; }
			set { m_intSensorType = value; }
		}

		public double CurrentValue
		{
			get { return m_dblCurrentValue; }
			set { m_dblCurrentValue = value; }
		}

		public double CurrentTotal
		{
			get { return m_dblCurrentTotal; }
			set { m_dblCurrentTotal = value; }
		}

		public Channel(enChanType a_intChanType, enChanNum a_intChannelNum)
		{
			int i;

			// enumerated storage vars
			m_intChannelNum = a_intChannelNum;
			// Each entry starts with application 0; SetApplication(0) at the end of the
			// constructor may replace them.
			m_objLoggerData = new LoggerData[4];

			for(i = 0; i < 4; i++)
				m_objLoggerData[i] = new LoggerData((enLogFuncType)i, a_intChannelNum, 0);

			m_intChannelType = a_intChanType;

			if(a_intChanType == enChanType.CHANTYPE_DIGITAL)
			{
				// Runs before the sensor exists; SetMeasType touches only the LoggerData entries,
				// so this order works.
				SetMeasType(LoggingFunctionEnum.LFMIN_TOTAL);
				m_objDigitalSensor = new DigitalSensor();
				m_objDigitalSensor.ApplicationInt = CmdHostDigitalInfo.enDigApp.APP_NOEXTRA;
			}
			else
			{
				SetMeasType(LoggingFunctionEnum.LFMIN_LEVEL);
				m_objAnalogueSensor = new AnalogueSensor();
				m_objAnalogueSensor.ApplicationInt = enAnaApp.APP_NOTSET;
			}

			// Only the total-function entry gets default units, derived from the measurement type
			// it has just been given.
			m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_TOTAL)].MeasurementUnits = DataUnitsType.GetPrimeLogDefaultUnits(m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_TOTAL)].MeasurementType);

			// If the sensor rejects application 0, the entries built above stay in place.
			SetApplication(0);
		}

		public void SetMeasType (LoggingFunctionEnum a_intMeasType)
		{
			int i;

			// Nothing happens when the type is unchanged, so repeating a call does not reset the
			// entries.
			if(a_intMeasType != m_intMeasType)
			{
				m_intMeasType = a_intMeasType;	// total and level measure are the same for all logging functions (except min and max)

				// When the loop ends, i equals FUNC_TOTAL, so the switch below writes only the
				// total function's entry. For example, LFMIN_MAX gives the earlier entries
				// LFMIN_MAX and the total entry LFMIN_PEAK.
				for(i = 0; i < Convert.ToInt32(enLogFuncType.FUNC_TOTAL); i++)
				{
					m_objLoggerData[i].MeasurementType = a_intMeasType;
				}

				switch(a_intMeasType)
				{
					case LoggingFunctionEnum.LFMIN_TOTAL:		// change total to current value...
						m_objLoggerData[i].MeasurementType = LoggingFunctionEnum.LFMIN_CURRENT;
						break;

					case LoggingFunctionEnum.LFMIN_MAX:		// change max to peak ...
						m_objLoggerData[i].MeasurementType = LoggingFunctionEnum.LFMIN_PEAK;
						break;

					default:																	
						m_objLoggerData[i].MeasurementType = a_intMeasType;
						break;
				}
			}
		}

		private void SetSensor(int a_intSensorIndex)
		{
			if(m_intChannelType == enChanType.CHANTYPE_ANALOGUE)
			{
				m_objAnalogueSensor.SetSensor(a_intSensorIndex);
			}
		}

		/// <summary>
		/// The application number is cast to the digital or analogue application enum, and the
		/// sensor decides whether to accept it. True is returned only on acceptance, and only then
		/// are all four entries recreated with the new application and the total units recomputed.
		/// </summary>
		public bool SetApplication (int a_intApplication)
		{
			int i;
			bool blnReturn;

			if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				blnReturn = m_objDigitalSensor.SetApplication((CmdHostDigitalInfo.enDigApp)a_intApplication);
			}
			else
				blnReturn = m_objAnalogueSensor.SetApplication((enAnaApp)a_intApplication);

			if(blnReturn)
			{
				for(i = 0; i < 4; i++)
					m_objLoggerData[i] = new LoggerData((enLogFuncType)i, m_intChannelNum, a_intApplication);

				m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_TOTAL)].MeasurementUnits = DataUnitsType.GetPrimeLogDefaultUnits(m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_TOTAL)].MeasurementType);
			}

			return blnReturn;
		}

		public float CalValue(int a_intValue, bool a_blnUseOffset, bool a_bolGrndLevel, eCVRNumber a_eCVRNumber)
		{
			// Negative raw values map to 0.0f rather than reaching the unsigned overload; for
			// example, -5 gives 0, while 5 is widened to 5u and calibrated.
			if(a_intValue < 0)
				return 0.0f;
			else
				return Convert.ToSingle(CalValue(Convert.ToUInt32(a_intValue), a_blnUseOffset, a_bolGrndLevel, a_eCVRNumber));
		}

		public float CalValue(short a_intValue, bool a_blnUseOffset, bool a_bolGrndLevel, eCVRNumber a_eCVRNumber)
		{
			if(a_intValue < 0)
				return 0.0f;
			else
				return Convert.ToSingle(CalValue(Convert.ToUInt32(a_intValue), a_blnUseOffset, a_bolGrndLevel, a_eCVRNumber));
		}

		/// <summary>
		/// Digital channels use only the CVR number, and analogue channels use only the offset and
		/// ground-level flags; the other arguments are ignored.
		/// </summary>
		public double CalValue(UInt32 a_intValue, bool a_bolUseOffset, bool a_bolGrndLevel, eCVRNumber a_eCVRNumber)
		{
			if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				return m_objDigitalSensor.CalDigitalValue(a_intValue, a_eCVRNumber);
			}
			else
			{
				return m_objAnalogueSensor.CalAnalogueValue(a_intValue, a_bolUseOffset, a_bolGrndLevel);
			}										  
		}

		public int UnCalValue(double a_dblValue, bool a_bolUseOffset, bool a_bolGrndLevel, eCVRNumber a_eCVRNumber)
		{
			if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				return m_objDigitalSensor.UnCalDigitalValue(a_dblValue, a_eCVRNumber);
			}
			else
			{
				return m_objAnalogueSensor.UnCalAnalogueValue(a_dblValue, a_bolUseOffset, a_bolGrndLevel);
			}										  
		}
		

		public double CalPressureValue(int a_intValue, bool a_bolUseOffset, bool a_bolUseGrndLevel)
		{
			if(m_intChannelType == enChanType.CHANTYPE_ANALOGUE)
			{
				// The int is cast to UInt32 without a check, so -1 arrives as 0xFFFFFFFF. Digital
				// channels skip calibration and get Logger.FLOAT_NO_VALUE.
				return m_objAnalogueSensor.Sensor.CalPressureValue((UInt32)a_intValue, a_bolUseOffset, a_bolUseGrndLevel);
			}
			return Logger.FLOAT_NO_VALUE;
		}

		public UInt32 UnCalPressureValue(double a_dblValue, bool a_bolUseOffset, bool a_bolUseGrndLevel)
		{
			if(m_intChannelType == enChanType.CHANTYPE_ANALOGUE)
			{
				return (UInt32)m_objAnalogueSensor.Sensor.UnCalPressureValue(a_dblValue, a_bolUseOffset, a_bolUseGrndLevel);
			}

			// Digital channels get this fixed value instead of counts.
			return 0x82828282;
		}

		/// <summary>
		/// Returns the buffer length that the sensor or application reports. A function with both
		/// its measurement and phantom intervals at 0 returns 0 and leaves the array untouched.
		/// Since the array is a value parameter here, element writes by the callee reach the
		/// caller, but a replacement array would not.
		/// </summary>
		public int GetLoggingFuncSetParams(int a_intLoggingFunc, DataLogging[] a_LoggingFuncParams)
		{
			LoggerData objTempLogData;
			int intBufferLength;

			objTempLogData = m_objLoggerData[a_intLoggingFunc];

			if(objTempLogData.MeasurementInterval != 0 || objTempLogData.PhantomMeasurementInterval != 0)
			{
				if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
				{
					intBufferLength = m_objDigitalSensor.Application.GetLoggingFuncSetParams(objTempLogData, ref a_LoggingFuncParams);
				}
				else
				{
					intBufferLength = m_objAnalogueSensor.Sensor.GetLoggingFuncSetParams(objTempLogData, ref a_LoggingFuncParams);
				}
				return intBufferLength;
			}
			else
				return 0;
		}

		public int GetLoggingFuncCVR(int a_intLoggingFunc)
		{
			int intBufferLength;
			LoggerData objTempLogData;

			objTempLogData = m_objLoggerData[a_intLoggingFunc];

			if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				intBufferLength = m_objDigitalSensor.Application.GetLoggingFuncCVR(objTempLogData);
			}
			else
			{
				intBufferLength = m_objAnalogueSensor.Sensor.GetLoggingFuncCVR(objTempLogData);
			}
			return intBufferLength;
		}

		public virtual bool Derived(enLogFuncType a_intLoggingFunc)
		{
			if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				return m_objDigitalSensor.Application.Derived(a_intLoggingFunc);
			}
			else
			{
				// An analogue channel with no application reports nothing as derived, whereas the
				// digital path calls its application directly.
				if(m_objAnalogueSensor.Application == null)
					return false;

				return m_objAnalogueSensor.Application.Derived(a_intLoggingFunc);
			}									  
		}

		public virtual int DeriveValues(EventLog a_objEventLog, LoggerData a_objAverage, LoggerData a_objDest)
		{
			if(m_intChannelType == enChanType.CHANTYPE_DIGITAL)
			{				
				return m_objDigitalSensor.Application.DeriveValues(a_objEventLog, a_objAverage, a_objDest);
			}
			else
			{
				// The event log is passed only on the digital path; analogue derivation works from
				// the average and destination data alone.
				return m_objAnalogueSensor.Application.DeriveValues(a_objAverage, a_objDest);
			}									  
		}

		// give the caller the values in user units useful for uploading data.
		// for most channels measType will equal the channel's measType, but for log and other
		// types where no units are known in advance we can fudge it so that the upload works.
		// on the server side these measTypes are used to convert the data properly - 
		// a zero in any unit field means there are no special units to be applied (ie display units)
		public void GetUserUnits(ref LoggingFunctionEnum a_intMeasType, ref DataUnitsType a_intUnitsIndex)
		{
			if(ChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				a_intMeasType = MeasType;
				a_intUnitsIndex = m_objLoggerData[0].MeasurementUnits;
			}
			else
			{
				// Analogue applications not listed in either group leave both ref arguments as the
				// caller supplied them.
				switch(AnaSensor.ApplicationInt)
				{
					case enAnaApp.APP_DEPTH: 
					case enAnaApp.APP_FLOW:
					case enAnaApp.APP_TEMPERATURE:
					case enAnaApp.APP_CHLORINE:
					case enAnaApp.APP_COLOUR:
					case enAnaApp.APP_TURBIDITY:
					case enAnaApp.APP_VOLUME:
					case enAnaApp.APP_REDOX:
					case enAnaApp.APP_PH:
					case enAnaApp.APP_DISSOLVED_OXYGEN:
					case enAnaApp.APP_CONDUCTIVITY:
					case enAnaApp.APP_PRESSURE:
						a_intMeasType = MeasType; // doesn't work for levels though...
						a_intUnitsIndex = m_objLoggerData[0].MeasurementUnits;
						break;

					case enAnaApp.APP_RECTWEIR:
					case enAnaApp.APP_CONSTRECTWEIR:
					case enAnaApp.APP_VNOTCHWEIR:
					case enAnaApp.APP_VENTURI:
					case enAnaApp.APP_POLYNOMIAL:
						// Weir, venturi and polynomial applications report in base units chosen by
						// the fitted sensor. For example, a V-notch weir on DEPTH_350MBAR reports
						// LFMIN_DEPTH, and any other sensor index reports LFMIN_LEVEL.
						switch((enAnaSens)AnaSensor.SensorIndex)
						{
							case enAnaSens.DEPTH_75MBAR:
							case enAnaSens.DEPTH_150MBAR:
							case enAnaSens.DEPTH_350MBAR:
							case enAnaSens.DEPTH_1BAR:
								a_intMeasType = LoggingFunctionEnum.LFMIN_DEPTH;
								a_intUnitsIndex = DataUnitsType.GetPrimeLogBaseUnits(a_intMeasType);
								break;

							default:
								a_intMeasType = LoggingFunctionEnum.LFMIN_LEVEL;
								a_intUnitsIndex = DataUnitsType.GetPrimeLogBaseUnits(a_intMeasType);
								break;
						}
						break;
				}
			}
		}

        private static ResourceManager resourceManager = new ResourceManager("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
					
	}
}
