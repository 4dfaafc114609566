/*
 * Reads a logger's sensor setup, logging functions, event triggers and flow totals over
 * `communication` into the `LoggChannel` and `DigOutput` arrays. It works out which part of each
 * function's circular value store to read, turns raw readings into calibrated user units, and
 * sizes stop-when-full memory. Channels are indexed as slave * 3 plus the channel within the
 * slave, and digital outputs as slave * 2 plus the output. Most device reads are followed by
 * `UpdateCommsProgress`, and a false result from it turns the outcome into COMMS_ABORTED. The
 * memory methods share `m_ulMemAvailable`, so they depend on the order `CalcStopWhenFullMemory`
 * calls them in.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Valmebex.SerialComms;

using DalleRex.PrimeLogComms;
using DalleRex.CommonLib;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
	public partial class Logger
	{
		/// <summary>
		/// One `CmdSensor` read covers three consecutive channels: two digital ones (A and B) and
		/// an analogue one at offset 2. The caller must pass a base index with index + 2 inside
		/// `LoggChannel`. The progress check runs even after a failed read, and an abort takes
		/// precedence over COMMS_RDSENS_ERR.
		/// </summary>
		enComms ReadSensorConfig(int a_intChannel)
		{
			CmdSensor cmdSensorConfig = new CmdSensor();

			enComms enRetVal = enComms.COMMS_NO_ERR;

			if (communication.Read(cmdSensorConfig) == RxTx.LoggerResponse.LR_SUCCESS )
			{
				if (LoggChannel[a_intChannel    ].ChannelAvailable) 
				{
					LoggChannel[a_intChannel    ].DigSensor.SensorConfig = cmdSensorConfig.DigA;
					LoggChannel[a_intChannel    ].DigSensor.Application.m_usM1 = Convert.ToUInt16(cmdSensorConfig.M1a);
					LoggChannel[a_intChannel    ].DigSensor.Application.m_usC1 = Convert.ToUInt16(cmdSensorConfig.C1a);
				}
				if (LoggChannel[a_intChannel + 1].ChannelAvailable) 
				{
					LoggChannel[a_intChannel + 1].DigSensor.SensorConfig = cmdSensorConfig.DigB;
					LoggChannel[a_intChannel + 1].DigSensor.Application.m_usM1 = Convert.ToUInt16(cmdSensorConfig.M1b);
					LoggChannel[a_intChannel + 1].DigSensor.Application.m_usC1 = Convert.ToUInt16(cmdSensorConfig.C1b);
				}			
				if (LoggChannel[a_intChannel + 2].ChannelAvailable)
				{
					// protect against out-of-range applications - change to transducer
					if ((cmdSensorConfig.Ana >> 1) > Convert.ToInt32(enSens.SENS_CURRENT) )
					{
						// The 0xF1 mask keeps bit 0 and bits 4–7 and clears bits 1–3, where the
						// application code sits; SENS_TRANSDUCER is then written into those bits,
						// shifted left by one.
						cmdSensorConfig.Ana = (byte)((cmdSensorConfig.Ana & 0xF1) | (Convert.ToInt32(enSens.SENS_TRANSDUCER) << 1));
					}

					LoggChannel[a_intChannel + 2].AnaSensor.SensorConfig = cmdSensorConfig.Ana;
				}
			}
			else
			{
				enRetVal = enComms.COMMS_RDSENS_ERR;
			}

			if (!UpdateCommsProgress()) 
			{return enComms.COMMS_ABORTED;}

			return enRetVal;
		}

		/// <summary>
		/// Walks the logging functions by CVR from 0 upward, one read each. It stops on a failed
		/// read, a zero measurement interval, an abort or an exception. `LastRead` ends up as the
		/// earliest of the current time and each function's next-position time, and it is written
		/// even when an exception occurred.
		/// </summary>
		enComms ReadLoggingFuncs(int intSlave)
		{
			enComms				enRetVal = enComms.COMMS_NO_ERR;
			RxTx.LoggerResponse	enResponse = RxTx.LoggerResponse.LR_NODATA;

			byte bytCVR = 0;

			uint ulReadTime = m_objJulianConversion.GetCurrentJulianTime();

			try
			{
				do
				{
					// calc position in logger's memory by the cvr
					cmdLogging.CVR = bytCVR;

					// The response is kept in `enResponse` because it drives the loop; a failed
					// read ends the loop after the progress check without setting an error code.
					if ((enResponse = communication.Read(cmdLogging, cmdLogging.ReadNext(communication.CommandAdd))) == RxTx.LoggerResponse.LR_SUCCESS)
					{
						// A zero interval ends the list; the break skips both the CVR increment
						// and the progress check.
						if (cmdLogging.MeasureInt == 0) 
						{
							break;
						}

						uint ulRVT = (uint)m_objJulianConversion.LoggerTimeToJulian(cmdLogging.TimeOfValue(cmdLogging.NextPos));

						if (ulRVT < ulReadTime)
						{
							ulReadTime = ulRVT;
						}

						long lngMi = cmdLogging.MeasureInt;

						// Function types above FUNC_TOTAL are mapped onto FUNC_AVERAGE, so only
						// types up to FUNC_TOTAL are used as the `m_objLoggerData` index.
						int intType = PLUtility.Instance.CVRToFuncType(cmdLogging.CVR);
						if (intType > Convert.ToInt32(enLogFuncType.FUNC_TOTAL))
						{
							intType = Convert.ToInt32(enLogFuncType.FUNC_AVERAGE);
						}

						// Example: slave 1 with CVR channel 2 gives index 1 * 3 + 2 = 5.
						int intChan = (intSlave * 3 + PLUtility.Instance.CVRToChannel(cmdLogging.CVR));

						LoggerData objLoggerData = LoggChannel[intChan].m_objLoggerData[intType];

						// The low three bits of LogParam carry the logging mode.
						int n = Convert.ToInt32(cmdLogging.LogParam)&0x07;

						// When the phantom mode is cyclic, only the phantom interval is updated,
						// and the stored interval and mode are left untouched.
						if (objLoggerData.PhantomLoggingMode == enLogFuncMode.LOG_CYCLIC)
						{
							objLoggerData.PhantomMeasurementInterval = Convert.ToInt32(lngMi);
						}
						else
						{
							objLoggerData.MeasurementInterval = Convert.ToInt32(lngMi);
							objLoggerData.LoggingMode = (enLogFuncMode)n;
						}

						// Start and stop times are converted to Julian only for start/stop mode.
						// Otherwise the previous values stay.
						if (objLoggerData.LoggingMode == enLogFuncMode.LOG_STARTSTOP)
						{
							objLoggerData.Start = (uint)m_objJulianConversion.LoggerTimeToJulian(cmdLogging.StartDateTime);
							objLoggerData.End = (uint)m_objJulianConversion.LoggerTimeToJulian(cmdLogging.StopDateTime);
						}

						bytCVR++;
					}
					if (!UpdateCommsProgress()) 
					{enRetVal = enComms.COMMS_ABORTED;break;}

				} while (enResponse == RxTx.LoggerResponse.LR_SUCCESS);

			}
			catch(Exception)
			{
				enRetVal = enComms.COMMS_RDLOGFUNC_ERR;
			}
			LastRead = ulReadTime;

			return enRetVal;
		}

		/// <summary>
		/// Runs two passes. The first reads channel event triggers for CVRs from EVENT_ENTRY_1 up
		/// to, but not including, EVENT_ENTRY_18. The second reads digital output triggers 0 to
		/// NUM_EVENTS - 1. A failed read is skipped without an error, so the result is either no
		/// error or COMMS_ABORTED. Channel events go into mEvent[0], and output trigger N goes into
		/// mEvent[N + 1].
		/// </summary>
		enComms ReadEvents(int intSlave)
		{
			CmdEventTrigger cmdEvent = new CmdEventTrigger();
			CmdOutputTrigger cmdOutput = new CmdOutputTrigger();

			enComms enRetVal = enComms.COMMS_NO_ERR;

			// This code is to read the event triggers
			for (int j=(int)enEventBlockNo.EVENT_ENTRY_1; j<(int)enEventBlockNo.EVENT_ENTRY_18; j++)
			{
				cmdEvent.CVR = Convert.ToByte(j);
				if (communication.Read(cmdEvent) == RxTx.LoggerResponse.LR_SUCCESS)
				{
					// Don't bother unpacking if the trigger is off
					if (cmdEvent.EventTrigger != (byte)enEventTrigger.EVENT_TRIGGER_OFF)
					{
						int Index = PLUtility.Instance.CVRToChannel(cmdEvent.CVR) + intSlave * 3;
						Channel objChan = LoggChannel[Index];

						int intType = PLUtility.Instance.CVRToFuncType(cmdEvent.CVR);
						if (intType > Convert.ToInt32(enLogFuncType.FUNC_TOTAL))
						{
							intType = Convert.ToInt32(enLogFuncType.FUNC_AVERAGE);
						}

						objChan.m_objLoggerData[intType].mEvent[0].UnPackEventBlock(cmdEvent, objChan);
					}
				}
				if (!UpdateCommsProgress()) 
				{enRetVal = enComms.COMMS_ABORTED;break;}
			}

			// This code is to read the output event triggers
			for (int j=0; j<(int)enDigOutputLine.NUM_EVENTS; j++)
			{
				cmdOutput.DigOut = Convert.ToByte(j);
				if (communication.Read(cmdOutput) == RxTx.LoggerResponse.LR_SUCCESS)
				{
					// Don't bother unpacking if the trigger is off
					if (cmdOutput.EventTrigger != (byte)enEventTrigger.EVENT_TRIGGER_OFF)
					{
						int Index = PLUtility.Instance.CVRToChannel(cmdOutput.CVR) + intSlave * 3;
						Channel objChan = LoggChannel[Index];

						int intType = PLUtility.Instance.CVRToFuncType(cmdOutput.CVR);
						if (intType > Convert.ToInt32(enLogFuncType.FUNC_TOTAL))
						{
							intType = Convert.ToInt32(enLogFuncType.FUNC_AVERAGE);
						}
								
						// Two outputs per slave; for example, slave 1 output 1 gives index 3.
						int OutputIndex = cmdOutput.DigOut + intSlave * 2;

						DigitalOutput objDigOutput = DigOutput[OutputIndex];

						LoggerData objLoggerData = objChan.m_objLoggerData[intType];

						objLoggerData.mEvent[cmdOutput.DigOut+1].UnPackOutputBlock(OutputIndex, 
							DigOutput[OutputIndex], cmdOutput, objChan);
					}
				}
				if (!UpdateCommsProgress()) 
				{enRetVal = enComms.COMMS_ABORTED;break;}
			}
			return enRetVal;
		}

		/// <summary>
		/// Acts only on digital channels whose application is flow, and leaves other channels
		/// untouched with no error.
		/// </summary>
		enComms ReadFlowTotal(Channel a_objChannel)
		{
			enComms enRetVal = enComms.COMMS_NO_ERR;

			if (a_objChannel.ChannelType == enChanType.CHANTYPE_DIGITAL && 
				a_objChannel.DigSensor.ApplicationInt == CmdHostDigitalInfo.enDigApp.APP_FLOW)
			{
				CmdCVR cmd = new CmdCVR();

				byte [] byCVR = new byte[1];

				// CVRs are numbered per slave, so channel numbers 3–5 are reduced by 3. For
				// example, channel 4 maps to 1.
				enChanNum Index = (a_objChannel.ChannelNum>2)?
					(enChanNum)a_objChannel.ChannelNum-3:
					(enChanNum)a_objChannel.ChannelNum;

				byCVR[0] = (byte)PLUtility.Instance.ChannelToCVR(Index, enLogFuncType.FUNC_TOTAL);
				
				cmd.Init(byCVR);

				if (communication.Read(cmd) != RxTx.LoggerResponse.LR_SUCCESS)
				{
					return enComms.COMMS_RDCVR_ERR;
				}

				if (!UpdateCommsProgress()) 
				{return enComms.COMMS_ABORTED;}

				// The four data bytes are assembled least significant first. For example, bytes 10
				// 00 00 00 give 16.
				uint uiCount = (uint)cmd.Data[0] + ((uint)cmd.Data[1]<<8)
					+ ((uint)cmd.Data[2]<<16) + ((uint)cmd.Data[3]<<24);

				double dblValue = 0;
				// A count equal to 0x82828282 is not calibrated, and the stored total stays 0.
				if (uiCount != 0x82828282)
				{
					dblValue = a_objChannel.CalValue( uiCount, false, false, (eCVRNumber)byCVR[0]);
				}

				((FlowMeter)a_objChannel.DigSensor.Application).FlowTotalIndex = dblValue;
			}
			return enRetVal;
		}

		/// <summary>
		/// Sets the read start position in the function's circular store. Both times zero starts at
		/// OldestPos; a start with no stop starts at NextPos; LogParam bit 0x10 set also starts at
		/// OldestPos. Otherwise the start is derived from the time window. Only that last case
		/// keeps its own `ValuesToRead` as a cap; in the other cases `CalcValuesToRead` replaces
		/// it.
		/// </summary>
		void CalcStartPos(DataLogging a_objCmdLogReadFunc, CmdReadLogData a_objReadData, uint a_untStart, uint a_untStop)
		{
			uint untNow, untValueForStart;
			uint untOldestWrite;

			bool blnCheckValues = false;

			if ((a_untStart == 0) && (a_untStop == 0))
			{
				a_objReadData.StartPos = a_objCmdLogReadFunc.OldestPos;

			}
			else if ((a_untStart != 0) && (a_untStop == 0))
			{
				a_objReadData.StartPos = a_objCmdLogReadFunc.NextPos;
			}
			else if (Convert.ToBoolean((enLogFuncMode)(a_objCmdLogReadFunc.LogParam & 0x10)))
			{
				a_objReadData.StartPos = a_objCmdLogReadFunc.OldestPos;
			}
			else
			{
				if (a_untStop == 0)
				{
					untNow = (uint) m_objJulianConversion.LoggerTimeToJulian(a_objCmdLogReadFunc.CurDateTime);
				}
				else
				{
					untNow = a_untStop;
				}

				uint untMi = (uint)PLUtility.Instance.IndexToMeasInt(a_objCmdLogReadFunc.MeasureInt);


				if (untMi == 0)
				{
					a_objReadData.ValuesToRead = 0;
					untValueForStart = 0;
				}
				else
				{
					// Example: start 1000, stop 1600, interval 60 gives (600 / 60) + 1 = 11
					// values. The second figure counts back from the logger's current time; with a
					// current time of 2000 it is (1000 / 60) + 1 = 17 positions.
					a_objReadData.ValuesToRead = ((untNow - a_untStart) / untMi) + 1;
					untValueForStart = ((uint) m_objJulianConversion.LoggerTimeToJulian(a_objCmdLogReadFunc.CurDateTime) - 
						a_untStart) / untMi + 1;
				}

				// Number of positions from oldest to current, wrapping at ValueCount. For example,
				// ValueCount 1000, CurPos 100 and OldestPos 900 give 200.
				if (a_objCmdLogReadFunc.CurPos >= a_objCmdLogReadFunc.OldestPos)
				{
					untOldestWrite = a_objCmdLogReadFunc.CurPos - a_objCmdLogReadFunc.OldestPos;
				}
				else
				{
					untOldestWrite = a_objCmdLogReadFunc.CurPos - a_objCmdLogReadFunc.OldestPos + 
						a_objCmdLogReadFunc.ValueCount;
				}

				// Clamped so the start never reaches further back than the oldest stored value.
				if (untValueForStart > untOldestWrite)
				{
					untValueForStart = untOldestWrite;
				}

				// Stepping back past position 0 wraps. For example, CurPos 10, 17 positions back
				// and ValueCount 1000 give 993.
				if (untValueForStart > a_objCmdLogReadFunc.CurPos)
				{
					a_objReadData.StartPos = a_objCmdLogReadFunc.CurPos + a_objCmdLogReadFunc.ValueCount - untValueForStart;
				}
				else
				{
					a_objReadData.StartPos = a_objCmdLogReadFunc.CurPos - untValueForStart;
				}
				blnCheckValues = true;
			}
			CalcValuesToRead(a_objCmdLogReadFunc, a_objReadData, blnCheckValues);
		}

		/// <summary>
		/// Counts the values from StartPos forward to CurPos, wrapping at ValueCount. In mode 3, a
		/// start that falls within the next few slots after CurPos is moved past them. With
		/// `a_blnCVMode` the count only caps the caller's `ValuesToRead`; otherwise it replaces it.
		/// </summary>
		void CalcValuesToRead(DataLogging a_objLogFunc, CmdReadLogData a_objReadData, bool a_blnCVMode)
		{
			uint		untNewestWrite,	untMinByCyclicMode;

			uint untCurPos			= a_objLogFunc.CurPos;
			uint untStartPos		= a_objReadData.StartPos;
			uint untValueCount		= a_objLogFunc.ValueCount;
			
			uint untMeasureInterval = Convert.ToUInt32(PLUtility.Instance.IndexToMeasInt(a_objLogFunc.MeasureInt));

			int intLPValue = Convert.ToInt32(Convert.ToInt32(a_objLogFunc.LogParam)&0x07);

			if (intLPValue == 3)
			{
				if ((long) untMeasureInterval < 60)
				{
					// With an interval under 60 the guard spans 60 / interval + 1 slots; for
					// example, an interval of 10 gives 7 slots. Otherwise it spans 2 slots.
					untMinByCyclicMode = untCurPos + ((60 / untMeasureInterval) + 1);
				}
				else
				{
					untMinByCyclicMode = untCurPos + 2;
				}

				if (untMinByCyclicMode >= untValueCount)
				{
					untMinByCyclicMode -= untValueCount;
				}
				// Both branches test whether the start lies in the wrapped span from CurPos to the
				// guard end, one for a guard end that wrapped past ValueCount and one for one that
				// did not.
				if (untStartPos > untCurPos)
				{
					if ((untMinByCyclicMode>untStartPos) || (untMinByCyclicMode<untCurPos))
					{
						untStartPos = untMinByCyclicMode;
					}
				}
				else
				{
					if ((untMinByCyclicMode>untStartPos) && (untMinByCyclicMode<untCurPos))
					{
						untStartPos = untMinByCyclicMode;
					}
				}
			}

			// Example: ValueCount 1000, CurPos 5 and start 990 give 1000 + 5 - 990 = 15.
			if (untCurPos >= untStartPos)
			{
				untNewestWrite = untCurPos - untStartPos;
			}
			else
			{
				untNewestWrite = untValueCount + untCurPos - untStartPos;
			}

			a_objReadData.StartPos = untStartPos;

			if (a_blnCVMode)
			{
				if (untNewestWrite < a_objReadData.ValuesToRead)
				{
					a_objReadData.ValuesToRead = untNewestWrite;
				}
			}
			else
			{
				a_objReadData.ValuesToRead = untNewestWrite;
			}
		}

		/// <summary>
		/// Returns bits 5–6 of LogParam as 0–3. For example, 0x45 masked to 0x40 and shifted gives
		/// 2.
		/// </summary>
		byte GetDataSize(byte LogParam)
		{
			LogParam &= 0x60;
			LogParam >>= 5;
			return LogParam ;
		}

		/// <summary>
		/// Raises the raw pressure data first, then converts `Readings` values to user units and
		/// appends them with the block's start time converted to Julian. The time-offset array is
		/// passed only when `ConvertToUnits` reports that time data was present.
		/// </summary>
		void SaveLoggedData(Channel a_objChannel, DataLogging a_objReadLogFunction, int a_intFuncType, TempData a_objData )
		{
			SaveDataBeforeDeriving(a_objChannel, a_intFuncType, a_objData);

			int intMI = a_objReadLogFunction.MeasureInt;

			double[] dblUserUnitValues = new double[a_objData.Readings];
			short[] shtTimeData = new short[a_objData.Readings];

			bool blnTimeData = ConvertToUnits(a_objChannel, 
				a_intFuncType, 
				a_objData.Data, 
				a_objData.Size,
				ref dblUserUnitValues, 
				ref shtTimeData, 
				a_objData.Readings);

			if (blnTimeData)
			{
				a_objChannel.m_objLoggerData[a_intFuncType].AppendData(ref dblUserUnitValues, shtTimeData,
					Convert.ToUInt32(m_objJulianConversion.LoggerTimeToJulian(a_objData.Start)), intMI,
					Convert.ToUInt32(a_objData.Readings));
			}
			else
			{
				a_objChannel.m_objLoggerData[a_intFuncType].AppendData(ref dblUserUnitValues, 
					Convert.ToUInt32(m_objJulianConversion.LoggerTimeToJulian(a_objData.Start)), intMI,
					Convert.ToUInt32(a_objData.Readings));
			}

		}

		/// <summary>
		/// Acts only for channel numbers 2 or 5 (the analogue offset used by `ReadSensorConfig`)
		/// carrying a transducer that measures flow. It builds a separate LoggingFunction from
		/// `CalPressureValue` results, in kPa for the pressure group and Celsius otherwise, and
		/// passes it to `DataRead` subscribers. Channel 5 is named 2 and channel 2 is named 1.
		/// </summary>
		void SaveDataBeforeDeriving(Channel a_objChannel, int FuncType, TempData a_objData)
		{
			if (a_objChannel.ChannelNum == 2 || a_objChannel.ChannelNum == 5)
			{
				if (a_objChannel.AnaSensor.Sensor.enType == enAnaSensType.SENSTYPE_TRANSDUCER && a_objChannel.MeasType == LoggingFunctionEnum.Flow)
				{
					JulianConversion objJC = new JulianConversion();

					LoggingFunction objLoggingFunction = new LoggingFunction();
					
					objLoggingFunction.SiteName = SiteName;
					objLoggingFunction.DataInterval = TimeSpan.FromSeconds(PLUtility.Instance.IndexToMeasInt(a_objChannel.m_objLoggerData[FuncType].MeasurementInterval));

					// gets a group of sensors
					sAppGroup.enAppGroup pgrp = PLUtility.Instance.SensorIndexToAppGroup(a_objChannel.AnaSensor.SensorIndex);
					if (pgrp == sAppGroup.enAppGroup.PressureGroup)
					{
						objLoggingFunction.Type = (LoggingFunctionType)LoggingFunctionEnum.Pressure;
						objLoggingFunction.DataUnits = new DataUnitsType(DataUnitsEnum.kPa);
					}
					else
					{
						objLoggingFunction.Type = (LoggingFunctionType)LoggingFunctionEnum.AirTemperature;
						objLoggingFunction.DataUnits = new DataUnitsType(DataUnitsEnum.Celsius);
					}

					objLoggingFunction.ReadingsType = (ReadingsType)(ReadingsTypeEnum)FuncType;
					objLoggingFunction.Name = string.Format("{0} {1}",objLoggingFunction.Type.ToString(), a_objChannel.ChannelNum == 5 ? 2 : 1);

					ArrayList	readings = new ArrayList();

					for (int i=0; i<a_objData.Data.Count; i++)
					{
						int intRawValue =  Convert.ToInt32(a_objData.Data[i]);
						
						double dataSetValue = a_objChannel.CalPressureValue(intRawValue, true, true);
						if (dataSetValue == FLOAT_NO_VALUE)
						{
							dataSetValue = LoggingFunction.NO_VALUE;
						}
						
						readings.Add(dataSetValue);
					}
					long lngJulian = objJC.LoggerTimeToJulian(a_objData.Start);
					DateTime objDate = objJC.JulianToDateTime(lngJulian);
					objLoggingFunction.AddLoggedDataBlock(objDate, readings, (DataUnitsEnum)objLoggingFunction.DataUnits);
					// With no subscribers the event is null and the block is dropped.
					if (DataRead != null)
						DataRead(this, objLoggingFunction);
				}
			}
		}

		/// <summary>
		/// Calibrates `a_intNValues` raw items in order. No-value, over-range and under-range
		/// markers become `LoggingFunction.NO_VALUE`. Both output arrays must hold at least that
		/// many entries. The result is true once any item carried time data, because
		/// `CalibrateValue` only ever sets the flag to true.
		/// </summary>
		bool ConvertToUnits(Channel a_objChannel, int a_intFuncType, ArrayList a_bytFrom, int a_intSize,
			ref double[] a_dblTo, ref short[] a_shtTimeto, int a_intNValues)
		{
			int i;
			int j = 0;
			double tmpValue=0.0;
			
			bool blnRetVal = false;

			int CVR = a_objChannel.GetLoggingFuncCVR(a_intFuncType);

			for (i=0; i<a_intNValues; i++)
			{

				 uint uiVal = Convert.ToUInt32(a_bytFrom[j++]);

				tmpValue = CalibrateValue(ref blnRetVal, a_intSize, a_objChannel, i, CVR, uiVal, a_intFuncType, ref a_shtTimeto);

				if (tmpValue == FLOAT_NO_VALUE || (tmpValue == FLOAT_OVER_RANGE) || (tmpValue == FLOAT_UNDER_RANGE))
				{
					a_dblTo[i] = LoggingFunction.NO_VALUE;
				}
				else
				{
					a_dblTo[i] = tmpValue;
				}
			}

			return blnRetVal;
		}

		/// <summary>
		/// Uses size 1, index 1 and function type 1. Any time value that is split off lands in the
		/// local two-element array and is discarded.
		/// </summary>
		public double CalibrateValue(Channel a_objChannel, int a_intCVR, uint a_intFrom)
		{
			short[] shtTimeTo = new short[2];
			bool blnTimeData = false;
			return CalibrateValue(ref blnTimeData, 1, a_objChannel, 1, a_intCVR, a_intFrom, 1, ref shtTimeTo);
		}

		/// <summary>
		/// The size code picks the decode: DATASIZE_1 is calibrated as is, and DATASIZE_2 is
		/// sign-extended from 16 bits. Any other size is a 32-bit word, whose upper half, for
		/// function types other than 3, is stored as a time value at `a_intIndex` while the lower
		/// half is calibrated. For example, 0x00050123 gives time 5 and value 0x123.
		/// </summary>
		public double CalibrateValue(ref bool a_blnTimeData, int a_intSize, Channel a_objChannel, int a_intIndex, int a_intCVR, uint a_intFrom, int a_intFuncType, ref short[] a_shtTimeto)
		{
			double tmpValue=0.0;
			short shtTmp=0;
			uint hdata = 0;

			int size = a_intSize;
			switch(size)
			{
				case (int)enLogFuncSize.DATASIZE_1:
					tmpValue = a_objChannel.CalValue(a_intFrom, true, true, (eCVRNumber)a_intCVR);
					break;

				case (int)enLogFuncSize.DATASIZE_2:
					// `Convert.ToUInt16` throws OverflowException if the raw value exceeds 0xFFFF.
					hdata = SignExtend(Convert.ToUInt16(a_intFrom));

					tmpValue = a_objChannel.CalValue( hdata, true, true, (eCVRNumber)a_intCVR);
					break;

				default:

					hdata = a_intFrom;
					if (a_intFuncType != 3)
					{
						shtTmp = Convert.ToInt16(hdata>>16);
						a_shtTimeto[a_intIndex] = shtTmp;
						hdata = Convert.ToUInt32(hdata & 0xffff);
						a_blnTimeData = true;
					}
					

					tmpValue = a_objChannel.CalValue(hdata, true, true, (eCVRNumber)a_intCVR);
					break;
			}
			return tmpValue;
		}

		/// <summary>
		/// Widens 16 bits to 32, filling the top two bytes with 0xFF when bit 15 is set. For
		/// example, 0xFFFE becomes 0xFFFFFFFE and 0x1234 becomes 0x00001234. Both `BitConverter`
		/// calls use the same byte order, so the result does not depend on endianness.
		/// </summary>
		private uint SignExtend(ushort a_ushtValue)
		{
			byte[] bytes = BitConverter.GetBytes(a_ushtValue);
			byte[] bytes2 = new byte [4];

			bytes2[0] = bytes[0];
			bytes2[1] = bytes[1];

			if(bytes2[1] > 0x7f)
			{
				bytes2[2] = bytes2[3] = 0xff;
			}
			else
			{
				bytes2[2] = bytes2[3] = 0x00;
			}

			return BitConverter.ToUInt32(bytes2, 0);
		}

		/// <summary>
		/// Starts from 120720 bytes. Integer division gives 754 days, and 754 * 8 = 6032 bytes are
		/// removed, leaving 114688. The cyclic and event steps then shrink `m_ulMemAvailable`, and
		/// the stop-when-full value counts for each parameter set are summed. Channels above 2
		/// belong to slave 1. The field is rewritten on every call.
		/// </summary>
		public uint CalcStopWhenFullMemory(int a_intChannel, int a_intLoggingFunc, bool a_bForceCyclicTime)
		{
			uint		ulReadings=0;
			uint		ulEventsPerDayCount=0;

			int			intSlave = (a_intChannel > 2 ? 1:0);

			DataLogging[] objLogFunc = new DataLogging[6];

			for (int i=0;i<objLogFunc.Length;++i)
			{
				objLogFunc[i] = new DataLogging();
			}

			m_ulMemAvailable = 120720;

			uint daysEventMemory = m_ulMemAvailable/160;	// divide by 160 bytes for each day
			m_ulMemAvailable -= daysEventMemory * 8;	// subtract the amount memory needed for a day

			m_ulMemAvailable = CalcNumCyclicBytesPerDay(intSlave, m_ulMemAvailable);

			ulEventsPerDayCount = CalcEventMemory(ref daysEventMemory);
		
			// subtract the memory for the events
			m_ulMemAvailable -= ulEventsPerDayCount;

			LoggerData objLoggingFunction = LoggChannel[a_intChannel].m_objLoggerData[a_intLoggingFunc];

			// The returned count bounds the loop and must not exceed the six entries allocated
			// above.
			int m_intLoggingFuncSetParams = Convert.ToInt32(LoggChannel[a_intChannel].GetLoggingFuncSetParams( a_intLoggingFunc, objLogFunc));

			for (int i=0;i<m_intLoggingFuncSetParams; i++)
			{
				ulReadings += CalcStopWhenFullVcnt(intSlave, objLogFunc[i], a_bForceCyclicTime);
			}
			return ulReadings;
		}

		/// <summary>
		/// Returns the event memory in bytes and updates the event count through the ref parameter.
		/// With no event functions it returns count * 8 unchanged. Example: count 754, memory
		/// 100000, 4 functions of which 1 is an event function gives 754 + 25000 / 8 = 3879. After
		/// removing the 2044-byte overhead the count is 3623, and 28984 bytes are returned.
		/// </summary>
		private uint CalcEventMemory(ref uint a_ulEventCount)
		{
			uint EMemToDayCountInBytes = a_ulEventCount*8;

			if (NumEventFunctions > 0)
			{
				// Update the count of events per function per day
				a_ulEventCount += (uint)(m_ulMemAvailable/TotalFunctions
				*NumEventFunctions)/8;

			// Take off the overhead (2044 bytes) then convert back to a count of events
				a_ulEventCount = (((a_ulEventCount*8)-2044)/8);

				EMemToDayCountInBytes = a_ulEventCount * 8;
			}
			return EMemToDayCountInBytes;
		}

		/// <summary>
		/// Only parameter sets with LogParam low bits equal to 2, or a forced cyclic time, give a
		/// nonzero count. Bytes per day (86400 * value size / interval seconds) are scaled by the
		/// slave's share of available memory. The result is rounded down to a multiple of 2044, at
		/// least 2044, and divided by the value size. Example: 2-byte values at 60 s give 2880;
		/// 100000 * 2880 / 5760 = 50000, which rounds to 49056 and yields 24528 values.
		/// </summary>
		private uint CalcStopWhenFullVcnt(int a_intSlave, DataLogging a_objLoggingFuncParams, bool a_bForceCyclicTime)
		{
			uint ulValue = 0;
			int[] ReadDataSize = {1, 2, 4};
			if ((a_objLoggingFuncParams.LogParam & 3) == 2 || a_bForceCyclicTime)
			{
				// The data size index must be 0–2 to select 1, 2 or 4 bytes.
				int cvr = PLUtility.Instance.CVRToDataSize(a_objLoggingFuncParams.CVR);
					// number of values

				ulValue = Convert.ToUInt32((86400L * ReadDataSize[cvr])/PLUtility.Instance.IndexToMeasInt(a_objLoggingFuncParams.MeasureInt));
				ulValue = Convert.ToUInt32((float)m_ulMemAvailable*(float)ulValue/(float)NumCyclicBytesPerDay[a_intSlave]);	
				ulValue -= (ulValue%2044);
				if (ulValue < 2044)
				{
					ulValue = 2044;
				}

				ulValue = ulValue/ Convert.ToUInt32(ReadDataSize[cvr]);
			}

			return ulValue;
		}

		/// <summary>
		/// Returns no error without connecting for non-transducer channels. Channel 2 selects the
		/// ANALOGUE1 host block, and any other channel selects ANALOGUE2. The serial link is
		/// disconnected once the steps after connection are done. The confirmation message appears
		/// only when auto-zero was not requested and every step succeeded.
		/// </summary>
		public enComms AutoCal(int a_intChannel, Logger a_objLogger, bool blnAutoZero)
		{			
			enComms enFuncRetVal = enComms.COMMS_NO_ERR;

			if (a_objLogger.LoggChannel[a_intChannel].AnaSensor.Sensor.enType != enAnaSensType.SENSTYPE_TRANSDUCER)
			{
				return enFuncRetVal;
			}

			if ( !communication.Serial.IsConnected )
			{
				communication.SetUpConnection(m_objSerialPortSettings);
				if ( !SerialConnect() )
				{
					return enComms.COMMS_COMMS_ERR;
				}
			}

			if (blnAutoZero)
			{
				enFuncRetVal = AutoZero(a_intChannel);
			}
			else
			{
				enFuncRetVal = enComms.COMMS_NO_ERR;
			}

			if (enFuncRetVal == enComms.COMMS_NO_ERR)
			{
				CmdHostInfo.enHostBlock enHostBlock = a_intChannel == 2 ? 
					(CmdHostInfo.enHostBlock)CmdHostInfo.enHostBlock.ANALOGUE1 : 
					(CmdHostInfo.enHostBlock)CmdHostInfo.enHostBlock.ANALOGUE2;

				enFuncRetVal = SetAnalogueHostInfo(enHostBlock);
			}

			communication.Serial.Disconnect();

			if (!blnAutoZero && enFuncRetVal == enComms.COMMS_NO_ERR)
			{
				LoggingFunctionEnum uom = LoggingFunctionEnum.None;
				DataUnitsType dataUnits = new DataUnitsType();

				Channel objCh = a_objLogger.LoggChannel[a_intChannel];

				objCh.GetUserUnits(ref uom, ref dataUnits);

				double dblBase = objCh.AnaSensor.Sensor.Offset;
				// The offset's magnitude is calibrated on cvr3, its sign is restored, and the
				// result is converted from base units to the user's units.
				double dblValue = objCh.CalValue((int)Math.Abs(objCh.AnaSensor.Sensor.Offset), false, false, eCVRNumber.cvr3);
				if (dblBase < 0)
				{
					dblValue *= -1;
				}

				dblValue = DataUnitsType.ConvertUnits(dblValue, (DataUnitsEnum)DataUnitsType.GetPrimeLogBaseUnits(uom), (DataUnitsEnum)dataUnits);

				// The doubled braces survive the first format, leaving "{0} {1} {2:F2} {3}" for
				// the message.
				string fmt = string.Format("{{0}} {{1}} {{2:F{0}}} {{3}}", 2);
				string s;

				string name = a_intChannel == 2 ? resourceManager.GetString("srAnalogue1") : resourceManager.GetString("srAnalogue2");;

				s = string.Format(fmt, name, resourceManager.GetString("srAutoZeroSuccessful"), (float)dblValue, dataUnits.ShortDescription);

				ModelessMessageBox.Show(s, resourceManager.GetString("srAutoZeroSetting"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			}
			return enFuncRetVal;
		}

		/// <summary>
		/// Produces one LoggingFunction per channel and function type that has a nonzero interval
		/// and at least one reading. `a_objReadingsType` needs an entry for each type up to
		/// FUNC_TOTAL. Names combine the function type, the slave number and a letter. For example,
		/// channel 4 gives "Type 2b", and channels 2 and 5 get no letter.
		/// </summary>
		public ArrayList GetLogData(ReadingsTypeEnum[] a_objReadingsType, string analogueName)
		{
			ArrayList arr = new ArrayList();
			JulianConversion objJC = new JulianConversion();

			for (int i= 0; i<Convert.ToInt32(enChanNum.NUM_CHANNELS); i++)
			{
				for (int j=0;j<= Convert.ToInt32(enLogFuncType.FUNC_TOTAL);j++)
				{
					int MI = LoggChannel[i].m_objLoggerData[j].MeasurementInterval;

					LoggingFunction objLoggingFunction = new LoggingFunction();

					ArrayList readings = new ArrayList();

					if (MI != 0)
					{
						for (int k=0; k<(long)LoggChannel[i].m_objLoggerData[j].Readings; k++)
						{
							readings.Add(LoggChannel[i].m_objLoggerData[j].GetReading(k));
						}
					}
					
					if (readings.Count != 0)
					{
						objLoggingFunction.SiteName = SiteName;
						arr.Add(objLoggingFunction);
						objLoggingFunction.DataInterval = TimeSpan.FromSeconds(PLUtility.Instance.IndexToMeasInt(MI));

						LoggingFunctionEnum objLFType = LoggChannel[i].m_objLoggerData[j].MeasurementType;
						objLoggingFunction.Type = (LoggingFunctionType)objLFType;

						// CVRs 1 and 6 without a derived total are labelled Pressure instead of
						// using the caller's readings type.
						if (((int)PLUtility.Instance.ChannelToCVR((enChanNum)i, (enLogFuncType)j) == 1 || (int)PLUtility.Instance.ChannelToCVR((enChanNum)i, (enLogFuncType)j) == 6) && !LoggChannel[i].Derived(enLogFuncType.FUNC_TOTAL))
						{
							// if this is temp and direct - convert it to pressure.
							objLoggingFunction.ReadingsType = (ReadingsType)ReadingsTypeEnum.Pressure;
						}
						else
						{
							objLoggingFunction.ReadingsType = (ReadingsType)a_objReadingsType[j];
						}

						string strFuncName = ((LoggingFunctionEnum)objLFType).ToString();
						// Channels 0–2 give 1 and channels 3–5 give 2.
						int iChanNum = i/3 + 1;
						string strChan = "";
						if (i == 0 | i == 3)
							strChan = "a";
						else if (i == 1 || i == 4)
							strChan = "b";

						objLoggingFunction.Name = strFuncName + " " + iChanNum.ToString() + strChan;

						if (LoggChannel[i].AnaSensor != null && LoggChannel[i].ChannelType == enChanType.CHANTYPE_ANALOGUE && LoggChannel[i].AnaSensor.ApplicationInt == enAnaApp.APP_FLOW)
						{
							objLoggingFunction.Name = analogueName + " " + objLoggingFunction.Name;
						}

						objLoggingFunction.DataUnits = LoggChannel[i].m_objLoggerData[j].MeasurementUnits;

						DateTime start = objJC.JulianToDateTime((long)LoggChannel[i].m_objLoggerData[j].Start);

						objLoggingFunction.AddLoggedDataBlock(start, readings, (DataUnitsEnum)objLoggingFunction.DataUnits);
					}
				}
			}
			return arr;
		}

		/// <summary>
		/// Connects by modem or serial as configured. It then reads `CmdLogInfo` as a check before
		/// sending the reset, and the reset's response is not checked. A failed check returns
		/// COMMS_CONNECT_ERR without resetting.
		/// </summary>
		public enComms FactoryReset()
		{
			enComms enRetVal = enComms.COMMS_NO_ERR;

			CmdLogInfo cmdInfo = new CmdLogInfo();
			CmdReset cmdReset = new CmdReset();

			if (!communication.Serial.IsConnected)
			{
				if (m_enCommsSetting == enCommsSettings.Modem)
				{
					if (!Connect())
					{
						return enComms.COMMS_CONNECT_ERR;
					}
				}
				else
				{
					communication.SetUpConnection(m_objSerialPortSettings);
					if (!SerialConnect())
					{
						return enComms.COMMS_CONNECT_ERR;
					}
				}
			}
				
			if (communication.Read(cmdInfo) != RxTx.LoggerResponse.LR_SUCCESS)
			{
				enRetVal = enComms.COMMS_CONNECT_ERR;
				communication.Serial.Disconnect();
			}
			else
			{
				communication.Read(cmdReset);
			}
			communication.Serial.Disconnect();
			return enRetVal;
		}
	}
}
