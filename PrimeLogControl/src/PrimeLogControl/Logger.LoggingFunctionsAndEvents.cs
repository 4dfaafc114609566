#region Using directives

using System;
using System.IO.Ports;
using System.Text;
using Valmebex.SerialComms;
using Valmebex.ModemComms;
using DalleRex.PrimeLogComms;
using DalleRex.CommonData;
using DalleRex.CommonLib;
using System.Resources;

using System.Windows.Forms;

#endregion

namespace DalleRex.PrimeLogControl
{
	public partial class Logger
	{
		#region SetLoggingFuncs

		/// <summary>
		/// Stops every logging CVR on the slave, then sends the set-up blocks for each loggable
		/// channel and function. The first failure or a user abort returns at once, so later CVRs
		/// and functions are left as they were.
		/// </summary>
		private enComms SetLoggingFuncs(int intSlave)
		{
			// Six reusable parameter blocks, the most GetLoggingFuncSetParams may fill for one
			// function. Block 0 is also reused for every stop command below.
			DataLogging[] objLoggingFuncParams = new DataLogging[6];
			enComms blnReturn = enComms.COMMS_NO_ERR;
			//
			// Instantiate the objects to parameters
			//
			for (int intCount = 0; intCount < objLoggingFuncParams.Length; intCount++)
				objLoggingFuncParams[intCount] = new DataLogging();
			//
			// Loop through the cvrs and stop logging on each one
			//
			for (int intCvr = 1; intCvr < 18; intCvr++)
			{
				//
				// Don't need to do this for event
				//
				if (intCvr != 15)
				{
					// CVRs 1 to 17 are stopped before anything is set. 15 is the event CVR and is
					// left running.
					if((blnReturn = StopLoggingFunc(intCvr, ref objLoggingFuncParams[0])) != enComms.COMMS_NO_ERR)
					{
						return blnReturn;
					}
				}
			}
			// Must run before the loop below, because it can give the average function a phantom
			// interval that the start-time check and the parameter blocks then use.
			CheckPhantomFuncs();
			//
			// Go through all channels and all logging functions
			//
			
			for (int intChannel = 0; intChannel <= System.Convert.ToInt32(enChanNum.CHANNEL_ANA1) ;intChannel++)
			{
				// Each slave owns three consecutive entries in LoggChannel, so slave 1 channel 0
				// is entry 3.
				if(CanLog(LoggChannel[intSlave * 3 + intChannel]))
				{
					for (int intLogType = 0; intLogType <= System.Convert.ToInt32(enLogFuncType.FUNC_TOTAL); intLogType++)
					{
						LoggerData m_objLogger = LoggChannel[intSlave * 3 + intChannel].m_objLoggerData[intLogType];
						//
						// This bit is required to make sure Logging functions start at the right times
						//
						if (m_objLogger.Start < m_objJulianConversion.GetCurrentJulianTime())
							if (m_objLogger.MeasurementInterval > 0 || m_objLogger.PhantomMeasurementInterval > 0)
						{
							uint ulJulianBaseTime = m_objJulianConversion.GetCurrentJulianTime();
							// A real measurement interval wins over a phantom one when both are
							// set.
							long lngSeconds = m_objLogger.MeasurementInterval > 0 ? PLUtility.Instance.IndexToMeasInt(m_objLogger.MeasurementInterval) :
								PLUtility.Instance.IndexToMeasInt(m_objLogger.PhantomMeasurementInterval);
							// Moves a start time already in the past to the next interval
							// boundary. With now = 1000 and 300 s: 1000 % 300 = 100, so Start =
							// 1000 + 200 = 1200. When now is exactly on a boundary, a whole
							// interval is added rather than starting now.
							m_objLogger.Start = (uint)(ulJulianBaseTime + 
								(lngSeconds - ulJulianBaseTime % lngSeconds));
						}
						// Only the first intParams blocks are valid for this function. The rest
						// keep data from earlier calls.
						int intParams = System.Convert.ToInt32(LoggChannel[intSlave * 3 + intChannel].GetLoggingFuncSetParams(intLogType, objLoggingFuncParams));
						//
						// Now send all parameters
						//
						for (int intParamCount = 0; intParamCount < intParams; intParamCount++)
						{
							//
							// OK so for cyclic logging we need to calculate the number of values based on what is available
							//
							CalcCyclicVcnt(intSlave, objLoggingFuncParams[intParamCount]); 
                            // CalcCyclicVcnt must run before the send so that a cyclic block
                            // carries its share of memory as ValueCount.
                            if (communication.Set(objLoggingFuncParams[intParamCount]) != 0)
							{
								// The error code tells start/stop failures apart from other set-up
								// failures.
								if (m_objLogger.LoggingMode == enLogFuncMode.LOG_STARTSTOP)
								{
									return enComms.COMMS_STARTSTOP_ERR; 
								}
								else
								{
									return enComms.COMMS_SETLOGFUNC_ERR;
								}
							}
							//
							// Update the progress bar
							//
							if (UpdateCommsProgress() == false)
								return enComms.COMMS_ABORTED;
						}
					}
				}
			}
			
			//
			// If we get to here all is good..
			//
			return enComms.COMMS_NO_ERR;
		}
		#endregion
		#region StopLoggingFunc

