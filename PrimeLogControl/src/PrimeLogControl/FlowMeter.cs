using System;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// This class creates the application FlowMeter object
	/// that handles the interface with the Logger by
	/// setting the configuration to the Logger's configuration
	/// table and derive and calculate the values received
	/// from the Logger.
	/// </summary>
	public class FlowMeter : DigitalApplication
	{
        private int m_intMeterType;
        private float m_fltFCAL;
        private uint m_untSamplePeriod;
        private DalleRex.PrimeLogControl.eCVRNumber m_eCVRNumber;
        private double m_dblFlowTotalIndex;
		private bool m_bolLowFlows;
        private int m_SensorNumber;
        private int m_SelectedFCALUnits;
        private DataUnitsType m_FlowTotalIndexUnits;

        /// <summary>
        /// Standard or Low Flow Sensor
        /// </summary>
        /// <pre>a_intMeterType</pre>
        /// <post>MeterType is set</post>
        [Obsolete("Use Sensor Number")]
		private int MeterType
		{

			get
			{
				return m_intMeterType;
			}

			set
			{
				m_intMeterType = value;
			}
		}

        /// <summary>
        /// Flowmeter Rate Value
        /// </summary>
        public float FCAL
        {
            get
            {
                return m_fltFCAL;
            }

            set
            {
                m_fltFCAL = value;
            }
        }

        /// <summary>
        /// Logger Sample Period
        /// </summary>
        /// <pre>a_intSamplePeriod</pre>
        /// <post>SamplePeriod is Set</post>
        public uint SamplePeriod
		{
			get
			{
				return m_untSamplePeriod;
			}

			set
			{
				m_untSamplePeriod = value;
			}
		}

        /// <summary>
        /// Index value provided by the Logger to FlowMeter Total Unit.  
        /// This value is ADS class compatible only.
        /// </summary>
        public double FlowTotalIndex
        {
            get
            {
                return m_dblFlowTotalIndex;
            }

            set
            {
                m_dblFlowTotalIndex = value;
            }
        }

        /// <summary>
        /// Unit of the Total Value. 
        /// This value is ADS class compatible only.
        /// </summary>
		/// <remarks>
		/// IT COULD BE m³,l or gal.
		/// For PrimeLog, the conversion from one another
		/// of the above mentioned values is not supported
		/// </remarks>
		public DalleRex.CommonData.DataUnitsType FlowTotalIndexUnits
		{
			get
			{
				return m_FlowTotalIndexUnits;
			}

			set
			{
				m_FlowTotalIndexUnits = value;
			}
		}

        /// <summary>
        /// Low Flows Y==1 and N==0
        /// </summary>
		public bool LowFlows
		{
			get
			{
				return m_bolLowFlows;
			}
			set
			{
				m_bolLowFlows = value;
			}
		}

        /// <summary>
        /// The sensor number of the flow meter.
        /// </summary>
        public int SensorNumber
        {
            get
            {
                return m_SensorNumber;
            }
            set
            {
                m_SensorNumber = value;
            }
        }

        /// <summary>
        /// Units of the FCAL value m³ or ft³.  
        /// This value is ADS class compatible only.
        /// </summary>
        public int SelectedFCALUnits
        {
            get
            {
                return m_SelectedFCALUnits;
            }
            set
            {
                m_SelectedFCALUnits = value;
            }
        }

        /// <summary>
        /// SetMeterType runs last, so m_fltFCAL ends up as meter type 0's default rather than 1.
        /// </summary>
        public FlowMeter()
		{
            m_fltFCAL = 1f;
            m_dblFlowTotalIndex = 0;
            m_FlowTotalIndexUnits = new DataUnitsType(DataUnitsEnum.DATAUNITS_PERCENTAGE);

            SetMeterType(0);
		}

		/// <summary>
		/// SetMeterType runs first so that the supplied FCAL overrides the type's default.
		/// </summary>
		public FlowMeter(int a_intMeterType, float a_fltFCAL )
		{
			SetMeterType(a_intMeterType);
			m_fltFCAL = a_fltFCAL;
            m_dblFlowTotalIndex = 0;
            m_FlowTotalIndexUnits = new DataUnitsType(DataUnitsEnum.DATAUNITS_PERCENTAGE);
		}

		/// <summary>
		/// Setup a flow meter type
		/// </summary>
        /// <pre>a_intMeterType = Standard or Low Flow sensor</pre>
        /// <pre>m_intMeterType = Standard or Low Flow sensor</pre>
        /// <pre>m_fltFCAL = Flow Rate Value</pre>
        /// <post>MeterType, FCAL, sensor number and FCAL units are setup</post>
        public void SetMeterType(int a_intMeterType)
		{
			// a_intMeterType indexes PLUtility.Instance.FlowMeter. That type's default FCAL
			// replaces any FCAL set earlier.
			m_intMeterType = a_intMeterType;
            m_fltFCAL = PLUtility.Instance.FlowMeter[a_intMeterType].DefaultFCAL;
            m_SensorNumber = PLUtility.Instance.FlowMeter[a_intMeterType].SensorNumber;
            m_SelectedFCALUnits = Convert.ToInt32(Valmebex.Utilities.ADSUtilities.IsADSVersion());
		}

		/// <summary>
		/// This method calculates whether it is applicable
		/// to setip a MIN/MAX logging function based
		/// upon certain conditions and sets up dummy
		/// Total Logging function if Min/Max functions
		/// is set up.it works for all Physical channels
		/// and Total in ADS class.The overrides methods
		/// are implemented in Physical Channel-Instrument
		/// classes and ADS class to handle more cases
		/// of calculation.
		/// </summary>
		/// <param name="a_objLoggerData">Object of
		/// LoggerData is passed to access its members
		/// of channel number, sub channel, logging
		/// function type, start time, ChannelPackCont-
		/// rolB and ChannelPackControlC.</param>
		/// <pre>a_objLoggerData.ChannelNumber = Channel
		/// Selected</pre>
		/// <pre>a_objLoggerData.ChannelSubChannel = Sub
		/// Channel Sselected</pre>
		/// <pre>a_objLoggerData.LoggingFunctionType =
		/// Logging Function Type</pre>
		/// <pre>a_objLoggerData.Start = Start time</pre>
		/// <pre>a_objLoggerData.ChannelPackControlB =
		/// Channel Pack Control B member</pre>
		/// <pre>a_objLoggerData.ChannelPackControlC =
		/// Channel Pack Control C member</pre>
		/// <pre>a_objLoggerData = LoggerData object returned
		/// variable with it's state modified for members
		/// ChannelPackControlB and ChannelPackControlC.
		/// </pre>
		/// <param name="a_LoggingFuncParams">Array of
		/// DataLogging with empty structure is passed to
		/// to store the values in the structure members
		/// of MeasInt, SamplePer, SettlingTime, and
		/// LogParam.</param>
		/// <pre>a_LoggingFuncParams[].MeasInt =
		/// Measure Interval</pre>
		/// <pre>a_LoggingFuncParams[].SamplePer =
		/// Sample Period</pre>
		/// <pre>a_LoggingFuncParams[].SettlingTime =
		/// Settling Time</pre>
		/// <pre>a_LoggingFuncParams= LoggerData object
		/// returned variable with it's state modified
		/// according to the inputs.</pre>
		/// <returns>The function returns a number
		/// representing the Total Logging function
		/// setup by the method.<br>
		/// <br>On Success: A non zero whole number
		/// (1, 2, 3).</br>
		/// <br>On Failure: A zero (0).</br>
		/// </returns>
		public override int GetLoggingFuncSetParams(LoggerData a_objLoggerData,
			ref DataLogging[] a_LoggingFuncParams)
		{
			// Entries are written at consecutive indices of a_LoggingFuncParams, which must be
			// long enough to hold them. DIG1B and DIG2B use CVRs five above the other channels:
			// cvr1 to cvr5 become cvr6 to cvr10.
			int	iNumLoggingFuncs = 0;

			// When both modes are LOG_NOTHING, nothing is written or packed and 0 is returned.
			if (a_objLoggerData.LoggingMode != enLogFuncMode.LOG_NOTHING ||
				a_objLoggerData.PhantomLoggingMode != enLogFuncMode.LOG_NOTHING)
			{
              switch (a_objLoggerData.LoggingFunctionType)
                {
				case enLogFuncType.FUNC_AVERAGE: // Averaged at the minimum sampling period
					if (LowFlows == true)
					{
						// Single sample at 1 second
						if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
							a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
							a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr7);
						else
							a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr2);

						a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt = System.Convert.ToByte(a_objLoggerData.MeasurementInterval);
						a_LoggingFuncParams[iNumLoggingFuncs].SamplePeriod = (byte)PLUtility.Instance.MeasIntToSampPer(a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt);
						// Stored in seconds, because CalDigitalValue divides cvr2/cvr7 counts by
						// it.
						m_untSamplePeriod = (uint)PLUtility.Instance.SampleSeconds[a_LoggingFuncParams[iNumLoggingFuncs].SamplePeriod];
						iNumLoggingFuncs++;
					}
					else
					{
						// Instantaneous at the main period
						if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
							a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
							a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr8);
						else
							a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr3);

						// Below a 60 s interval the sample period follows the interval. At 60 s or
						// more it is fixed at the 60 s index.
						a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt = System.Convert.ToByte(a_objLoggerData.MeasurementInterval);
						// Allow one minute samples for standard flow meters
						// over one minute
						if( (double)PLUtility.Instance.
								MeasureInterval[a_objLoggerData.MeasurementInterval].MeasureSeconds < 60 )
							a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = System.Convert.ToByte(PLUtility.Instance.MeasIntToSampPer(a_objLoggerData.MeasurementInterval));
						else
							a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = System.Convert.ToByte(PLUtility.Instance.SampPerToIndex(60));
					}

					// The count is passed by ref, so any entries SetupDummyTotalMethod adds are
					// packed by the loop below.
					SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);

					break;

				case enLogFuncType.FUNC_MINIMUM: // Minimum at the period of the interval
					// Minimum and maximum are set up only when the meter type maps to 1. Otherwise
					// 0 is returned before anything is packed.
					if (PLUtility.Instance.IndexToMeterType(m_intMeterType) != 1)
						return 0;

					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr10);
					else
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr5);

					a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt = System.Convert.ToByte(a_objLoggerData.MeasurementInterval);
					a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = System.Convert.ToByte(PLUtility.Instance.
																											MeasIntToSampPer(a_objLoggerData.MeasurementInterval));

					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr6);
					else
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr1);

					// The second entry, cvr1/cvr6, runs at sample period 1 alongside the minimum.
					a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = 1;

					break;

				case enLogFuncType.FUNC_MAXIMUM: // Maximum at the period of the interval
					if (PLUtility.Instance.IndexToMeterType(m_intMeterType) != 1)
						return 0;

					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr9);
					else
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr4);

					a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt = System.Convert.ToByte(a_objLoggerData.MeasurementInterval);
					a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = System.Convert.ToByte(PLUtility.Instance.MeasIntToSampPer(a_objLoggerData.MeasurementInterval));
					SetupDummyTotalMethod(a_objLoggerData, ref a_LoggingFuncParams, ref iNumLoggingFuncs);
					break;

				case enLogFuncType.FUNC_TOTAL: // Dummy Average, Minimum, Maximum, Average, 1 minute Average
					// Adds two entries when the meter type maps to 1 and four otherwise.
					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs++].Init((int)eCVRNumber.cvr6);
                    else
                        a_LoggingFuncParams[iNumLoggingFuncs++].Init((int)eCVRNumber.cvr1);

					if (PLUtility.Instance.IndexToMeterType(m_intMeterType) != 1)
                        a_LoggingFuncParams[iNumLoggingFuncs++].Init((int)eCVRNumber.cvr6);

					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr6);
					else
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr1);

					a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt = System.Convert.ToByte(a_objLoggerData.MeasurementInterval);

					a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = 1;
					if (PLUtility.Instance.IndexToMeterType(m_intMeterType) != 1)
						a_LoggingFuncParams[iNumLoggingFuncs++].Init((int)eCVRNumber.cvr6);
                        break;
				}

				// Every non-low-flow setup gets an extra cvr2/cvr7 entry at sample period index 7.
				// m_untSamplePeriod then becomes that period's seconds, which is the divisor
				// CalDigitalValue uses for those CVRs.
				if (LowFlows == false)
				{
					if (a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG1B ||
						a_objLoggerData.ChannelNumber == enChanNum.CHANNEL_DIG2B)
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr7);
					else
						a_LoggingFuncParams[iNumLoggingFuncs].Init((int)eCVRNumber.cvr2);

					a_LoggingFuncParams[iNumLoggingFuncs].MeasureInt = 0; // Don't care
					a_LoggingFuncParams[iNumLoggingFuncs++].SamplePeriod = 7;

					// Get the Sample Period value in seconds
					m_untSamplePeriod = (uint)PLUtility.Instance.SampleSeconds[7];

				}

				// Set the CVR Field values now for each function selected
				for (int i = 0; i < iNumLoggingFuncs; i++)
				{
					// LogParam carries the data size in its top three bits: size 4 gives 4 << 5 =
					// 128. A size of 8 or more overflows a byte, and Convert.ToByte throws
					// OverflowException.
					int iDataSize = PLUtility.Instance.CVRToDataSize(a_LoggingFuncParams[i].CVR);
					a_LoggingFuncParams[i].SettlingTime = 0;
					a_LoggingFuncParams[i].LogParam = System.Convert.ToByte(iDataSize << 5);
					a_objLoggerData.PackLoggingFunc(a_LoggingFuncParams[i]);
				}

			}
			// The count includes any entries added by SetupDummyTotalMethod.
			return iNumLoggingFuncs;
		}

		/// <summary>
		/// This method returns the CVR number according
		/// to the logging logging function type.It works
		/// for all Physical channels and Total in ADS class.
		/// The overrides methods are implemented in Physical
		/// Channel-Insturment classes and ADS class to
		/// handle more cases of logging function type.
		/// </summary>
		/// <param name="a_objLoggerData">Object of
		/// LoggerData is passed to access its members
		/// of channel number.</param>
		/// <pre>a_objLoggerData.ChannelNumber =
		/// Channel Selected</pre>
		/// <returns>The function returns a CVR number to
		/// get the values in concern during the function
		/// setup settings.<br>
		/// <br>On Success: 16 or 17.</br>
		/// <br>On Failure: 0.</br>
		/// </returns>
		public override int GetLoggingFuncCVR(LoggerData a_objLoggerData)
		{
			// Channel number modulo 3 gives its position in a group of three, e.g. 4 gives 1.
			// Low-flow averages use the FUNC_CURRENT CVR, matching the single-sample setup.
			int iTempValue = (int)(a_objLoggerData.ChannelNumber) % 3;
			if ((LowFlows == true) && (a_objLoggerData.LoggingFunctionType == enLogFuncType.FUNC_AVERAGE))
				return PLUtility.Instance.ChannelToCVR((enChanNum)iTempValue, enLogFuncType.FUNC_CURRENT);
			else
				return PLUtility.Instance.ChannelToCVR((enChanNum)iTempValue, a_objLoggerData.LoggingFunctionType);
		}

		/// <summary>
		/// Calculate the digital value using the provided CVR number.
		/// </summary>
		/// <returns></returns>
		public override double CalDigitalValue(uint a_intValue, eCVRNumber a_eCVRNumber)
		{
			// The CVR is kept in a field because the one-argument overload picks its formula from
			// it. Calling that overload directly uses the last CVR stored.
			m_eCVRNumber = a_eCVRNumber;
			return this.CalDigitalValue(a_intValue);
		}

		/// <summary>
		/// Calculate the digital value knowing just what the returned digital
		/// value is.  We must first determine if a sensor was disconnected or
		/// if it was over or under the value of the sensor.
		/// </summary>
		/// <returns>Correct value</returns>
		public override double CalDigitalValue(uint a_intValue)
		{
			// Sentinels are checked on the low 16 bits only, before any conversion, so the upper
			// half does not affect them.
			if ((a_intValue & 0x0000FFFF) == 0x8282)
				return Logger.FLOAT_NO_VALUE;	// Invalid message - sensor disconnected

			if ((a_intValue & 0x0000FFFF) == 0x8181)
				return Logger.FLOAT_UNDER_RANGE;	// Invalid message - under limit

			if ((a_intValue & 0x0000FFFF) == 0x7F7F)
				return Logger.FLOAT_OVER_RANGE;	// Invalid message - over limit

			double dblCalcValue = 0.0;

			int iValue = ConvertValue(Convert.ToUInt32( a_intValue));
			dblCalcValue = Convert.ToDouble(iValue);

			switch (m_eCVRNumber)
			{
				case eCVRNumber.cvr2:
				case eCVRNumber.cvr7:
                    // Counts are divided by the sample period in seconds; the division is skipped
                    // when the period is 0 so the result stays finite. Example: 120 counts over 60
                    // s with FCAL 0.5 gives 1.0.
                    if (dblCalcValue == 0 || m_untSamplePeriod == 0)
                    {
                    }
                    else
                    {
                        dblCalcValue = dblCalcValue / this.m_untSamplePeriod;
                    }
                    dblCalcValue *= (float)this.m_fltFCAL;
                    break;
                case eCVRNumber.cvr1:
                case eCVRNumber.cvr6:
					dblCalcValue *= (float)this.m_fltFCAL;
					break;
				case eCVRNumber.cvr3:
				case eCVRNumber.cvr4:
				case eCVRNumber.cvr5:
				case eCVRNumber.cvr8:
				case eCVRNumber.cvr9:
				case eCVRNumber.cvr10:
				default:
					// Computes (raw - m_usC1) / m_usM1 * FCAL, skipping the division when m_usM1
					// is 0. Example: raw 1100, m_usC1 100, m_usM1 10 and FCAL 2 give 200.
					dblCalcValue -= m_usC1;
                    if (dblCalcValue == 0 || m_usM1 == 0 )
                    {
                    }
                    else
                    {
                        dblCalcValue /= m_usM1;
                    }
					dblCalcValue *= (float)this.m_fltFCAL;
					break;
			}
			return dblCalcValue;
		}

		/// <summary>
		/// Convert an engineering value to a corresponding Digital CVR
		/// value
		/// </summary>
		/// <returns></returns>
		public override int UnCalDigitalValue( double a_dblValue, eCVRNumber a_eCVRNumber)
		{
			// Reverses the arithmetic of CalDigitalValue for each CVR group; the final cast
			// truncates toward zero. With FCAL 0.5 and sample period 60, 1.0 on cvr2 gives 120.
			double dblValue = a_dblValue;
			eCVRNumber	eCVR = a_eCVRNumber;

			switch (eCVR)
			{
				case eCVRNumber.cvr1:
				case eCVRNumber.cvr6:
					dblValue /= m_fltFCAL;
					break;
				case eCVRNumber.cvr2:
				case eCVRNumber.cvr7:
					dblValue /= m_fltFCAL;
					dblValue *= m_untSamplePeriod;
					break;
				case eCVRNumber.cvr3:
				case eCVRNumber.cvr4:
				case eCVRNumber.cvr5:
				case eCVRNumber.cvr8:
				case eCVRNumber.cvr9:
				case eCVRNumber.cvr10:
				default:
					dblValue /= (float)this.m_fltFCAL;
					dblValue *= this.m_usM1;
					dblValue += m_usC1;
					break;
				}
				return (int)dblValue;
		}
    }
}
