/*
 * Drives the PrimeLog Logger against simulated PrimeLogLogger devices, each registered under its
 * own serial port name so a Logger built with that PortName talks to it. Each test loads the
 * device with registers, host blocks, board logging functions and events, calls a Logger job
 * (ReadConfig, Program, ReadBack, live value and auto zero reads, SetEvents, serial checks,
 * factory reset), then checks what reached the device or what the Logger decoded. Some jobs show
 * modal dialogs, and DialogAnswerer closes them from a Forms timer that ticks inside the dialog's
 * own message loop. Ports with no device registered are used to check connection errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;
using DalleRex.PrimeLogControl;
using PrimeLogStandIn;
using Valmebex.SerialComms;
using Xunit;

namespace PrimeLog.Tests
{
    /// <summary>
    /// Answers the dialogs the code shows while it runs, as a user would, with one button.
    /// </summary>
    internal sealed class DialogAnswerer : IDisposable
    {
        /// <summary>
        /// A Forms timer raises Tick on the UI thread only while a message loop runs, which a modal
        /// dialog provides, so it can answer dialogs shown by code called from the test.
        /// </summary>
        private readonly Timer m_Timer = new Timer { Interval = 100 };
        public readonly List<string> Texts = new List<string>();

        public DialogAnswerer(DialogResult answer)
        {
            m_Timer.Tick += (s, e) =>
            {
                // The open modal forms are copied to an array first so that closing them cannot
                // change the collection while it is being walked.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(p => p.Modal).ToArray())
                {
                    // The text of every control on the dialog is joined so a test can search it
                    // for the message shown.
                    Texts.Add(string.Join(" ", form.Controls.Cast<Control>().Select(p => p.Text)));
                    // Setting DialogResult on a modal form ends its ShowDialog with that answer.
                    form.DialogResult = answer;
                }
            };
            m_Timer.Start();
        }

        public void Dispose()
        {
            m_Timer.Dispose();
        }
    }

    public class DeviceJobTests
    {
        private static readonly JulianConversion Julian = new JulianConversion();

        /// <summary>
        /// Options default to 0x0003; ReadConfig passes 0x0002 and expects PrimeLog_2, while a
        /// default device reads back as PrimeLog_4.
        /// </summary>
        private static PrimeLogLogger Device(string port, uint options = 0x0003)
        {
            PrimeLogLogger device = new PrimeLogLogger { Options = options, SerialNumber = 51500 };
            device.SetNvr(426, 400);
            SerialPort.Register(port, device);
            return device;
        }

        /// <summary>
        /// Returns a Logger set up with site texts, a dial-out number in slot 1, a 10 bar pressure
        /// sensor on the first analogue channel logging averages with one high threshold event, and
        /// a flow meter on DIG2A logging totals, with the clock synced on every job; several tests
        /// program this and read it back.
        /// </summary>
        private static Logger Configured(string port)
        {
            Logger logger = new Logger(new SerialPortSettings { PortName = port }) { Version = 2, SiteName = "Reservoir", Notes = "Outlet", TestName = "Leak test", DMA = "D12" };
            logger.PhoneNumbersToDial[1] = "01234 567890";
            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            // Interval codes are passed as they stand; the device holds the same code in byte 2 of
            // the function config, as checked after Program.
            analogue.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval = 16;
            analogue.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].LoggingMode = enLogFuncMode.LOG_STOPWHENFULL;
            Event high = analogue.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[0];
            high.EventType = enEventType.EVENT_GTTHRES;
            high.cvr = 12;
            high.HighThreshold = 60f;
            high.DeadBand = 2f;
            high.Output = -1;
            Channel flow = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG2A];
            ((FlowMeter)flow.DigSensor.Application).FCAL = 5f;
            flow.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval = 19;
            flow.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].LoggingMode = enLogFuncMode.LOG_CYCLIC;
            logger.m_enUpdateClock = enSync.Sync_Always;
            return logger;
        }

        [Fact]
        public void ReadConfigReadsWhatTheLoggerHolds()
        {
            PrimeLogLogger device = Device("COM21", 0x0002);
            device.AnalogueChannels = 1;
            device.DigitalChannels = 2;
            device.HostBlocks[0] = new CmdHostSiteInfo { SiteName = "Pump station", PhoneNumber = "07700 900123", Version = 2 }.Data;
            device.HostBlocks[1] = new CmdHostNotes { Notes = "Inlet main" }.Data;
            device.HostBlocks[3] = new CmdHostSurveyLocation { DMA = "A7", GridRefEast = "412345", GridRefNorth = "298765" }.Data;
            Logger source = new Logger();
            source.LoggChannel[2].AnaSensor.SetSensor((int)enAnaSens.DEPTH_1BAR);
            source.LoggChannel[2].SetApplication((int)enAnaApp.APP_DEPTH);
            source.LoggChannel[0].SetApplication((int)CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE);
            // PackData writes the source Logger's channel setup into host blocks, so the device
            // holds the analogue details in block 6 and the digital details in block 4 for
            // ReadConfig to decode.
            device.HostBlocks[6] = source.PackData(CmdHostInfo.enHostBlock.Analogue1, new byte[64]);
            device.HostBlocks[4] = source.PackData(CmdHostInfo.enHostBlock.Digital1, new byte[64]);
            device.PhoneNumbers[2] = new CmdPhoneNum(Encoding.ASCII.GetBytes("0800 123")).PhoneNumber;
            // This config sits at board 0 function 12 and decodes into channel 2's average
            // function with code 18 and cyclic mode.
            DataLogging average = new DataLogging { CVR = 12, MeasureInt = 18, LogParam = 0x23 };
            device.Boards[0].LoggingFunctions[12] = new StandInLoggingFunction { Config = average.Data };
            // The trigger on CVR 16 comes back as a both-edges digital event on channel 0.
            device.Boards[0].EventTriggers[16] = new CmdEventTrigger { CVR = 16, EventTrigger = 0x11 }.Data;

            Logger logger = new Logger(new SerialPortSettings { PortName = "COM21" });
            Assert.Equal(enComms.COMMS_NO_ERR, logger.ReadConfig(true, true));

            Assert.Equal("Pump station", logger.SiteName);
            Assert.Equal("07700 900123", logger.ThisPhoneNumber);
            Assert.Equal("Inlet main", logger.Notes);
            Assert.Equal("298765", logger.GridRefNorth);
            Assert.Equal(51500u, logger.SerialNumber);
            Assert.Equal(enLoggerType.PrimeLog_2, logger.LoggerType);
            // The device reports one analogue and two digital channels, which gives three.
            Assert.Equal(3, logger.Channels);
            Assert.Equal((int)enAnaSens.DEPTH_1BAR, logger.LoggChannel[2].AnaSensor.SensorIndex);
            Assert.Equal(enAnaApp.APP_DEPTH, logger.LoggChannel[2].AnaSensor.ApplicationInt);
            Assert.IsType<RainGauge>(logger.LoggChannel[0].DigSensor.Application);
            Assert.Equal(18, logger.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval);
            Assert.Equal(enLogFuncMode.LOG_CYCLIC, logger.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].LoggingMode);
            Assert.Equal(enEventType.EVENT_DIGBOTH, logger.LoggChannel[0].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[0].EventType);
            Assert.Equal("0800 123", logger.PhoneNumbersToDial[2]);

            // Nothing is registered on COM20, so the job fails to connect.
            Assert.Equal(enComms.COMMS_CONNECT_ERR, new Logger(new SerialPortSettings { PortName = "COM20" }).ReadConfig(true, true));
        }

        [Fact]
        public void ProgramSendsTheConfigurationAFreshLoggerReadsBack()
        {
            PrimeLogLogger device = Device("COM22");
            // The device clock is three hours off; with Sync_MoreThan and a 60 s band that gap
            // exceeds the band, so Program must reset the clock.
            device.ClockOffset = TimeSpan.FromHours(-3);
            device.SetNvr(412, 2000);
            device.SetNvr(420, 3200 * 16);
            device.SetNvr(416, 1000);
            device.SetNvr(418, 2000 * 16);
            device.Boards[0].CurrentValues[18] = 3000;
            device.Boards[0].CurrentValues[20] = 1500;
            Logger logger = Configured("COM22");
            logger.m_enUpdateClock = enSync.Sync_MoreThan;
            logger.m_intTimeBandSecs = 60;
            logger.BatteryLevel = new BatteryLevel { BatteryEvents = 1, LoggerLow = 3.3f, AuxLow = 7.5f };
            Event board1 = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[0];
            board1.EventType = enEventType.EVENT_GTTHRES;
            board1.cvr = 12;
            board1.HighThreshold = 30f;
            board1.Output = -1;
            // A function already on board 1 holding an unread value makes Program warn that data
            // has not been read back; answering No aborts the job.
            device.Boards[1].LoggingFunctions[1] = new StandInLoggingFunction { Config = new DataLogging { CVR = 1, MeasureInt = 19 }.Data };
            device.Boards[1].LoggingFunctions[1].Values.Add(7);
            using (DialogAnswerer answerer = new DialogAnswerer(DialogResult.No))
            {
                Assert.Equal(enComms.COMMS_ABORTED, logger.Program());
                Assert.Contains("not been read back", answerer.Texts.Single());
            }
            // With the stale function cleared, the same Program call succeeds without a dialog.
            device.Boards[1].LoggingFunctions.Clear();
            Assert.Equal(enComms.COMMS_NO_ERR, logger.Program());

            // The device clock must be within two seconds of the current time in logger format
            // after the sync.
            Assert.InRange((int)(device.Clock - Julian.GetCurTimeLoggerFormat(0)), -2, 2);
            Assert.True(device.Boards[0].LoggingFunctions.ContainsKey(12));
            Assert.Equal(16, device.Boards[0].LoggingFunctions[12].Config[2]);
            Assert.True(device.Boards[1].LoggingFunctions.ContainsKey(1));
            Assert.Equal(1, device.Boards[0].EventTriggers[12][1]);
            // Bits 1 to 3 of the sensor config byte hold the sensor type shifted left by one.
            Assert.Equal((int)enAnaSensType.SENSTYPE_TRANSDUCER << 1, device.Boards[0].SensorConfig[2] & 0x0E);
            Assert.True(device.Boards[0].EventCapacity > 0 && device.Boards[1].EventCapacity > 0);
            // Battery thresholds go to triggers 18 and 20 as raw 16-bit values at byte 4; 2600 is
            // what the code derives from LoggerLow 3.3 with the NVR values set above.
            Assert.Equal(2600, BitConverter.ToInt16(device.Boards[0].EventTriggers[18], 4));
            Assert.Equal(1500, BitConverter.ToInt16(device.Boards[0].EventTriggers[20], 4));
            // Raw 1500 lies halfway between the Aux6V and Aux9V points of 1000 and 2000 and maps
            // to the 7.5 V AuxLow written above.
            Assert.Equal(7.5f, new BatteryNVR { Aux6V = 1000, Aux9V = 2000 }.BatteryState(1500, 3));
            Assert.Equal("Reservoir", new CmdHostSiteInfoView(device.HostBlocks[0]).SiteName);

            // A fresh Logger reads the programmed device back, so the asserts compare what
            // Configured set with what survived the device.
            Logger copy = new Logger(new SerialPortSettings { PortName = "COM22" });
            Assert.Equal(enComms.COMMS_NO_ERR, copy.ReadConfig(true, true));
            Assert.Equal("Reservoir", copy.SiteName);
            Assert.Equal("Outlet", copy.Notes);
            Assert.Equal("Leak test", copy.TestName);
            Assert.Equal("D12", copy.DMA);
            Assert.Equal(enLoggerType.PrimeLog_4, copy.LoggerType);
            Assert.Equal((int)enAnaSens.PRES_10BAR, copy.LoggChannel[2].AnaSensor.SensorIndex);
            Assert.Equal(16, copy.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval);
            Assert.Equal(enLogFuncMode.LOG_STOPWHENFULL, copy.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].LoggingMode);
            Assert.Equal(19, copy.LoggChannel[3].m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval);
            Assert.Equal(5f, ((FlowMeter)copy.LoggChannel[3].DigSensor.Application).FCAL);
            Event high = copy.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[0];
            Assert.Equal(enEventType.EVENT_GTTHRES, high.EventType);
            // The threshold goes through raw device units and back, so it is only checked to
            // within 1.1.
            Assert.Equal(60f, high.HighThreshold, 1.1f);
            Assert.Equal(enEventType.EVENT_GTTHRES, copy.LoggChannel[(int)enChanNum.CHANNEL_ANA2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[0].EventType);

            // With auto zero on, a 2 V voltage sensor on the first analogue channel makes Program
            // fail with an auto zero error after the OK dialog.
            logger.m_bolAutoZero1 = true;
            logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1].AnaSensor.SetSensor((int)enAnaSens.VOLTAGE_2V);
            using (new DialogAnswerer(DialogResult.OK))
            {
                Assert.Equal(enComms.COMMS_AUTOZERO_ERR, logger.Program());
            }
        }
        [Fact]
        public void ReadBackGetsCalibratedReadingsEventsAndSetsTheClock()
        {
            PrimeLogLogger device = Device("COM23");
            Logger logger = Configured("COM23");
            Channel weir = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA2];
            weir.AnaSensor.SetSensor((int)enAnaSens.DEPTH_1BAR);
            weir.SetApplication((int)enAnaApp.APP_RECTWEIR);
            weir.AnaSensor.Application = new RectangularWeir(1f, 1f, 2.5f, 0f);
            weir.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval = 16;
            weir.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].LoggingMode = enLogFuncMode.LOG_STOPWHENFULL;
            weir.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval = 19;
            LoggerData peak = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG2A].m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM];
            peak.MeasurementInterval = 16;
            peak.LoggingMode = enLogFuncMode.LOG_STOPWHENFULL;
            Assert.Equal(enComms.COMMS_NO_ERR, logger.Program());
            // The first reading time is three 900 s intervals before the device clock, so four
            // readings end at the current time.
            uint first = device.Clock - 3 * 900;
            uint[] peakTimes = Enumerable.Range(0, 3).Select(i => (uint)Julian.LoggerTimeToJulian(first) + (uint)i * 900).ToArray();
            StandInLoggingFunction peaks = device.Boards[1].LoggingFunctions[4];
            // Each peak value holds the minute of the day plus one in its high 16 bits and the
            // reading 10 in its low 16 bits; at 3725 s into a day that gives 63, and the decoded
            // time is 3725 - 5 + 60 = 3780 s.
            peaks.Values.AddRange(peakTimes.Select(t => (t % 86400 / 60 + 1) << 16 | 10));
            peaks.FirstValueTime = first;
            peaks.IntervalSeconds = 900;
            // hour is the start of the previous whole hour on the device clock; the head readings
            // and cyclic buffer are timed from it.
            uint hour = device.Clock - device.Clock % 3600 - 3600;
            StandInLoggingFunction head = device.Boards[1].LoggingFunctions[12];
            head.Values.AddRange(new uint[] { 1000, 1000, 1000, 1000, 1000, 1000 });
            head.FirstValueTime = hour;
            head.IntervalSeconds = 900;
            StandInLoggingFunction average = device.Boards[0].LoggingFunctions[12];
            // Raw readings are hundredths of the sensor range: 2000 decodes to 20 times the range,
            // as the readings check below shows.
            average.Values.AddRange(new uint[] { 1000, 2000, 3000, 4000 });
            average.FirstValueTime = first;
            average.IntervalSeconds = 900;
            // The event store holds four entries with the oldest at index 2, then gets a fifth: a
            // threshold event on CVR 12 whose last two bytes hold 4000 little-endian.
            device.Boards[0].EventCapacity = 4;
            device.Boards[0].OldestEvent = 2;
            for (int i = 0; i < 4; i++)
            {
                device.Boards[0].Events.Add(BitConverter.GetBytes(first + (uint)i).Concat(new byte[] { 6 | (1 << 3), 16, 0, 0 }).ToArray());
            }
            device.Boards[0].Events.Add(BitConverter.GetBytes(first + 60).Concat(new byte[] { 2 | (1 << 3), 12, 0xA0, 0x0F }).ToArray());
            StandInLoggingFunction cyclic = device.Boards[1].LoggingFunctions[1];
            BitConverter.GetBytes(6u).CopyTo(cyclic.Config, 5);
            cyclic.Values.AddRange(new uint[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            cyclic.FirstValueTime = hour - 7 * 3600;
            cyclic.IntervalSeconds = 3600;
            cyclic.OldestPos = 3;
            device.Boards[0].CurrentValues[18] = 3000;
            device.SetNvr(412, 2000);
            device.SetNvr(420, 3200 * 16);
            // The device clock is ten minutes behind before ReadBack so that the clock set during
            // the read can be seen.
            device.ClockOffset = TimeSpan.FromMinutes(-10);

            device.SoftwareMajor = 2;
            device.SoftwareMinor = 30;
            Logger reader = new Logger(new SerialPortSettings { PortName = "COM23" });
            Assert.Equal(enComms.COMMS_NO_ERR, reader.ReadConfig(true, true));
            Assert.Equal(enComms.COMMS_NO_ERR, reader.ReadBack(false, true, true));

            LoggerData readings = reader.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE];
            double range = reader.LoggChannel[2].AnaSensor.Sensor.Range;
            // Readings are rounded to two places before comparison, and their times must step by
            // 900 s from the start.
            Assert.Equal(new[] { 10 * range, 20 * range, 30 * range, 40 * range }.Select(p => Math.Round(p, 2)), readings.Data.Cast<double>().Select(p => Math.Round(p, 2)));
            Assert.Equal(new[] { 0u, 900u, 1800u, 2700u }, readings.TimeData.Cast<uint>().Select(p => p - readings.Start));
            Assert.Equal((uint)Julian.LoggerTimeToJulian(first), readings.Start);
            EventLogEntry threshold = reader.EventLog.EventLogEntries.Cast<EventLogEntry>().Single(p => p.EventType == EventType.THRESHOLD_EVNT);
            // The threshold event value of 4000 converts like a reading: 4000 / 100 times the
            // range.
            Assert.Equal(4000 / 100.0 * range, threshold.m_dblValue, 2);
            Assert.Equal(2, reader.EventLog.EventLogEntries.Cast<EventLogEntry>().Count(p => p.EventType == EventType.CHANGE_OF_STATE_EVNT && p.m_bytCVR == 16));
            Assert.InRange((int)(device.Clock - Julian.GetCurTimeLoggerFormat(0)), -2, 2);
            Assert.Equal(new byte[] { 18, 19, 20 }, device.Boards[0].LoggingFunctions.Keys.Where(p => p >= 18));

            Assert.Equal(new[] { 25.0, 30.0, 35.0, 40.0 }, reader.LoggChannel[3].m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].Data.Cast<double>());
            // Peak times are expected on the next whole minute after each stored time, matching
            // the minute-plus-one packing above.
            Assert.Equal(peakTimes.Select(t => t - t % 60 + 60), reader.LoggChannel[3].m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM].TimeData.Cast<uint>());
            LoggerData total = reader.LoggChannel[5].m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL];
            double flow = new RectangularWeir(1f, 1f, 2.5f, 0f).CalAppValue(1000 / 100.0 * reader.LoggChannel[5].AnaSensor.Sensor.Range / 1000);
            Assert.Equal(5 * flow, (double)total.Data[0], 3);
            Assert.Equal((uint)Julian.LoggerTimeToJulian(hour) + 3600, (uint)total.TimeData[0]);

            // GetLogData exports the analogue functions; the first must match the average readings
            // with a 15 minute interval and the same start.
            ArrayList functions = reader.GetLogData(new[] { ReadingsTypeEnum.Average, ReadingsTypeEnum.Minimum, ReadingsTypeEnum.Maximum, ReadingsTypeEnum.Total }, "Analogue");
            LoggingFunction exported = functions.Cast<LoggingFunction>().First();
            Assert.Equal(TimeSpan.FromMinutes(15), exported.DataInterval);
            Assert.Equal(Julian.JulianToDateTime(Julian.LoggerTimeToJulian(first)), exported.StartTime);
            Assert.Equal(readings.Data.Cast<double>(), exported.Readings.Cast<double>());

            // After adding function 13 and setting two RAM bytes, a ReadBack with its first
            // argument true is expected to write 9 into one RAM slot and leave another unset.
            device.Boards[0].LoggingFunctions[13] = new StandInLoggingFunction { Config = new DataLogging { CVR = 13, MeasureInt = 16, LogParam = 2 }.Data };
            device.Ram[65578 + 11 * 240] = 0x30;
            device.Ram[65578 + 12 * 240 + 1] = 0x03;
            Assert.Equal(enComms.COMMS_NO_ERR, reader.ReadBack(true, true, true));
            Assert.Equal(9, device.Ram[0x10000 + 8 * 2]);
            Assert.False(device.Ram.ContainsKey(0x10000 + 5 * 2));

            device.Boards[0].EventCapacity = 40;
            device.Boards[0].OldestEvent = 0;
            device.Boards[0].Events = Enumerable.Range(0, 30).Select(i => BitConverter.GetBytes(first + (uint)i).Concat(new byte[] { 6 | (1 << 3), 16, 0, 0 }).ToArray()).ToList();
            // The handler sets AbortClicked once progress reports reading the event log, so
            // ReadBack returns aborted with only one of the 30 events kept.
            reader.ProgressBarUpdate += (s, e) => reader.AbortClicked = reader.AbortClicked || e.ProgressValue == "Reading Event Log";
            Assert.Equal(enComms.COMMS_ABORTED, reader.ReadBack(false, true, true));
            Assert.Single(reader.EventLog.EventLogEntries.Cast<EventLogEntry>(), p => p.EventType == EventType.CHANGE_OF_STATE_EVNT);
        }

        [Fact]
        public void LiveValuesAutoZeroAndEventsOnlyUseTheBoards()
        {
            PrimeLogLogger device = Device("COM24");
            Logger logger = Configured("COM24");
            Assert.Equal(enComms.COMMS_NO_ERR, logger.Program());
            device.Boards[0].CurrentValues[1] = 500;
            device.Boards[0].CurrentValues[2] = 30;
            device.Boards[0].CurrentValues[8] = 30;
            // Auto zero on board 0 is expected to give 1000, midway between the readings 990 and
            // 1010; board 1 gives its single reading of -300.
            device.Boards[0].AnalogReadings = new List<int> { 990, 1010 };
            device.Boards[1].AnalogReadings = new List<int> { -300 };
            FlowMeter meter = (FlowMeter)logger.LoggChannel[0].DigSensor.Application;
            meter.FCAL = 2f;
            meter.SamplePeriod = 10;
            FlowMeter meterB = (FlowMeter)logger.LoggChannel[1].DigSensor.Application;
            meterB.FCAL = 2f;
            meterB.SamplePeriod = 10;

            Assert.Equal(enComms.COMMS_NO_ERR, logger.ReadCurrentValues());
            // With FCAL 2, raw count 500 gives a total of 1000, and raw 30 with a sample period of
            // 10 gives a flow of 6.
            Assert.Equal(1000.0, logger.LoggChannel[0].CurrentTotal);
            Assert.Equal(6.0, logger.LoggChannel[0].CurrentValue);
            Assert.Equal(60.0, logger.LoggChannel[1].CurrentValue);
            Assert.Equal(10 * logger.LoggChannel[2].AnaSensor.Sensor.Range, logger.LoggChannel[2].CurrentValue, 3);
            // Channel 5's live value must equal the channel's own pressure conversion of the board
            // 1 reading of -300.
            Assert.Equal(logger.LoggChannel[5].CalPressureValue(-300, true, true), logger.LoggChannel[5].CurrentValue, 3);
            int zero = 0;
            Assert.Equal(enComms.COMMS_NO_ERR, logger.ReadAutoZero(0, ref zero));
            Assert.Equal(1000, zero);
            Assert.Equal(enComms.COMMS_NO_ERR, logger.ReadAutoZero(1, ref zero));
            Assert.Equal(-300, zero);
            logger.Disconnect();

            // AutoCal on channel 2 takes readings 40 and 60, sets the sensor offset to 50 after
            // the success dialog, and writes it as a float at byte 11 of host block 6.
            device.Boards[0].AnalogReadings = new List<int> { 40, 60 };
            using (DialogAnswerer answerer = new DialogAnswerer(DialogResult.OK))
            {
                Assert.Equal(enComms.COMMS_NO_ERR, logger.AutoCal(2, logger, true));
                Assert.Contains("Auto Zero Successful", answerer.Texts.Single());
            }
            Assert.Equal(50f, logger.LoggChannel[2].AnaSensor.Sensor.Offset);
            Assert.Equal(50f, BitConverter.ToSingle(device.HostBlocks[6], 11));

            Event low = logger.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[0];
            low.EventType = enEventType.EVENT_LTTHRES;
            low.LowThreshold = 20f;
            Event output = logger.LoggChannel[2].m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].mEvent[1];
            output.EventType = enEventType.EVENT_GTTHRES;
            output.cvr = 12;
            output.HighThreshold = 80f;
            output.Output = 0;
            // SetEvents(0, true) writes board 0: trigger 12 takes the low threshold event, and
            // output trigger 0 points at CVR 12.
            Assert.Equal(enComms.COMMS_NO_ERR, logger.SetEvents(0, true));
            Assert.Equal(2, device.Boards[0].EventTriggers[12][1]);
            Assert.Equal(1, device.Boards[0].OutputTriggers[0][2] & 0x7F);
            Assert.Equal(12, device.Boards[0].OutputTriggers[0][1]);
            // SetEvents for board 1 writes that board's trigger 12 and leaves board 0's trigger as
            // the previous call set it.
            Assert.Equal(enComms.COMMS_NO_ERR, logger.SetEvents(1, true));
            Assert.Equal(2, device.Boards[0].EventTriggers[12][1]);
            Assert.Equal(0, device.Boards[1].EventTriggers[12][1]);
        }

        [Fact]
        public void SerialCheckAndFactoryResetTalkToTheLoggerOnThePort()
        {
            PrimeLogLogger device = Device("COM25");
            device.SerialNumber = 8812;
            device.HostBlocks[0][0] = (byte)'X';
            Logger logger = new Logger(new SerialPortSettings { PortName = "COM25" });
            // CheckSerialNumber compares the given number with the serial the device reports.
            Assert.True(logger.CheckSerialNumber(8812));
            Assert.False(logger.CheckSerialNumber(8813));
            Assert.Equal(enComms.COMMS_NO_ERR, logger.FactoryReset());
            Assert.Equal(1, device.FactoryResets);

            // A second Logger on the same port resets again, and the reset clears the site block's
            // first byte that was set to 'X'.
            Assert.Equal(enComms.COMMS_NO_ERR, new Logger(new SerialPortSettings { PortName = "COM25" }).FactoryReset());
            Assert.Equal(2, device.FactoryResets);
            Assert.Equal(0, device.HostBlocks[0][0]);
            // COM26 has no device, so the reset fails to connect.
            Assert.Equal(enComms.COMMS_CONNECT_ERR, new Logger(new SerialPortSettings { PortName = "COM26" }).FactoryReset());
        }
    }

    /// <summary>
    /// Exposes host block bytes through the site info fields by copying them into the inherited
    /// Data array, which must be at least as long as the block.
    /// </summary>
    internal class CmdHostSiteInfoView : CmdHostSiteInfo
    {
        public CmdHostSiteInfoView(byte[] block)
        {
            Array.Copy(block, Data, block.Length);
        }
    }
}
