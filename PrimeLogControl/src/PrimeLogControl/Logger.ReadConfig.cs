/*
 * Reads a data logger's configuration over a direct or modem link into this Logger's site, channel
 * and sensor state, and also writes host blocks back, reads the event log, reads logged data and
 * relinks logging-memory blocks. ReadConfig runs the read in a fixed order: connect, log info,
 * site info, phone numbers, then a per-slave pass over sensor config, internal values, logging
 * functions, events and flow totals. The order matters because ReadLogInfo sets the command
 * addresses and channel counts that later reads depend on. Each step returns an enComms code, and
 * ReadConfig sends every failure to one exit block that decides on disconnecting and showing an
 * error. Many steps call UpdateCommsProgress, and a false result from it turns their outcome into
 * COMMS_ABORTED.
 */
using System;
using System.Data;
using System.Text;
using System.Resources;
using System.Diagnostics;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;
using Valmebex.SerialComms;
using System.Windows.Forms;

namespace DalleRex.PrimeLogControl
{
    public partial class Logger
    {
        #region Public Interface
        /// <summary>
        /// Reads the configuration
        /// </summary>
        /// <param name="a_blnDisconnect">if true, disconnects from logger after reading configuration</param>
        /// <returns></returns>
        public enComms ReadConfig(bool a_blnDisconnect, bool a_blnAutoDialOrAlarmInProgress)
        {
            // Stored in a field before any comms so the setting is in place for the whole read;
            // this method does not consult it again.
            m_blnAutoDialOrAlarmInProgress = a_blnAutoDialOrAlarmInProgress;

            CmdSensor cmd = new CmdSensor();
            CmdHostSiteInfo cmdInfo = new CmdHostSiteInfo();
            CmdLookupTable cmdLTable = new CmdLookupTable();
            // Starts as success; every step overwrites it, and the block at FAIL uses its final
            // value to choose disconnection, error display and ConfigValid.
            enComms nRetval = enComms.COMMS_NO_ERR;
            // Set to true only when Connect fails, and passed to both Disconnect calls at the
            // exit.
            bool wasModem = false;

            try
            {
                // Progress events are raised only when a handler is attached; a modem link first
                // shows the connecting text, and any other link goes straight to the
                // reading-config text.
                if (this.ProgressBarUpdate != null)
                {
                    if (m_enCommsSetting == enCommsSettings.MODEM)
                    {
                        this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srConnect")));
                    }
                    else
                    {
                        this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srReadingConfig")));
                    }

                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "1"));
                }

                // Establish Connection (only returns false for a modem connection)
                if (Connect() == false)
                {
                    // A failed connect forces the disconnect flag on and records
                    // COMMS_CONNECT_ERR; at FAIL the first Disconnect skips that code, so with a
                    // modem setting it is the later check that disconnects.
                    if (a_blnDisconnect == false)
                    {
                        a_blnDisconnect = true;
                    }

                    wasModem = true;
                    nRetval = enComms.COMMS_CONNECT_ERR;

                    goto FAIL;
                }

                //Updates Modem user interface for connection status
                if ((m_enCommsSetting == enCommsSettings.MODEM) && (this.Connected != null))
                {
                    // Raised before ReadSiteInfo runs, so it carries the site name and phone
                    // number this object already held.
                    this.Connected(this, new ModemStatusEventArgs(this.SiteName, this.ThisPhoneNumber));
                }

                // Read logging parameters
                if ((nRetval = ReadLogInfo(true)) != enComms.COMMS_NO_ERR)
                {
                    goto FAIL;
                }

                // Loggers with more than three channels have a second slave group, which doubles
                // the progress range: for example, Channels = 6 gives 2 × 37 = 74 steps, and
                // Channels = 3 gives 37.
                int nChannelDivideBy = Channels > 3 ? 2 : 1;
                const int CHANNEL_0_ELEMENTS = 37;
                int nMaxProgress = CHANNEL_0_ELEMENTS * nChannelDivideBy;

