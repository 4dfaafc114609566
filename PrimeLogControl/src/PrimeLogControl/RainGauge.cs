using System;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// This class creates a pulse (Rain Gauge) application
	/// object that handles the interface with the Logger
	/// by setting the configuration to the Logger's
	/// configuration table and derive and calculate
	/// the values received from the Logger.
	/// </summary>
	public class RainGauge : DigitalApplication
	{
		/// <summary>
		/// Default height added per bucket tip.
		/// </summary>
		private float m_fltHeightPerTip = (float)0.2000000;

		/// <summary>
		/// Gauge height of water per tip of the gauge bucket
		/// field.
		/// </summary>
		public float HeightPerTip
		{
			get
			{
				return m_fltHeightPerTip;
			}

			set
			{
				m_fltHeightPerTip = value;
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public RainGauge()
		{}

		/// <summary>
		/// Overloaded constructor of RainGauge class that
		/// takes the gauge height per tip.
		/// </summary>
		public RainGauge(float a_fltHeightPerTip)
		{
			m_fltHeightPerTip = a_fltHeightPerTip;
		}

		/// <summary>
		/// This method calculates whether it is applicable
		/// to setup a Min/Max logging function based upon
		/// certain conditions and sets up dummy Total Logging
		/// function if Min/Max functions is set up.
		/// it works for all Physical channels and Total
		/// in ADS class.The overrides methods are implemented
		/// in Physical Channel-Instrument classes and ADS
		/// class to handle more cases of calculation.
		/// </summary>
		/// <param name="a_objLoggerData">Object of LoggerData is
		/// passed to access its members of channel number,
		/// sub channel, logging function type, start time,
		/// ChannelPackControlB and ChannelPackControlC.</param>
		/// <pre>a_objLoggerData.ChannelNumber = Channel Selected</pre>
		/// <pre>a_objLoggerData.ChannelSubChannel = Sub Channel
		/// Selected</pre>
		/// <pre>a_objLoggerData.LoggingFunctionType = Logging
		/// Function Type</pre>
		/// <pre>a_objLoggerData.Start = Start time/// </pre>
		/// <pre>a_objLoggerData.ChannelPackControlB = Channel Pack
		/// Control B member</pre>
		/// <pre>a_objLoggerData.ChannelPackControlC = Channel Pack
		/// Control C member</pre>
		/// <pre>a_objLoggerData = LoggerData object returned</pre>
		/// <pre>variable with it's state modified for members
		/// ChannelPackControlB and ChannelPackControlC.</pre>
		/// <param name="a_LoggingFuncParams">Array of DataLogging
		/// with empty structure is passed to store the values in
		/// the structure members of MeasInt, SamplePer, SettlingTime,
		/// and LogParam.</param>
		/// <pre>a_LoggingFuncParams[].MeasInt = Measure Interval
		/// </pre>
		/// <pre>a_LoggingFuncParams[].SamplePer = Sample Period
		/// </pre>
		/// <pre>a_LoggingFuncParams[].SettlingTime = Settling Time
		/// </pre>
		/// <pre>a_LoggingFuncParams= LoggerData object returned
		/// variable with it's state modified according to the
		/// inputs..</pre>
		/// <returns>The function returns a number representing
		/// the Total Logging function setup by the method.<br>
		/// <br>
		/// On Success: A non zero whole number (1, 2, 3).</br>
		/// <br>
		/// On Failure: A zero (0).</br>
		/// </returns>
		public override int GetLoggingFuncSetParams(LoggerData a_objLoggerData, ref DataLogging[] a_LoggingFuncParams)
		{
			// The count doubles as the next free index into a_LoggingFuncParams.
			int	iNumLoggingFuncs = 0;

			switch (a_objLoggerData.LoggingFunctionType)
			{
				case enLogFuncType.FUNC_AVERAGE: /* Rain Gauge Total 1 minute */
					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs].CVR = 17;
					else
						a_LoggingFuncParams[iNumLoggingFuncs].CVR = 16;
					a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = 1;
					// Called twice, so the array needs room for whatever both calls add after the
					// sample entry.
					SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);
					SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);
					break;

				case enLogFuncType.FUNC_MAXIMUM: /* max. period for hourly interval */
					SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);
					break;

				// Total, and any type not listed, sets up nothing and returns 0.
				case enLogFuncType.FUNC_TOTAL:
				default:
					break;
			}

			for (int i = 0; i < iNumLoggingFuncs; i++)
			{
				int iDataSize = PLUtility.Instance.CVRToDataSize(a_LoggingFuncParams[i].CVR);

				a_LoggingFuncParams[i].MeasureInt   = 0;
				a_LoggingFuncParams[i].SettlingTime = 0;
				// The data size sits in the top three bits. Convert.ToByte throws
				// OverflowException for a data size above 7.
				a_LoggingFuncParams[i].LogParam     = System.Convert.ToByte(iDataSize << 5);

				a_objLoggerData.PackLoggingFunc(a_LoggingFuncParams[i]);
			}
			return iNumLoggingFuncs;
		}

		/// <summary>
		/// This function derives the values calculated from
		/// the method GetCaluclatedValueFromEvents based upon
		/// certain conditions.It works for all Physical
		/// channels and Total in ADS class.The overrides
		/// methods are implemented in Physical Channel-Instrument
		/// classes and ADS class to handle more cases of
		/// calculation.
		/// </summary>
		/// <param name="a_objEventLog">EventLog object which
		/// has all event and all calculations are done on it</param>
		/// <pre>a_objEventLog = EventLog objgect.</pre>
		/// <param name="a_objAverage">LoggerData object which has
		/// state of channel's pack control and average logging
		/// function.</param>
		/// <pre>a_objAverage.ChannelPackControlA = Channel Pack
		/// Control A</pre>
		/// <pre>a_objAverage.ChannelPackControlB = Channel Pack
		/// Control B</pre>
		/// <pre>a_objAverage.MeasurementInterval = Measurement
		/// Interval</pre>
		/// <pre>a_objAverage.PhantomMeasurementInterval = Phantom
		/// Measurement Interval</pre>
		/// <pre>a_objAverage.LoggingFunctionType = Total logging
		/// function type</pre>
		/// <pre>a_objAverage.Start = Start time</pre>
		/// <pre>a_objAverage = return</pre>
		/// <param name="a_objDest">LoggerData object is passed
		/// which has state of channel's pack control and derived
		/// logging function.</param>
		/// <pre>a_objDest.ChannelPackControlA = Channel Pack Control A
		/// </pre>
		/// <pre>a_objDest.ChannelPackControlB = Channel Pack Control B
		/// </pre>
		/// <pre>a_objDest.MeasurementInterval = Measurement Interval
		/// </pre>
		/// <pre>a_objDest.PhantomMeasurementInterval = Phantom
		/// Measurement Interval</pre>
		/// <pre>a_objDest.LoggingFunctionType = Total logging
		/// function type</pre>
		/// <pre>a_objAverage.Start = Start time</pre>
		/// <pre>a_objDest = Derived logging function if found
		/// else simple return with same data as passed.</pre>
		/// <returns>The function returns the measure interval and
		/// also the number of values got calculated.<br>
		/// <br>
		/// On Success: A non zero whole number (1, 2, 3,...).</br>
		/// <br>
		/// On Failure: A zero (0).</br>
		/// </returns>
		public override int DeriveValues(EventLog a_objEventLog, LoggerData a_objAverage, LoggerData a_objDest)
		{
			// A non-zero phantom interval takes precedence. The value is used as seconds below.
			int iMeasInt = (int)PLUtility.Instance.IndexToMeasInt(a_objAverage.PhantomMeasurementInterval ==  0 ? a_objAverage.MeasurementInterval : a_objAverage.PhantomMeasurementInterval );
			int iAvgMeasInt = (int)PLUtility.Instance.IndexToMeasInt(a_objDest.PhantomMeasurementInterval ==  0 ? a_objDest.MeasurementInterval : a_objDest.PhantomMeasurementInterval );

			// A zero interval would never advance the loops and would divide 3600 by zero.
			if (iMeasInt == 0 || iAvgMeasInt == 0)
				return 0;

			int iCVR = PLUtility.Instance.ChannelToCVR(a_objAverage.ChannelNumber, enLogFuncType.FUNC_STATE);

			if (a_objDest.LoggingFunctionType == enLogFuncType.FUNC_TOTAL)
			{
				// Stays set across all intervals. The very first event of the run only marks a
				// reference point and adds no height.
				bool	blnFirstOccurance = false;
				double	dblCalcValue;
				// The end is always the current time here, and a_objAverage.End is not read.
				ulong	ulLocalEndTime;
				ulong	ulLocalStartTime;
				ulong	ulTempAvgTime;

				// At what time do we end
				ulLocalEndTime = (ulong)m_objJc.GetCurrentJulianTime();

				// from what time do we start
				ulLocalStartTime = a_objAverage.Start;

				// seconds between datums
				ulTempAvgTime = (ulong)iAvgMeasInt;

				// Initialise the temp to the datum below the start time
				ulong ulTempEnd = (ulong)(a_objAverage.Start + ulTempAvgTime);

				/* Check the number of entries in the time interval, if
					there are none then we can ignore.  This prevents us checking time value even
					if there are no events. */
				int	iEvents = 0;
				// Fewer than two events means at most the reference event, so every interval gets
				// 0. This path appends no NO_VALUE placeholder.
				if (a_objEventLog.NumEntries((int)enLogFuncType.FUNC_STATE, iCVR, ulLocalStartTime, ulLocalEndTime) < 2)
				{
					dblCalcValue = 0;
					while (ulTempEnd <= ulLocalEndTime)
					{
						a_objDest.AppendData(dblCalcValue, (uint)(ulTempEnd));

						ulLocalStartTime += ulTempAvgTime;
						ulTempEnd += ulTempAvgTime;
					}

					return (int)a_objDest.Readings;
				}

                // Add a dummy first reading to be overwritten in the loop with the correct value o
				// the first one.
				a_objDest.AppendData(LoggingFunction.NO_VALUE,  (uint)ulLocalStartTime);

				/* Reset the recursive counter so that we don't get the mistaken
					impression that we're looking from the beginning of the table. */
					
				EventLog.m_intNumEntriesIndex = 0;
				// Both static counters are reset so the interval searches begin from the start of
				// the table.
				EventLog.intFindEntriesIndex = 0;

				/* Loop through until we come to the end of the range checking for
				the occurance of toggling the state */

				while (ulTempEnd <= ulLocalEndTime)
				{
					// Windows run from Start + k*interval to Start + (k+1)*interval and share
					// their boundaries.
					iEvents = a_objEventLog.NumEntries((int)enLogFuncType.FUNC_STATE,
						iCVR, ulLocalStartTime, ulTempEnd);

					// The array is sized from the count just taken, and FindEntries fills it.
					EventLogEntry[] a_objEvents = new EventLogEntry[iEvents];
					a_objEventLog.FindEntries((int)enLogFuncType.FUNC_STATE, iCVR, ulLocalStartTime,
						ulTempEnd, ref a_objEvents);

					dblCalcValue = 0;
					for (int i = 0; i < iEvents; i++)
					{
						if (blnFirstOccurance == false)
							blnFirstOccurance = true;
						else if (i == 0)
						{
							// The first event of a window counts one tip unless it is stamped
							// exactly at Start.
							if (a_objEvents[i].m_dtDateTime != m_objJc.JulianToDateTime((long)(a_objAverage.Start)))
								dblCalcValue += this.m_fltHeightPerTip;
						}
						else
						{
							// Events sharing the previous event's timestamp count once, so
							// duplicates at one instant add a single tip.
							if (a_objEvents[i].m_dtDateTime != a_objEvents[i - 1].m_dtDateTime)
								dblCalcValue += this.m_fltHeightPerTip;
						}
					}

					/* Scale the total of this interval to an hourly value */
					dblCalcValue = dblCalcValue * (3600.0 / ulTempAvgTime);
					// Example: a 900 s interval with three 0.2 tips gives 0.6 * (3600 / 900) = 2.4
					// per hour.
					a_objDest.AppendData(dblCalcValue, (uint)ulTempEnd);

					// Both bounds move by one interval, so consecutive windows touch.
					ulLocalStartTime += ulTempAvgTime;
					ulTempEnd += ulTempAvgTime;
				}
			}
			else
			{
				/* call PhysicalChaninstrument derive function to get the
				values on this channel, with its own agorithm */

				base.DeriveValues(a_objEventLog, a_objAverage, a_objDest);

				for (int i = 0; i < (int)a_objDest.Readings; i++)
				{
					/* Need to convert the calculated values held as a percentage back to hours so
				 	   that the hourly totals can be totaled up */
					double dblCalcValue = (double)a_objDest.Data[i];
					dblCalcValue  = dblCalcValue * (double)iMeasInt;
					// Reverses the hourly scaling. Example: 2.4 * 900 / 3600 = 0.6 for a 900 s
					// interval.
					a_objDest.Data[i] = dblCalcValue / 3600;
				}
			}
			return (int)a_objDest.Readings;
		}

		/// <summary>
		/// This method returns the CVR number according to the logging
		/// logging function type.It works for all Physical channels
		/// and Total in ADS class.The overrides methods are implemented
		/// in Physical Channel-Insturment classes and ADS class to
		/// handle more cases of logging function type.
		/// </summary>
		/// <param name="a_objLoggerData">Object of LoggerData is passed
		/// to access its members of channel number.</param>
		/// <pre>a_objLoggerData.ChannelNumber = Channel Selected</pre>
		/// <returns>The function returns a CVR number to get the values in
		/// concern during the function setup settings.<br>
		/// <br>On Success: 16 or 17.</br>
		/// <br>On Failure: 0.</br>
		/// </returns>
		public override int GetLoggingFuncCVR(LoggerData a_objLoggerData)
		{
			// A inputs use CVR 17 in no case here. A inputs give 16 and every other channel gives
			// 17.
			if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1A || a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2A)
				return 16;
			else
				return 17;
		}

		/// <summary>
		/// This function tells the caller whether this application has
		/// derived logging functions.For RainGauge channels this method
		/// returns true i.e we have derived data here for any logging
		/// function type.
		/// </summary>
		/// <param name="a_intLoggingFunc">This argument takes the value of
		/// logging function selected for channel.Now for this channel
		/// all enums wil return true i.e all functions are derived for it.</param>
		/// <returns>True always as all the values are derived.</returns>
		public override bool Derived(enLogFuncType a_intLoggingFunc)
		{
			// Every logging function on a rain gauge channel is derived.
			return true;
		}

	}
}