		private enComms StopLoggingFunc(int a_intCvr, ref DataLogging a_objLoggingFuncParams)
		{
			//
			// Send the command
			//
            if (communication.Set(a_objLoggingFuncParams, a_objLoggingFuncParams.Stop(System.Convert.ToByte(a_intCvr), communication.CommandAdd)) != 0)
			{
				return enComms.COMMS_SETLOGFUNC_ERR;
			}
			//
			// Update the progress bar
			//
			if (UpdateCommsProgress() == false)
			{
				return enComms.COMMS_ABORTED;
			}
			//
			// Return
			//
			return enComms.COMMS_NO_ERR;
		}	
		#endregion
		#region CalcCyclicVcnt

		/// <summary>
		/// Calculates the max value count for cyclic logging
		/// </summary>
		/// <param name="a_objLoggingFuncParams">Gets passed by reference</param>
		private void CalcCyclicVcnt (int a_intSlave, DataLogging a_objLoggingFuncParams)
		{
			// Shares free memory between cyclic functions in proportion to their daily output and
			// writes the result to ValueCount. Only blocks whose two low LogParam bits are both
			// set are changed.
			uint lngTmp = 0;
			// Multiplier per data-size index from CVRToDataSize. It has to match the table in
			// CalcNumCyclicBytesPerDay so both sides of the ratio agree.
			int[] intResultMult = new int[] {1, 2, 4};
			//
			// Is it available, i.e. cyclic mode
			//
			if ((a_objLoggingFuncParams.LogParam & 3) == 3)
			{
				//
				// Select the result to be multiplied
				//
				int intIndex = PLUtility.Instance.CVRToDataSize(a_objLoggingFuncParams.CVR);
				//
				// Calculate performed per day for this logging function
				//
				lngTmp = System.Convert.ToUInt32((24 * 60 * 60 * intResultMult[intIndex]) / 
					PLUtility.Instance.IndexToMeasInt(a_objLoggingFuncParams.MeasureInt));
				//
				// Calculate as a percentage of mem available
				//
				lngTmp = System.Convert.ToUInt32((float)m_ulMemAvailable * (float)lngTmp / (float)NumCyclicBytesPerDay[a_intSlave]);
				//
				// Round down to nearest page size
				//
				lngTmp -= lngTmp % 2044;
				//
				// If value is too small then allocate it one page
				//
				if (lngTmp < 2044)
					lngTmp = 2044;
				//
				// Calculate the value count based on it being a cvr2 setting
				//
				a_objLoggingFuncParams.ValueCount = lngTmp / System.Convert.ToUInt32(intResultMult[intIndex]);
			}
		}
		#endregion
		#region CheckPhantomFuncs
		/// <summary>
		/// For every channel, a derived function (minimum to total) whose average is not configured
		/// gets a phantom cyclic average at about a hundredth of its own interval. Once one derived
		/// function sets that phantom interval, the condition fails for the later ones on the same
		/// channel.
		/// </summary>
		private void CheckPhantomFuncs()
		{
			for (int intChannelCount = 0; intChannelCount < Channels; intChannelCount++)	
			{
				Channel m_objChannel = LoggChannel[intChannelCount];
				for (int intLogType = System.Convert.ToInt32(enLogFuncType.FUNC_MINIMUM); intLogType <= System.Convert.ToInt32(enLogFuncType.FUNC_TOTAL); intLogType++)
				{
					LoggerData m_objLogger = m_objChannel.m_objLoggerData[intLogType];
					if ((m_objChannel.Derived((enLogFuncType)intLogType)) &&
						m_objChannel.m_objLoggerData[System.Convert.ToInt32(enLogFuncType.FUNC_AVERAGE)].MeasurementInterval == 0 &&
						m_objChannel.m_objLoggerData[System.Convert.ToInt32(enLogFuncType.FUNC_AVERAGE)].PhantomMeasurementInterval == 0 )
					{
						LoggerData m_objLoggerAverage = m_objChannel.m_objLoggerData[System.Convert.ToInt32(enLogFuncType.FUNC_AVERAGE)];
						int intMeasureSecs = System.Convert.ToInt32(PLUtility.Instance.IndexToMeasInt(m_objLogger.MeasurementInterval));
						// Example: a derived interval of 3600 s asks for the index nearest 36 s.
						// When no index matches, the result is 0 and is replaced by index 5 below.
						m_objLoggerAverage.PhantomMeasurementInterval = PLUtility.Instance.ApproxMeasIntToIndex((intMeasureSecs / 100));
						//
						// Reset the phantom measurement interval in the case of either minimum or maximum
						//
						if(m_objLoggerAverage.PhantomMeasurementInterval == 0)
						{
							m_objLoggerAverage.PhantomMeasurementInterval = 5;
						}

						m_objLoggerAverage.PhantomLoggingMode = enLogFuncMode.LOG_CYCLIC;
					}
				}
			}
		}
		#endregion
		#region AutoZero

