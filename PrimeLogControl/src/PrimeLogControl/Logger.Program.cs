/*
 * Reads live readings from a PrimeLog logger and sends it a full configuration, over either a
 * serial link or a dialled modem line. Each public path first connects through Connect or
 * SerialConnect. It then sets communication.CommandAdd.Slave to address board 0 or board 1 (a
 * second board exists when Channels exceeds 3), issues command objects through communication.Read
 * or Set, and puts Slave back to 0 before returning. Long sequences call UpdateCommsProgress
 * between steps; that call pumps the UI queue, steps the ProgressBarUpdate event and turns a
 * pending abort click into COMMS_ABORTED. Failures travel back as enComms codes, and only Program
 * catches serial comms exceptions.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DalleRex.PrimeLogComms;
using DalleRex.CommonLib;
using DalleRex.CommonData;
using Valmebex;

namespace DalleRex.PrimeLogControl
{
	public partial class Logger
	{
        #region Constructors and Public Methods

		/// <summary>
		/// Connects if needed and refreshes the log info. If the attached logger's serial number
		/// has changed, it reloads the configuration. Then, for each board, it averages ten
		/// zero-correction readings into the analogue channel and decodes a multi-register CVR read
		/// into channel totals and values. The first failing step's code is returned.
		/// </summary>
		public enComms ReadCurrentValues()
		{	
			enComms retval = enComms.COMMS_NO_ERR;
			// Captured before ReadLogInfo, so the comparison below can tell whether a different
			// logger now answers on the link.
			uint l_SerialNumber = SerialNumber;
			CmdCVR cmdCVR = new CmdCVR();

			// With no open port, broadband mode dials through Connect and any other mode opens the
			// serial port directly; each path has its own error code.
			if(communication.Serial.IsConnected == false)
			{
				if(m_enCommsSetting==Valmebex.SerialComms.enCommsSettings.METHOD_BROADBAND)
				{
					if(!Connect())
						return enComms.COMMS_CONNECT_ERR;
				}
                else
                {
                    communication.SetUpConnection(m_objSerialPortSettings);
                    if (!SerialConnect())
                        return enComms.COMMS_COMMS_ERR;
                }
			}

			// read memory pointers
			if((retval = ReadLogInfo(true)) != enComms.COMMS_NO_ERR)
				return retval;

			//check that config is the same as well as serial number
			if(l_SerialNumber != SerialNumber)
			{
				// The held configuration belongs to another unit, so it is flagged invalid and
				// read again before any values are calibrated with it.
				ConfigValid = false;
				if((retval = ReadConfig(false, false)) != enComms.COMMS_NO_ERR)
					return retval;
			}

			// Channel indices for board n start at n*3, so board 0 owns channels 0..2 and board 1
			// owns channels 3..5.
			int numLogBoards = Channels > 3 ? 2 : 1;

			// get the current
			if(ProgressBarUpdate != null)
			{
				// Ten progress steps per board match the ten zero-correction reads, each of which
				// steps once; with two boards the maximum is 20.
				int progressMax = 10 * numLogBoards;
				ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srReadingValues")));
				ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, progressMax.ToString()));
				ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "0"));
			}

			for(int iLogBoardCntr = 0; iLogBoardCntr < numLogBoards; iLogBoardCntr++)
			{
				// Every command below goes to this board, and each early return resets Slave to 0
				// so later callers address board 0.
				communication.CommandAdd.Slave = iLogBoardCntr;

				// auto zero analog transducers
				if(LoggerType != enLoggerType.PrimeLog_1F && LoggerType != enLoggerType.PrimeLog_1FM)
				{
					CmdZCor cmdZCor = new CmdZCor();
					int totCount = 0;
					RxTx.LoggerResponse resp = 0;
					int intAtoDCount = 0;

					// Ten reads are summed. Any non-zero response ends the whole method with
					// COMMS_AUTOZERO_ERR, and an abort click ends it with COMMS_ABORTED.
					for(int i = 0; i < 10; i ++)
					{
						if((resp = communication.Read(cmdZCor)) ==0 )
						{
							totCount += cmdZCor.AnalogReading;
						}
						else
						{
							communication.CommandAdd.Slave = 0;
							return enComms.COMMS_AUTOZERO_ERR;
						}
						if(UpdateCommsProgress() == false)
						{
							communication.CommandAdd.Slave = 0;
							return enComms.COMMS_ABORTED;
						}
					}	// the average reading

					// resp holds the last read's response, and reaching this point means all ten
					// reads succeeded.
					if(resp == RxTx.LoggerResponse.NoErr)
					{
						// The analogue channel is the third one of each board: index 2 on board 0
						// and index 5 on board 1.
						int index = (iLogBoardCntr * 3) + 2;
						if(totCount > 0)
						{
							// Integer division truncates toward zero: a total of 1237 gives 123,
							// and a total of -15 gives -1.
							intAtoDCount = totCount/10;
						}
						else
						{
							intAtoDCount = totCount/10;
						}
						// The averaged count is converted through the channel's pressure
						// calibration. The raw average is also kept in m_intAtoDCount, where the
						// last board processed overwrites earlier ones.
						LoggChannel[index].CurrentValue = LoggChannel[index].CalPressureValue(intAtoDCount, true, true);
						m_intAtoDCount = intAtoDCount;
					}
				}	// Prime 1FE etc use a different method

				// Types other than PrimeLog_1, 1PM and 1A read their totals and values through one
				// CVR request of eight registers.
				if(LoggerType != enLoggerType.PrimeLog_1 && LoggerType != enLoggerType.PrimeLog_1PM && LoggerType != enLoggerType.PrimeLog_1A)
				{
					uint uiResult;
					int channum;
					// The decoding below reads Data as one 4-byte little-endian word per list
					// entry, with entry k at bytes 4k..4k+3. So List[6] sits at offset 24 and
					// List[7] at offset 28.
					byte[] cvrList = new byte[]	{1, 2, 3, 6, 7, 8, 16, 17};

					cmdCVR.Init(cvrList);
					if(communication.Read(cmdCVR) != 0)
					{
						communication.CommandAdd.Slave = 0;
						return enComms.COMMS_RDCVR_ERR;
					}

					// Channel 1 total
						uiResult = ((uint)cmdCVR.Data[0])
								+ ((uint)cmdCVR.Data[1] << 8) 
								+ ((uint)cmdCVR.Data[2] << 16)
								+ ((uint)cmdCVR.Data[3] << 24);
						// The CVR number maps to a board-relative channel, and the board offset of
						// 3 is added to index LoggChannel.
						channum = PLUtility.Instance.CVRToChannel(cmdCVR.List[0]) + (iLogBoardCntr * 3);
						LoggChannel[channum].CurrentTotal =
							LoggChannel[channum].CalValue(uiResult, 
															false,
															false,
															(eCVRNumber)cmdCVR.List[0]);


					// Channel 1 value
					uiResult = ((uint)cmdCVR.Data[4])
						+  ((uint)cmdCVR.Data[5] << 8) 
						+ ((uint)cmdCVR.Data[6] << 16)
						+ ((uint)cmdCVR.Data[7] << 24);
					// List[1] and List[0] are expected to map to the same channel, since the value
					// is stored against the channel found here.
					channum = PLUtility.Instance.CVRToChannel(cmdCVR.List[1]) + (iLogBoardCntr * 3);

					// A raw value equal to this constant is not calibrated directly. Keypad and
					// counter channels then take the uncalibrated word of List[6], and other
					// channels calibrate the List[2] word as cvr3 instead.
					uint val = 0x82828282;
					if(uiResult != val)
					{
						LoggChannel[channum].CurrentValue = 
							LoggChannel[channum].CalValue(uiResult, 
															false,
															false,
															eCVRNumber.cvr2);
					}
					else if (LoggChannel[channum].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.DIG_APP_KEYPAD 
						|| LoggChannel[channum].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.DIG_APP_COUNTER)
					{
						// BitConverter uses the machine's byte order, which matches the
						// little-endian assembly above on little-endian hosts; the value is stored
						// without calibration.
						LoggChannel[channum].CurrentValue = BitConverter.ToUInt32(cmdCVR.Data,24);
					}
					else
					{
						uiResult = ((uint)cmdCVR.Data[8])
							+  ((uint)cmdCVR.Data[9] << 8) 
							+ ((uint)cmdCVR.Data[10] << 16)
							+ ((uint)cmdCVR.Data[11] << 24);
						LoggChannel[channum].CurrentValue = 
							LoggChannel[channum].CalValue(uiResult, 
															false,
															false,
															eCVRNumber.cvr3);
					}

					// Channel 2 total
					channum = PLUtility.Instance.CVRToChannel(cmdCVR.List[3]) + (iLogBoardCntr * 3);
					// The second channel of a board is skipped entirely when not available,
					// leaving its total and value unchanged.
					if(LoggChannel[channum].ChannelAvailable)
					{
						// Bitwise OR gives the same result as the additions used above, because
						// each byte sits in its own 8 bits.
						uiResult = ((uint)cmdCVR.Data[12])
							| ((uint)cmdCVR.Data[13] << 8) 
							| ((uint)cmdCVR.Data[14] << 16)
							| ((uint)cmdCVR.Data[15] << 24);
						LoggChannel[channum].CurrentTotal =
							LoggChannel[channum].CalValue(uiResult, 
															false,
															false,
															(eCVRNumber)cmdCVR.List[3]);


						// Channel 2 value
						uiResult = ((uint)cmdCVR.Data[16])
							|  ((uint)cmdCVR.Data[17] << 8) 
							| ((uint)cmdCVR.Data[18] << 16)
							| ((uint)cmdCVR.Data[19] << 24);
						// channum is recomputed from List[4], while the availability check above
						// used the channel of List[3].
						channum = PLUtility.Instance.CVRToChannel(cmdCVR.List[4]) + (iLogBoardCntr * 3);
						if(uiResult != val)
						{
							LoggChannel[channum].CurrentValue = 
								LoggChannel[channum].CalValue(uiResult, 
																false,
																false,
																(eCVRNumber)cmdCVR.List[4]);
						}
						else if (LoggChannel[channum].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.DIG_APP_KEYPAD
							|| LoggChannel[channum].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.DIG_APP_COUNTER)
						{
							// Offset 28 is the word of List[7], the second channel's counterpart
							// of offset 24.
							LoggChannel[channum].CurrentValue = BitConverter.ToUInt32(cmdCVR.Data,28);
						}
						else
						{
							// The fallback word at offset 20 belongs to List[5] and is calibrated
							// with that CVR number.
							uiResult = ((uint)cmdCVR.Data[20])
								|  ((uint)cmdCVR.Data[21] << 8) 
								| ((uint)cmdCVR.Data[22] << 16)
								| ((uint)cmdCVR.Data[23] << 24);
							LoggChannel[channum].CurrentValue = 
								LoggChannel[channum].CalValue(uiResult, 
																false,
                                                                false,
																(eCVRNumber)cmdCVR.List[5]);
						}
					}
				}
			}

            //--------------------------------------------------------
            // set slave idx back to zero before leaving
            //--------------------------------------------------------
            communication.CommandAdd.Slave = 0;

			return enComms.COMMS_NO_ERR;
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Sends the configuration to the logger
		/// </summary>
		/// <returns></returns>
		public enComms Program()
		{
            // Stops logging, then programs each board: clock, sensors, memory split, logging
            // functions and flow totals. Next it writes host data on board 0, and finally
            // auto-zeroes and sets events per board. Every failure jumps to Cleanup, which shows
            // any error other than an abort and disconnects unless the link itself failed.
            CmdLookupTable slave_Data = new CmdLookupTable();
			int loggCntr;

			enComms retval = enComms.COMMS_NO_ERR;
			bool retAbort = false;
			try
			{
				// uint.MaxValue marks a board whose event reservation was never computed; the
				// second board loop leaves for Cleanup when it meets this mark.
				uint[] eventMemSize = { uint.MaxValue, uint.MaxValue };
				int numLogBoards = Channels > 3 ? 2 : 1;

				if(m_enCommsSetting == Valmebex.SerialComms.enCommsSettings.METHOD_BROADBAND && ProgressBarUpdate != null)
				{			
					ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srConnect")));
					ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "1"));
				}

				if(!Connect())
				{
					if(retval == enComms.COMMS_ABORTED)
						retAbort = true;
					else
						retval = enComms.COMMS_CONNECT_ERR;

					goto Cleanup;
				}

				if(ProgressBarUpdate != null)
				{
					ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srProgramLogger")));
					ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "0"));
					// The progress maximum allows 63 steps per board.
					ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, Convert.ToString(63 * numLogBoards)));
				}

				// Clear the logger memory and stop logging
				if((retval = ReadLogInfo(false))  != enComms.COMMS_NO_ERR)
					goto Cleanup;

				if(!UpdateCommsProgress())
				{
					retval = enComms.COMMS_ABORTED;
					goto Cleanup;
				}

				// If unread data is found the user is asked to continue; answering No yields
				// COMMS_ABORTED, which Cleanup treats as a quiet stop.
				if((retval = CheckUnreadData()) != enComms.COMMS_NO_ERR)
					goto Cleanup;

                if ((retval = CheckBatteryStatus(true, 0, true)) != enComms.COMMS_NO_ERR)
					goto Cleanup;

				// NewConfig prevents setting the logger state after sending cmdLogData
				// this would initiate logging before all data/cfg has been sent.
				NewConfig = true;

				for(loggCntr = 0; loggCntr < numLogBoards; loggCntr ++)
				{
					communication.CommandAdd.Slave = loggCntr;		// switch slave 

					// read HW Version
					if((retval = ReadInternalValues(loggCntr)) != enComms.COMMS_NO_ERR)
						goto Cleanup;

					// clear log mem and disable all logging
					if((retval = ClearLogMem()) != enComms.COMMS_NO_ERR)
						goto Cleanup;

                    // The time band is only passed on for sync modes other than Always and Never;
                    // those two modes get 0.
                    int timeBand = m_intTimeBandSecs;
                    if (m_enUpdateClock == enSync.Sync_Always || m_enUpdateClock == enSync.Sync_Never)
                        timeBand = 0;

					if((retval = UpdateClock(m_enUpdateClock, timeBand)) != enComms.COMMS_NO_ERR)
						goto Cleanup;

					// set sensor config
					if((retval = SetSensorConfig(loggCntr * 3, m_byteHWVersion)) != enComms.COMMS_NO_ERR)
						goto Cleanup;

					// set memoray size
					if((retval = GetAvailableMemory(loggCntr)) != enComms.COMMS_NO_ERR)
						goto Cleanup;

					// Worked split: with 80000 available, eventMemory is 10000. If no channel logs
					// anything, the reserve is 9000 and 80000 - 72000 = 8000 bytes remain for
					// cyclic data. If any channel logs, the reserve is 500 and 76000 remain.
					double eventMemory = Convert.ToDouble(m_ulMemAvailable/8);
					bool eventLogging = false;
                    double reserveEvent = eventMemory * 0.9;
                    // The scan covers every channel in LoggChannel, not only this board's, and
                    // stops at the first logger data whose mode is not LOG_NOTHING.
                    foreach (Channel logChannel in LoggChannel)
                    {
                        foreach(LoggerData data in logChannel.m_objLoggerData)
                        {
                            if (data.LoggingMode != enLogFuncMode.LOG_NOTHING)
                            {
                                reserveEvent = eventMemory * 0.05;
                                eventLogging = true;
                                break;
                            }
                        }
                        if (eventLogging)
                            break;
                    }
                    // Convert.ToUInt32 rounds the double to the nearest integer, with halves going
                    // to the even neighbour.
                    eventMemSize[loggCntr] = Convert.ToUInt32(reserveEvent);
					m_ulMemAvailable -= eventMemSize[loggCntr]*8;
					// The remaining bytes are passed through CalcNumCyclicBytesPerDay, and its
					// result replaces m_ulMemAvailable.
					m_ulMemAvailable = Convert.ToUInt32(CalcNumCyclicBytesPerDay(loggCntr, Convert.ToUInt32(m_ulMemAvailable)));

					// reserve space for the events
					if((retval = ReserveEventMemory(loggCntr, eventMemSize[loggCntr])) != enComms.COMMS_NO_ERR)
						goto Cleanup;

					// set available mem for calcs
					if((retval = GetAvailableMemory(loggCntr)) != enComms.COMMS_NO_ERR)
						goto Cleanup;
					//
					// set phone numbers
					//

					if(ModemType == enModemType.PortableModem)
					{
						// Phone numbers are only written for a portable modem.
						if((retval = SetPhoneNumbers()) != enComms.COMMS_NO_ERR)
							goto Cleanup;
					}

					// set logging function configs
					if((retval = SetLoggingFuncs(loggCntr)) != enComms.COMMS_NO_ERR)
						goto Cleanup;

                    //
                    // Flow Meters
                    //
                    for(int iChanIndex=0;iChanIndex<2;iChanIndex++)
                    {
                        // Only the first two channels of each board, indices loggCntr*3 and
                        // loggCntr*3+1, are checked for a flow meter.
                        Channel logChannel = LoggChannel[(loggCntr*3)+iChanIndex];
                        if (logChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.DIG_APP_FLOW)
                        {
                            CmdCVR cmCvr = new CmdCVR ();
                            // The CVR comes from the board-relative channel and the total
                            // function. The flow meter's starting total is uncalibrated to a raw
                            // count and written into it.
                            byte cvr = (byte)PLUtility.Instance.ChannelToCVR((enChanNum)iChanIndex, enLogFuncType.FUNC_TOTAL );
                            cmCvr.SetCVR = cvr;
                            cmCvr.SetValue = (uint)logChannel.UnCalValue(((FlowMeter)logChannel.DigSensor.Application).FlowTotalIndex, false, false, (eCVRNumber)cvr);

                            if (communication.Set(cmCvr) != 0)
                            {
                                retval = enComms.COMMS_WRCVR_ERR;
                                goto Cleanup;
                            }
                            if (UpdateCommsProgress() == false)
                            {
                                retval = enComms.COMMS_ABORTED;
                                goto Cleanup;
                            }
                        }
                    }
				}	// for

				// Set Autozero and Host Info

				communication.CommandAdd.Slave = 0;		// switch slave 2 modify host data

				// Host blocks are written once, addressed to board 0.
				if((retval = SetAllHostInfo()) != enComms.COMMS_NO_ERR)
					goto Cleanup;

                // Stays Unknown unless an auto-zero succeeds; after that it names AnalogChan3 for
                // index 2 or AnalogChan6 for index 5.
                CmdHostInfo.enHostBlock updateChannels = CmdHostInfo.enHostBlock.Unknown;

                for(loggCntr=0;loggCntr<numLogBoards;loggCntr++)
                {
                    communication.CommandAdd.Slave = loggCntr;

                    //
                    // AUTOZERO
                    //
                    bool zero = loggCntr == 0 ? m_bolAutoZero1 : m_bolAutoZero2;

                    // Each board has its own auto-zero flag.
                    if (zero)
                    {
                        Channel logChannel = LoggChannel[(loggCntr*3)+2];
                        // When zeroing is requested but the channel cannot log or is not a
                        // transducer, programming stops with COMMS_AUTOZERO_ERR.
                        if (CanLog(logChannel) && logChannel.AnaSensor.Sensor.enType == enAnaSensType.SENSTYPE_TRANSDUCER)
                        {	
                            // Zeroing runs only when average or total has a positive measurement
                            // interval and at least one of the two logs something.
                            if (((logChannel.m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_AVERAGE)].MeasurementInterval > 0) 
                                ||(logChannel.m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_TOTAL)].MeasurementInterval > 0)) 
                                && ((logChannel.m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_AVERAGE)].LoggingMode != enLogFuncMode.LOG_NOTHING) 
                                || (logChannel.m_objLoggerData[Convert.ToInt32(enLogFuncType.FUNC_TOTAL)].LoggingMode != enLogFuncMode.LOG_NOTHING)))
                            {
                                if((retval = AutoZero((loggCntr*3)+2)) == enComms.COMMS_NO_ERR )
                                {
                                    updateChannels = (loggCntr * 3)+2 == 2 ? CmdHostInfo.enHostBlock.AnalogChan3 : CmdHostInfo.enHostBlock.AnalogChan6;

                                    if (UpdateCommsProgress()==false)
                                    {
                                        retval = enComms.COMMS_ABORTED;
                                        // The break leaves the board loop with COMMS_ABORTED,
                                        // skipping host info, events and reservation for the
                                        // remaining boards; Slave is reset and Cleanup follows.
                                        break;
                                    }
                                }
                                else
                                    goto Cleanup;
                            }
                        }
                        else
                        {
                            retval = enComms.COMMS_AUTOZERO_ERR;
                            goto Cleanup;
                        }
                    }	// cannot read analog pressure chan on an 1F
                    //
                    // SET ANALOGUE HOST INFO
                    //
                    if (loggCntr+1 == numLogBoards)
                    {
                        // Sent once after the last board, so with two boards zeroed only the later
                        // value of updateChannels, AnalogChan6, is written.
                        retval = SetAnalogueHostInfo(updateChannels);
                        if (retval != enComms.COMMS_NO_ERR)
                            goto Cleanup;
                    }
                    //
                    // Calculate events size and update Event Record
                    //
                    retval = SetEvents(loggCntr,false);
                    if (retval != enComms.COMMS_NO_ERR)
                        goto Cleanup;

                    // If the link dropped during SetEvents, it is reopened for the reservation and
                    // closed again afterwards.
                    bool retab = communication.Serial.IsConnected;
                    if (!retab)
                        Connect();

                    // An unset size sends the method to Cleanup with the current code. Otherwise
                    // the reservation computed in the first loop is sent again after SetEvents.
                    if (eventMemSize[loggCntr] == uint.MaxValue || (retval = ReserveEventMemory(loggCntr, eventMemSize[loggCntr])) != enComms.COMMS_NO_ERR)
                        goto Cleanup;

                    if (retab==false)
                        Disconnect();
                }
                communication.CommandAdd.Slave = 0;		// switch slave 

			}
			catch(Valmebex.SerialComms.SerialCommsException)
			{
				// Only serial comms exceptions are turned into a code; any other exception
				// propagates to the caller without Cleanup running.
				retval = enComms.COMMS_COMMS_ERR;
			}
												
			Cleanup:

			if((retval!=enComms.COMMS_NO_ERR) && (retval != enComms.COMMS_ABORTED))
			{
				ShowError(retval);
			}

			// After a link failure Disconnect is skipped, and retAbort is passed on for the abort
			// case.
			if((retval != enComms.COMMS_COMMS_ERR))
			{
				Disconnect(retAbort);
			}

			return retval;
		}
		/// <summary>
		/// Packs the host block for one analogue channel and writes it. A failed write still steps
		/// progress, and an abort click replaces the write error with COMMS_ABORTED.
		/// </summary>
		private enComms SetAnalogueHostInfo(CmdHostInfo.enHostBlock index)
		{
			enComms retval = enComms.COMMS_NO_ERR;
			CmdHostAnalogueInfo cmdHostAnaInfo = new CmdHostAnalogueInfo();
			cmdHostAnaInfo.Index = index;

			PackData(index, cmdHostAnaInfo.Data);

			if(communication.Set(cmdHostAnaInfo) != 0)
			{
				retval = enComms.COMMS_WRITEHOST_ERR;
			}

			if(!UpdateCommsProgress())
				return enComms.COMMS_ABORTED;

			return retval;
		}


		/// <summary>
		/// Writes site info, notes, survey test, survey location and then every analogue and
		/// digital channel host block. It stops at the first failure and steps progress once at the
		/// end.
		/// </summary>
		private enComms SetAllHostInfo()
		{
			enComms retval = enComms.COMMS_NO_ERR;
			retval = SetSiteInfo();

			if(retval != enComms.COMMS_NO_ERR)
				return retval;

			retval = SetHostNotes();

			if(retval != enComms.COMMS_NO_ERR)
				return retval;

			retval = SetHostSurveyTest();

			if(retval != enComms.COMMS_NO_ERR)
				return retval;

			retval = SetHostSurveyLocation();

			if(retval != enComms.COMMS_NO_ERR)
				return retval;

            foreach (CmdHostInfo.enHostBlock iChannelIndex in CmdHostInfo.AnalogueChannelIndices)
            {
                CmdHostAnalogueInfo analogInfo = new CmdHostAnalogueInfo();
                PackData(iChannelIndex, analogInfo.Data);
                analogInfo.Index = iChannelIndex;

                if(communication.Set(analogInfo) != 0)
                    return enComms.COMMS_WRITEHOST_ERR;
            }

            foreach(CmdHostInfo.enHostBlock iChannelIndex in CmdHostInfo.DigitalChannelIndices)
            {
                CmdHostDigitalInfo digInfo = new CmdHostDigitalInfo();
                PackData(iChannelIndex, digInfo.Data);
                digInfo.Index = iChannelIndex;

                if(communication.Set(digInfo) != 0)
                    return enComms.COMMS_WRITEHOST_ERR;
            }

			if(!UpdateCommsProgress())
				return enComms.COMMS_ABORTED;

			return retval;
		}

        /// <summary>
		/// Updates the current progress.
        /// </summary>
		/// <returns>False when the current operation has been cancelled.</returns>
		private bool UpdateCommsProgress()
		{
			// Pumping messages lets the abort button's handler run and set the flag. The flag is
			// cleared when seen, so the next call returns true again.
			bool retval = true;

			System.Windows.Forms.Application.DoEvents();

			if(m_blnAbortClicked)
			{
				m_blnAbortClicked = false;
				retval = false;
			}

			if(ProgressBarUpdate != null)
			{
				ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_PERFORMSTEP, "0"));
			}
			return retval;
		}


		/// <summary>
		/// Sequential mode opens the serial port if it is closed. Broadband dials when the modem is
		/// not connected, or otherwise opens the port for an auto-answered call. Any other setting
		/// returns true without doing anything.
		/// </summary>
		private bool Connect()
		{
			bool retval = true;

			switch(m_enCommsSetting)
			{
				case Valmebex.SerialComms.enCommsSettings.METHOD_ONSEQUENCE:
					if(!communication.Serial.IsConnected)
					{
						return SerialConnect();
					}
					break;
                case Valmebex.SerialComms.enCommsSettings.METHOD_BROADBAND:
					ActivityFile myActivity = ActivityFile.Instance;
					if (m_enCommsSetting == Valmebex.SerialComms.enCommsSettings.METHOD_BROADBAND)
					{
						if(!communication.Modem.Connected)
						{
							if(!UpdateCommsProgress())
								return false;

							try
							{
								//
								// Set up the Tapi Line if there is one
								// already set up in the SerialSettings
								//
								if((m_objModemPortSettings.CurrentLine) != null)
								{
									communication.Modem.ResetTapi(m_objModemPortSettings.CurrentLine);
									communication.Modem.LineHandle = m_objModemPortSettings.CurrentLine.hLine;
								}
						
								// Each handler is removed before being added, so repeated connects
								// leave exactly one subscription per event.
								communication.Modem.Dialling -= new Valmebex.ModemComms.Tapi.DiallingEventHandler(tapi_Dialling);
								communication.Modem.ModemIdle -= new Valmebex.ModemComms.Tapi.IdleEventHandler(tapi_Idle);
								communication.Modem.ModemConnected -= new Valmebex.ModemComms.Tapi.ConnectEventHandler(tapi_Connected);
								communication.Modem.ModemDisconnected -= new Valmebex.ModemComms.Tapi.DisconnectEventHandler(tapi_Disconnected);
								communication.Modem.Dialling += new Valmebex.ModemComms.Tapi.DiallingEventHandler(tapi_Dialling);
								communication.Modem.ModemIdle += new Valmebex.ModemComms.Tapi.IdleEventHandler(tapi_Idle);
								communication.Modem.ModemConnected += new Valmebex.ModemComms.Tapi.ConnectEventHandler(tapi_Connected);
								communication.Modem.ModemDisconnected += new Valmebex.ModemComms.Tapi.DisconnectEventHandler(tapi_Disconnected);

								if(!UpdateCommsProgress())
									return false;

                                switch(DialType)
                                {
                                    case enDialType.Manual :
                                        myActivity.SaveLog(SiteName,ThisPhoneNumber,"Dialing Logger Manually.",enActivityMessage.AT_INFO);
                                        break;

                                    case enDialType.Automatic:
                                        myActivity.SaveLog(SiteName,ThisPhoneNumber,"Dialing Logger Automatically.",enActivityMessage.AT_OUTGOING);
                                        break;
                                    case enDialType.AutoAnswer:
                                        myActivity.SaveLog(SiteName,ThisPhoneNumber,"Automatically Answer the logger.",enActivityMessage.AT_INCOMING);
                                        break;
                                    default:
                                        break;


                                }

                                // Location changes for modem type
                                Valmebex.ModemComms.Locations loc = communication.Modem.Locations;
                                Valmebex.ModemComms.Location currentLocation =  null;
                                Valmebex.ModemComms.LocationCollection locs = loc.LocationList;
                                // The loop walks the locations until one's PermanentID equals the
                                // current location. If none matches, currentLocation ends up as
                                // the last entry in the list.
                                if (locs.Count > 0)
                                {
                                    IEnumerator tempEnum = locs.GetEnumerator();
                                    if(tempEnum.MoveNext())
                                    {
                                        do
                                        {
                                            currentLocation = (Valmebex.ModemComms.Location)tempEnum.Current;
                                        }
                                        while (loc.CurrentLocation != currentLocation.PermanentID && tempEnum.MoveNext());
                                    }
                                }

                                string finalPhoneNumber = "";
                                if (currentLocation != null)
                                {
                                    // The location's local access code is prefixed to the stored
                                    // number, so the dialled string becomes that code followed by
                                    // ThisPhoneNumber.
                                    finalPhoneNumber = currentLocation.LocalAccessCode + ThisPhoneNumber;
                                }
                                else
                                {
                                    finalPhoneNumber = ThisPhoneNumber;
                                }

                                Valmebex.ModemComms.ModemPort.DisconnectError derr = communication.Modem.DialNumber(m_objModemPortSettings.CurrentLine, finalPhoneNumber);
                                if (derr == Valmebex.ModemComms.ModemPort.DisconnectError.NoErr)
								{
									myActivity.SaveLog(SiteName,ThisPhoneNumber,"Connected to line",enActivityMessage.AT_CONNECTED);
									// connect to the serial port on the modem object
                                    if(((Valmebex.SerialComms.SerialPort)communication.Modem).Connect(null, m_objModemPortSettings))
									{
										// A failed wait or an abort sets retval false, but the
										// modem port is still assigned as the serial link below.
										if(!UpdateCommsProgress())
											retval = false;

										// wait for call to proceed
										if(!communication.Modem.WaitForConnection() || !UpdateCommsProgress())
											retval = false;

										communication.Serial = (Valmebex.SerialComms.SerialPort)communication.Modem;
									}
									else
									{
										retval = false;
									}
								}
								else
								{
									retval = false;
								}
								if(derr != Valmebex.ModemComms.ModemPort.DisconnectError.NoErr)
                                    myActivity.SaveLog(SiteName,ThisPhoneNumber,"Disconnection Error : "+ derr.ToString(),enActivityMessage.AT_ERROR);
							}
							catch(Exception ex)
							{
                                // The failure is written to the activity log and rethrown; Program
                                // catches it only if it is a serial comms exception.
                                myActivity.SaveLog(SiteName, ThisPhoneNumber, "Process.Connect(Logger) :" + ex.Message, enActivityMessage.AT_ERROR);
								throw ex;
							}
						}
						else if (communication.Modem.AutoAnswerFlag)
						{
							// For an auto-answered call the modem's serial port is opened if
							// needed, and it becomes the active link once connected.
							if(communication.Modem.Connected == false)
								if( !((Valmebex.SerialComms.SerialPort)communication.Modem).Connect(null, m_objModemPortSettings))
                            {
                                retval = false;
                            }

							// if the modem gets connected check that all is well.
							if(communication.Modem.Connected)
							{
								//choose new serial connection
								communication.Serial = (Valmebex.SerialComms.SerialPort)communication.Modem;
							}
						}
					}
                    break;
				default:
					break;
			}
			return retval;
		}

		/// <summary>
		/// Compares the logger type decoded from the reported option bits with the configured type.
		/// For certain types it reads analogue channel 1's transducer and copies its sensor index
		/// and range into channel index 2. A modem type mismatch yields COMMS_INCOMPAT_ERR whatever
		/// the earlier result.
		/// </summary>
		private enComms CheckCompatibility(CmdLogInfo cmdLogInfo)
		{
			enComms retval = enComms.COMMS_NO_ERR;

            string lgrType = PLUtility.Instance.OptsToLoggerType(cmdLogInfo.Options & 0x17f);
			Channel chkChan = LoggChannel[2];

            if (string.Compare(PLUtility.Instance.IndexToLoggerString(Convert.ToInt32(LoggerType)), lgrType) != 0)
                retval = enComms.COMMS_INCOMPAT_ERR;
            else if (LoggerType == enLoggerType.PrimeLog_1 || LoggerType == enLoggerType.PrimeLog_1PM
                || LoggerType == enLoggerType.PrimeLog_2I || LoggerType == enLoggerType.PrimeLog_2IM
                || LoggerType == enLoggerType.PrimeLog_4I)
            {
                
					/*
					*	read analogue chan 1 transducer range
					*/
					Channel chan = new Channel(enChanType.CHANTYPE_ANALOGUE, enChanNum.CHANNEL_ANA1);
					// The shared cmdNVR is cleared before reuse for the transducer read.
					cmdNVR.Clear();
					
					if((retval = ReadTransducer(chan, cmdNVR)) == enComms.COMMS_NO_ERR)
					{	// compare chan 3 trans range with this one

							chkChan.AnaSensor.SensorIndex = chan.AnaSensor.SensorIndex;
							if(chkChan.AnaSensor.Sensor.Range != chan.AnaSensor.Sensor.Range)
							{
								chkChan.AnaSensor.Sensor.Range = chan.AnaSensor.Sensor.Range;
							}
					}
            }

            if (cmdLogInfo.ModemType != ModemType)
                retval = enComms.COMMS_INCOMPAT_ERR;
			return retval;
		}


		/// <summary>
		/// Any exception while setting up or opening the port closes the port and returns false.
		/// </summary>
		private bool SerialConnect()
		{
			try
			{
			//set up new connection
			communication.SetUpConnection(m_objSerialPortSettings);

			return communication.Serial.Connect(null,m_objSerialPortSettings);
			}
			catch
			{
				communication.Serial.Disconnect();
				return false;
			}
		}




		/// <summary>
		/// Reads one NVR byte, maps it to a sensor index and sets that sensor on the channel. An
		/// abort click replaces any earlier result with COMMS_ABORTED.
		/// </summary>
		private enComms ReadTransducer(Channel a_objChannel, CmdNVR a_CmdLogNVR)
		{
			enComms retval = enComms.COMMS_NO_ERR;

			// read the single byte
			a_CmdLogNVR.Address = 443;
			a_CmdLogNVR.Length = 1;

			if(communication.Read(a_CmdLogNVR) == 0)
			{
				int sensorIndex = PLUtility.Instance.SensorNumberToIndex(a_CmdLogNVR.Data[0], true);
				a_objChannel.AnaSensor.SetSensor(sensorIndex);
			}
			else
			{
				retval = enComms.COMMS_RDTRANS_ERR;
			}

			if(!UpdateCommsProgress())
				retval = enComms.COMMS_ABORTED;

			return retval;
		}





		/// <summary>
		/// For each board, walks CVR numbers from 0 upward until a logging read fails. Any register
		/// whose current position differs from its next position counts as unread data. If any is
		/// found the user is asked whether to continue, and Slave is always reset to 0.
		/// </summary>
		private enComms CheckUnreadData()
		{
			RxTx.LoggerResponse retval = RxTx.LoggerResponse.NoErr;
			int iLogBoardCntr;
			int numLogBoards;
			enComms functret = enComms.COMMS_NO_ERR;
			bool allReadBack = true;

			numLogBoards = Channels > 3 ? 2 : 1;

			for(iLogBoardCntr = 0; iLogBoardCntr < numLogBoards; iLogBoardCntr++)
			{
				communication.CommandAdd.Slave = iLogBoardCntr;
				int modCntr = 0;
				do
				{
					cmdLogging.CVR = Convert.ToByte(modCntr);

					// A failed read ends this board's scan, and its error code is not returned;
					// only the unread-data break and an abort leave the loop otherwise.
					if((retval = communication.Read(cmdLogging, cmdLogging.ReadNext(communication.CommandAdd))) == RxTx.LoggerResponse.NoErr)
					{
						if(cmdLogging.CurPos != cmdLogging.NextPos)
						{
							allReadBack = false;
							break;
						}
						modCntr ++;

						if(UpdateCommsProgress() == false)
						{
							functret = enComms.COMMS_ABORTED;
							goto Cleanup;
						}
					}
				}while(retval == RxTx.LoggerResponse.NoErr);
			}

			if(allReadBack ==  false)
			{
				// Answering No gives COMMS_ABORTED; answering Yes leaves the result COMMS_NO_ERR.
				if(ModelessMessageBox.Show(resourceManager.GetString("srLoggeddatahasnotbeenreadback"),
					resourceManager.GetString("srReadbackError"),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button1) == DialogResult.No)
				{
					functret = enComms.COMMS_ABORTED;
				}
			}
			
Cleanup:
			communication.CommandAdd.Slave = 0;
			return functret;
		}
		#endregion
	}
}
