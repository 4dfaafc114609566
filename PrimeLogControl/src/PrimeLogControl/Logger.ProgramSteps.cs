/*
 * Performs the individual steps of programming and querying a data logger: battery checks and
 * battery logging setup, reading sensor calibration registers, clearing memory, syncing the clock,
 * sending sensor configuration and sample rates, reserving event memory and storing phone numbers.
 * Each step exchanges commands through the shared communication object and turns any reply other
 * than ACK into its own enComms error. After most exchanges it calls UpdateCommsProgress, and a
 * false return becomes COMMS_ABORTED. Channel settings come from LoggChannel, where a block of
 * three entries holds digital A, digital B and the analog sensor, and SetSensorConfig sends the
 * sample table before the sensor command.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Resources;
using DalleRex.PrimeLogControl;
using DalleRex.PrimeLogControl.Sensors;
using DalleRex.CommonLib;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	public partial class Logger
	{ 
        /// <summary>
        /// Reads the three battery ADC counts (entries 1, 2 and 3, on CVRs 18 to 20) and converts
        /// the logger battery to volts. It can warn when that voltage is below the configured low
        /// level, then re-enables battery logging and, if battery events are on, sets low-voltage
        /// triggers. Failures while reading return at once. Failures while enabling logging or
        /// triggers are only recorded in result, so every channel is still attempted. An abort from
        /// UpdateCommsProgress returns immediately.
        /// </summary>
        private enComms CheckBatteryStatus(bool Program, int iBatteryNum, bool a_blnShowMessage)
        {
            DataLogging logging = new DataLogging();
            CmdEventTrigger TriggerCommand = new CmdEventTrigger();
            BatteryNVR batt_NVR = new BatteryNVR();
            CmdNVR cmdNVR = new CmdNVR();
            cmdNVR.Clear();
            CmdCVR cmdCVR = new CmdCVR();
            float battVal = 0;
            enComms result = enComms.COMMS_NO_ERR;
            // Starts true and is only cleared by a computed voltage, so when the logger count
            // matches the value skipped below, the warning path still runs with battVal at 0.
            bool LowBatt = true;
            long voltAdcCount = 0;

			// When not programming, each battery channel first has its logging stopped and a
			// trigger command sent, and any non-ACK returns at once.
			if (!Program)
            {
                //
                // reset battery logging to be safe
                for (byte channel = 18; channel <= 20; channel++)
                {
                    if (communication.Set(logging, logging.Stop(channel, communication.CommandAdd)) != RxTx.LoggerResponse.ACK)
                        return enComms.COMMS_SETLOGFUNC_ERR;
                    if (!UpdateCommsProgress())
                        return enComms.COMMS_ABORTED;

                    // The same TriggerCommand is reused for every channel with only CVR changed,
                    // and it is reused again later for the low-voltage triggers.
                    TriggerCommand.CVR = channel;
                    if (communication.Set(TriggerCommand) != RxTx.LoggerResponse.ACK)
                        return enComms.COMMS_SETEVENT_ERR;
                    if (!UpdateCommsProgress())
                        return enComms.COMMS_ABORTED;
                }
            }

            // Get the battery levels
            // Kick off ADC
            logging.Init(18);
            // Init(18) prepares the logging settings; the same object is then resent with CVR set
            // to 19 and 20, so all three channels get identical settings.
            if (communication.Set(logging) != RxTx.LoggerResponse.ACK)
                return enComms.COMMS_SETBATT_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            logging.CVR = 19;
            if (communication.Set(logging) != RxTx.LoggerResponse.ACK)
                return enComms.COMMS_SETBATT_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;
            logging.CVR = 20;
            if (communication.Set(logging) != RxTx.LoggerResponse.ACK)
                return enComms.COMMS_SETBATT_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            //
            // read the counts
            Thread.Sleep(1000);
            // After a one-second pause, 12 bytes of stored data are read into batt_NVR before the
            // counts are converted.
            batt_NVR.Address = 412;
            batt_NVR.Length = 12;
            if (communication.Read(batt_NVR) != RxTx.LoggerResponse.ACK)
                return enComms.COMMS_RDNVR_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            // Reads the current values of CVRs 18, 19 and 20, and GetBatteryValue then picks entry
            // 1, 2 or 3 out of this reply.
            cmdCVR.Init(18, 19, 20);
            if (communication.Read(cmdCVR) != RxTx.LoggerResponse.ACK)
                return enComms.COMMS_RDCVR_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            // get the logger battery
            cmdCVR.GetBatteryValue(ref voltAdcCount, 1);
            // When the count equals this fixed value, the battery is skipped. Only the logger
            // battery's voltage is kept in battVal and compared with LoggerLow.
            if (voltAdcCount != 2189591170L)
            {
                batt_NVR.SetBatteryValue(1);
                battVal = batt_NVR.BatteryState(voltAdcCount, 1);
                LowBatt = (battVal < m_objBatteryLevel.LoggerLow);
            }

            // get the modem battery
            cmdCVR.GetBatteryValue(ref voltAdcCount, 2);
            if (voltAdcCount != 2189591170L)
            {
                batt_NVR.SetBatteryValue(2);
                // The modem conversion is skipped when the stored Modem6V reads 65535.
                if (batt_NVR.Modem6V != 65535)
                    batt_NVR.BatteryState(voltAdcCount, 2);
            }

            // get the aux battery value
            cmdCVR.GetBatteryValue(ref voltAdcCount, 3);
            if (voltAdcCount != 2189591170L)
            {
                batt_NVR.SetBatteryValue(3);
                batt_NVR.BatteryState(voltAdcCount, 3);
            }

            // The warning needs both the caller's flag and the BatteryVoltage setting. Choosing OK
            // in the box returns COMMS_ABORTED, while Cancel carries on.
            if (a_blnShowMessage && Convert.ToBoolean(m_objBatteryLevel.BatteryVoltage))
            {
                if (LowBatt)
                {
                    string txt, caption;
                    txt = string.Format("{0} {1} {2} {3}", resourceManager.GetString("srLoggerBatteryVoltage"),
                                        battVal, resourceManager.GetString("srVolts"), ((LowBatt) ? "Low" : "OK"));
                    caption = resourceManager.GetString("srBatteryLow");
                    if (ModelessMessageBox.Show(txt, caption, MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                    {
                        return enComms.COMMS_ABORTED;
                    }
                }
            }

            // With battery events on, the channels are re-enabled with SamplePeriod 27, otherwise
            // with 0; the logging object still carries the other settings from Init(18).
            if (Convert.ToBoolean(m_objBatteryLevel.BatteryEvents))
                logging.SamplePeriod = 27;
            else
                logging.SamplePeriod = 0;

            //
            // Turn on battery logging
            logging.CVR = 18;
            // From here a non-ACK only records an error, so the remaining channels are still
            // enabled.
            if (communication.Set(logging) != RxTx.LoggerResponse.ACK)
                result = enComms.COMMS_SETLOGFUNC_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            logging.CVR = 19;
            if (communication.Set(logging) != RxTx.LoggerResponse.ACK)
                result = enComms.COMMS_SETLOGFUNC_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            logging.CVR = 20;
            if (communication.Set(logging) != RxTx.LoggerResponse.ACK)
                result = enComms.COMMS_SETLOGFUNC_ERR;
            if (!UpdateCommsProgress())
                return enComms.COMMS_ABORTED;

            //
            // setup battery trigger logging
            if (Convert.ToBoolean(m_objBatteryLevel.BatteryEvents))
            {
                TriggerCommand.CVR = 18;
                TriggerCommand.EventTrigger = 2;
                // Turns LoggerLow volts into an ADC count by straight-line interpolation between
                // the stored 3.6 V and 3.0 V counts. For example, Logger3_6V 3600, Logger3V 3000
                // and LoggerLow 3.3 give 3600 - 0.3 * 600 / 0.6 = 3300. Convert.ToInt16 rounds,
                // and it throws OverflowException outside the Int16 range.
                TriggerCommand.LowThreshold = Convert.ToInt16(batt_NVR.Logger3_6V - 
                                                    (3.6f - m_objBatteryLevel.LoggerLow) * (batt_NVR.Logger3_6V - batt_NVR.Logger3V) / 0.6f);
                if (communication.Set(TriggerCommand) != RxTx.LoggerResponse.ACK)
                    result = enComms.COMMS_SETEVENT_ERR;
                if (!UpdateCommsProgress())
                    return enComms.COMMS_ABORTED;

                TriggerCommand.CVR = 20;
                TriggerCommand.EventTrigger = 2;
                // Uses the same interpolation for the aux battery between its 9 V and 6 V counts.
                // Aux9V 900, Aux6V 600 and AuxLow 7 give 900 - 2 * 300 / 3 = 700. CVR 19 gets no
                // trigger.
                TriggerCommand.LowThreshold = Convert.ToInt16(batt_NVR.Aux9V -
                                                    (9 - m_objBatteryLevel.AuxLow) * (batt_NVR.Aux9V - batt_NVR.Aux6V) / 3);
                if (communication.Set(TriggerCommand) != RxTx.LoggerResponse.ACK)
                    result = enComms.COMMS_SETEVENT_ERR;
                if (!UpdateCommsProgress())
                    return enComms.COMMS_ABORTED;
            }
            
            // Any failure recorded while enabling logging or triggers is reported under the single
            // code COMMS_SETBATT_ERR.
            if (result != enComms.COMMS_NO_ERR)
                return enComms.COMMS_SETBATT_ERR;

            return enComms.COMMS_NO_ERR;
        }
		
		// Read the internal sensor register values
		private enComms ReadInternalValues(int a_intSlave)
		{
			// Works on the analog entry of the slave's block, index a_intSlave * 3 + 2 (slave 1
			// gives 5). The shared cmdNVR command is cleared once and then passed to every
			// register read.
			cmdNVR.Clear();
			enComms result = enComms.COMMS_NO_ERR;

			// The internal path casts the sensor to TransducerSensor without a check, so it needs
			// a transducer there. It reads amp gain, NonLin, PCal and transducer data in that
			// order and stops at the first code other than COMMS_NO_ERR.
			if(m_IsInternal)
			{
				Channel psAnaSens = LoggChannel[a_intSlave * 3 + 2];
				TransducerSensor sen = (TransducerSensor) psAnaSens.AnaSensor.Sensor;
				// update the sensor settings
				byte is8Bit = (m_Is8BitTransducer) ? (byte) 1 : (byte) 0;
				psAnaSens.AnaSensor.SensorInternal = true;
				// Bit 0 of SensorConfig carries the 8-bit flag. The mask keeps the other bits and
				// replaces bit 0, so 0x07 with a 16-bit transducer becomes 0x06.
				psAnaSens.AnaSensor.SensorConfig = (byte) ((psAnaSens.AnaSensor.SensorConfig & 0xFE) | is8Bit);

				// update the sensor
				if((result = ReadAmpGain(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
				{
					// The raw register gain is divided by 64 for an 8-bit transducer and by 4
					// otherwise, so a raw 1280 gives 20 or 320.
					if(m_Is8BitTransducer)
						sen.AmpGain /= 64;
					else
						sen.AmpGain /= 4;

					if((result = ReadNonLin(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
					{
						if((result = ReadPCal(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
						{
							result = ReadTransducer(LoggChannel[a_intSlave * 3 + 2], cmdNVR);
						}
					}
				}
			}
			else
			{
				// For an external sensor the reads depend on the type. A transducer gets only its
				// gain and has NonLinear zeroed. Any type not listed leaves result at COMMS_NO_ERR
				// without reading.
				LoggChannel[a_intSlave * 3 + 2].AnaSensor.SensorInternal = false;
				switch (LoggChannel[a_intSlave * 3 + 2].AnaSensor.Sensor.enType)
				{
					case enAnaSensType.SENSTYPE_TRANSDUCER:
						TransducerSensor snsr = (TransducerSensor) LoggChannel[a_intSlave * 3 + 2].AnaSensor.Sensor;

                        if ((result = ReadAmpGain(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
                        {
                            if (m_Is8BitTransducer)
                                snsr.AmpGain /= 64;
                            else
                                snsr.AmpGain /= 4;

                            snsr.NonLinear = 0;
                        }

						break;

					case enAnaSensType.SENSTYPE_VOLTAGE:
						if((result = ReadVoltageGain(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
						{
							if((result = ReadVoltageOffset(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
							{
								result = ReadVoltageImpedance(LoggChannel[a_intSlave * 3 + 2], cmdNVR);
							}
						}
						break;

					case enAnaSensType.SENSTYPE_CURRENT:
						if((result = ReadCurrentGain(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
						{
							if((result = ReadCurrentOffset(LoggChannel[a_intSlave * 3 + 2], cmdNVR)) == enComms.COMMS_NO_ERR)
							{
								result = ReadCurrentImpedance(LoggChannel[a_intSlave * 3 + 2], cmdNVR);
							}
						}
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// Each register reader sets the address and a length of 2 on the passed command, reads it,
		/// and either stores the 16-bit value in the sensor or returns its own read error. The
		/// progress check runs after the read in both cases, so an abort replaces a read error.
		/// </summary>
		private enComms ReadAmpGain(Channel a_objChannel, CmdNVR a_objLogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objLogNVR.Address = 426;
			a_objLogNVR.Length = 2;
			// Data[0] is the low byte: bytes 0x10 and 0x05 give 0x0510 = 1296.
			if(communication.Read(a_objLogNVR) == RxTx.LoggerResponse.ACK)
				a_objChannel.AnaSensor.Sensor.AmpGain = a_objLogNVR.Data[0] + (a_objLogNVR.Data[1] << 8);
			else
				result = enComms.COMMS_RDPRESK0_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		/// <summary>
		/// Unlike the other readers, this value is signed. BitConverter.ToInt16 reads the two bytes
		/// in the machine's byte order, and the result is divided by 256, rounded to two decimals
		/// with Decimal.Round's default to-even rule, and multiplied by 4096. Bytes 0x80, 0x01 on a
		/// little-endian machine give 384, then 1.5, then 6144. The sensor must be a
		/// TransducerSensor for the cast.
		/// </summary>
		private enComms ReadNonLin(Channel a_objChannel, CmdNVR a_objCmdNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objCmdNVR.Address = 452;
			a_objCmdNVR.Length = 2;
			if(communication.Read(a_objCmdNVR) == RxTx.LoggerResponse.ACK)
			{
				Int16 iAuxData = BitConverter.ToInt16(a_objCmdNVR.Data, 0);
				double dbTemp = (double) iAuxData / 256;
				Decimal decTemp = new Decimal(dbTemp);
				decTemp = Decimal.Round(decTemp, 2);
				((TransducerSensor) a_objChannel.AnaSensor.Sensor).NonLinear = Decimal.ToSingle(decTemp) * 4096;	
			}
			else
				result = enComms.COMMS_RDNONLIN_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		/// <summary>
		/// PCAL is the unsigned 16-bit value divided by 2.56, so a raw 256 gives about 100.
		/// </summary>
		private enComms ReadPCal(Channel a_objChannel, CmdNVR a_CmdLogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_CmdLogNVR.Address = 444;
			a_CmdLogNVR.Length = 2;
			if(communication.Read(a_CmdLogNVR) == RxTx.LoggerResponse.ACK)
				a_objChannel.AnaSensor.Sensor.PCAL = (float) (a_CmdLogNVR.Data[0] + (a_CmdLogNVR.Data[1] << 8)) / (float) 2.56;
			else
				result = enComms.COMMS_RDPCAL_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		/// <summary>
		/// The voltage readers cast the sensor to VoltageSensor and the current readers cast it to
		/// CurrentSensor, so each is only called for its matching type, as ReadInternalValues does.
		/// </summary>
		private enComms ReadVoltageGain(Channel a_objChannel, CmdNVR a_LogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_LogNVR.Address = 428;
			a_LogNVR.Length = 2;
			if(communication.Read(a_LogNVR) == RxTx.LoggerResponse.ACK)
				((VoltageSensor) a_objChannel.AnaSensor.Sensor).VoltGain = 
					Convert.ToUInt32(a_LogNVR.Data[0] + (a_LogNVR.Data[1] << 8));
			else
				result = enComms.COMMS_RDVOLTGAIN_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		private enComms ReadVoltageOffset(Channel a_objChannel, CmdNVR a_objLogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objLogNVR.Address = 432;
			a_objLogNVR.Length = 2;
			if(communication.Read(a_objLogNVR) == RxTx.LoggerResponse.ACK)
				((VoltageSensor) a_objChannel.AnaSensor.Sensor).VoltOffset = 
					Convert.ToUInt32(a_objLogNVR.Data[0] + (a_objLogNVR.Data[1] << 8));
			else
				result = enComms.COMMS_RDVOLTOFFSET_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		private enComms ReadVoltageImpedance(Channel a_objChannel, CmdNVR a_objLogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objLogNVR.Address = 430;
			a_objLogNVR.Length = 2;
			if(communication.Read(a_objLogNVR) == RxTx.LoggerResponse.ACK)
				((VoltageSensor) a_objChannel.AnaSensor.Sensor).VoltImpendance = 
					Convert.ToUInt32(a_objLogNVR.Data[0] + (a_objLogNVR.Data[1] << 8));
			else
				result = enComms.COMMS_RDVOLTIMP_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		private enComms ReadCurrentGain(Channel a_objChannel, CmdNVR a_objLogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objLogNVR.Address = 434;
			a_objLogNVR.Length = 2;
			if(communication.Read(a_objLogNVR) == RxTx.LoggerResponse.ACK)
				((CurrentSensor) a_objChannel.AnaSensor.Sensor).CurrentGain = 
					Convert.ToUInt32((a_objLogNVR.Data[0] + (a_objLogNVR.Data[1] << 8)));
			else
				result = enComms.COMMS_RDCURRGAIN_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}


		private enComms ReadCurrentOffset(Channel a_objChannel, CmdNVR a_objCmdNvr)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objCmdNvr.Address = 438;
			a_objCmdNvr.Length = 2;
			// The bytes are added as uint directly instead of through Convert.ToUInt32, giving the
			// same unsigned 16-bit value.
			if(communication.Read(a_objCmdNvr) == RxTx.LoggerResponse.ACK)
				((CurrentSensor) a_objChannel.AnaSensor.Sensor).CurrentOffset = 
					a_objCmdNvr.Data[0] + (uint) (a_objCmdNvr.Data[1] << 8);
			else
				result = enComms.COMMS_RDCURROFFSET_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		private enComms ReadCurrentImpedance(Channel a_objChannel, CmdNVR a_objLogNVR)
		{
			enComms result = enComms.COMMS_NO_ERR;

			a_objLogNVR.Address = 436;
			a_objLogNVR.Length = 2;
			if(communication.Read(a_objLogNVR) == RxTx.LoggerResponse.ACK)
				((CurrentSensor) a_objChannel.AnaSensor.Sensor).CurrentImpendence = 
					Convert.ToUInt32((a_objLogNVR.Data[0] + (a_objLogNVR.Data[1] << 8)));					
			else
				result = enComms.COMMS_RDCURRIMP_ERR;

			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		private enComms ClearLogMem()
		{
			enComms result = enComms.COMMS_NO_ERR;

			CmdLogInfo LogInfoCmd = new CmdLogInfo();
			// Sends a default CmdLogInfo. Progress is only updated after an ACK; a non-ACK returns
			// COMMS_CLRMEM_ERR.
			if(communication.Set(LogInfoCmd) != RxTx.LoggerResponse.ACK)
				result = enComms.COMMS_CLRMEM_ERR;
			else
			{
				if(!UpdateCommsProgress())
					result = enComms.COMMS_ABORTED;
			}

			return result;
		}

		/// <summary>
		/// Reads the logger's clock, and a failed read returns COMMS_SETTIME_ERR. A write is
		/// considered when syncing isn't Sync_Never or the logger time is below 0x00015180. It
		/// happens when intTimeBandSecs is 0 or when the absolute difference from the PC time
		/// exceeds it. With a band of 60, PC 1000 and logger 900 differ by 100, so the clock is
		/// written; with a band of 120 it is left alone.
		/// </summary>
		private enComms UpdateClock(enSync a_enUpdateClock, int intTimeBandSecs)
		{
			CmdDateTime cmdDateTime = new CmdDateTime();
			if(communication.Read(cmdDateTime) != RxTx.LoggerResponse.ACK)
				return enComms.COMMS_SETTIME_ERR;

			if(!UpdateCommsProgress())
				return enComms.COMMS_ABORTED;

			if((a_enUpdateClock != enSync.Sync_Never) || (cmdDateTime.Logger < 0x00015180))
			{
				cmdDateTime.PC = m_objJulianConversion.GetCurTimeLoggerFormat(0);
				if((intTimeBandSecs == 0) || (Convert.ToInt32(Math.Max(cmdDateTime.PC, cmdDateTime.Logger) - Math.Min(cmdDateTime.PC, cmdDateTime.Logger)) > intTimeBandSecs))
				{
					// Reads CVR 1 through the shared cmdLogging before the time write. The reply
					// is not checked, so a failure here does not stop the write.
					cmdLogging.CVR = 1;
					communication.Read(cmdLogging);
					
					// Write the new time to the logger
					if(communication.Set(cmdDateTime) != RxTx.LoggerResponse.ACK)
						return enComms.COMMS_SETTIME_ERR;

					if(!UpdateCommsProgress())
						return enComms.COMMS_ABORTED;
				}
			}

			return enComms.COMMS_NO_ERR;
		}

		// Logger function configuration
		private enComms SetSensorConfig(int intChannel, byte a_bytHWVersion)
		{
			// Sends one CmdSensor for a three-entry block: intChannel as digital A, intChannel + 1
			// as B and intChannel + 2 as the analog channel. Entries that can't log or have
			// nothing set leave their fields as constructed. SetSampleTable runs first, and its
			// failure is returned before any sensor settings are sent.
			enComms result = enComms.COMMS_NO_ERR;
			CmdSensor sensorCmd = new CmdSensor();

			if((result = SetSampleTable(a_bytHWVersion, intChannel)) != enComms.COMMS_NO_ERR)
				return result;

			if(CanLog(LoggChannel[intChannel]) && LoggingSet(LoggChannel[intChannel]))
			{
				sensorCmd.DigA = LoggChannel[intChannel].DigSensor.SensorConfig;
				sensorCmd.M1a = Convert.ToInt16(LoggChannel[intChannel].DigSensor.Application.m_usM1);
				sensorCmd.C1a = Convert.ToInt16(LoggChannel[intChannel].DigSensor.Application.m_usC1);
				// If Flow/Totalised then set Channel B
				if(LoggChannel[intChannel].DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.FLOW_TOTAL)
				{
					// For a flow-total A with a nonzero meter type, A's settings also fill the B
					// fields. A logging digital entry at intChannel + 1 overwrites them below, so
					// that order decides which wins.
					int meterType = PLUtility.Instance.IndexToMeterType(((FlowMeter)LoggChannel[intChannel].DigSensor.Application).SensorNumber);
					if (meterType != 0)
					{
						sensorCmd.DigB = LoggChannel[intChannel].DigSensor.SensorConfig;
						sensorCmd.M1b = Convert.ToInt16(LoggChannel[intChannel].DigSensor.Application.m_usM1);
						sensorCmd.C1b = Convert.ToInt16(LoggChannel[intChannel].DigSensor.Application.m_usC1);
					}
				}
			}
			if (CanLog(LoggChannel[intChannel + 1]) && LoggingSet(LoggChannel[intChannel + 1]) &&
				LoggChannel[intChannel + 1].ChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				sensorCmd.DigB = LoggChannel[intChannel + 1].DigSensor.SensorConfig;
				sensorCmd.M1b = Convert.ToInt16(LoggChannel[intChannel + 1].DigSensor.Application.m_usM1);
				sensorCmd.C1b = Convert.ToInt16(LoggChannel[intChannel + 1].DigSensor.Application.m_usC1);
			}
			if(CanLog(LoggChannel[intChannel + 2]) && LoggingSet(LoggChannel[intChannel + 2]))
			{
				// The sensor type, shifted left past the 8-bit flag in bit 0, is ORed into the
				// channel's own stored SensorConfig, not only into the command; a type value of 2
				// adds 0x04.
				LoggChannel[intChannel + 2].AnaSensor.SensorConfig |= (byte) (((byte) LoggChannel[intChannel + 2].AnaSensor.Sensor.enType) << 1);
				sensorCmd.Ana = LoggChannel[intChannel + 2].AnaSensor.SensorConfig;
			}
			if (communication.Set(sensorCmd) != RxTx.LoggerResponse.ACK)
				result = enComms.COMMS_SETSENS_ERR;

			// An abort reported here replaces a COMMS_SETSENS_ERR.
			if(!UpdateCommsProgress())
				result = enComms.COMMS_ABORTED;

			return result;
		}

		private bool LoggingSet(Channel a_objChannel)
		{
			// A digital channel with an EVENT, RPM or FLOW_RATE application counts as logging.
			// Otherwise some function from LOGFUNCTYPE_INSTANT to LOGFUNCTYPE_WAVEFORM needs a
			// nonzero real or phantom interval. It also needs either a real or phantom mode other
			// than LOG_NOTHING, or a derived value.
			bool blnRetStat = false;

			if (a_objChannel.DigSensor != null && a_objChannel.ChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				if ((a_objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.EVENT) ||
					(a_objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.RPM) ||
					(a_objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.FLOW_RATE))
				{
					blnRetStat = true;
				}
			}

			if (!blnRetStat)
			{
				for (int function = (int)enLogFuncType.LOGFUNCTYPE_INSTANT; function <= (int)enLogFuncType.LOGFUNCTYPE_WAVEFORM; function++)
				{
					if (((a_objChannel.m_objLoggerData[function].MeasurementInterval != 0) ||
						(a_objChannel.m_objLoggerData[function].PhantomMeasurementInterval != 0)) &&
						((a_objChannel.m_objLoggerData[function].LoggingMode != enLogFuncMode.LOG_NOTHING) ||
						(a_objChannel.m_objLoggerData[function].PhantomLoggingMode != enLogFuncMode.LOG_NOTHING) ||
						(a_objChannel.Derived((enLogFuncType)function))))
					{
						blnRetStat = true;
					}
				}
			}

			return blnRetStat;
		}

		//
		// set the sample rates in the logger
		private enComms SetSampleTable(byte a_bytHWVersion, int a_intChannel)
		{
			// Builds the rate table from any FLOW_TOTAL meters on A or on a digital B, where -1
			// marks no meter. Meter names are matched against resource strings. The table is sent
			// even when there is no meter, left as constructed.
			CmdSampleRateTable cmdSampleTable = new CmdSampleRateTable();
			
			int intMeterNumberA = -1;
			int intMeterNumberB = -1;
			// does channel a have a pulse sensor
			if (LoggChannel[a_intChannel].DigSensor.ApplicationInt ==
					CmdHostDigitalInfo.enDigApp.FLOW_TOTAL)
			{
				intMeterNumberA = ((FlowMeter)
					LoggChannel[a_intChannel].DigSensor.Application).SensorNumber;
			}
			// does channel b
			if (LoggChannel[a_intChannel + 1].ChannelType == enChanType.CHANTYPE_DIGITAL)
			{
				if (LoggChannel[a_intChannel + 1].DigSensor.ApplicationInt ==
					CmdHostDigitalInfo.enDigApp.FLOW_TOTAL)
				{
					intMeterNumberB = ((FlowMeter)
					LoggChannel[a_intChannel + 1].DigSensor.Application).SensorNumber;
				}
			}
			// if a pulse sensor exists on a or b then check the sample rate
			if (intMeterNumberA != -1 || intMeterNumberB != -1)
			{
				uint uiSampleRate = 0;
				// The checks run in order and the first match wins. The first group gives 256, and
				// the second gives 256 below hardware version 2 and 128 from version 2. The third
				// gives 128 and the fourth 512. Only the first two groups also test meter B, and
				// any other name leaves the rate at 0 and the table unchanged.
				if (PLUtility.Instance.FlowMeterName(intMeterNumberA) ==
					resourceManager.GetString("srSchlumbergerHF") || // HF
					PLUtility.Instance.FlowMeterName(intMeterNumberB) ==
					resourceManager.GetString("srSchlumbergerHF") ||
					PLUtility.Instance.FlowMeterName(intMeterNumberA) ==
					resourceManager.GetString("srPR7")) // PR7
				{
					uiSampleRate = 256;
				}
				else if (PLUtility.Instance.FlowMeterName(intMeterNumberA) ==
						resourceManager.GetString("srKentHRPPU100") ||
						PLUtility.Instance.FlowMeterName(intMeterNumberB) ==
						resourceManager.GetString("srKentHRPPU100")) // Kent
				{
					if (a_bytHWVersion < 2)
						uiSampleRate = 256;
					else
						uiSampleRate = 128;
				}
				else if (PLUtility.Instance.FlowMeterName(intMeterNumberA) ==
						resourceManager.GetString("srPrimeProbe2") ||
						PLUtility.Instance.FlowMeterName(intMeterNumberA) ==
						resourceManager.GetString("srPrimeMag")) // Prime Mag
				{
					uiSampleRate = 128;
				}
				else if (PLUtility.Instance.FlowMeterName(intMeterNumberA) ==
						resourceManager.GetString("srSocamMeineckeOD07")) // SOCAM
				{
					uiSampleRate = 512;
				}

				if (uiSampleRate != 0)
				{
					// A rate of 256 fills entries 0 and 1, 512 fills entries 0 to 2, and 128 fills
					// only entry 0.
					cmdSampleTable.SampleRate[0] = uiSampleRate;
					if (uiSampleRate == 256)
					{
						cmdSampleTable.SampleRate[1] = uiSampleRate;
					}
					else if (uiSampleRate == 512)
					{
						cmdSampleTable.SampleRate[1] = uiSampleRate;
						cmdSampleTable.SampleRate[2] = uiSampleRate;
					}

				}
			}
			if (communication.Set(cmdSampleTable) != RxTx.LoggerResponse.ACK)
				return enComms.COMMS_SETSAMP_ERR;

			if (!UpdateCommsProgress())
				return enComms.COMMS_ABORTED;

			return enComms.COMMS_NO_ERR;
		}

		private enComms GetAvailableMemory(int intSlave)
		{
			enComms result = enComms.COMMS_NO_ERR;
			// Reads into the shared cmdMemAllocation and stores the available amount in
			// m_ulMemAvailable before the progress check, so the value is kept even when the user
			// aborts.
			if (communication.Read(cmdMemAllocation) != RxTx.LoggerResponse.ACK)
				return enComms.COMMS_RDMEMALLOC_ERR;
			m_ulMemAvailable = cmdMemAllocation.Availablememory();
			
			if (!UpdateCommsProgress())
					result = enComms.COMMS_ABORTED;

			return result;
		}

		private enComms ReserveEventMemory(int intSlave, uint a_ulEventCount)
		{
			CmdEventCount cmdEventCnt = new CmdEventCount();

			// Sends a_ulEventCount in one CmdEventCount; a non-ACK returns COMMS_ALLOCEVENT_ERR.
			cmdEventCnt.Count = a_ulEventCount;
			if (communication.Set(cmdEventCnt) != RxTx.LoggerResponse.ACK)
				return enComms.COMMS_ALLOCEVENT_ERR;

			if (!UpdateCommsProgress())
				return enComms.COMMS_ABORTED;

			return enComms.COMMS_NO_ERR;
		}

        // Phone Numbers
		private enComms SetPhoneNumbers()
		{
            // Sends each entry of PhoneNumbersToDial as a CmdPhoneNum whose Index is its array
            // position, stopping at the first non-ACK. No progress update is made in this loop.
            for (int IndexPtr = 0; IndexPtr < PhoneNumbersToDial.Length; IndexPtr++)
            {
                string str = PhoneNumbersToDial[IndexPtr];
				byte[] PhoneNumbersToSet = new byte[PhoneNumbersToDial[IndexPtr].Length];
				int i;
				for(i = 0; i < PhoneNumbersToDial[IndexPtr].Length; i++)
				{
					// Each character becomes one byte of its code. Convert.ToByte throws
					// OverflowException for a character above U+00FF, and an empty number gives an
					// empty array.
					PhoneNumbersToSet[i] = Convert.ToByte(str[i]);
				}

				CmdPhoneNum cmdPhNum = new CmdPhoneNum(PhoneNumbersToSet);
				cmdPhNum.Index = IndexPtr;
				if (communication.Set(cmdPhNum) != RxTx.LoggerResponse.ACK)
					return enComms.COMMS_SETPHONENUM_ERR;
            }

			return enComms.COMMS_NO_ERR;
		}
	}
}