		/// <summary>
		/// Sensor indexes 24 and 25 go to the one-point and two-point chlorine calibrations. Any
		/// other sensor takes an averaged raw zero as its offset. a_intChannel / 3 is the slave.
		/// </summary>
		private enComms AutoZero(int a_intChannel )
		{
			int intZero = 0;
			double dblNewZero = 0.0;
			LoggingFunctionEnum enPrimeLogDisplayUnitIndex = 0;
			DataUnitsType objDataUnits = new DataUnitsType();
			Channel m_objChannel = LoggChannel[a_intChannel];
			//
			// Report
			//
			enComms enComReturn = enComms.COMMS_NO_ERR;
			//
			// Check for Cl2 gain sensor
			//
			if (m_objChannel.AnaSensor.SensorIndex == 24)
			{
				return AutoCal1(ref m_objChannel);
			}
			else if (m_objChannel.AnaSensor.SensorIndex == 25)
			{
				return AutoCal2(ref m_objChannel);
			}
			//
			// Get the current units for that channel
			//
			m_objChannel.GetUserUnits(ref enPrimeLogDisplayUnitIndex, ref objDataUnits);
			//
			// Get the valid value
			//
			if((enComReturn = ReadAutoZero(a_intChannel / 3, ref intZero)) != enComms.COMMS_NO_ERR)
			{
				return enComReturn;
			}
				//
				// Set the value on the sensor
				//
			m_objChannel.AnaSensor.Sensor.Offset = intZero;
				//
				// Calculate the new converted zero
				//
			dblNewZero = m_objChannel.CalValue(intZero, false, false, eCVRNumber.cvr3);
			// The zero is reported in the user's display units, converted from the base units of
			// the channel's function.
			dblNewZero = DataUnitsType.ConvertUnits(dblNewZero, (DataUnitsEnum)DataUnitsType.GetPrimeLogBaseUnits(enPrimeLogDisplayUnitIndex), (DataUnitsEnum)objDataUnits);
				//
				// Let the world know what's happened, using modeless message box
				//

            string strAnaXChannel = a_intChannel == 2 ? resourceManager.GetString("srAnalogue1") : resourceManager.GetString("srAnalogue2");
            // Channel 2 is reported as analogue 1 and any other channel as analogue 2.
            string strMessage = string.Format("{0} {1} {2} {3:F2}", strAnaXChannel, resourceManager.GetString("srAutoZeroSuccessful"), (float)dblNewZero, objDataUnits.ShortDescription);

            ModelessMessageBox.Show(strMessage, resourceManager.GetString("srAutoZeroSetting"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			
			return enComReturn;

		}

		/// <summary>
		/// One-point chlorine calibration with the fixed gain m_dblChlorineGain. The scale is set
		/// to 0..2 first so that CalValue gives volts. The old scale is put back only if the read
		/// fails.
		/// </summary>
		private enComms AutoCal1(ref Channel a_objChannel)
		{
			enComms blnReturn = enComms.COMMS_NO_ERR;
			DoubleValue objDoubleValue = new DoubleValue();
			int intZero = 0;
			float fltMinScale = ((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale;
			float fltFullScale = ((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale;
            
			//
			// Enter new sensor value
			//
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = 0;
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = 2;
            objDoubleValue.Text = resourceManager.GetString("srChlorineCalibration");
            objDoubleValue.Prompt = resourceManager.GetString("srEntercurrentchlorinevalue");
			objDoubleValue.ShowDialog();
			double dblChlorineValV = objDoubleValue.Value;
			//
			// Read back the value at the Cl2 experiment
			//
			if((blnReturn = ReadAutoZero(a_objChannel.ChannelNum / 3, ref intZero)) != enComms.COMMS_NO_ERR)
			{
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = fltMinScale;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = fltFullScale;
				return blnReturn;
			}
			// The measured voltage for the value entered above.
			double dblExpValV = a_objChannel.CalValue(intZero, false, false, eCVRNumber.cvr3);
			//
			// Set the gain
			//
			double dblChlorineGain = this.m_dblChlorineGain;
			//
			// Check the offset by reference to a typical electrode is in the range 0.5V<offset<typical
			//
			double dblChlorineOffsetV = dblExpValV - dblChlorineGain * dblChlorineValV;
			//
			// if offset is too low then set the typical, and calculate an alternative gain and span sufficient to
			// meet the reading. Offsets may be up to typical electrode but we may as well not permit offset to the
			// physical lower limit of 0.5V
			//
			if (dblChlorineOffsetV < m_dblChlorineDefaultOffsetV)
			{
				//
				// Calculate an alternative gain
				//
				dblChlorineGain = dblExpValV / (dblChlorineValV + this.m_dblChlorineDefaultOffsetMgL);
				//
				// Set the typical voltage that is being used
				//
				dblChlorineOffsetV = dblChlorineGain * this.m_dblChlorineDefaultOffsetMgL;
			}
			//
			// Calculate full scale and set offset
			//
			double dblChlorineFullScaleMgL = (m_dblChlorineSpanV - dblChlorineOffsetV) / dblChlorineGain;

			//
			// Set MinScale to zero
			//
			double fltScale = 0;
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = 0;
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).Offset = (float)dblChlorineOffsetV;
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = (float)dblChlorineFullScaleMgL;
			//
			// Let the world know what's happened, using modeless message box
			//
            string strAnaXChannel = a_objChannel.ChannelNum == 2 ? resourceManager.GetString("srAnalogue1") : resourceManager.GetString("srAnalogue2");
            string strMessage = string.Format("{0} {1} {2:F2}, {3} {4:F2}, {5} {6:F2}", strAnaXChannel, resourceManager.GetString("srChlorineCalibrationSuccessful"), (float)fltScale, resourceManager.GetString("srFullScale"), (float)dblChlorineFullScaleMgL, resourceManager.GetString("srOffset"), (float)dblChlorineOffsetV);

            ModelessMessageBox.Show(strMessage, resourceManager.GetString("srChlorineCalibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			return blnReturn;
		}

		/// <summary>
		/// Two-point chlorine calibration: each entered value is paired with an averaged reading
		/// taken on the 0..2 V scale.
		/// </summary>
		private enComms AutoCal2(ref Channel a_objChannel)
		{
			enComms blnReturn = enComms.COMMS_NO_ERR;
			DoubleValue objDoubleValue = new DoubleValue();
			int intZero = 0;
			float fltMinScale = ((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale;
			float fltFullScale = ((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale;
			//
			// Enter new sensor value
			//
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = 0;
			((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = 2;
            objDoubleValue.Text = resourceManager.GetString("srChlorineCalibration");
            objDoubleValue.Prompt = resourceManager.GetString("srEntercurrentchlorinevalue");
			objDoubleValue.ShowDialog();
			double dblChlorineVal1V = objDoubleValue.Value;
			//
			// Read back the value at the Cl2 experiment
			//
			if((blnReturn = ReadAutoZero(a_objChannel.ChannelNum / 3, ref intZero)) != enComms.COMMS_NO_ERR)
			{
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = fltMinScale;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = fltFullScale;
				return blnReturn;
			}
			double dblExp1ValV = a_objChannel.CalValue(intZero, false, false, eCVRNumber.cvr3);
			//
			// Enter new sensor value
			//
			objDoubleValue.Prompt = resourceManager.GetString("srEnterSecondchlorinevalue");
			objDoubleValue.ShowDialog();
			double dblChlorineVal2V = objDoubleValue.Value;
			//
			// Read back the value at the Cl2 experiment
			//
			if((blnReturn = ReadAutoZero(a_objChannel.ChannelNum / 3, ref intZero)) != enComms.COMMS_NO_ERR)
			{
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = fltMinScale;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = fltFullScale;
				return blnReturn;
			}
			double dblExp2ValV = a_objChannel.CalValue(intZero, false, false, eCVRNumber.cvr3);
			//
			// Calculate Gain and Offset
			//
			double dblChlorineGain = (dblExp2ValV - dblExp1ValV) / (dblChlorineVal2V - dblChlorineVal1V);
			double dblChlorineOffsetV = dblExp1ValV - dblChlorineGain * dblChlorineVal1V;
			//
			// Calculate full scale at the maximum voltage (2V)
			//
			if (dblChlorineOffsetV >= 0 && dblChlorineGain > 0)
			{
				double dblChlorineFullScaleV = (2 - dblChlorineOffsetV) / dblChlorineGain;
				//
				// Set MinScale to zero
				//
				double fltScale = 0;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = 0;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).Offset = (float)dblChlorineOffsetV;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = (float)dblChlorineFullScaleV;
				//
				// Let the world know what's happened, using modelss message box
				//
                string strAnaXChannel = a_objChannel.ChannelNum == 2 ? resourceManager.GetString("Analogue1") : resourceManager.GetString("Analogue2");
                string strMessage = string.Format("{0} {1} {2:F2} {3} {4:F2} {5} {6:F2}", strAnaXChannel, resourceManager.GetString("srChlorineCalibrationSuccessful"), (float)fltScale, resourceManager.GetString("srOffset"), (float)dblChlorineOffsetV, resourceManager.GetString("srFullScale"), (float)dblChlorineFullScaleV);

                ModelessMessageBox.Show(strMessage, resourceManager.GetString("srChlorineCalibration"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			else
			{
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).MinScale = fltMinScale;
				((Sensors.VoltageSensor)a_objChannel.AnaSensor.Sensor).FullScale = fltFullScale;
				blnReturn = enComms.COMMS_AUTOZERO_ERR;
			}
			return blnReturn;
		}
		#endregion
		#region ReadAutoZero

		/// <summary>
		/// Reads the autozero for the desired sensor
		/// </summary>
		public enComms ReadAutoZero(int a_intSlave, ref int a_intZero)
		{
			//
			// Instantiate the comamnd
			//
			CmdZCor objZCorr = new CmdZCor();
			//
			// Var to hold return
			//
			enComms blnReturn =  enComms.COMMS_NO_ERR;
			//
			// Var to hold the total
			//
			int intRunningTotal = 0;
            int intZero = 0;
			int intCountEnd = 10;
			// Every exit resets Slave to 0, so later commands go to slave 0 unless set again.
			communication.CommandAdd.Slave = a_intSlave;
			//
			// First thing to do is set the progress bar maximum...
			//
			if (ProgressBarUpdate != null)
			{
				ProgressBarUpdate.Invoke(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, intCountEnd.ToString() ));
				ProgressBarUpdate.Invoke(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srReading")));	
			}
			//
			// Loop to get the autozero 10 times
			//
			for (int intAutoZeroCount = 0; intAutoZeroCount < intCountEnd; intAutoZeroCount++)
			{
				//
				// Update the progress bar
				//
				if (ProgressBarUpdate != null)
					ProgressBarUpdate.Invoke(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_PERFORMSTEP, intAutoZeroCount.ToString() ));
				//
				// Read the value
				//
				RxTx.LoggerResponse objRx = communication.Read(objZCorr);
				// A failed read ends the whole average. a_intZero is then left unchanged.
				blnReturn = (enComms)objRx;
				if (objRx == 0)
				{
					//
					// Increment running total
					//
					intRunningTotal += objZCorr.AnalogReading;
				}
				else
				{
					communication.CommandAdd.Slave = 0;
                    return enComms.COMMS_AUTOZERO_ERR;
				}
			}
			//
			// Calculate
			//
			if (blnReturn == enComms.COMMS_NO_ERR)
			{
				if (intRunningTotal > 0)
				{
					// Integer average of 10 reads, truncated toward zero: 1234 gives 123 and -15
					// gives -1.
					intZero = intRunningTotal / intCountEnd;
				}
				else
				{
					intZero = intRunningTotal / intCountEnd;
				}
				a_intZero = intZero;
			}
			//
			// Update the progress bar
			//
			if (UpdateCommsProgress() == false)
			{
				// a_intZero has already been written when an abort is reported.
				blnReturn = enComms.COMMS_ABORTED;
			}
			communication.CommandAdd.Slave = 0;
			//
			// Return
			//
			return blnReturn;
		}
		#endregion

		#region SetEvents
		/// <summary>
		/// Sets the desired events
		/// </summary>
		public enComms SetEvents (int a_intSlave, bool a_blnDisconnect)
		{
			int intCount;
			enComms blnReturn = enComms.COMMS_NO_ERR;
			CmdEventTrigger objEventTrigger = new CmdEventTrigger();
			CmdOutputTrigger objOutputTrigger = new CmdOutputTrigger();
			//
			// First, connect...
			//
			if (communication.Serial.IsConnected == false)
			{
				// Connects only if the port is closed, so a caller can keep one connection across
				// both slaves.
				communication.SetUpConnection(m_objSerialPortSettings);
				if (SerialConnect() == false)
				{
					return enComms.COMMS_COMMS_ERR;
				}
			}
			communication.CommandAdd.Slave = a_intSlave;
			//
			// Loop through the cvrs and stop logging on each one
			//
			for (intCount = 1; intCount < 18; intCount++)
			{
				//
				// Don't want to stop the guaranteed events or current events
				//
				if (intCount != 4 && 
					intCount != 5 && 
					intCount != 9 && 
					intCount != 10 && 
					intCount != 13 && 
					intCount != 14 && 
					intCount != 15)
				{
					if ((blnReturn = StopEvent(intCount,  objEventTrigger)) != enComms.COMMS_NO_ERR)
					{
						communication.CommandAdd.Slave = 0;
						return blnReturn;
					}
				}
			}
			//
			// Stop the outputs
			//
			for (intCount = 0; intCount < 2; intCount++)
			{
				// Each slave has two outputs, numbered 0 and 1 locally.
				if ((blnReturn = StopOutput(intCount,  objOutputTrigger)) != enComms.COMMS_NO_ERR)
				{
					communication.CommandAdd.Slave = 0;
					return blnReturn;
				}
			}
			//
			// Go through all channels and all logging functions
			//
			for (int intChannel = 0; intChannel <= System.Convert.ToInt32(enChanNum.CHANNEL_ANA1) && blnReturn == enComms.COMMS_NO_ERR; intChannel ++)
			{
				Channel objChannel = LoggChannel[a_intSlave * 3 + intChannel];
				// Functions from FUNC_CURRENT upwards carry no events here.
				for (int intFunction = 0; intFunction < System.Convert.ToInt32(enLogFuncType.FUNC_CURRENT) && blnReturn == enComms.COMMS_NO_ERR; intFunction++)
				{
					for (int intEvent = 0; intEvent < System.Convert.ToInt32(enEventNum.NUM_EVENTS); intEvent++)
					{
						Event objEvent = objChannel.m_objLoggerData[intFunction].mEvent[intEvent];
						if (objEvent.EventType != enEventType.EVENT_NOTSET)
						{
							//
							// Setting the trigger for the event or outputsd?
							//
							if (objEvent.Output != -1)
							{
								//
								// Setting Outputs
								//
								int intIndex = objEvent.Output - a_intSlave * 2;
								objEvent.PackOutputBlock(intIndex, DigOutput[intIndex], objOutputTrigger, objChannel);
							    if (communication.Set(objOutputTrigger) != 0)
								{
									//
									// Set the return value
									//
									blnReturn = enComms.COMMS_SETEVENT_ERR;

									//
									// Break out of loo
									//
									break;
								}
							}
							else
							{
								//
								// Setting Events
								//
								objEvent.PackEventBlock(objEventTrigger, objChannel);
								if (communication.Set(objEventTrigger) != 0)
								{
									//
									// Set the return value
									//
									blnReturn = enComms.COMMS_SETEVENT_ERR;

									//
									// Break out of loo
									//
									break;
								}
							}
							//
							// Update the progress bar
							//
							if (UpdateCommsProgress() == false)
							{
								blnReturn = enComms.COMMS_ABORTED;
								//
								// Break out of loop
								//

								break;
							}
						}
					}
				}
			}
			communication.CommandAdd.Slave = 0;
			//
			// If we're at the end then disconneect
			//
			if (a_blnDisconnect || a_intSlave == 1)
			{
				communication.Serial.Disconnect(); 
			}
			//
			// Return
			//
			return blnReturn;
		}
		#endregion
		#region StopEvent

		/// <summary>
		/// The same trigger object is reset and sent once for each CVR.
		/// </summary>
		private enComms StopEvent(int a_intCvr, CmdEventTrigger a_objEventTrigger)
		{
			a_objEventTrigger.ResetObject(System.Convert.ToByte(a_intCvr));
            if (communication.Set(a_objEventTrigger) != 0)
			{
				return enComms.COMMS_SETEVENT_ERR;
			}
			//
			// Update the progress bar
			//
			if (UpdateCommsProgress() == false)
			{
				return enComms.COMMS_ABORTED;
			}
			//
			// Return
			//
			return enComms.COMMS_NO_ERR;
		}	
		#endregion
		#region StopOutput

		private enComms StopOutput(int a_intOutput,CmdOutputTrigger a_objCmdOuputTrigger)
		{
			a_objCmdOuputTrigger.Init(3, a_intOutput);
			if (communication.Set(a_objCmdOuputTrigger) != 0)
			{
				return enComms.COMMS_SETEVENT_ERR;
			}
			//
			// Update the progress bar
			//
			if (UpdateCommsProgress() == false)
			{
				return enComms.COMMS_ABORTED;
			}
			//
			// Return
			//
			return enComms.COMMS_NO_ERR;
		}
		#endregion
		#region Disconnect

		public void Disconnect()
		{
			//
			// Disconnect the serial port
			//
			switch( m_enCommsSetting)
			{
				// Comms settings other than serial and modem leave the port as it is.
				default:
					return;
				case enCommsSettings.COMMS_SERIAL:
					//
					// Disconnect the serial port
					//
					communication.Serial.Disconnect();
					break;
				case enCommsSettings.COMMS_MODEM:
					//
					// Force hang up with command...
					//
					ModemHangupString objModemHangup = new ModemHangupString();
					// The hang-up command has to go out while the serial port is still open. Its
					// result is ignored so the port is closed anyway.
					communication.Set(objModemHangup, objModemHangup.HangUp(communication.CommandAdd));
					// Marks the drop as user-requested rather than as a line failure.
					communication.Modem.DisconnectErr = ModemPort.DisconnectError.UserRequest;
					//
					// Disconnect the serial port
					//
					communication.Serial.Disconnect();
					break;
			}
		}

		public void Disconnect(bool a_blnDisconnectDuringConnection)
		{
			if (a_blnDisconnectDuringConnection == false)
			{
				//
				// First need to hang up the modem
				//
				if (m_enCommsSetting == enCommsSettings.COMMS_MODEM)
				{
					//
					// First, we need to kill any data heading for the modem
					//
					communication.Modem.EscapeCommFunction(Valmebex.SerialComms.EscapeFunctions.ClearRts);
					communication.Modem.HangUp();
					communication.Modem.FlushPort();
					communication.Modem.Abort();
					try
					{
						// Any exception from LineClose is discarded so that the serial port below
						// is still closed.
						ModemSettings.CurrentLine.LineClose();
					}
					catch
					{
					}
				}
				//
				// Disconnect the serial port, i.e. close 
				//
				communication.Serial.Disconnect();
			}
			else
			{
				//
				// If we're in a connection context then kill it now and disregard modem constraints
				//
				communication.Modem.Disconnect();
				// In a connection context the modem is dropped directly, without the RTS and flush
				// steps.
				communication.Serial.Disconnect();
			}
		}
		#endregion
		#region ShowError

		private void ShowError(enComms a_enError)
		{
			// No dialog appears during auto-dial or an alarm, so nothing blocks waiting for a
			// user.
			if (m_blnAutoDialOrAlarmInProgress == false)
				ModelessMessageBox.Show(null, strCommsErrors[(int)a_enError] + " " + resourceManager.GetString("srError"), resourceManager.GetString("srCommsError"), MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
		}
		#endregion
		#region GetError

		public string GetError(enComms a_enError)
		{
			return strCommsErrors[(int)a_enError];
		}
		
		#endregion
		#region CanLog

		/// <summary>
		/// Can the channel be logged
		/// </summary>
		public bool CanLog(Channel ch)
		{
			//
			// It's set in the console, so no decisions to be made
			//
			if ((ch.ChannelAvailable))
				return true;
			//
			// Analogue channels abandoned for internal channels due to wiring
			//
			if (ch.ChannelType == enChanType.CHANTYPE_DIGITAL)
				return ch.ChannelAvailable;
			//
			// We wouldn't be here unless the channel didn't exist, so a good analogue
			// channel is effectively a phantom
			//
			if (ch.ChanNumEx < NumberAnalogueChannels )
				return true;
			//
			// Bad channel
			//
			return false;
		}
		#endregion
		#region SetLoggerType
		public enLoggerType SetLoggerType(enLoggerType a_intType)
		{
			// Bit i of ChannelConfig makes channel i available. Example: 0x1B enables channels 0,
			// 1, 3 and 4, so m_intChannels = 4.
			byte bytChannelSet = PLUtility.Instance.LoggerType[System.Convert.ToInt32(a_intType)].ChannelConfig;
			byte bytOutputSet = PLUtility.Instance.LoggerType[System.Convert.ToInt32(a_intType)].OutputConfig;
			byte bytCheckChannel = 0x01;
			m_intChannels = 0;
			//
			// Set the channels
			//
			for (int intCounter = 0; intCounter < 6; intCounter++)
			{
				if (Convert.ToBoolean(bytChannelSet & bytCheckChannel))
				{
					m_objChannel[intCounter].ChannelAvailable = true;
					m_intChannels ++;
				}
				else
				{
					m_objChannel[intCounter].ChannelAvailable = false;
				}
				//
				// If internal channel (2 or 5), mark it so
				//
				if ((intCounter == 2) || (intCounter == 5))
					m_objChannel[intCounter].AnaSensor.SensorInternal = true;
				//
				// Shift for next channel
				//
				bytCheckChannel = (byte)(bytCheckChannel << 1);
			}
			//
			// Remove any internal sensors
			//
			enLoggerType intType = a_intType;
			switch (intType)
			{
				case enLoggerType.PrimeLog_1A:
					m_objChannel[System.Convert.ToInt32(enChanNum.CHANNEL_ANA1)].AnaSensor.SensorInternal = false;
					break;

				case enLoggerType.PrimeLog_2:
				case enLoggerType.PrimeLog_2MCM:
					m_objChannel[System.Convert.ToInt32(enChanNum.CHANNEL_ANA1)].AnaSensor.SensorInternal = false;
					break;

				case enLoggerType.PrimeLog_4:
				case enLoggerType.PrimeLog_4MCM:
					m_objChannel[System.Convert.ToInt32(enChanNum.CHANNEL_ANA1)].AnaSensor.SensorInternal = false;
					m_objChannel[System.Convert.ToInt32(enChanNum.CHANNEL_ANA2)].AnaSensor.SensorInternal = false;
					break;

			
				case enLoggerType.PrimeLog_1P:
					break;
                case enLoggerType.PrimeLog_1PM:
					break;


                case enLoggerType.PrimeLog_4I:
					break;
			}

			//
			// Set the outputs
			//
			bytCheckChannel = 0x01;
			for (int intCounter = 0; intCounter < System.Convert.ToInt32(enDigOut.NUM_DIGOUTS); intCounter++)
			{
				// Bit i of OutputConfig makes digital output i available, in the same way as the
				// channels.
				m_objDigitalOutput[intCounter].OutputAvailable = Convert.ToBoolean(bytOutputSet & bytCheckChannel);
				bytCheckChannel = (byte)(bytCheckChannel << 1);
			}
			//
			// Set the logger type
			//
			m_intLoggerType = a_intType;
			//
			// Return
			//
			return a_intType;
		}
		#endregion
		#region ClearAllData

		/// <summary>
		/// Clears all the data from the Data logger 'in memory'..
		/// </summary>
		public void ClearAllData()
		{
			//
			// Loop through all the channels
			//
			for (int intChannelCount = 0; intChannelCount < 6; intChannelCount++)
			{
				//
				// Loop through all the LoggerData objects calling clear 
				//
				for (int intLoggerCount = 0; intLoggerCount < 4; intLoggerCount++)
				{
					//
					// Clear the data
					//
					m_objChannel[intChannelCount].m_objLoggerData[intLoggerCount].ClearAllData();
				}
			}
		}
		#endregion
		#region CalcNumCyclicBytesPerDay
		/// <summary>
		/// Adds up the daily cyclic bytes for one slave and returns the memory left after one
		/// 2044-byte page per non-derived function. CalcCyclicVcnt later divides by the sum stored
		/// here.
		/// </summary>
		public uint CalcNumCyclicBytesPerDay(int a_intSlave, uint a_ulMemAllocRemaining)
		{
			int[] intResultMult = new int[]{1, 2, 4};
			//
			// Init
			//
			m_ulNumCyclicBytesPerDay[a_intSlave] = 0;
			NumEventFunctions = 0; TotalFunctions = 0;
			//
			// Go through all channels and all logging functions
			//
			for (int intLogChannelCount = 0; intLogChannelCount <= System.Convert.ToInt32(enChanNum.CHANNEL_ANA1) ; intLogChannelCount++)
			{	
				//
				// Set the channel
				//
				int intChannelCount = a_intSlave * 3 + intLogChannelCount;
				//
				// Loop through all logging types
				//
				for (int intLogType = 0; intLogType <= System.Convert.ToInt32(enLogFuncType.FUNC_TOTAL); intLogType++)		
				{
					//
					// Get the logger data
					//
					LoggerData m_objLogger = m_objChannel[intChannelCount].m_objLoggerData[intLogType];
					int intMeasureSecs = 0;
					if (m_objLogger.PhantomMeasurementInterval > 0)
					{
						if ((m_objLogger.PhantomLoggingMode != 0) || (m_objChannel[intChannelCount].Derived((enLogFuncType)intLogType)))
						{
							// intMeasureSecs holds an interval index here, not seconds. It becomes
							// seconds only below.
							intMeasureSecs = m_objLogger.PhantomMeasurementInterval;
						}
					}
					if (m_objLogger.MeasurementInterval > 0)
					{
						if ((m_objLogger.LoggingMode != 0) || (m_objChannel[intChannelCount].Derived((enLogFuncType)intLogType)))
						{
							// When both intervals qualify, the real interval overrides the phantom
							// one.
							intMeasureSecs = m_objLogger.MeasurementInterval;
						}
					}
					//
					// Is it configured?
					//
					if (intMeasureSecs > 0)
					{
						//
						// Is it a derived function?
						//
						if (m_objChannel[intChannelCount].Derived((enLogFuncType)intLogType))
						{
							// Derived functions use no memory of their own. Only type 0 is counted
							// as an event function.
							if (intLogType == 0)
							{
								NumEventFunctions += 1;
								TotalFunctions += 1;
							}
						}
						else
						{
							//
							// No it isn't
							//
							TotalFunctions += 1;
							//
							// Calculate the total per day
							//
							intMeasureSecs = System.Convert.ToInt32(PLUtility.Instance.MeasureInterval[intMeasureSecs].MeasureSeconds);
							//
							// Base it on the multiply
							//
							int intResultIndex = PLUtility.Instance.CVRToDataSize(m_objChannel[intChannelCount].GetLoggingFuncCVR(intLogType));
							//
							// Increment the counter for num bytes per day
							//
							m_ulNumCyclicBytesPerDay[a_intSlave] += System.Convert.ToUInt32((24 * 60 * 60 / intMeasureSecs) * intResultMult[intResultIndex]);
							//
							// Take off the mem available
							//
							a_ulMemAllocRemaining -= 2044;
						}
					}
				}
			}
			return a_ulMemAllocRemaining;
		}
		#endregion
		#region GetAnaSensor 
		private Sensors.AnalogueSensor GetAnaSensor(int a_intChannel)
		{
			return m_objChannel[a_intChannel].AnaSensor;
		}
		#endregion
		#region GetDigSensor 
		private Sensors.DigitalSensor GetDigSensor(int a_intChannel)
		{
			return m_objChannel[a_intChannel].DigSensor;
		}
		#endregion
		#region GetLoggerData
		private LoggerData GetLoggerData (int a_intChannel, enLogFuncType a_enuLogType)
		{
			int intType = System.Convert.ToInt32(a_enuLogType);
			return GetLoggerData(a_intChannel, intType);
		}

		private LoggerData GetLoggerData (int a_intChannel, int a_intLogType)
		{
			return m_objChannel[a_intChannel].m_objLoggerData[a_intLogType];
		}
		#endregion
		#region UnPackData

		public void UnPackData (CmdHostInfo.enHostBlock a_enIndex, byte[] a_bytSource)
		{
			//
			// Get the sensors
			//
			int intChannel;
			switch (a_enIndex)
			{
				//
				// Digital channels...
				//
			case CmdHostInfo.enHostBlock.HOST_DIGIN1:
			case CmdHostInfo.enHostBlock.HOST_DIGIN2:
			case CmdHostInfo.enHostBlock.HOST_DIGOUT1:
			case CmdHostInfo.enHostBlock.HOST_DIGOUT2:
					// The block number minus 4 is the channel index. The same mapping is used for
					// the analogue blocks below.
					intChannel = ((int)a_enIndex) - 4;
					UnPackDataDigital(a_enIndex, a_bytSource, intChannel);
					break;
				//
				// Analogue channels...
				//
			case CmdHostInfo.enHostBlock.HOST_ANALOGUE1:
			case CmdHostInfo.enHostBlock.HOST_ANALOGUE2:
					//
					// Unpack the data into an analogue sensor
					//
					intChannel = ((int)a_enIndex) - 4;
					Sensors.AnalogueSensor m_objSensor = GetAnaSensor(intChannel);
					UnpackDataAnalogueSensor(a_bytSource, m_objSensor, a_enIndex);
					break;
				// Other host blocks carry no channel data and are ignored.
				default:
					break;
			}
		}
		#endregion

}
}
