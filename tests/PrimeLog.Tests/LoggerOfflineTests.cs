/*
 * Tests the logger configuration model with no device attached. It covers the channel layout per
 * logger type, sensor and application selection, and packing and unpacking of host blocks. It also
 * covers memory sharing between logging functions, calibration of raw counts, event record
 * decoding and queries, trigger packing, derived logging functions, resource catalogues and form
 * helpers. A shared JulianConversion turns DateTimes into the logger's second counts used in raw
 * event records. Every fact builds its own Logger.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;
using DalleRex.PrimeLogControl;
using DalleRex.PrimeLogControl.Sensors;
using Xunit;

namespace PrimeLog.Tests
{
    /// <summary>
    /// Each fact creates a fresh Logger. Only the Julian converter is shared.
    /// </summary>
    public class LoggerOfflineTests
    {
        /// <summary>
        /// Used for conversions only: the helpers and facts below use it to build timestamps.
        /// </summary>
        private static readonly JulianConversion Julian = new JulianConversion();

        [Fact]
        public void ConfigurationModelFollowsTheLoggerType()
        {
            Logger logger = new Logger();
            // A new logger has 6 channels. PrimeLog_2 has 3, yet the channel list keeps 6 entries
            // and the output list 4, with availability flags marking which exist.
            Assert.Equal(6, logger.Channels);
            logger.SetLoggerType(enLoggerType.PrimeLog_2);
            Assert.Equal(3, logger.Channels);
            Assert.Equal(new[] { true, true, true, false, false, false }, logger.LoggChannel.Select(p => p.ChannelAvailable));
            Assert.Equal(new[] { true, true, false, false }, logger.DigOutput.Select(p => p.OutputAvailable));

            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            // Choosing PRES_10BAR creates a TransducerSensor and sets the sensor number to
            // AN_PRESSURE_10.
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            Assert.IsType<TransducerSensor>(analogue.AnaSensor.Sensor);
            Assert.Equal((int)DalleRex.PrimeLogComms.enAnRange.AN_PRESSURE_10, analogue.AnaSensor.SensorNumber);
            // The V-notch application turns the total function into a derived FLOW_TOTAL.
            Assert.True(analogue.SetApplication((int)enAnaApp.APP_VNOTCHWEIR));
            Assert.IsType<VNotchWeir>(analogue.AnaSensor.Application);
            Assert.Equal(LoggingFunctionEnum.FLOW_TOTAL, analogue.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementType);
            Assert.True(analogue.Derived(enLogFuncType.FUNC_TOTAL));

            Channel digital = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG1A];
            // A digital channel starts with a FlowMeter. SetApplication swaps it for a RainGauge.
            Assert.IsType<FlowMeter>(digital.DigSensor.Application);
            Assert.True(digital.SetApplication((int)CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE));
            Assert.IsType<RainGauge>(digital.DigSensor.Application);
        }
    
        [Fact]
        public void HostBlocksCarryAChannelToAnotherLogger()
        {
            Logger source = new Logger();
            Channel analogue = source.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            analogue.SetApplication((int)enAnaApp.APP_RECTWEIR);
            // This replaces the weir that SetApplication created with a configured one, so its
            // width and minimum head can be checked after the round trip.
            analogue.AnaSensor.Application = new RectangularWeir(1.2f, 0.5f, 2f, 0.05f);
            analogue.AnaSensor.Sensor.Offset = 12f;
            analogue.AnaSensor.Sensor.GroundLevel = 0.3f;
            analogue.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval = 16;
            analogue.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval = 19;

            Channel digital = source.LoggChannel[(int)enChanNum.CHANNEL_DIG2A];
            FlowMeter meter = (FlowMeter)digital.DigSensor.Application;
            meter.SetMeterType(4);
            meter.FCAL = 2.5f;
            meter.LowFlows = true;
            digital.m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM].MeasurementInterval = 10;

            // Each block is packed into a 64-byte buffer. The DIG2A settings go out under Digital3
            // and come back under HOST_DIGOUT1, and the asserts show they return to CHANNEL_DIG2A.
            byte[] analogueBlock = source.PackData(CmdHostInfo.enHostBlock.Analogue1, new byte[64]);
            byte[] digitalBlock = source.PackData(CmdHostInfo.enHostBlock.Digital3, new byte[64]);

            // Version is set before unpacking.
            Logger copy = new Logger { Version = 2 };
            copy.UnPackData(CmdHostInfo.enHostBlock.HOST_ANALOGUE1, analogueBlock);
            copy.UnPackData(CmdHostInfo.enHostBlock.HOST_DIGOUT1, digitalBlock);

            Channel analogueCopy = copy.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            Assert.Equal((int)enAnaSens.PRES_10BAR, analogueCopy.AnaSensor.SensorIndex);
            Assert.Equal(12f, analogueCopy.AnaSensor.Sensor.Offset);
            Assert.Equal(0.3f, analogueCopy.AnaSensor.Sensor.GroundLevel);
            RectangularWeir weir = Assert.IsType<RectangularWeir>(analogueCopy.AnaSensor.Application);
            Assert.Equal(1.2f, weir.Width);
            Assert.Equal(0.05f, weir.MinHead);
            Assert.Equal(16, analogueCopy.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval);
            Assert.Equal(19, analogueCopy.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval);

            FlowMeter meterCopy = Assert.IsType<FlowMeter>(copy.LoggChannel[(int)enChanNum.CHANNEL_DIG2A].DigSensor.Application);
            Assert.Equal(2.5f, meterCopy.FCAL);
            Assert.True(meterCopy.LowFlows);
            Assert.Equal(meter.SensorNumber, meterCopy.SensorNumber);
            Assert.Equal(10, copy.LoggChannel[(int)enChanNum.CHANNEL_DIG2A].m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM].MeasurementInterval);
        }
    
        [Fact]
        public void MemoryIsSharedByTheLoggingFunctionsOfABoard()
        {
            Logger logger = new Logger();
            logger.SetLoggerType(enLoggerType.PrimeLog_2);
            LoggerData analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE];
            analogue.MeasurementInterval = 16;
            analogue.LoggingMode = enLogFuncMode.LOG_STOPWHENFULL;
            // Measurement interval index 16 is 900 s. With only this stop-when-full function,
            // board 2 gets 53144.
            Assert.Equal(53144u, logger.CalcStopWhenFullMemory(2, 0, false));

            LoggerData digital = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG1A].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE];
            digital.MeasurementInterval = 18;
            digital.LoggingMode = enLogFuncMode.LOG_STOPWHENFULL;
            // Adding DIG1A at index 18 splits the memory. The analogue share on board 2 is twice
            // the digital share on board 0.
            uint analogueShare = logger.CalcStopWhenFullMemory(2, 0, false);
            uint digitalShare = logger.CalcStopWhenFullMemory(0, 0, false);
            Assert.Equal(2 * digitalShare, analogueShare);

            // The call returns 100000 - 4088. It also fills NumCyclicBytesPerDay[0], which equals
            // 86400/900*2 + 86400/1800*2 = 192 + 96 = 288.
            Assert.Equal(100000u - 2 * 2044u, logger.CalcNumCyclicBytesPerDay(0, 100000));
            Assert.Equal(86400u / 900 * 2 + 86400u / 1800 * 2, logger.NumCyclicBytesPerDay[0]);
        }

        [Fact]
        public void RawCountsBecomeEngineeringUnitsAndBack()
        {
            Logger logger = new Logger();
            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            analogue.AnaSensor.Sensor.GroundLevel = 1.5f;
            double range = analogue.AnaSensor.Sensor.Range;
            // Here a raw count maps to count/100 × Range plus the ground level: 5000 counts gives
            // 50 × Range + 1.5. The marker count 0x8282 gives FLOAT_NO_VALUE.
            Assert.Equal(5000 / 100.0 * range + 1.5, logger.CalibrateValue(analogue, 12, 5000), 3);
            Assert.Equal(Logger.FLOAT_NO_VALUE, logger.CalibrateValue(analogue, 12, 0x8282));
            // Converting to engineering units and back returns the count to within one.
            Assert.InRange(analogue.UnCalValue(analogue.CalValue(4000u, true, true, eCVRNumber.cvr12), true, true, eCVRNumber.cvr12), 3999, 4001);
            ((TransducerSensor)analogue.AnaSensor.Sensor).NonLinear = 1000f;
            // With NonLinear set, 0xFFEC is read as the signed count -20, and the expected value
            // shifts it by a further -0.46875 before scaling.
            Assert.Equal((-20 - 0.46875) / 100 * range + 1.5, logger.CalibrateValue(analogue, 12, 0xFFEC), 3);
            // Switching sensors resets the offset: 400 for the 20 mA sensor and 0 for the 10 mA
            // one.
            analogue.AnaSensor.SetSensor((int)enAnaSens.CURRENT_20MA);
            Assert.Equal(400f, analogue.AnaSensor.Sensor.Offset);
            analogue.AnaSensor.SetSensor((int)enAnaSens.CURRENT_10MA);
            Assert.Equal(0f, analogue.AnaSensor.Sensor.Offset);
            AnalogueSensor flowSensor = new AnalogueSensor((int)enAnaSens.PRES_10BAR);
            flowSensor.SetApplication(enAnaApp.APP_FLOW);
            // With APP_FLOW the analogue value matches the sensor's own pressure conversion.
            Assert.Equal(flowSensor.Sensor.CalPressureValue(4000u, true, true), flowSensor.CalAnalogueValue(4000u, true, true), 3);
            VoltageSensor volts = new VoltageSensor(1f, 10f, 0f, 16, 1000, 0);
            Assert.Equal(500, volts.UnCalPressureValue(volts.CalPressureValue(500, true, false), true, false));

            Channel digital = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG1A];
            FlowMeter meter = (FlowMeter)digital.DigSensor.Application;
            meter.FCAL = 2.5f;
            meter.SamplePeriod = 10;
            // With FCAL 2.5, CalibrateValue gives 40 × 2.5 = 100. CalValue also divides by the
            // sample period, so 20 × 2.5 / 10 = 5, and UnCalValue turns 5 back into 20.
            Assert.Equal(100.0, logger.CalibrateValue(digital, 1, 40), 3);
            Assert.Equal(5.0, digital.CalValue(20u, true, true, eCVRNumber.cvr2), 3);
            Assert.Equal(20, digital.UnCalValue(5.0, true, true, eCVRNumber.cvr2));
        }

        /// <summary>
        /// Builds an 8-byte event record. The first four bytes hold the logger-format time. Byte 4
        /// holds the logger type in its low three bits and the state shifted left by 3. Byte 5
        /// holds the cvr, and bytes 6 and 7 hold the value low byte first.
        /// </summary>
        private static byte[] EventRecord(uint julian, int loggerType, int state, int cvr, int value)
        {
            byte[] record = new byte[8];
            BitConverter.GetBytes(Julian.GetTimeLoggerFormat(julian)).CopyTo(record, 0);
            record[4] = (byte)(loggerType | (state << 3));
            record[5] = (byte)cvr;
            record[6] = (byte)(value & 0xFF);
            record[7] = (byte)(value >> 8);
            return record;
        }

        /// <summary>
        /// Returns a fresh EventLog holding one record per pair, each at start plus the offset with
        /// the given state. Every record uses type 6 and value 0 and is appended on board 0.
        /// </summary>
        private static EventLog Events(Logger logger, uint start, int cvr, params int[][] offsetAndState)
        {
            EventLog log = new EventLog();
            foreach (int[] item in offsetAndState)
            {
                byte[] record = EventRecord((uint)(start + item[0]), 6, item[1], cvr, 0);
                log.AppendData(0, logger, ref record);
            }
            return log;
        }

        [Fact]
        public void EventRecordsAreDecodedAndQueried()
        {
            Logger logger = new Logger();
            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            analogue.m_objLoggerData[0].mEvent[0].HighThreshold = 45f;
            uint start = (uint)Julian.DateTimeToJulSecs(new DateTime(2026, 5, 1, 12, 0, 0));

            EventLog log = Events(logger, start, 16, new[] { 10, 1 }, new[] { 70, 0 }, new[] { 130, 1 });
            byte[] threshold = EventRecord(start + 100, 2, (int)ThresholdEventState.HIGH_CROSSED, 12, 4600);
            // AppendData returns the new entry count, 4 here. Entries keep append order, which is
            // why index 3 is this threshold record even though it is earlier than the +130 record.
            Assert.Equal(4, log.AppendData(1, logger, ref threshold));
            byte[] system = EventRecord(start + 200, 1, 0, 18, 0);
            log.AppendData(0, logger, ref system);

            EventLogEntry entry = null;
            Assert.Equal(3, log.GetEntry(3, ref entry));
            Assert.Equal(EventType.THRESHOLD_EVNT, entry.EventType);
            // The entry is +100 s from 12:00, giving 12:01:40. Board 1 with cvr 12 maps to channel
            // 5.
            Assert.Equal(new DateTime(2026, 5, 1, 12, 1, 40), entry.m_dtDateTime);
            Assert.Equal(5, entry.m_intChannel);
            // Five entries exist, so index 5 returns -1. After the next append it holds the board
            // 1 cvr 17 record, which maps to CHANNEL_DIG2B.
            Assert.Equal(-1, log.GetEntry(5, ref entry));
            byte[] secondBoard = EventRecord(start + 250, 6, 1, 17, 0);
            log.AppendData(1, logger, ref secondBoard);
            log.GetEntry(5, ref entry);
            Assert.Equal((int)enChanNum.CHANNEL_DIG2B, entry.m_intChannel);

            // The window from start to start+300 holds all three cvr 16 changes, while start+60 to
            // start+120 holds only the +70 one.
            Assert.Equal(3, log.NumEntries((int)EventType.CHANGE_OF_STATE_EVNT, 16, start, start + 300));
            Assert.Equal(1, log.NumEntries((int)EventType.CHANGE_OF_STATE_EVNT, 16, start + 60, start + 120));
            EventLogEntry[] found = new EventLogEntry[2];
            // FindEntries fills the array in log order, giving states 1 then 0 for +10 and +70.
            Assert.Equal(2, log.FindEntries((int)EventType.CHANGE_OF_STATE_EVNT, 16, start, start + 100, ref found));
            Assert.Equal(new[] { 1, 0 }, found.Select(p => p.EventState));
            // Only the board 1 record matches cvr 17. An end time of 0 still finds that record at
            // +250.
            Assert.Equal(1, log.NumEntries((int)EventType.CHANGE_OF_STATE_EVNT, 17, start, start + 300));
            Assert.Equal(1, log.NumEntries((int)EventType.CHANGE_OF_STATE_EVNT, 17, start, 0));
            Assert.Equal(1, log.FindEntries((int)EventType.CHANGE_OF_STATE_EVNT, 17, start, 0, ref found));
        }

        [Fact]
        public void EventAndOutputTriggersPackToRawThresholds()
        {
            Logger logger = new Logger();
            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            // One raw count in engineering units is Range/100, so each unpacked value must match
            // to within one count.
            double count = analogue.AnaSensor.Sensor.Range / 100;

            Event outside = new Event { EventType = enEventType.EVENT_OUTTHRES, cvr = 12, HighThreshold = 50f, LowThreshold = 20f, DeadBand = 2f, Alarm = 1 };
            CmdEventTrigger trigger = new CmdEventTrigger();
            outside.PackEventBlock(trigger, analogue);
            Assert.Equal(3, trigger.EventTrigger);
            Assert.Equal(12, trigger.CVR);
            // For the outside-thresholds type, the return levels lie inside the band: the high
            // return sits below the high threshold and the low return above the low threshold.
            // That gap is the deadband.
            Assert.True(trigger.HighThreshold > trigger.HighReturn && trigger.LowThreshold < trigger.LowReturn);
            Event read = new Event();
            read.UnPackEventBlock(trigger, analogue);
            Assert.Equal(enEventType.EVENT_OUTTHRES, read.EventType);
            Assert.Equal(50f, read.HighThreshold, count);
            Assert.Equal(20f, read.LowThreshold, count);
            Assert.Equal(2f, read.DeadBand, count);
            Assert.Equal(1, read.Alarm);

            Event below = new Event { EventType = enEventType.EVENT_LTTHRES, cvr = 12, LowThreshold = 20f, DeadBand = 2f };
            // The same trigger object is reused. The low threshold and deadband still round trip
            // when no high threshold is given.
            below.PackEventBlock(trigger, analogue);
            read.UnPackEventBlock(trigger, analogue);
            Assert.Equal(20f, read.LowThreshold, count);
            Assert.Equal(2f, read.DeadBand, count);

            Event above = new Event { EventType = enEventType.EVENT_GTTHRES, cvr = 12, HighThreshold = 40f, DeadBand = 1f };
            CmdOutputTrigger output = new CmdOutputTrigger();
            above.PackOutputBlock(1, new DigitalOutput { ActiveHigh = true }, output, analogue);
            // The output trigger byte for this event and output is 0x81. ActiveHigh comes back on
            // unpack, so the output's polarity is carried in the trigger.
            Assert.Equal(0x81, output.EventTrigger);
            DigitalOutput readOutput = new DigitalOutput();
            Event readAbove = new Event();
            readAbove.UnPackOutputBlock(1, readOutput, output, analogue);
            Assert.Equal(enEventType.EVENT_GTTHRES, readAbove.EventType);
            Assert.True(readOutput.ActiveHigh);
            Assert.Equal(40f, readAbove.HighThreshold, count);
        }

        [Fact]
        public void DerivedFunctionsComeFromReadingsAndEvents()
        {
            Logger logger = new Logger();
            // Start is two hours before the current hour, so the time windows below depend on when
            // the test runs.
            uint start = (uint)Julian.DateTimeToJulSecs(DateTime.Now.Date.AddHours(DateTime.Now.Hour - 2));

            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            LoggerData average = analogue.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE];
            average.MeasurementInterval = 14;
            double[] readings = { 2, 5, 3, 1, 4, 6 };
            // Six average readings at interval index 14 are derived into maximum and minimum at
            // index 15. Each result has two values, 5 and 4 for the maximum and 2 and 1 for the
            // minimum, and the last reading, 6, appears in neither.
            average.AppendData(ref readings, start, 14, 6);
            LoggerData maximum = analogue.m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM];
            maximum.MeasurementInterval = 15;
            analogue.DeriveValues(logger.EventLog, average, maximum);
            Assert.Equal(new[] { 5.0, 4.0 }, maximum.Data.Cast<double>());
            LoggerData minimum = analogue.m_objLoggerData[(int)enLogFuncType.FUNC_MINIMUM];
            minimum.MeasurementInterval = 15;
            analogue.DeriveValues(logger.EventLog, average, minimum);
            Assert.Equal(new[] { 2.0, 1.0 }, minimum.Data.Cast<double>());

            Channel rain = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG1A];
            rain.SetApplication((int)CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE);
            rain.m_objLoggerData[0].MeasurementInterval = 16;
            rain.m_objLoggerData[0].Start = start;
            rain.m_objLoggerData[3].MeasurementInterval = 16;
            rain.DeriveValues(Events(logger, start, 16, new[] { 100, 1 }, new[] { 200, 0 }, new[] { 300, 1 }, new[] { 1000, 0 }), rain.m_objLoggerData[0], rain.m_objLoggerData[3]);
            // Skip(1) leaves out the first derived period. The next three rain periods are 1.6,
            // 0.8 and 0.
            Assert.Equal(new[] { 1.6, 0.8, 0.0 }, rain.m_objLoggerData[3].Data.Cast<double>().Skip(1).Take(3).Select(p => Math.Round(p, 3)));

            Channel pump = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG1B];
            pump.SetApplication((int)CmdHostDigitalInfo.enDigApp.APP_PUMP);
            ((Pump)pump.DigSensor.Application).FlowRate = 2f;
            pump.m_objLoggerData[0].MeasurementInterval = 16;
            pump.m_objLoggerData[0].Start = start;
            pump.m_objLoggerData[0].End = start + 2700;
            pump.m_objLoggerData[3].MeasurementInterval = 16;
            pump.DeriveValues(Events(logger, start, 17, new[] { 300, 1 }, new[] { 600, 0 }, new[] { 1000, 1 }, new[] { 1450, 0 }), pump.m_objLoggerData[0], pump.m_objLoggerData[3]);
            Assert.Equal(new[] { 0.0, 0.667, 1.0, 0.0 }, pump.m_objLoggerData[3].Data.Cast<double>().Skip(1).Select(p => Math.Round(p, 3)));

            Channel overflow = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG2A];
            overflow.SetApplication((int)CmdHostDigitalInfo.enDigApp.APP_OVERFLOW);
            overflow.m_objLoggerData[0].MeasurementInterval = 16;
            overflow.m_objLoggerData[0].Start = start;
            overflow.m_objLoggerData[0].End = start + 2700;
            overflow.m_objLoggerData[3].MeasurementInterval = 16;
            overflow.DeriveValues(Events(logger, start, 16, new[] { 500, 1 }, new[] { 1000, 0 }, new[] { 1900, 1 }), overflow.m_objLoggerData[0], overflow.m_objLoggerData[3]);
            Assert.Equal(new[] { 1.0, 0.0, 1.0 }, overflow.m_objLoggerData[3].Data.Cast<double>().Skip(1));
            // For each of the three digital applications, DIG2A's average function reports cvr 16.
            foreach (CmdHostDigitalInfo.enDigApp application in new[] { CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE, CmdHostDigitalInfo.enDigApp.APP_PUMP, CmdHostDigitalInfo.enDigApp.APP_OVERFLOW })
            {
                overflow.SetApplication((int)application);
                Assert.Equal(16, overflow.GetLoggingFuncCVR((int)enLogFuncType.FUNC_AVERAGE));
            }
        }

        [Fact]
        public void CataloguesAndTextsComeFromTheResources()
        {
            Logger logger = new Logger();
            // One error text exists per enComms value, and none is empty.
            Assert.Equal("No error", logger.GetError(enComms.COMMS_NO_ERR));
            Assert.Equal(Enum.GetValues(typeof(enComms)).Length, logger.strCommsErrors.Length);
            Assert.All(logger.strCommsErrors, p => Assert.False(string.IsNullOrEmpty(p)));

            Assert.Equal(26, PLUtility.Instance.AnalogueSensor.Length);
            Assert.Equal("10 Bar Pressure Transducer", PLUtility.Instance.AnalogueSensor[(int)enAnaSens.PRES_10BAR].SensorDescription);
            // Index 16 is 900 s. ApproxMeasIntToIndex(1000) gives 16, so an interval that is not
            // in the table maps to a nearby index.
            Assert.Equal(900, PLUtility.Instance.IndexToMeasInt(16));
            Assert.Equal(16, PLUtility.Instance.ApproxMeasIntToIndex(1000));
            Assert.Equal("PrimeLog 2", PLUtility.Instance.OptsToLoggerType(0x0002));
            // OptsToLoggerType and LoggerStringToIndex convert back and forth between option
            // words, type names and type indexes.
            Assert.Equal((int)enLoggerType.PrimeLog_4I, PLUtility.Instance.LoggerStringToIndex(PLUtility.Instance.OptsToLoggerType(0x0103)));
            Assert.Equal(12, PLUtility.Instance.ChannelToCVR(enChanNum.CHANNEL_ANA1, enLogFuncType.FUNC_AVERAGE));
            Assert.Equal((int)enChanNum.CHANNEL_DIG1B, PLUtility.Instance.CVRToChannel(9));
            Assert.Equal((int)enLogFuncType.FUNC_MAXIMUM, PLUtility.Instance.CVRToFuncType(9));
            Assert.All(sCVRFunction.Functions, p => Assert.Equal(p.CVR, (int)p.CVRNumber));
            Assert.Equal("Schlumberger HF", PLUtility.Instance.FlowMeterName(22));
            // An unknown flow meter number gives an empty name rather than an exception.
            Assert.Equal("", PLUtility.Instance.FlowMeterName(-1));
            Assert.Equal("Log Cyclic", LoggingFunctionMode.GetDescription(enLogFuncMode.LOG_CYCLIC));
            Assert.Equal("10 Bar", DalleRex.PrimeLogControl.Measure.sPressureRating.PressureRatings.Single(p => p.SenseIndex == enAnaSens.PRES_10BAR).RatingDescription);
        }

        [Fact]
        public void FormUtilitiesFillComboAndListBoxes()
        {
            // The WinForms controls are created without a form and disposed by the using blocks.
            using (ComboBox combo = new ComboBox())
            using (ListBox list = new ListBox())
            {
                FormUtilities utilities = new FormUtilities();
                // AddComboItems adds only the first count items, so "unused" is left out.
                utilities.AddComboItems(2, new[] { "15 mins", "1 hour", "unused" }, combo);
                Assert.Equal(new object[] { "15 mins", "1 hour" }, combo.Items.Cast<object>());
                utilities.SetListItems(3, new[] { "a", "b", "c" }, list);
                Assert.Equal(3, list.Items.Count);
            }
        }
    }
}
