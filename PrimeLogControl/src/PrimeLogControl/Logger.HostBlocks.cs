/*
 * Converts a logger's per-channel host configuration blocks to and from the Logger's channel,
 * sensor and logging-function objects. UnPackDataDigital reads a digital block in a fixed order:
 * the measurement type, the application, the four logging functions' intervals and units, then the
 * fields of the chosen application, and finally works out the flow-meter configuration from the
 * catalogue. UnpackDataAnalogueSensor first settles which catalogue sensor is fitted, from the
 * block's sensor number, the logger's NVR, the range the block reports, or a dialog. It then fills
 * the channel in the same way. PackData writes back at the same m_int offsets, so both directions
 * depend on those offsets agreeing.
 */
using System;
using System.Windows.Forms;
using DalleRex.PrimeLogComms;
using DalleRex.PrimeLogControl.Sensors;



namespace DalleRex.PrimeLogControl
{
	public partial class Logger
	{
		/// <summary>
		/// Fills channel Channel from a digital block. The measurement type goes onto the channel
		/// first because each logging function copies it. The application value is stored before
		/// the switch on ApplicationInt, which decides which application fields are read.
		/// </summary>
		private void UnPackDataDigital(CmdHostInfo.enHostBlock a_enIndex, Byte[] a_bytSource, int Channel)
		{
			LoggerData objLogData = null;

			m_objChannel[Channel].SetMeasType((CommonData.LoggingFunctionEnum)(a_bytSource[m_intMeasType]));

			Sensors.DigitalSensor objDigitalSensor = GetDigSensor(Channel);
			objDigitalSensor.SetApplication((CmdHostDigitalInfo.enDigApp)a_bytSource[m_intApplication]);

			objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_AVERAGE);
			// A 0xff in the average function's interval byte marks cyclic logging, and its
			// interval is then stored as 0. For example, byte 5 gives fixed-interval index 5,
			// while byte 0xff gives cyclic with interval 0.
			objLogData.PhantomLoggingMode  = a_bytSource[m_intLoggingFunc1MI] == 0xff ? enLogFuncMode.LOG_CYCLIC : enLogFuncMode.LOG_FIXEDINTERVAL ;
			objLogData.MeasurementInterval = objLogData.PhantomLoggingMode == enLogFuncMode.LOG_CYCLIC ? 0 : Convert.ToInt32(a_bytSource[m_intLoggingFunc1MI]);
			objLogData.MeasurementType = m_objChannel[Channel].MeasType;			
			objLogData.MeasurementUnits = CommonData.DataUnitsType.FindPrimeLogDataUnit(objLogData.MeasurementType,a_bytSource[m_intLoggingFunc1Unit]);
	
			// Minimum and maximum take their interval index straight from the block. Only average
			// and total carry a unit byte.
			objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_MINIMUM) ;
			objLogData.MeasurementInterval = a_bytSource[m_intLoggingFunc2MI];
			objLogData.MeasurementType = m_objChannel[Channel].MeasType;

			objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_MAXIMUM) ;
			objLogData.MeasurementInterval = a_bytSource[m_intLoggingFunc3MI];
			objLogData.MeasurementType = m_objChannel[Channel].MeasType;

			objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_TOTAL ) ;
			objLogData.MeasurementInterval = a_bytSource[m_intLoggingFunc4MI];
			objLogData.MeasurementUnits = CommonData.DataUnitsType.FindPrimeLogDataUnit(objLogData.MeasurementType,a_bytSource[m_intLoggingFunc4Unit]);

			// Application values not listed here leave Application as it was.
			switch (objDigitalSensor.ApplicationInt )
			{
				case CmdHostDigitalInfo.enDigApp.APP_FLOWMETER:
					objDigitalSensor.Application = new FlowMeter();

					((FlowMeter) objDigitalSensor.Application).FCAL = BitConverter.ToSingle(a_bytSource,m_intFCAL);
					((FlowMeter) objDigitalSensor.Application).SamplePeriod = BitConverter.ToUInt32(a_bytSource,m_intSamplePeriod);
					((FlowMeter) objDigitalSensor.Application).LowFlows = a_bytSource[m_intLowFlows] == 1;

					objDigitalSensor.Application.m_usM1 = BitConverter.ToUInt16(a_bytSource,m_intM1);
					objDigitalSensor.Application.m_usC1 = BitConverter.ToUInt16(a_bytSource,m_intC1);

					// The flow-meter configuration is first looked up by the 16-bit sensor number
					// in the block. If that finds nothing or throws, for example when the block is
					// too short, the fallback below is used.
					bool blnFound = false ;

					try
					{
						Int16 SensorNumber = BitConverter.ToInt16(a_bytSource,m_intSensorNumber);
						Sensors.sFlowMeter fm = PLUtility.Instance.FlowMeterUsingSensorNumber(SensorNumber);

						if( fm != null )
						{
							((FlowMeter) objDigitalSensor.Application).SensorNumber = SensorNumber;
							objDigitalSensor.SensorConfig = fm.MeterConfig ;
							blnFound = true ;
						}
					}
					catch
					{}

					if(!blnFound)
					{			
						// Fallback that treats the single byte at offset 0x08 as a place in the
						// flow-meter catalogue. Because the high byte is forced to 0, sh is always
						// 0 to 255 and never negative. For example, byte 3 with at least four
						// meters takes meter 3's sensor number and configuration.
						int intVal = 0x08 ;

						try
						{
							byte[] buffer = new byte[2];

							buffer[0] = a_bytSource[intVal];
							buffer[1] = 0 ;

							short sh = BitConverter.ToInt16(buffer,0);
							// A place past the end of the catalogue leaves SensorNumber and
							// SensorConfig unchanged.
							if(sh < PLUtility.Instance.FlowMeter.Length)
							{
								((FlowMeter) objDigitalSensor.Application).SensorNumber = PLUtility.Instance.FlowMeter[sh].SensorNumber ;
								objDigitalSensor.SensorConfig = PLUtility.Instance.FlowMeter[sh].MeterConfig ;
							}
						}
						catch
						{}
					}				
					break;

				case CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE:
					objDigitalSensor.Application = new RainGauge();
					((RainGauge) objDigitalSensor.Application).HeightPerTip = BitConverter.ToSingle(a_bytSource,m_intHeightPerTip);

					objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_AVERAGE);
					// The rain gauge's average function gets an event on the digital-low edge that
					// watches the channel's state CVR. Channel%3 gives the channel's place within
					// its board, so channel 4 gives 1. ChannelToCVR returns 0 when there is no
					// entry.
					objLogData.mEvent[0].EventType  = enEventType.EVENT_DIGLOW ;
					objLogData.mEvent[0].cvr = (byte)PLUtility.Instance.ChannelToCVR((enChanNum) ((int) Channel%3),enLogFuncType.FUNC_STATE);

					// When the period start is positive, each function's Start moves to the next
					// whole interval after it. The interval comes from MeasurementInterval, or
					// from the phantom interval when that is 0. For example, start 1000 with
					// interval 300 gives 1000+300-100 = 1200. A start that is already a multiple,
					// such as 900, also moves on a full step, to 1200.
					int start = BitConverter.ToInt32(a_bytSource,m_intPeriodStart);
				
					if(start > 0)
					{
						// i runs over enLogFuncType values 0 to 3. An interval index that
						// IndexToMeasInt does not know gives 0, and that function's Start is left
						// alone.
						for(int i =0; i <= 3 ; i++)
						{
							objLogData = GetLoggerData(Channel ,(enLogFuncType) i) ;
							Int64 Interval = objLogData.MeasurementInterval > 0 ? PLUtility.Instance.IndexToMeasInt(objLogData.MeasurementInterval) : PLUtility.Instance.IndexToMeasInt(objLogData.PhantomMeasurementInterval) ;
							if( Interval > 0)
							{
								objLogData.Start = (uint)( start + Interval - (start % Interval));
							}

						}
					}
					break;

				case CmdHostDigitalInfo.enDigApp.APP_PUMP:
					objDigitalSensor.Application = new Pump();
					((Pump) objDigitalSensor.Application).ActiveHigh = a_bytSource[m_intActiveHigh] == 1;
					((Pump) objDigitalSensor.Application).FlowRate = BitConverter.ToSingle(a_bytSource,m_intFlowRate);

					objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_AVERAGE);
					// Pump events fire on both edges of the state CVR. Starts are rounded up
					// exactly as for the rain gauge.
					objLogData.mEvent[0].EventType = enEventType.EVENT_DIGBOTH ;
					objLogData.mEvent[0].cvr = (byte)PLUtility.Instance.ChannelToCVR((enChanNum) ((int) Channel%3),enLogFuncType.FUNC_STATE);

					int pumpStart = BitConverter.ToInt32(a_bytSource,m_intPeriodStart);
				
					if(pumpStart > 0)
					{
						for(int i =0; i <= 3 ; i++)
						{
							objLogData = GetLoggerData(Channel ,(enLogFuncType) i) ;
							Int64 Interval = objLogData.MeasurementInterval > 0 ? PLUtility.Instance.IndexToMeasInt(objLogData.MeasurementInterval) : PLUtility.Instance.IndexToMeasInt(objLogData.PhantomMeasurementInterval) ;
							if( Interval > 0)
							{
								objLogData.Start = (uint)( pumpStart + Interval - (pumpStart % Interval));
							}
						}
					}
					break;

				case CmdHostDigitalInfo.enDigApp.APP_OVERFLOW:
					objDigitalSensor.Application = new OverflowSensor();
					((OverflowSensor) objDigitalSensor.Application).ActiveHigh = a_bytSource[m_intActiveHigh] == 1;

					objLogData = GetLoggerData( Channel, enLogFuncType.FUNC_AVERAGE);
					// Overflow events also fire on both edges, with the same start rounding.
					objLogData.mEvent[0].EventType = enEventType.EVENT_DIGBOTH;
					objLogData.mEvent[0].cvr = (byte)PLUtility.Instance.ChannelToCVR((enChanNum) ((int) Channel%3),enLogFuncType.FUNC_STATE);

					int overflowStart = BitConverter.ToInt32(a_bytSource,m_intPeriodStart);
				
					if(overflowStart > 0)
					{
						for(int i =0; i <= 3 ; i++)
						{
							objLogData = GetLoggerData(Channel ,(enLogFuncType) i) ;
							Int64 Interval = objLogData.MeasurementInterval > 0 ? PLUtility.Instance.IndexToMeasInt(objLogData.MeasurementInterval) : PLUtility.Instance.IndexToMeasInt(objLogData.PhantomMeasurementInterval) ;
							if( Interval > 0)
							{
								objLogData.Start = (uint)( overflowStart + Interval - (overflowStart % Interval));
							}
						}
					}
					break;
			}	
		}
				
		/// <summary>
		/// The channel index is the block's value minus 4. An index outside m_objChannel throws,
		/// and the catch turns that into null, which UnpackDataAnalogueSensor treats as nothing to
		/// fill.
		/// </summary>
		private Channel GetChannel(CmdHostInfo.enHostBlock hostBlock)
		{
			try
			{
				return(m_objChannel[(int)hostBlock - 4 ]);
			}
			catch(Exception )
			{}

			return(null);
		}

		/// <summary>
		/// Does the same arithmetic as GetChannel but without the array lookup.
		/// UnpackDataAnalogueSensor only uses the result after GetChannel has returned a channel.
		/// </summary>
		private int GetChannelIndex(CmdHostInfo.enHostBlock hostBlock)
		{
			try
			{
				return((int)hostBlock - 4 );
			}
			catch(Exception )
			{}
			
			return(0);
		}

		private void UnpackDataAnalogueSensor(byte[] a_bytSource, Sensors.AnalogueSensor sensor,CmdHostInfo.enHostBlock hostBlock)
		{
			LoggerData objData = null;
			
			// Channel number handed to GetRealSensorIndex: 1 for Analogue2 and 2 otherwise.
			// GetRealSensorIndex maps 1 back to Analogue2 and anything else to Analogue1.
			int index = 2 ;
			if(hostBlock == CmdHostInfo.enHostBlock.Analogue2)
			{
				index = 1 ;
			}

			int intSensorIndex = -1 ;

			try
			{
				// Blocks newer than version 1 carry the sensor number, which becomes a catalogue
				// place, or -1 when unknown. Older blocks make the logger or the user identify the
				// sensor. On an exception the message is shown, and the raw byte at m_intSensor is
				// used as the place.
				if(Version > 1)
				{
					Int16 sensorNumber = BitConverter.ToInt16(a_bytSource,m_intSensorNumber) ;
					intSensorIndex = PLUtility.Instance.SensorNumberToIndex(sensorNumber,true);
				}
				else
				{
					intSensorIndex = GetRealSensorIndex(index);
				}
			}
			catch(Exception ex)
			{
				CommonLib.ModelessMessageBox.Show(ex.Message);
				intSensorIndex = a_bytSource[m_intSensor];
			}
			// The switch below reads the type of the sensor object that SetSensor installs. Its
			// casts to TransducerSensor, CurrentSensor and VoltageSensor rely on that type
			// matching.
			sensor.SetSensor(intSensorIndex);			

			Channel channel = GetChannel(hostBlock);
			int intChannel = GetChannelIndex(hostBlock);

			// An out-of-range block stops here after the sensor is already set. No logging data is
			// changed.
			if(channel == null)
			{
				return;
			}
	
			channel.SetMeasType((CommonData.LoggingFunctionEnum)(a_bytSource[m_intMeasType2]));
			sensor.SetApplication((enAnaApp)(a_bytSource[m_intApplication2]));

			switch(sensor.Sensor.enType)
			{
				case enAnaSensType.SENSTYPE_TRANSDUCER:
					sensor.Sensor.PCAL = BitConverter.ToSingle(a_bytSource,m_intPCal);
					sensor.Sensor.Offset = BitConverter.ToSingle(a_bytSource,m_intOffset);
					sensor.Sensor.GroundLevel = BitConverter.ToSingle(a_bytSource,m_intGroundLevel);
					// Range is taken from the block only for sensors that are not internal.
					// Internal sensors keep the range they already have.
					if(!sensor.SensorInternal)
					{
						sensor.Sensor.Range = BitConverter.ToSingle(a_bytSource,m_intRange);
					}
					((TransducerSensor)sensor.Sensor).NonLinear = BitConverter.ToSingle(a_bytSource,m_intNonLinear);
					break;
				case enAnaSensType.SENSTYPE_CURRENT:
					((CurrentSensor)sensor.Sensor).Offset = BitConverter.ToSingle(a_bytSource,m_intCurrOffset);
					((CurrentSensor)sensor.Sensor).MinScale = BitConverter.ToSingle(a_bytSource,m_intMinScale);
					((CurrentSensor)sensor.Sensor).FullScale = BitConverter.ToSingle(a_bytSource,m_intFullScale);
					break;
				case enAnaSensType.SENSTYPE_VOLTAGE:
					((VoltageSensor)sensor.Sensor).Offset = BitConverter.ToSingle(a_bytSource,m_intVoltOffset);
					((VoltageSensor)sensor.Sensor).MinScale = BitConverter.ToSingle(a_bytSource,m_intMinScale2);
					((VoltageSensor)sensor.Sensor).FullScale = BitConverter.ToSingle(a_bytSource,m_intFullScale2);
					break;
			}

            // Update our loggers
			objData = GetLoggerData(intChannel,enLogFuncType.FUNC_AVERAGE );
			// Uses the same 0xff cyclic rule as the digital block, read from the analogue offsets.
			objData.PhantomLoggingMode = a_bytSource[m_intLoggingFunc1MI2] == 0xff ? enLogFuncMode.LOG_CYCLIC : enLogFuncMode.LOG_FIXEDINTERVAL ;
			objData.MeasurementInterval = objData.PhantomLoggingMode == enLogFuncMode.LOG_CYCLIC ? 0 : a_bytSource[m_intLoggingFunc1MI2];
			objData.MeasurementType = channel.MeasType;
			objData.MeasurementUnits = CommonData.DataUnitsType.FindPrimeLogDataUnit(objData.MeasurementType,a_bytSource[m_intLoggingFunc1Unit2]);
	
			objData = GetLoggerData(intChannel,enLogFuncType.FUNC_MINIMUM );
			objData.MeasurementInterval = a_bytSource[m_intLoggingFunc2MI2];
			objData.MeasurementType = channel.MeasType;

			objData = GetLoggerData(intChannel,enLogFuncType.FUNC_MAXIMUM );
			objData.MeasurementInterval = a_bytSource[m_intLoggingFunc3MI2];
			objData.MeasurementType = channel.MeasType;

			objData = GetLoggerData(intChannel,enLogFuncType.FUNC_TOTAL );
			objData.MeasurementInterval = a_bytSource[m_intLoggingFunc4MI2];
			objData.MeasurementUnits = CommonData.DataUnitsType.FindPrimeLogDataUnit(objData.MeasurementType,a_bytSource[m_intLoggingFunc4Unit2]);

			// Builds the application object from its parameters in the block. Colour, turbidity,
			// volume and unlisted values leave Application unchanged.
			switch(sensor.ApplicationInt)
			{
				case enAnaApp.APP_PRESSURE:
					sensor.Application = new PressureApplication();
					break;
				case enAnaApp.APP_DEPTH:
					sensor.Application = new DepthApplication();
					break;
				case enAnaApp.APP_RECTWEIR:
					sensor.Application = new RectangularWeir(BitConverter.ToSingle(a_bytSource,m_intWidth),
						BitConverter.ToSingle(a_bytSource,m_intCrestHeight), BitConverter.ToSingle(a_bytSource,m_intMaxHead),
						BitConverter.ToSingle(a_bytSource,m_intMinHead) );
					break;
				case enAnaApp.APP_CONSTRECTWEIR:
					sensor.Application = new ConstrictedRectangularWeir(BitConverter.ToSingle(a_bytSource,m_intChannelWidth),
						BitConverter.ToSingle(a_bytSource,m_intNotchWidth), BitConverter.ToSingle(a_bytSource,m_intCrestHeight2),
						BitConverter.ToSingle(a_bytSource,m_intMaxHead2), BitConverter.ToSingle(a_bytSource,m_intMinHead2) );
					break;
				case enAnaApp.APP_VNOTCHWEIR:
					sensor.Application = new VNotchWeir(BitConverter.ToSingle(a_bytSource,m_intChannelWidth2),
						BitConverter.ToSingle(a_bytSource,m_intNotchAngle), BitConverter.ToSingle(a_bytSource,m_intCrestHeight3),
						BitConverter.ToSingle(a_bytSource,m_intMaxHead3), BitConverter.ToSingle(a_bytSource,m_intMinHead3) );
					break;
				case enAnaApp.APP_VENTURI:
					sensor.Application = new VenturiChannel(BitConverter.ToSingle(a_bytSource,m_intCoeffInVel),
						BitConverter.ToSingle(a_bytSource,m_intCoeffWallFric), BitConverter.ToSingle(a_bytSource,m_intChannelWidth3),
						BitConverter.ToSingle(a_bytSource,m_intMaxHead4), BitConverter.ToSingle(a_bytSource,m_intMinHead4) );
					break;
				case enAnaApp.APP_POLYNOMIAL:
					sensor.Application = new PolynomialFormula(BitConverter.ToSingle(a_bytSource,m_intA),
						BitConverter.ToSingle(a_bytSource,m_intB), BitConverter.ToSingle(a_bytSource,m_intC),
						BitConverter.ToSingle(a_bytSource,m_intD), BitConverter.ToSingle(a_bytSource,m_intN),
						BitConverter.ToSingle(a_bytSource,m_intMaxHead5), BitConverter.ToSingle(a_bytSource,m_intMinHead5) );
					break;
				case enAnaApp.APP_FLOW:
					sensor.Application = new FlowApplication();
					break;
				case enAnaApp.APP_TEMPERATURE:
					sensor.Application = new TemperatureApplication();
					break;
				case enAnaApp.APP_CHLORINE:
					sensor.Application = new ChlorineApplication();
					break;
				case enAnaApp.APP_REDOX:
					sensor.Application = new REDOXApplication();
					break;
				case enAnaApp.APP_PH:
					sensor.Application = new PHApplication();
					break;
				case enAnaApp.APP_DISSOLVED_OXYGEN:
					sensor.Application = new DissolvedOxygenApplication();
					break;
				case enAnaApp.APP_CONDUCTIVITY:
					sensor.Application = new ConductivityApplication();
					break;
				case enAnaApp.APP_COLOUR:
				case enAnaApp.APP_TURBIDITY:
				case enAnaApp.APP_VOLUME:
					break;
			}
		}
				
		/// <summary>
		/// Returns the catalogue place of the sensor the user picks. The result is 0 when there are
		/// no analogue channels, the dialog is cancelled or nothing is picked, and 0 is also the
		/// place of the first catalogue entry. The form is disposed only after Sensor is read,
		/// because Sensor reads the dialog's result and list selection.
		/// </summary>
		private int DisplayAnalogueSensors(int channel)
		{
			if( NumberAnalogueChannels > 0  )
			{
				AnalogueSensorsFrm frm = new AnalogueSensorsFrm(channel);
				frm.ShowDialog();
			
				Sensors.sAnalogueSensor sensor = frm.Sensor;
				frm.Dispose();

				if( sensor != null )
				{
					return(PLUtility.Instance.SensorNumberToIndex(sensor.SensorNumber,true)) ;
				}
			}
			
			return(0);
		}

		/// <summary>
		/// A logger that is not internal goes straight to the dialog. For an internal logger it
		/// reads the board's sensor configuration and the channel's analogue block. Only current or
		/// transducer kinds try the transducer lookup, and a result of -1 falls back to the dialog.
		/// SensorType comes from bits 1 to 3 of Ana, so Ana 0x02 gives 1 (Transducer) and 0x06
		/// gives 3 (Current).
		/// </summary>
		public int GetRealSensorIndex(int channel)
		{
			if(!m_IsInternal)
			{
				return DisplayAnalogueSensors(channel) ;
			}

			int index = -1 ;

			CmdSensor sensorCmd = new CmdSensor();
			communication.Read(sensorCmd );	

			CmdHostInfo.enHostBlock hostBlock ;
			if(channel==1)
				hostBlock = CmdHostInfo.enHostBlock.Analogue2 ;
			else
				hostBlock = CmdHostInfo.enHostBlock.Analogue1 ;

			CmdHostAnalogueInfo sensorInfo = new CmdHostAnalogueInfo();
			sensorInfo.Index = hostBlock ;

			communication.Read(sensorInfo );	

			switch(sensorCmd.SensorType)
			{
				case CmdSensor.enSensorType.Current :
				case CmdSensor.enSensorType.Transducer:
					index = GetRealTransducerSensorIndex(sensorInfo) ;
					break;
				
			}

			if(index == -1)
			{
				return DisplayAnalogueSensors(channel) ;
			}
			return index ;	
		}

		/// <summary>
		/// Reads one NVR byte at address 443. CmdNVR sends this as the request bytes 0xBB, 0x01,
		/// 0x01 (address low, address high, length). A nonzero byte is taken as a sensor number and
		/// turned into a catalogue place, which may be -1 if unknown. A zero byte or a failed read
		/// falls through to the range match.
		/// </summary>
		private int GetRealTransducerSensorIndex(CmdHostAnalogueInfo cmd)
		{
			int sensorNumber = 0 ;
			CmdNVR nvr = new CmdNVR();
			nvr.Address = 443 ;
			nvr.Length = 1;
			if(communication.Read(nvr) ==  RxTx.LoggerResponse.Ok )
			{
				sensorNumber = nvr.Data[0] ;
			}

			if(sensorNumber != 0)
			{
				return PLUtility.Instance.SensorNumberToIndex(sensorNumber,true) ;
			}


			// Returns the first catalogue transducer whose Range exactly equals the float at
			// m_intRange in the analogue block. It returns -1 when none matches.
			float fltRange = BitConverter.ToSingle(cmd.Data,m_intRange);

			foreach(sAnalogueSensor sensor in PLUtility.Instance.AnalogueSensor)
			{
				if( sensor.SensorType == enSens.SENS_TRANSDUCER && fltRange == sensor.Range)
				{
					return(PLUtility.Instance.SensorNumberToIndex(sensor.SensorNumber,true)) ;
				}
			}

			return(-1) ;			
		}

		/// <summary>
		/// Writes the objects into the caller's buffer at the offsets UnPackDataDigital and
		/// UnpackDataAnalogueSensor read, and returns that same array. Block kinds other than the
		/// four digital and two analogue ones come back unchanged.
		/// </summary>
		public byte[] PackData(CmdHostInfo.enHostBlock a_enIndex, Byte[] a_bytSource)
		{
			int intChannel;
			LoggerData objLogData = null;
			CommonData.JulianConversion objJulian = new CommonData.JulianConversion();

			switch(a_enIndex)
			{
				case CmdHostInfo.enHostBlock.Digital1:
				case CmdHostInfo.enHostBlock.Digital2:
				case CmdHostInfo.enHostBlock.Digital3:
				case CmdHostInfo.enHostBlock.Digital4:
					intChannel = Convert.ToInt32((int)a_enIndex - 4);
					Sensors.DigitalSensor objDigitalSensor = GetDigSensor(intChannel);

					a_bytSource[m_intMeasType] = Convert.ToByte(LoggChannel[intChannel].MeasType);
					a_bytSource[m_intApplication] = Convert.ToByte(Convert.ToInt32(objDigitalSensor.ApplicationInt));

					objLogData = GetLoggerData(intChannel, enLogFuncType.FUNC_AVERAGE);
					// The cyclic marker 0xff is written when PhantomMeasurementInterval is
					// nonzero; otherwise the measurement interval index is written.
					a_bytSource[m_intLoggingFunc1MI] = objLogData.PhantomMeasurementInterval != 0 ? Convert.ToByte(0xff) : Convert.ToByte(objLogData.MeasurementInterval);
					a_bytSource[m_intLoggingFunc1Unit] = Convert.ToByte(objLogData.MeasurementUnits.GetPrimeLogdataUnitIndex(objLogData.MeasurementType));

					objLogData = GetLoggerData(intChannel, enLogFuncType.FUNC_MINIMUM);
					a_bytSource[m_intLoggingFunc2MI] = Convert.ToByte(objLogData.MeasurementInterval);

					objLogData = GetLoggerData(intChannel, enLogFuncType.FUNC_MAXIMUM);
					a_bytSource[m_intLoggingFunc3MI] = Convert.ToByte(objLogData.MeasurementInterval);

					objLogData = GetLoggerData(intChannel, enLogFuncType.FUNC_TOTAL);
					a_bytSource[m_intLoggingFunc4MI] = Convert.ToByte(objLogData.MeasurementInterval);
					a_bytSource[m_intLoggingFunc4Unit] = Convert.ToByte(objLogData.MeasurementUnits.GetPrimeLogdataUnitIndex(objLogData.MeasurementType));

					// Only the current application's fields are written. Bytes used by other
					// applications keep whatever the buffer already held.
					switch(LoggChannel[intChannel].DigSensor.ApplicationInt)
					{
						case CmdHostDigitalInfo.enDigApp.APP_FLOWMETER:
							FloatToByteArray(ref a_bytSource, ((FlowMeter) objDigitalSensor.Application).FCAL, m_intFCAL);
							UInt16ToByteArray(ref a_bytSource, objDigitalSensor.Application.m_usM1, m_intM1);
							UInt16ToByteArray(ref a_bytSource, objDigitalSensor.Application.m_usC1, m_intC1);
							IntToByteArray(ref a_bytSource, (int)((FlowMeter) objDigitalSensor.Application).SamplePeriod, m_intSamplePeriod);
							a_bytSource[m_intLowFlows] = (byte)(((FlowMeter) objDigitalSensor.Application).LowFlows ? 1 : 0);
							break;

						case CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE:
							FloatToByteArray(ref a_bytSource, ((RainGauge) objDigitalSensor.Application).HeightPerTip, m_intHeightPerTip);
							break;

						case CmdHostDigitalInfo.enDigApp.APP_PUMP:
							a_bytSource[m_intActiveHigh] = ((Pump) objDigitalSensor.Application).ActiveHigh ? Convert.ToByte(1) : Convert.ToByte(0);
							FloatToByteArray(ref a_bytSource, ((Pump) objDigitalSensor.Application).FlowRate, m_intFlowRate);
							break;

						case CmdHostDigitalInfo.enDigApp.APP_OVERFLOW:
							a_bytSource[m_intActiveHigh] = ((OverflowSensor) objDigitalSensor.Application).ActiveHigh ? Convert.ToByte(1) : Convert.ToByte(0);
							break;
					}

					// The period start is stamped with the current Julian time on every pack, not
					// copied from the channel.
					int intStart = (int)objJulian.GetCurrentJulianTime();
					IntToByteArray(ref a_bytSource, intStart, m_intPeriodStart);

					// Writes the first two bytes of the sensor number in BitConverter's byte
					// order, at the offset the unpacker reads as an Int16.
					byte[] bytSensorNumber = BitConverter.GetBytes(objDigitalSensor.SensorNumber);
					a_bytSource[m_intSensorNumber] = bytSensorNumber[0];
					a_bytSource[m_intSensorNumber + 1] = bytSensorNumber[1];
					break;

				case CmdHostInfo.enHostBlock.Analogue2:
				case CmdHostInfo.enHostBlock.Analogue1:
					// Analogue blocks use the same minus-4 channel index, and their packing is
					// delegated to PackDataAnalogueSensor.
					intChannel = (int)a_enIndex - 4;
					Sensors.AnalogueSensor objAnalogueSensor = GetAnaSensor(intChannel);
					PackDataAnalogueSensor(a_bytSource, objAnalogueSensor, intChannel);
					break;
			}

			return a_bytSource;
		}
	}
}
