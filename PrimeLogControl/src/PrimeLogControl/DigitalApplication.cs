using System;
using DalleRex.PrimeLogComms;
using DalleRex.CommonData;
using System.Reflection;
using System.Resources;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// DigitalApplication classes are held in 2 arrays and store the logging function parameters for 
	/// digital sensors.
	/// The logger has 2 channels for Digital sensors but individual sensors vary in their requirements
	/// for software configuration - e.g. the number of bits allocated for each byte read. Some sensors also
	/// require consideration of the top bit from other logging functions.
	/// To separate the sensor processing from the individual logger model this class provides an abstraction.
	/// To add other digital sensors a derived class is defined and then requires addition into the standard arrays
	/// to use the capability.
	/// </summary>
	public class DigitalApplication
	{
		protected JulianConversion m_objJc =new JulianConversion();
		public ushort m_usM1;
		public ushort m_usC1;
		public DigitalApplication()
		{
		}

		/// <summary>
		/// Initialise the logging functions for digital channels, sensor type specific 
		/// arrays will be derived and the base implementation returns 0
		/// </summary>
		/// <param name="a_objLoggerData"></param>
		/// <param name="a_LoggingFuncParams"></param>
		/// <returns></returns>
		public virtual int GetLoggingFuncSetParams(LoggerData a_objLoggerData, ref DataLogging[] a_LoggingFuncParams)
		{
			return 0;
		}
		public virtual int GetLoggingFuncCVR(LoggerData a_objLoggerData)
		{
			return 0;
		}

		/// <summary>
		/// The base class treats the reading as a plain count. Derived sensors override this to
		/// scale it.
		/// </summary>
		public virtual double CalDigitalValue(uint a_intValue,eCVRNumber a_eCVRNumber)
		{
			return Convert.ToDouble(a_intValue);
		}
		public virtual double CalDigitalValue(uint a_intValue)
		{
			return Convert.ToDouble(a_intValue);
		}

		/// <summary>
		/// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
		/// </summary>
		public virtual int UnCalDigitalValue(double a_dblValue,eCVRNumber a_eCVRNumber)
		{
			return (int)a_dblValue;
		}


	public virtual bool Derived(enLogFuncType a_intLoggingFunc)
		{
			return false;
		}
		/// <summary>
		/// A derived value is calculate from averaged data, by averageing it and performing a sum on what is returned.
		/// For instance converting total litres to litres per second, averages the averaged litres per second.
		/// </summary>
		/// <param name="a_objAverage">The Data to be averaged and summed</param>
		/// <param name="a_objDest">The data to append the derived value to</param>
		/// <returns></returns>
		public virtual int DeriveValues(EventLog a_objEventLog, LoggerData a_objAverage, LoggerData a_objDest)
		{
			// A non-zero phantom interval takes precedence over the measurement interval, for both
			// source and destination.
			int intLoggingInterval = a_objAverage.PhantomMeasurementInterval == 0 ? a_objAverage.MeasurementInterval : a_objAverage.PhantomMeasurementInterval;
			int intDestLoggingInterval = a_objDest.PhantomMeasurementInterval == 0 ? a_objDest.MeasurementInterval : a_objDest.PhantomMeasurementInterval;
			// Zero means no interval is set, so nothing is appended and 0 is returned.
			if ((intLoggingInterval == 0) || (intDestLoggingInterval == 0))
				return 0;

			// The intervals are indices into the MeasureInterval table and become seconds here. A
			// non-positive period returns the destination count unchanged.
			intLoggingInterval = Convert.ToInt32(PLUtility.Instance.MeasureInterval[intLoggingInterval].MeasureSeconds);
			if (intLoggingInterval <= 0)
				return Convert.ToInt32(a_objDest.Readings);
			intDestLoggingInterval = Convert.ToInt32(PLUtility.Instance.MeasureInterval[intDestLoggingInterval].MeasureSeconds);
			if (intDestLoggingInterval <= 0)
				return Convert.ToInt32(a_objDest.Readings);

			uint uintStart = a_objAverage.Start;
			uint uintDestIncrement = a_objDest.Start;
			int intCount = 0;
			// Each destination slot sums the source readings timed at or before it and skips
			// NO_VALUE. With a source every 60 s from 0 and a destination every 300 s from 300,
			// readings 0 to 300 go into the slot at 300 and readings 360 to 600 into the slot at
			// 600.
			while (intCount < a_objAverage.Readings)
			{
				double dblValue = 0;
				while ((uintStart <= uintDestIncrement) && (intCount < a_objAverage.Readings))
				{
					double dblSensorValue = (double)a_objAverage.Data[intCount];

					if (dblSensorValue != LoggingFunction.NO_VALUE)
						dblValue += dblSensorValue;
					intCount++;
					uintStart += Convert.ToUInt32(intLoggingInterval);
				}

				// A slot is written only once the source time has passed it. A trailing partial
				// slot, left when the readings run out, is not appended. Slots before the first
				// source reading are appended as 0.
				if (uintStart > uintDestIncrement)
					a_objDest.AppendData(dblValue, uintDestIncrement);
				uintDestIncrement += Convert.ToUInt32(intDestLoggingInterval);
			}
			return Convert.ToInt32(a_objDest.Readings);
		}
		/// <summary>
		/// Reinterprets the bits rather than converting the value, so 0xFFFFFFFF gives -1.
		/// </summary>
		public int ConvertValue(uint a_uintValue)
		{
			byte[] arr;
			arr=BitConverter.GetBytes(a_uintValue);
			return System.BitConverter.ToInt32(arr,0);
		}

		/// <summary>
		/// To reduce the number of joins between a 3 and 4 channel logger (for logging arrays) use the B channel to store a dummy's total.
		/// </summary>
		/// <param name="a_objLoggerData"></param>
		/// <param name="a_LoggingFuncParams"></param>
		/// <param name="a_intCount"></param>
		public void SetupDummyTotalMethod(LoggerData a_objLoggerData, ref DataLogging[] a_LoggingFuncParams, ref int a_intCount)
		{
			// setup logger to log the pulse B data to store the consolidation of multiple logging channels A
			if ((a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B) || (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B))
				a_LoggingFuncParams[a_intCount].Init(6);
			else
				a_LoggingFuncParams[a_intCount].Init(1);
			// The post-increment moves the caller's count to the next free entry only after this
			// entry's sample period is set.
			a_LoggingFuncParams[a_intCount++].SamplePeriod = 1;
		}

		protected static ResourceManager resourceManager = new ResourceManager("PrimeLogControl.Language",Assembly.GetExecutingAssembly());
	}
}
