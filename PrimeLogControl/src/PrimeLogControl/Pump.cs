using System;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// This class creates a pulse (Pump) application
	/// object that handles the interface with the Logger
	/// by setting the configuration to the Logger's
	/// configuration table and derive and calculate
	/// the values received from the Logger.
	/// </summary>
	public class Pump : DigitalApplication
	{
        /// <summary>
        /// Each second of on-time adds this amount to the total in DeriveValues.
        /// </summary>
        private float m_fltFlowRate = (float)1.0000000;
        private bool m_blnActiveHigh = true; /* on state high or low */
		private string m_txtActiveHigh = "";
		/// <summary>
		/// A public field. The three-argument constructor replaces the object rather than changing
		/// it.
		/// </summary>
		public DalleRex.CommonData.DataUnitsType FlowRateUnits  = new DalleRex.CommonData.DataUnitsType(DalleRex.CommonData.DataUnitsEnum.DATAUNITS_CUBICMETRESPERDAY);

        /// <summary>
        /// Flow rate at which Pump of 2ms sin pulse, run at full speed.
        /// </summary>
        /// <pre>FlowRate = Flow rate in Lph</pre>
        /// <post>Value of Read/Write property FlowRate is set</post>
		public float FlowRate
		{
			get
			{
				return m_fltFlowRate;
			}

			set
			{
				m_fltFlowRate = value;
			}
		}

        /// <summary>
        /// Set True if pulse is active(on=1) high, False if active(on=1)
        /// low(off=0)
        /// </summary>
        /// <pre>ActiveHigh = True/False respectively</pre>
        /// <post>Value of Read/Write property ActiveHigh is set along
        /// with activehightext</post>
		public bool ActiveHigh
		{
			get
			{
				return m_blnActiveHigh;
			}
			set
			{
				// Setting this also refreshes ActiveHighText. With the default constructor the
				// text stays empty until ActiveHigh is assigned, because the field initialiser
				// does not run this setter.
				m_blnActiveHigh = value;
				if (m_blnActiveHigh == true)
					m_txtActiveHigh = resourceManager.GetString("srTrue");
				else
					m_txtActiveHigh = resourceManager.GetString("srFalse");
			}
		}

		/// <summary>
		/// Text for IsActiveHigh
		/// </summary>
		public string ActiveHighText
		{
			get
			{
				return m_txtActiveHigh;
			}
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Pump()
		{}


		/// <summary>
		/// Overloaded constructor of Pump class that takes the
		/// FlowRate, DataUnits and ActiveHigh..
		/// </summary>
		public Pump(float a_fltFlowRate, DataUnitsEnum eDataUnits, bool a_bolActiveHigh)
		{
			m_fltFlowRate = a_fltFlowRate;
			FlowRateUnits = new DataUnitsType(eDataUnits);
			// Assigned through the property, not the field, so ActiveHighText is filled.
			ActiveHigh = a_bolActiveHigh;
		}

		/// <summary>
		/// This method calculates whether it is applicable to setup a Min/Max
		/// logging function based upon certain conditions and sets up dummy Total
		/// Logging function if Min/Max functions is set up.
		/// It works for all Physical channels and Total in ADS class.The overrides
		/// methods are implemented in Physical Channel-Instrument classes and ADS
		/// class to handle more cases of calculation.
		/// </summary>
		/// <param name="a_objLoggerData">Object of LoggerData is passed to access
		/// its members of channel number, sub channel, logging function type, start
		/// time, ChannelPackControlB and ChannelPackControlC.</param>
		/// <pre>a_objLoggerData.ChannelNumber = Channel Selected</pre>
		/// <pre>a_objLoggerData.ChannelSubChannel = Sub Channel Selected</pre>
		/// <pre>a_objLoggerData.LoggingFunctionType = Logging Function Type</pre>
		/// <pre>a_objLoggerData.Start = Start time</pre>
		/// <pre>a_objLoggerData.ChannelPackControlB = Channel Pack Control B member</pre>
		/// <pre>a_objLoggerData.ChannelPackControlC = Channel Pack Control C member</pre>
		/// <pre>a_objLoggerData = LoggerData object returned variable with it's state
		/// modified for members ChannelPackControlB and ChannelPackControlC.</pre>
		/// <param name="a_LoggingFuncParams">Array of DataLogging with empty structure
		/// is passed to store the values in the structure members of MeasInt, SamplePer,
		/// SettlingTime, and LogParam.</param>
		/// <pre>a_LoggingFuncParams[].MeasInt = Measure Interval</pre>
		/// <pre>a_LoggingFuncParams[].SamplePer = Sample Period</pre>
		/// <pre>a_LoggingFuncParams[].SettlingTime = Settling Time</pre>
		/// <pre>a_LoggingFuncParams= LoggerData object returned variable with it's
		/// state modified according to the inputs..</pre>
		/// <returns>The function returns a number representing the Total Logging function
		/// setup by the method.<br/>
		/// <br>On Success: A non zero whole number (1, 2, 3)</br>
		/// <br>On Failure: A zero (0)</br>
		/// </returns>
		public override int GetLoggingFuncSetParams(LoggerData a_objLoggerData,
		                                                 ref DataLogging[] a_LoggingFuncParams)
		{
			// The count doubles as the next free index into a_LoggingFuncParams, so the array must
			// be long enough for every entry added here.
			int	iNumLoggingFuncs = 0;

			switch (a_objLoggerData.LoggingFunctionType)
			{
			case enLogFuncType.FUNC_AVERAGE: /* pump sampled at a dummy period */
				// B inputs use CVR 17 and every other channel uses 16. For the four digital inputs
				// this agrees with GetLoggingFuncCVR.
				if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B || 
					a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
					a_LoggingFuncParams[iNumLoggingFuncs].CVR = 17;
				else
					a_LoggingFuncParams[iNumLoggingFuncs].CVR = 16;
				// The index moves on only after CVR and SamplePeriod are both written to the same
				// slot.
				a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = 1;

				// The count is passed by ref, so entries added by this call follow the sample
				// entry.
				SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);
				break;

			case enLogFuncType.FUNC_MAXIMUM: /* pump sampled at 1 sec for hourly interval */
												/* for the total = ON time */
				SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);
				break;

			// Total, and any type not listed, sets up nothing and returns 0.
			case enLogFuncType.FUNC_TOTAL:
			default:
				break;
			}

			for (int i = 0; i < iNumLoggingFuncs; i++)
			{
				// The data size sits in the top three bits of LogParam. Convert.ToByte throws
				// OverflowException once the shifted value passes 255, that is for a data size
				// above 7 (7 << 5 = 224).
				int iDataSize = PLUtility.Instance.CVRToDataSize(a_LoggingFuncParams[i].CVR);

				// Applied to every entry, including those added by SetupDummyTotalMethod, so any
				// interval or settling time it set is overwritten with 0.
				a_LoggingFuncParams[i].MeasureInt   = 0;
				a_LoggingFuncParams[i].SettlingTime = 0;
				a_LoggingFuncParams[i].LogParam     = System.Convert.ToByte(iDataSize << 5);

				// Each entry is packed only after all of its fields are set.
				a_objLoggerData.PackLoggingFunc(a_LoggingFuncParams[i]);
			}
			return iNumLoggingFuncs;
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
			if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1A || a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2A)
				return 16;
			else
				return 17;
		}

		/// <summary>
		/// This function derives the values calculated from the method
		/// GetCaluclatedValueFromEvents based upon certain conditions.It
		/// works for all Physical channels and Total in ADS class.The
		/// overrides methods are implemented in Physical Channel-Instrument
		/// classes and ADS class to handle more cases of calculation.
		/// </summary>
		/// <param name="a_objEventLog">EventLog object which has all event
		/// and all calculations are done on it</param>
		/// <pre>a_objEventLog = EventLog objgect.</pre>
		/// <param name="a_objAverage">LoggerData object which has state of
		/// channel's pack control and average logging function.</param>
		/// <pre>a_objAverage.ChannelPackControlA = Channel Pack Control A</pre>
		/// <pre>a_objAverage.ChannelPackControlB = Channel Pack Control B</pre>
		/// <pre>a_objAverage.MeasurementInterval = Measurement Interval</pre>
		/// <pre>a_objAverage.PhantomMeasurementInterval = Phantom Measurement Interval</pre>
		/// <pre>a_objAverage.LoggingFunctionType = Total logging function type</pre>
		/// <pre>a_objAverage.Start = Start time</pre>
		/// <pre>a_objAverage = return</pre>
		/// <param name="a_objDest">LoggerData object is passed which has
		/// state of channel's pack control and derived logging function.</param>
		/// <pre>a_objDest.ChannelPackControlA = Channel Pack Control A</pre>
		/// <pre>a_objDest.ChannelPackControlB = Channel Pack Control B</pre>
		/// <pre>a_objDest.MeasurementInterval = Measurement Interval</pre>
		/// <pre>a_objDest.PhantomMeasurementInterval = Phantom Measurement Interval</pre>
		/// <pre>a_objDest.LoggingFunctionType = Total logging function type</pre>
		/// <pre>a_objAverage.Start = Start time</pre>
		/// <pre>a_objDest = Derived logging function if found else simple return with
		/// same data as passed.</pre>
		/// <returns>The function returns the measure interval and also the number of
		/// values got calculated.<br>
		/// <br>On Success: A non zero whole number (1, 2, 3,...)</br>
		/// <br>On Failure: A zero (0)</br>
		/// </returns>
		public override int DeriveValues(EventLog a_objEventLog, LoggerData a_objAverage, LoggerData a_objDest)
		{
			// Shared by the event loop below. It is reset on each interval.
			int n = 0;
			/* zero derive first time */
			EventLog.intFindEntriesIndex = 0;
			// These counters are static on EventLog, so they persist from any earlier search until
			// reset here.
			EventLog.m_intNumEntriesIndex = 0;

			// A non-zero phantom interval takes precedence over the measurement interval. The
			// converted index is then used as a length in the same seconds as the Julian times.
			int iMeasInt = (int)PLUtility.Instance.IndexToMeasInt(a_objAverage.PhantomMeasurementInterval ==  0 ? a_objAverage.MeasurementInterval : a_objAverage.PhantomMeasurementInterval );
			int iAvgMeasInt = (int)PLUtility.Instance.IndexToMeasInt(a_objDest.PhantomMeasurementInterval ==  0 ? a_objDest.MeasurementInterval : a_objDest.PhantomMeasurementInterval );

			// A zero interval would never advance the loops below and would divide by zero, so
			// nothing is derived.
			if (iMeasInt == 0 || iAvgMeasInt == 0)
				return 0;

			int iCVR = PLUtility.Instance.ChannelToCVR(a_objAverage.ChannelNumber, enLogFuncType.FUNC_STATE);

			ulong ulLocalStartTime = a_objAverage.Start;
			ulong ulLocalEndTime = a_objAverage.End;

			// An End of 0 means open-ended, so the current time is used.
			if(ulLocalEndTime==0)
				ulLocalEndTime = (ulong)m_objJc.GetCurrentJulianTime();

			if (a_objDest.LoggingFunctionType == enLogFuncType.FUNC_TOTAL)
			{
                // Number of entries in the search period
				int iEvents = a_objEventLog.NumEntries((int)enLogFuncType.FUNC_STATE, iCVR,
						 ulLocalStartTime, ulLocalEndTime);

				/* PATCH for consecutive x 2 off messages in the PLTABLE (ie no on in between) */
				/* The message used to start at the end time of the search period, which caused
				   the last value to be overwritten when AppendData was called on the same time.
				   This was resulting in a second '0' state being selected instead of '1' therefore
				   messing up with the true pump state.
				   Adding the dummy message earlier and skipping to the end of the loop fixes the
				   problem */

				a_objDest.AppendData(LoggingFunction.NO_VALUE, (uint) ulLocalStartTime);

				/* Time interval and generally loop from start to end time in steps of interval length */
				ulong ulLocalTotInt = (ulong) iAvgMeasInt;
				// The first pass ends at Start itself, a zero-width window. It therefore appends
				// at the same time as the NO_VALUE placeholder above.
				ulong ulLocalEndInt = a_objAverage.Start;
				// Time of the last state change. On-time is measured from here.
				ulong ulLocalLastTime = ulLocalStartTime;

				/* Current pump state */
				bool	blnState = false;

				/* If no entries registered by the ETABLE then just append 0.0 values and return nicely */
				if (iEvents == 0)
				{
					// With no events at all, every interval from Start to the end time gets a 0
					// total, stamped at the interval end.
					double flowTotal = 0.0;
					while (ulLocalEndInt <= ulLocalEndTime)
					{
						a_objDest.AppendData(flowTotal, (uint) ulLocalEndInt);
						ulLocalStartTime = ulLocalStartTime + ulLocalTotInt;
						ulLocalEndInt = ulLocalEndInt + ulLocalTotInt;
					}
					return (int)a_objDest.Readings;
				}


				// Reset again because the NumEntries call above may have moved the static counter.
				EventLog.m_intNumEntriesIndex = 0;

				while (ulLocalEndInt <= ulLocalEndTime)
				{
					// Calculate the On Time during this period
					double flowTotal = 0.0;

					// Each window runs from the previous interval end to the current one.
					iEvents = a_objEventLog.NumEntries((int)enLogFuncType.FUNC_STATE, iCVR,
						ulLocalStartTime, ulLocalEndInt);						

					// The array is sized from the count just taken, and FindEntries fills it.
					EventLogEntry[] a_objEvents = new EventLogEntry[iEvents];
					a_objEventLog.FindEntries((int)enLogFuncType.FUNC_STATE, iCVR,
						ulLocalStartTime, ulLocalEndInt, ref a_objEvents);								

					for (n = 0; n < iEvents; n++)
					{
						// Determine the pump state of this event
						if (m_blnActiveHigh)
							blnState = (a_objEvents[n].EventState == 1);
						else
							blnState = (a_objEvents[n].EventState == 0);
						// An off event credits the on-time since the last change. Example:
						// FlowRate 2 and 90 s on gives 180. An event stamped exactly at Start adds
						// nothing.
						if (a_objEvents[n].m_dtDateTime != m_objJc.JulianToDateTime((long)(a_objAverage.Start)) &&  blnState == false)
						{
							// Pump was ON during period between last pump OFF event and this pump event
							TimeSpan PumpOffPeriod = a_objEvents[n].m_dtDateTime - m_objJc.JulianToDateTime((long)ulLocalLastTime);

							flowTotal = flowTotal + PumpOffPeriod.TotalSeconds * m_fltFlowRate;
						}
						// Every event, on or off, moves the last-change time.
						ulLocalLastTime = (ulong)m_objJc.DateTimeToJulSecs(a_objEvents[n].m_dtDateTime);

						/* If the last on event is before the previous search period end */
						if (ulLocalLastTime < ulLocalEndInt - ulLocalTotInt)
							ulLocalLastTime = ulLocalEndInt - ulLocalTotInt;

					}

                    // If we never got an OFF - the pump ran all the time
					if (blnState)
					{
						// A pump still on at the interval end is credited up to that end. blnState
						// carries into the next interval, so a pump with no further events is
						// credited the whole next interval.
						flowTotal = flowTotal + (float)((ulLocalEndInt - ulLocalLastTime) * m_fltFlowRate);
						ulLocalLastTime = ulLocalEndInt;
					}

					// Gives the average rate over the interval. Example: 3600 s, FlowRate 2 and
					// 900 s on gives 1800 / 3600 = 0.5.
					flowTotal = flowTotal / (float)ulLocalTotInt;

					a_objDest.AppendData(flowTotal, (uint) ulLocalEndInt);
					// The next window starts where this one ended, so windows share their boundary
					// times.
					ulLocalStartTime = ulLocalEndInt;
					ulLocalEndInt = ulLocalEndInt + ulLocalTotInt;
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
					// Example: a base value of 0.25 with a 900 s interval becomes 225.
					a_objDest.Data[i] = dblCalcValue * iMeasInt;
				}
			}
			return (int)a_objDest.Readings;
		}

		/// <summary>
		/// This function tells the caller whether this application has
		/// derived logging functions.For Pump channels this method
		/// returns true i.e we have derived data here for any
		/// logging function type.
		/// </summary>
		/// <param name="a_intLoggingFunc">This argument takes the value
		/// of logging function selected for channel.Now for this
		/// channel all enums wil return true i.e all functions are
		/// derived for it.</param>
		/// <returns>True always as all the values are derived.</returns>
		public override bool Derived(enLogFuncType a_intLoggingFunc)
		{
			// Every logging function on a pump channel is derived.
			return true;
		}

	}
}