                if (this.ProgressBarUpdate != null)
                {
                    if (m_enCommsSetting == enCommsSettings.MODEM)
                    {
                        this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srReadingConfig")));
                    }
                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, nMaxProgress.ToString()));
                }

                // Read Site Info
                if ((nRetval = ReadSiteInfo()) != enComms.COMMS_NO_ERR) { goto FAIL; }

                // read in PP commands
                if ((nRetval = ReadPhoneNumbers()) != enComms.COMMS_NO_ERR) { goto FAIL; }

                // Each slave owns three consecutive LoggChannel entries starting at i * 3, so
                // slave 1 covers indices 3 to 5.
                int nTotalChannels = Channels > 3 ? 2 : 1;
                for (int i = 0; i < nTotalChannels; i++)
                {
                    // Selects the slave that the following commands address; it is put back to 0
                    // after the loop, which is reached on completion or break but not when a goto
                    // leaves early.
                    communication.CommandAdd.Slave = i;

                    // A sensor-config failure jumps straight to FAIL; the later reads use break
                    // instead, which still runs the flow-meter checks below with nRetval holding
                    // the error.
                    if ((nRetval = ReadSensorConfig(i * 3)) != enComms.COMMS_NO_ERR) { goto FAIL; }
                    if ((nRetval = ReadInternalValues(i)) != enComms.COMMS_NO_ERR) { break; }
                    if ((nRetval = ReadLoggingFuncs(i)) != enComms.COMMS_NO_ERR) { break; }
                    if ((nRetval = ReadEvents(i)) != enComms.COMMS_NO_ERR) { break; }
                    // Reads totals for only the first two channels of the slave (i * 3 and i * 3 +
                    // 1); an error ends this inner loop, and the check after it then ends the
                    // outer loop.
                    for (int j = 0; j < 2; j++)
                    {
                        Channel chan = LoggChannel[i * 3 + j];

                        if ((nRetval = ReadFlowTotal(chan)) != enComms.COMMS_NO_ERR) { break; }
                    }
                    if (nRetval != enComms.COMMS_NO_ERR) { break; }
                }
                communication.CommandAdd.Slave = 0;

                // When the first channel of a slave is an available flow meter whose sensor maps
                // to a meter type other than 1, the channel after it is marked unavailable; the
                // same rule is applied to channels 3 and 4.
                if (LoggChannel[0].ChannelAvailable &&
                    (LoggChannel[0].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.APP_FLOW_METER) &&
                    (PLUtility.Instance.SensorNumberToMeterType(((FlowMeter)LoggChannel[0].DigSensor.Application).SensorNumber) != 1))
                {
                    LoggChannel[1].ChannelAvailable = false;
                }

                if (LoggChannel[3].ChannelAvailable &&
                    (LoggChannel[3].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.APP_FLOW_METER) &&
                    (PLUtility.Instance.SensorNumberToMeterType(((FlowMeter)LoggChannel[3].DigSensor.Application).SensorNumber) != 1))
                {
                    LoggChannel[4].ChannelAvailable = false;
                }
            }
            catch (SerialCommsException)
            {
                // Serial exceptions from any step become COMMS_COMMS_ERR and fall through to FAIL;
                // other exception types are not caught here.
                nRetval = enComms.COMMS_COMMS_ERR;
            }

        // Disconnects when the caller asked for it and the connect itself succeeded, or after a
        // log-info failure whatever the flag; for example, with the flag false a site-info failure
        // leaves a direct link open.
        FAIL: if ((a_blnDisconnect == true && nRetval != enComms.COMMS_CONNECT_ERR) || nRetval == enComms.COMMS_LOGINFO_ERR)
            {
                Disconnect(wasModem);
            }

            // An abort from the progress callback ends the read without showing an error.
            if (nRetval != enComms.COMMS_NO_ERR && nRetval != enComms.COMMS_ABORTED)
            {
                ShowError(nRetval);
            }

            if (nRetval == enComms.COMMS_NO_ERR)
            {
                // ConfigValid is only ever set here, never cleared on failure; a blank site name
                // falls back to the serial number as text.
                ConfigValid = true;

                if (SiteName == "")
                    SiteName = this.SerialNumber.ToString();
            }

            //should be disconnected already but this is for belt & braces
            if (m_enCommsSetting == enCommsSettings.MODEM && nRetval != enComms.COMMS_NO_ERR)
            {
                // On a modem link every failed read disconnects, even if the first check above has
                // already done so.
                Disconnect(wasModem);
            }

            return nRetval;
        }
        
        /// <summary>
        /// Read only the compatibility command
        /// </summary>
        /// <returns></returns>
        private enComms ReadSiteInfo()
        {
            // Reads the site info block for name, phone number and version; its ProgrammedByPW
            // flag picks the new host-block layout (ReadNewConfig) or the old digital/analogue
            // layout (ReadOldConfig), and NewConfig records which one ran, whatever that read
            // returned.
            CmdHostSiteInfo cmdInfo = new CmdHostSiteInfo();
            enComms enReturnVal = enComms.COMMS_NO_ERR;

            if (communication.Read(cmdInfo) == RxTx.LoggerResponse.LGR_OK)
            {
                SiteName = cmdInfo.SiteName;
                ThisPhoneNumber = cmdInfo.PhoneNumber;
                Version = cmdInfo.Version;
                bool blnNewLogger = cmdInfo.ProgrammedByPW;

                if (!blnNewLogger)
                {
                    enReturnVal = ReadOldConfig();
                    NewConfig = false;
                }
                else
                {
                    enReturnVal = ReadNewConfig();
                    NewConfig = true;
                }
            }
            else
            {
                enReturnVal = enComms.COMMS_SITEINFO_ERR;
            }

            // Counts one progress step even after a failure, and a false result replaces any
            // earlier code with COMMS_ABORTED.
            if (UpdateCommsProgress() == false)
            {
                enReturnVal = enComms.COMMS_ABORTED;
            }

            return enReturnVal;
        }

        private enComms SetSiteInfo()
        {
            // Sends back the site name, phone number and version that ReadSiteInfo stored; Version
            // is narrowed to short for the command, and a rejected Set gives COMMS_SITEINFO_ERR
            // before the progress check.
            CmdHostSiteInfo cmdInfo = new CmdHostSiteInfo();
            enComms enReturnVal = enComms.COMMS_NO_ERR;

            cmdInfo.SiteName = SiteName;
            cmdInfo.PhoneNumber = ThisPhoneNumber;
            cmdInfo.Version = (short)Version;

            if (communication.Set(cmdInfo) != RxTx.LoggerResponse.LGR_OK)
            {
                enReturnVal = enComms.COMMS_SITEINFO_ERR;
            }

            if (UpdateCommsProgress() == false)
            {
                enReturnVal = enComms.COMMS_ABORTED;
            }

            return enReturnVal;
        }

        private enComms SetHostNotes()
        {
            // Writes Notes back as the notes host block that ReadNewConfig reads; rejection gives
            // COMMS_RDHOST_ERR, and an abort from the progress check overrides it.
            CmdHostNotes cmdData = new CmdHostNotes();
            enComms enReturnVal = enComms.COMMS_NO_ERR;

            cmdData.Notes = this.Notes;

            if (communication.Set(cmdData) != RxTx.LoggerResponse.LGR_OK)
            {
                enReturnVal = enComms.COMMS_RDHOST_ERR;
            }

            if (UpdateCommsProgress() == false)
            {
                enReturnVal = enComms.COMMS_ABORTED;
            }

            return enReturnVal;
        }

        private enComms SetHostSurveyLocation()
        {
            // Writes DMA and the two grid references back as the survey-location host block, with
            // the same error and abort handling as SetHostNotes.
            CmdHostSurveyLocation cmdData = new CmdHostSurveyLocation();
            enComms enReturnVal = enComms.COMMS_NO_ERR;

            cmdData.DMA = this.DMA;
            cmdData.GridRefEast = this.GridRefEast;
            cmdData.GridRefNorth = this.GridRefNorth;

            if (communication.Set(cmdData) != RxTx.LoggerResponse.LGR_OK)
            {
                enReturnVal = enComms.COMMS_RDHOST_ERR;
            }

            if (UpdateCommsProgress() == false)
            {
                enReturnVal = enComms.COMMS_ABORTED;
            }

            return enReturnVal;
        }

        private enComms SetHostSurveyTest()
        {
            // Writes Node and TestName back as the survey-test host block, with the same error and
            // abort handling as the other host-block writers.
            CmdHostSurveyTest cmdData = new CmdHostSurveyTest();
            enComms enReturnVal = enComms.COMMS_NO_ERR;

            cmdData.Node = this.Node;
            cmdData.TestName = this.TestName;

            if (communication.Set(cmdData) != RxTx.LoggerResponse.LGR_OK)
            {
                enReturnVal = enComms.COMMS_RDHOST_ERR;
            }

            if (UpdateCommsProgress() == false)
            {
                enReturnVal = enComms.COMMS_ABORTED;
            }

            return enReturnVal;
        }

        private enComms ReadLogInfo(bool blnReadback)
        {
            // Kept in a field rather than a local, so the last log-info response is still
            // available once this method returns.
            cmdReadLogInfo = new CmdLogInfo();
            enComms enReturnVal = enComms.COMMS_NO_ERR;

            if (communication.Read(cmdReadLogInfo) == RxTx.LoggerResponse.LGR_OK)
            {
                // These addresses are copied into the shared CommandAdd, which the later commands
                // in this class use, so this read must come before them.
                communication.CommandAdd.Zero = cmdReadLogInfo.AddressZero;
                communication.CommandAdd.One = cmdReadLogInfo.AddressOne;

                // Only the bits kept by the mask decide the model; the model string is then mapped
                // to an enLoggerType index for SetLoggerType.
                string strModel = PLUtility.Instance.OptsToLoggerType(Convert.ToUInt32(cmdReadLogInfo.Options & 0x17F/*0b0000000101111111*/));
                SetLoggerType((enLoggerType)PLUtility.Instance.LoggerStringToIndex(strModel));

                this.m_ulSerialNumber = cmdReadLogInfo.SerialNo;
                this.m_enModemType = cmdReadLogInfo.ModemType;
                this.m_dblSoftwareVersion = cmdReadLogInfo.SoftwareVersion;
                this.m_dblHardwareVersion = cmdReadLogInfo.HardwareVersion;
                this.m_Is8BitTransducer = cmdReadLogInfo.Is8BitTransducer;
                // The 12-bit flag is always the inverse of the 8-bit flag reported by the logger.
                this.m_Is12BitTransducer = m_Is8BitTransducer == true ? false : true;
                this.m_IsInternal = cmdReadLogInfo.IsInternal;
                this.m_intNumAnalogueChannels = cmdReadLogInfo.TotalAnalogueChannels;
                this.m_intNumDigitalChannels = cmdReadLogInfo.TotalDigitalChannels;
                this.m_byteHWVersion = cmdReadLogInfo.HWByte;

                CmdRam cmdRam = new CmdRam();

                // For these two software bytes a RAM command is first set with a fixed value, and
                // a rejected Set returns COMMS_RDRAM_ERR before the serial or compatibility check;
                // any other byte skips this step.
                switch (cmdReadLogInfo.SWByte)
                {
                    case 0x12/*PrimeLogMe SW version == v2.06*/:
                        cmdRam.Update(0xFD2D);
                        if (communication.Set(cmdRam) != RxTx.LoggerResponse.LGR_OK)
                        {
                            return enComms.COMMS_RDRAM_ERR;
                        }
                        break;
                    case 0x24/*PrimeLogMe LT SW version == v3.10*/:
                        cmdRam.Update(0xFD2F);
                        if (communication.Set(cmdRam) != RxTx.LoggerResponse.LGR_OK)
                        {
                            return enComms.COMMS_RDRAM_ERR;
                        }
                        break;
                }
            }
            else
            {
                return enComms.COMMS_LOGINFO_ERR;
            }

            // Any failure from CheckCompatibility is reported as COMMS_INCOMPAT_ERR; in readback
            // mode a serial number that differs from the stored one gives the same code.
            if (blnReadback == true)
            {
                if (cmdReadLogInfo.SerialNo != SerialNumber)
                {
                    return enComms.COMMS_INCOMPAT_ERR;
                }
            }
            else if ((enReturnVal = CheckCompatibility(cmdReadLogInfo)) != enComms.COMMS_NO_ERR)
            {
                return enComms.COMMS_INCOMPAT_ERR;
            }

            return enReturnVal;
        }

        //hack function to remove the empty first and last blocks 
        private void FixLogBlockLinks()
		{
			// Walks the logging functions one CVR at a time, starting at 0, and relinks the used
			// logging-memory blocks of each function into a chain. The walk stops at the first
			// read, or cyclic-link Set, that does not return LGR_OK.
			byte bytCVR = 0x00;
			RxTx.LoggerResponse enRetval = RxTx.LoggerResponse.LGR_OK;
			short sPreviousBlock = 0;
			short sFirstBlock = 0;
			bool fFirstBlock = false;
            byte[] arrbytBlockLinks = new byte[64];
            CmdMemAllocation cmdLogMem = new CmdMemAllocation();
			CmdRam cmdRam = new CmdRam();

			if (communication.Read(cmdLogMem) != RxTx.LoggerResponse.LGR_OK)
			{
				return;
			}

            // Counts 2044-byte sample blocks plus the four command blocks: for example, LoggingMem
            // 40880 gives 40880 / 2044 + 4 = 24 blocks, so blocks 4 to 23 are scanned.
            int nTotalNumLogBlocks = Convert.ToInt32((cmdLogMem.LoggingMem /* Sample Memory */ / 2044) + 4 /*4 Command RAM blocks never used for logging*/);

			do 
			{
				cmdLogging.CVR = bytCVR;

                // The RAM address below uses the CVR held after this read; for example, CVR 1
                // gives 65578 and CVR 2 gives 65578 + 240 = 65818, each with a 64-byte bitmap
                // read.
                if ((enRetval = communication.Read(cmdLogging, cmdLogging.ReadNext(communication.CommandAdd))) == RxTx.LoggerResponse.LGR_OK)
				{
                    cmdRam.Address = Convert.ToUInt32(((cmdLogging.CVR /*block ID*/ - 1) * 240) + 65578);
                    cmdRam.Length = 64;

					if ((enRetval = communication.Read(cmdRam)) == RxTx.LoggerResponse.LGR_OK)
					{
						fFirstBlock = false;
						for (int i = 0; i < arrbytBlockLinks.Length; i++)
						{
							arrbytBlockLinks[i] = cmdRam.Data[i];
						}

                        // Block n is in use when bit n % 8 of bitmap byte n / 8 is set; for
                        // example, block 12 is bit 4 of byte 1.
                        for (int nFixRamBlockID = 4/*Command RAM are at block 0,1,2,3*/; nFixRamBlockID < nTotalNumLogBlocks; nFixRamBlockID++)
						{
                            // Each used block after the first is linked from the previous used
                            // block: with blocks 5, 9 and 12 set, the links written are 5→9 and
                            // 9→12, and 5 is kept as the first block.
                            if (((Convert.ToInt32(arrbytBlockLinks[nFixRamBlockID / 8]) & (1 << (nFixRamBlockID % 8)))) != 0)
							{
								if (fFirstBlock == true)
								{
                                    cmdRam.LoggingMemoryBlockLink(sPreviousBlock, Convert.ToInt16(nFixRamBlockID));
                                    
                                    if (communication.Set(cmdRam) != RxTx.LoggerResponse.LGR_OK)
									{
										// Leaves only the block scan; enRetval is unchanged, so
										// the walk still goes on to the cyclic check and the next
										// CVR.
										break;
									}
								}
								else
								{
									fFirstBlock = true;
                                    sFirstBlock = Convert.ToInt16(nFixRamBlockID);
								}

                                sPreviousBlock = Convert.ToInt16(nFixRamBlockID);
							}
						}

                        // Cyclic logging functions write at the end a 'NextBlock' address,
						// which has to be replaced with the first's block ID
                        if ((cmdLogging.LogParam & 3) == (int)enLogFuncMode.LOG_CYCLIC)
                        {
                            // The low two bits of LogParam give the logging mode; in cyclic mode
                            // the last used block is linked back to the first, for example 12→5.
                            cmdRam.LoggingMemoryBlockLink(sPreviousBlock, sFirstBlock);

                            enRetval = communication.Set(cmdRam);
                        }

                        // Advances to the next logging function only after the bitmap read
                        // succeeded; any failed read leaves enRetval non-OK, which ends the walk.
                        bytCVR++;
					}
				}
			} while (enRetval == RxTx.LoggerResponse.LGR_OK);
		}

        /// <summary>
        /// Reads the logger's event ring buffer from the oldest to the current position, 15 events
        /// per request, and appends each 8-byte record to EventLog for the given slave. It then
        /// adds program-readback system events, but only if the status read succeeded.
        /// </summary>
        private enComms ReadEventLog(int Slave)
        {
            CmdEventStatus eventStatusCmd = new CmdEventStatus();
            CmdEventData eventDataCmd = new CmdEventData();
            enComms retVal = enComms.COMMS_NO_ERR;

            if (communication.Read(eventStatusCmd) == RxTx.LoggerResponse.LGR_OK)
            {
                // When the buffer has wrapped, the count is current + EventCount − oldest: for
                // example, EventCount 100, oldest 90 and current 10 give 10 + 100 − 90 = 20
                // events.
                int EventsToRead = (int)eventStatusCmd.CurrentEvent;
                if (eventStatusCmd.OldestEvent > eventStatusCmd.CurrentEvent)
                {
                    EventsToRead += (int)eventStatusCmd.EventCount;
                }
                int nTotalEventsToRead = EventsToRead - (int)eventStatusCmd.OldestEvent;

                if (this.ProgressBarUpdate != null)
                {
                    const int nLCDWaitCount = 20;
                    #region Increase wait count, so that the indefinite progress bar has enough time to spin on the LCD
                    // The progress range is the event count plus 20 extra steps, so 20 events give
                    // a maximum of 40.
                    int steps = (int)(nLCDWaitCount + nTotalEventsToRead);
                    #endregion
                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srReadingEventLog")));
                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, steps.ToString()));
                }
                // An empty buffer skips all data reads, which also keeps the modulo by EventCount
                // below from dividing by zero.
                if (eventStatusCmd.EventCount > (ulong)0)
                {
                    ulong nCurrentEvent = eventStatusCmd.OldestEvent;
                    while (nCurrentEvent != eventStatusCmd.CurrentEvent)
                    {
                        eventDataCmd.EventPosition = nCurrentEvent;
                        eventDataCmd.NumEvents = 15;

                        if (communication.Read(eventDataCmd) != RxTx.LoggerResponse.LGR_OK)
                        {
                            retVal = enComms.COMMS_RDEVENT_ERR;
                            break;
                        }

                        for (int i = 0; i < eventDataCmd.NumEvents; i++)
                        {
                            byte[] arrbytEvent = new byte[8];
                            for (int count = 0; count < 8; count++)
                            {
                                // Event i occupies bytes i × 8 to i × 8 + 7 of the response; for
                                // example, the third event (i = 2) is bytes 16 to 23.
                                arrbytEvent[count] = eventDataCmd.EventData[i * 8 + count];
                            }

                            EventLog.AppendData(Slave, this, ref arrbytEvent);

                            if (UpdateCommsProgress() == false)
                            {
                                retVal = enComms.COMMS_ABORTED;
                                break;
                            }
                        }
                        if (retVal == enComms.COMMS_ABORTED)
                        {
                            break;
                        }

                        // Moves the read position on by the batch size and wraps it at EventCount:
                        // for example, 90 + 15 = 105 becomes 5 with 100 slots.
                        nCurrentEvent += eventDataCmd.NumEvents;
                        nCurrentEvent %= eventStatusCmd.EventCount;
                    }

                    // End of reading events, if we were to keep on reading
					// the pointer would have been changed again, so a read with NumEvents = 0 is sent
                    eventDataCmd.EventPosition = (nCurrentEvent + 1) % eventStatusCmd.EventCount;
                    eventDataCmd.NumEvents = 0;
                    communication.Read(eventDataCmd);
                }
            }
            else
            {
                return enComms.COMMS_RDEVENT_ERR;
            }

            // Runs on success, abort or a failed data read alike; only a failed status read
            // returns before it.
            WriteSystemEventToEventLog(SystemEventState.ProgrammedButtonPressSystemEvent);

            return retVal;
        }
    
        public void WriteSystemEventToEventLog(SystemEventState a_enSystemEventState)
        {
            // Adds one program-readback entry, carrying the channel number and the given state,
            // for each loggable digital channel whose application is flow meter, pulse only or
            // pressure meter; analogue channels and other applications add nothing.
            foreach (Channel objChannel in LoggChannel)
            {
                if (CanLog(objChannel))
                {
                    if (objChannel.ChannelType == enChanType.CHANTYPE_DIGITAL)
                    {
                        if (((objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.APP_FLOW_METER) ||
                            (objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.APP_PULSE_ONLY) ||
                            (objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.APP_PRESSURE_METER)))
                        {
                            EventLogEntry objEventLogEntry = new EventLogEntry();
                            objEventLogEntry.PopulateProgramReadbackEvent(objChannel.ChannelNum, a_enSystemEventState);

                            EventLogEntry objOppEventLogEntry = new EventLogEntry();

                            EventLog.EventLogEntries.Add(objEventLogEntry);
                        }
                    }
                }
            }
        }

        private enComms ReadbackNewData(int a_intSlave, CmdDateTime cmdTime, DialogResult dlgres)
        {
            CmdReadLogData cmd = new CmdReadLogData();
            int i, j;
            RxTx.LoggerResponse enRetval = RxTx.LoggerResponse.LGR_OK;

            // For each channel of the slave up to CHANNEL_ANA1 and each logging function up to
            // FUNC_TOTAL, reads the logged values or derives them, then passes them to
            // SaveLoggedData. Functions with no measurement or phantom interval that are not
            // derived are skipped.
            for (j = 0; j <= (int)enChanNum.CHANNEL_ANA1; j++)
            {
                uint nValuesPerBlock;
                Channel loggChan = LoggChannel[j + a_intSlave * 3];

                for (i = 0; i <= (int)enLogFuncType.FUNC_TOTAL; i++)
                {
                    if (loggChan.m_objLoggerData[i].MeasurementInterval != 0 || loggChan.m_objLoggerData[i].PhantomMeasurementInterval != 0 || loggChan.Derived((enLogFuncType)i))
                    {
                        // Derived functions need no comms: their values are computed from function
                        // 0 of the same channel and the event log.
                        if (loggChan.Derived((enLogFuncType)i))
                        {
                            loggChan.DeriveValues(EventLog, loggChan.m_objLoggerData[0], loggChan.m_objLoggerData[i]);
                        }
                        else
                        {

                            cmdLogging = new DataLogging();
                            cmdLogging.CVR = (byte)loggChan.GetLoggingFuncCVR(i);
                            // LR_NODATA skips just this function, and the continue also bypasses
                            // the abort check below; any other failure ends the whole readback
                            // with COMMS_RDLOGFUNC_ERR.
                            if ((enRetval = communication.Read(cmdLogging)) != RxTx.LoggerResponse.LGR_OK)
                            {
                                if (enRetval != RxTx.LoggerResponse.LR_NODATA)
                                {
                                    return enComms.COMMS_RDLOGFUNC_ERR;
                                }
                                continue;
                            }

                            // When the caller answered Yes, a logger time more than one interval
                            // away from PC time is moved by whole intervals: for interval 60,
                            // logger 1000 and PC 1250, diff 250 → 4 × 60 = 240, giving 1240; for
                            // PC 750, diff −250 → −240, giving 760.
                            if (dlgres == DialogResult.Yes)
                            {
                                int nInterval = (int)PLUtility.Instance.IndexToMeasInt(Convert.ToInt32(cmdLogging.MeasureInt));
                                if (nInterval > 0)
                                {
                                    if (Math.Abs((int)(cmdLogging.CurDateTime - cmdTime.PC)) > nInterval)
                                    {
                                        int diff = (int)(cmdTime.PC - cmdLogging.CurDateTime);
                                        diff /= nInterval;
                                        diff *= nInterval;
                                        int newTime = (int)cmdLogging.CurDateTime;
                                        newTime += diff;
                                        cmdLogging.CurDateTime = (uint)newTime;
                                    }
                                }
                            }

                            cmdLogging.LoggedData.CVR = cmdLogging.CVR;

                            // A function with a zero measurement interval reads no data and saves
                            // nothing.
                            if (cmdLogging.MeasureInt != 0)
                            {
                                TempData tempData = new TempData();

                                // The start position and the number of values to read come from
                                // cmd once CalcStartPos has been given the function header and the
                                // Start/End range.
                                CalcStartPos(cmdLogging, cmd, Convert.ToUInt32(Start), Convert.ToUInt32(End));
                                cmdLogging.LoggedData.Position = cmd.StartPos;

                                byte bytTempLogParam = cmdLogging.LogParam;
                                byte bytDataSize = cmdLogging.LoggedData.ValueSize = GetDataSize(bytTempLogParam);

                                // The value size code sets how many values one request asks for:
                                // code 0 → 120, code 1 → 60, any other code → 30.
                                switch (bytDataSize)
                                {
                                    case 0:
                                        nValuesPerBlock = 120;
                                        break;
                                    case 1:
                                        nValuesPerBlock = 60;
                                        break;
                                    default:
                                        nValuesPerBlock = 30;
                                        break;
                                }

                                enChanType enChannelType = loggChan.ChannelType;
                                int nSourceAppIndex;
                                if (enChannelType == enChanType.CHANTYPE_DIGITAL)
                                {
                                    nSourceAppIndex = (int)loggChan.DigSensor.ApplicationInt;
                                }
                                else
                                {
                                    nSourceAppIndex = (int)loggChan.AnaSensor.ApplicationInt;
                                }
                                string channelName = PLUtility.Instance.IndexToApplicationName(enChannelType, nSourceAppIndex);

                                if (this.ProgressBarUpdate != null)
                                {
                                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, channelName));
                                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "0"));
                                    // The name variable is reused for the progress maximum,
                                    // counted in requests: for example, 1000 values at 60 per
                                    // request gives 16, since integer division drops the
                                    // remainder.
                                    channelName = Convert.ToString(cmd.ValuesToRead / nValuesPerBlock);
                                    this.ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, channelName));
                                }

                                while (enRetval == RxTx.LoggerResponse.LGR_OK && cmd.ValuesToRead > 0)
                                {
                                    if (cmd.ValuesToRead > nValuesPerBlock)
                                    {
                                        cmdLogging.LoggedData.NumValues = Convert.ToByte(nValuesPerBlock);
                                    }
                                    else
                                    {
                                        cmdLogging.LoggedData.NumValues = (byte)cmd.ValuesToRead;
                                    }

                                    bytTempLogParam = cmdLogging.LogParam;
                                    // In mode 3 the buffer wraps at ValueCount, so a request is
                                    // clipped at the buffer end; for example, ValueCount 500,
                                    // position 480 and a 60-value request give 20 values, and the
                                    // position then returns to 0. Otherwise the request is clipped
                                    // at CurPos.
                                    if ((bytTempLogParam & 7) == 3)
                                    {
                                        if ((cmdLogging.LoggedData.NumValues + cmdLogging.LoggedData.Position) > cmdLogging.ValueCount)
                                        {
                                            cmdLogging.LoggedData.NumValues = (byte)(cmdLogging.ValueCount - cmdLogging.LoggedData.Position);
                                        }
                                    }
                                    else
                                    {
                                        if ((cmdLogging.LoggedData.NumValues + cmdLogging.LoggedData.Position) > cmdLogging.CurPos)
                                        {
                                            cmdLogging.LoggedData.NumValues = (byte)(cmdLogging.CurPos - cmdLogging.LoggedData.Position);
                                        }
                                    }

                                    // A failed read leaves enRetval non-OK, which ends the loop
                                    // and returns COMMS_RDDATA_ERR after it; the progress check
                                    // still runs once for that pass.
                                    if ((enRetval = communication.Read(cmdLogging.LoggedData)) == RxTx.LoggerResponse.LGR_OK)
                                    {
                                        tempData.AppendData(cmdLogging.LoggedData.Data, cmdLogging.LoggedData.NumValues, cmdLogging.LoggedData.ValueSize, Convert.ToUInt32(cmdLogging.LoggedData.DtTm));

                                        cmd.ValuesToRead -= (uint)cmdLogging.LoggedData.NumValues;
                                        cmdLogging.LoggedData.Position += cmdLogging.LoggedData.NumValues;

                                        if (((Convert.ToInt32(cmdLogging.LogParam) & 7) == 3) && cmdLogging.LoggedData.Position >= cmdLogging.ValueCount)
                                        {
                                            cmdLogging.LoggedData.Position = 0;
                                        }
                                    }

                                    if (UpdateCommsProgress() == false)
                                    {
                                        return enComms.COMMS_ABORTED;
                                    }
                                }
                                if (enRetval == RxTx.LoggerResponse.LGR_OK)
                                {
                                    // After all data has been read, a zero-count read is sent; in
                                    // mode 3, when the position has wrapped to 0 and OldestPos is
                                    // non-zero, it is sent at the last index instead.
                                    cmdLogging.LoggedData.NumValues = 0;
                                    if (((Convert.ToInt32(cmdLogging.LogParam) & 7) == 3) && cmdLogging.LoggedData.Position == 0 && cmdLogging.OldestPos != 0)
                                    {
                                        cmdLogging.LoggedData.Position = cmdLogging.ValueCount - 1; //Index starts at zero
                                    }

                                    enRetval = communication.Read(cmdLogging.LoggedData);
                                }
                                if (enRetval != RxTx.LoggerResponse.LGR_OK)
                                {
                                    return enComms.COMMS_RDDATA_ERR;
                                }
                                SaveLoggedData(loggChan, cmdLogging, i, tempData);   //readback channel specific
                            }
                        }

                        if (UpdateCommsProgress() == false)
                        {
                            return enComms.COMMS_ABORTED;
                        }
                    }
                }
            }

            return enComms.COMMS_NO_ERR;
        }


        /// <summary>
        /// Gets old style config info
        /// </summary>
        /// <returns></returns>
        private enComms ReadOldConfig()
        {
            // The analogue block is read only when the digital block read succeeded; the first
            // error code is returned.
            enComms retVal = enComms.COMMS_NO_ERR;

            if ((retVal = ReadDigInfo()) == enComms.COMMS_NO_ERR)
            {
                retVal = ReadAnaInfo();
            }

            return retVal;
        }

        private enComms ReadDigInfo()
        {
            CmdHostDigitalInfo cmdInfo = new CmdHostDigitalInfo();
            int i, j, k;
            enComms nRetval = enComms.COMMS_NO_ERR;

            // Reads one digital host block and walks the channels with j, while i indexes the
            // block's entries. Available channels become digital and take the entry's sensor type
            // and FCAL, with Application cast to FlowMeter. Every visited channel has the
            // intervals of its first four logging functions cleared.
            if (communication.Read(cmdInfo) == RxTx.LoggerResponse.LGR_OK)
            {
                i = j = 0;
                for (; j < this.MaxPrimeLogChannels; j++)
                {
                    if (LoggChannel[j].ChannelAvailable)
                    {
                        LoggChannel[j].ChannelType = enChanType.CHANTYPE_DIGITAL;
                        LoggChannel[j].DigSensor.SensorType = cmdInfo.Digital[i].Sensor;
                        ((FlowMeter)LoggChannel[j].DigSensor.Application).FCAL = cmdInfo.Digital[i].Calib;
                    }

                    for (k = 0; k < 4; k++)
                    {
                        LoggChannel[j].m_objLoggerData[k].MeasurementInterval = 0;
                    }

                    // After the CHANNEL_DIG1B or CHANNEL_DIG2B index, the next channel index is
                    // passed over, while i still advances by one entry per pass.
                    if (j == (int)enChanNum.CHANNEL_DIG1B || j == ((int)enChanNum.CHANNEL_DIG2B))
                    {
                        j++;
                    }

                    i++;
                }

                // One progress step is counted for the whole digital block, and only when the read
                // succeeded.
                if (UpdateCommsProgress() == false)
                {
                    nRetval = enComms.COMMS_ABORTED;
                }
            }
            else
            {
                nRetval = enComms.COMMS_DIGINFO_ERR;
            }

            return nRetval;
        }

        private enComms ReadAnaInfo()
        {
            CmdHostAnalogueInfo cmdInfo = new CmdHostAnalogueInfo();
            int i = 0;
            // Asks for two analogue blocks; for the single-channel logger types the starting index
            // is set to ANALOGUE_CHANNEL_1, and other types keep the command's default index.
            int NumBlocks = 2;
            enComms nRetval = enComms.COMMS_NO_ERR;

            // Single Channel PrimeLogs always read block 1, Dual Channel PrimeLogs read two
            if ((LoggerType == enLoggerType.PrimeLog) || (LoggerType == enLoggerType.PrimeLog_1PM) || (LoggerType == enLoggerType.PrimeLog_1A))
            {
                cmdInfo.Index = CmdHostInfo.enHostBlock.ANALOGUE_CHANNEL_1;
            }

            cmdInfo.BlockNumber = NumBlocks;
            if (communication.Read(cmdInfo) == RxTx.LoggerResponse.LGR_OK)
            {
                foreach (Channel loggChan in LoggChannel)
                {
                    // Only ANA1 and ANA2 are handled; block entries are used in order, and i
                    // advances only for available channels, so an unavailable ANA1 lets ANA2 take
                    // entry 0.
                    if (loggChan.ChannelNum != (int)enChanNum.CHANNEL_ANA1 && loggChan.ChannelNum != (int)enChanNum.CHANNEL_ANA2)
                    {
                        continue;
                    }
                    if (loggChan.ChannelAvailable)
                    {
                        int nIndex = cmdInfo.Analogue[i].Sensor;	// 2, 7, 17
                        int nPLIndex;
                        if (loggChan.ChannelNum == (int)enChanNum.CHANNEL_ANA2)
                        {
                            // The sensor type comes from GetRealSensorIndex for the channel
                            // position, not from the block; the block's sensor value is used only
                            // to decide the range scaling below.
                            nPLIndex = GetRealSensorIndex(2);
                        }
                        else
                        {
                            nPLIndex = GetRealSensorIndex(1);
                        }

                        loggChan.ChannelType = enChanType.CHANTYPE_ANALOGUE;
                        loggChan.AnaSensor.SetSensor(nPLIndex);
                        // A scaled entry stores calibration in hundredths, so Calib 250 becomes
                        // 2.5; an unscaled entry is used as is.
                        loggChan.AnaSensor.Sensor.PCAL = /*NoDPs*/(Convert.ToBoolean(Convert.ToInt32(cmdInfo.Scaled[i])) ? (cmdInfo.Analogue[i].Calib / 100.0f) : cmdInfo.Analogue[i].Calib);
                        loggChan.AnaSensor.Sensor.Range = cmdInfo.Analogue[i].Range;
                        // For sensor values 2 and 17 the stored range is divided by 1000, so 5000
                        // becomes 5; ground level is always stored in hundredths.
                        if (nIndex == 2/*pres*/ || nIndex == 17/*depth*/)
                        {
                            loggChan.AnaSensor.Sensor.Range = loggChan.AnaSensor.Sensor.Range / 1000.0f;
                        }
                        loggChan.AnaSensor.Sensor.GroundLevel = cmdInfo.Analogue[i].GroundLevel / 100.0f;
                        loggChan.AnaSensor.Sensor.Offset = cmdInfo.Analogue[i++].ZeroReading;
                    }
                    // All logging-function intervals of both analogue channels are cleared,
                    // whether or not the channel is available.
                    foreach (LoggerData logginData in loggChan.m_objLoggerData)
                    {
                        logginData.MeasurementInterval = 0;
                    }
                }
            }
            else
            {
                nRetval = enComms.COMMS_ANAINFO_ERR;
            }

            // The progress step is counted even after a failed read, and an abort overrides
            // COMMS_ANAINFO_ERR.
            if (UpdateCommsProgress() == false)
            {
                nRetval = enComms.COMMS_ABORTED;
            }

            return nRetval;
        }

        /// <summary>
        /// Used by read config
        /// </summary>
        private enComms ReadPhoneNumbers()
        {
            int i = 0;
            string strOne = "";
            enComms nRetVal = enComms.COMMS_NO_ERR;

            // Fills each slot of PhoneNumbersToDial with one command per index; the first failed
            // read stops the loop and leaves the later slots unchanged. No progress step is
            // counted.
            for (i = 0; i < this.PhoneNumbersToDial.Length; i++)
            {
                CmdPhoneNum cmd = new CmdPhoneNum();
                cmd.Index = i;

                if (communication.Read(cmd) != RxTx.LoggerResponse.LGR_OK)
                {
                    nRetVal = enComms.COMMS_RDPHONENUM_ERR;
                    break;
                }

                strOne = "";
                for (int j = 0; j < cmd.PhoneNumber.Length; j++)
                {
                    // Each byte becomes the character with the same code, so 0xFF padding becomes
                    // '\xff' and is then trimmed along with trailing CR and LF; for example,
                    // "12\r" followed by two 0xFF bytes becomes "12".
                    strOne = strOne + Convert.ToChar(cmd.PhoneNumber[j]);
                }
                PhoneNumbersToDial[i] = strOne.TrimEnd(new char[] { '\xff', '\r', '\n', '\xff' });
            }

            return nRetVal;
        }


        private bool ReadHostBlock(DalleRex.PrimeLogComms.Command command)
        {
            // Maps the logger's response to a bool: true only for LGR_OK, so the caller cannot
            // tell which failure occurred.
            RxTx.LoggerResponse commandResponse = communication.Read(command);
            if (commandResponse == RxTx.LoggerResponse.LGR_OK)
            {
                return true;
            }

            return false;
        }

        private enComms ReadNewConfig()
        {
            // Reads the notes, survey test and survey location host blocks, then the analogue and
            // digital channel blocks, and passes each channel block's raw data to UnPackData with
            // its index. The first failed read returns COMMS_RDHOST_ERR without a progress step.
            enComms nRetVal = enComms.COMMS_NO_ERR;
            CmdHostNotes cmdHostNotes = new CmdHostNotes();
            CmdHostSurveyTest cmdHostSurveyTest = new CmdHostSurveyTest();
            CmdHostSurveyLocation cmdHostSurveyLocation = new CmdHostSurveyLocation();

            if (ReadHostBlock(cmdHostNotes))
            {
                this.Notes = cmdHostNotes.Notes;
            }
            else
            {
                return enComms.COMMS_RDHOST_ERR;
            }

            if (ReadHostBlock(cmdHostSurveyTest))
            {
                this.TestName = cmdHostSurveyTest.TestName;
                this.Node = cmdHostSurveyTest.Node;
            }
            else
            {
                return enComms.COMMS_RDHOST_ERR;
            }

            if (ReadHostBlock(cmdHostSurveyLocation))
            {
                this.DMA = cmdHostSurveyLocation.DMA;
                this.GridRefEast = cmdHostSurveyLocation.GridRefEast;
                this.GridRefNorth = cmdHostSurveyLocation.GridRefNorth;
            }
            else
            {
                return enComms.COMMS_RDHOST_ERR;
            }


            foreach (CmdHostInfo.enHostBlock singleAnalogueChannelByte in CmdHostInfo.AnalogueChannelIndices)
            {
                bool readBytes = true;

                // block 9 (channel index 1) only exists in 4 channel & 2Channel-Dual Logger logger modes
                if (singleAnalogueChannelByte == CmdHostInfo.enHostBlock.ANALOGUE_CHANNEL_1)
                {
                    // The analogue channel count comes from ReadLogInfo, which is why ReadConfig
                    // reads log info before site info.
                    readBytes = m_intNumAnalogueChannels > 1;
                }

                if (readBytes)
                {
                    CmdHostAnalogueInfo commandPacket = new CmdHostAnalogueInfo();
                    commandPacket.Index = singleAnalogueChannelByte;
                    if (ReadHostBlock(commandPacket))
                    {
                        UnPackData(singleAnalogueChannelByte, commandPacket.Data);
                    }
                    else
                    {
                        return enComms.COMMS_RDHOST_ERR;
                    }
                }
            }

            foreach (CmdHostInfo.enHostBlock singleDigitalChannelByte in CmdHostInfo.DigitalChannelIndices)
            {
                bool readBytes = true;

                // blocks 7 and 8 only exist in 2 channel Logger modes
                if (singleDigitalChannelByte == CmdHostInfo.enHostBlock.DIGITAL_CHANNEL_2 || singleDigitalChannelByte == CmdHostInfo.enHostBlock.DIGITAL_CHANNEL_4)
                {
                    // The same channel-count gate is applied to the DIGITAL_CHANNEL_2 and
                    // DIGITAL_CHANNEL_4 blocks, using the digital count from ReadLogInfo.
                    readBytes = m_intNumDigitalChannels > 1;
                }

                if (readBytes)
                {
                    CmdHostDigitalInfo commandPacket = new CmdHostDigitalInfo();
                    commandPacket.Index = singleDigitalChannelByte;
                    if (ReadHostBlock(commandPacket))
                    {
                        UnPackData(singleDigitalChannelByte, commandPacket.Data);
                    }
                    else
                    {
                        return enComms.COMMS_RDHOST_ERR;
                    }
                }
            }

            // A single progress step is counted for the whole new-layout read, once every block
            // has been read.
            if (UpdateCommsProgress() == false)
            {
                nRetVal = enComms.COMMS_ABORTED;
            }

            return nRetVal;
        }
        #endregion
    }
}
