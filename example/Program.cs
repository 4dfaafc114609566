using System;
using System.IO;
using System.Linq;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;
using DalleRex.PrimeLogControl;
using PrimeLogStandIn;
using Valmebex.Logger.DeltaSeries.Additions;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.SerialComms;

namespace Example
{
    /// <summary>
    /// Runs a few jobs of both parts: reads a PrimeLog logger (the stand-in on COM1), decodes a Delta log data
    /// file, and formats a Delta command and parses a reply.
    /// Usage: Example.exe delta-data-file reply-line
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Returns 2 without doing any work when the argument count is wrong, and 0 once all
            // three jobs finish; exceptions such as a missing data file are not caught.
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: Example.exe <Delta log data file> <LI reply line, e.g. dLI=...>");
                return 2;
            }
            ReadPrimeLog();
            DecodeDeltaFile(args[0]);
            FormatAndParse(args[1]);
            return 0;
        }

        private static void ReadPrimeLog()
        {
            Console.WriteLine("== PrimeLog logger on COM1");
            PrimeLogLogger device = new PrimeLogLogger { Options = 0x0002, SerialNumber = 20461, AnalogueChannels = 1, DigitalChannels = 2 };
            device.SetNvr(426, 400);
            // Host block 0 gets the packed bytes of a site-info command, so the device has site
            // details to hand back.
            device.HostBlocks[0] = new CmdHostSiteInfo { SiteName = "Riverside PRV", PhoneNumber = "01632 960123", Version = 2 }.Data;
            // This Logger has no port and is used only to pack host blocks. Channel 2's sensor is
            // set first so that the packing calls below see it.
            Logger model = new Logger();
            model.LoggChannel[2].AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            device.HostBlocks[4] = model.PackData(CmdHostInfo.enHostBlock.Digital1, new byte[64]);
            device.HostBlocks[6] = model.PackData(CmdHostInfo.enHostBlock.Analogue1, new byte[64]);
            // Rounds the device clock down to a 900-second boundary and steps back four intervals.
            // For example, a clock of 10000 gives 10000 - 100 - 3600 = 6300, so the four 15-minute
            // values end before the current time.
            uint firstReading = device.Clock - device.Clock % 900 - 4 * 900;
            device.Boards[0].LoggingFunctions[12] = Function(12, 16, firstReading, 900, 44, 43, 44, 45);
            device.Boards[0].LoggingFunctions[1] = Function(1, 19, firstReading, 3600, 120, 135);
            // Registration must come before the Logger below opens COM1, or the read has no device
            // to reach.
            SerialPort.Register("COM1", device);

            Logger logger = new Logger(new SerialPortSettings { PortName = "COM1" });
            Console.WriteLine("ReadConfig: " + logger.ReadConfig(false, true));
            Console.WriteLine("ReadBack: " + logger.ReadBack(false, true, false));
            // Disconnecting first is possible because everything printed below comes from
            // properties the reads already filled.
            logger.Disconnect();
            Console.WriteLine("Serial number {0}, site {1}, {2} with {3} channels", logger.SerialNumber, logger.SiteName, logger.LoggerType, logger.Channels);
            foreach (Channel channel in logger.LoggChannel.Where(p => p.ChannelAvailable))
            {
                Console.WriteLine("Channel {0}: {1}", channel.ChannelNum, channel.ChannelType);
                foreach (LoggerData data in channel.m_objLoggerData.Where(p => p.Readings > 0))
                {
                    // The logging-function type indexes a four-name array, so any value above 3
                    // throws. Only the first four readings of each block are printed.
                    Console.WriteLine("  {0} from {1:g}: {2}", new[] { "average", "minimum", "maximum", "total" }[(int)data.LoggingFunctionType], new JulianConversion().JulianToDateTime(data.Start),
                        string.Join(", ", data.Data.Cast<double>().Take(4).Select(p => p.ToString("0.###"))));
                }
            }
        }

        /// <summary>
        /// Packs a logging configuration from the CVR and measure-interval bytes, then attaches
        /// values spaced seconds apart from firstTime.
        /// </summary>
        private static StandInLoggingFunction Function(byte cvr, byte measureInt, uint firstTime, int seconds, params uint[] values)
        {
            DataLogging config = new DataLogging { CVR = cvr, MeasureInt = measureInt, LogParam = 0x22 };
            StandInLoggingFunction function = new StandInLoggingFunction { Config = config.Data, FirstValueTime = firstTime, IntervalSeconds = seconds };
            function.Values.AddRange(values);
            return function;
        }

        private static void DecodeDeltaFile(string path)
        {
            Console.WriteLine("== Delta log data file " + Path.GetFileName(path));
            // The handler is attached to a static event, so it stays subscribed after this method
            // returns.
            DeltaFile.AddErrorMessage += (sender, e) => Console.WriteLine("Error: " + sender);
            byte[] bytes = File.ReadAllBytes(path);
            DeltaFile file = new DeltaFile(bytes.ToList(), bytes.Length);
            // This only prints a notice; the loops that follow then print nothing.
            if (file.DataBlocks.Count == 0 && file.EventBlocks.Count == 0)
            {
                Console.WriteLine("The file holds no data or event blocks.");
            }
            foreach (DeltaDataBlock block in file.DataBlocks)
            {
                Console.WriteLine("Channel {0}, start {1:g}, interval {2}: {3}", block.Header.Channel, block.StartTime, block.Header.Interval,
                    string.Join(", ", block.Values));
            }
            foreach (DeltaEventBlock block in file.EventBlocks)
            {
                // An event state of 1 prints as on, and any other value prints as off.
                Console.WriteLine("Channel {0} events from {1:d}: {2}", block.Header.Channel, block.StartTime,
                    string.Join(", ", block.EventStamps.Select(p => p.Time + (p.EventState == 1 ? " on" : " off"))));
            }
        }

        private static void FormatAndParse(string reply)
        {
            Console.WriteLine("== Delta command");
            LoggerInformation information = new LoggerInformation();
            Console.WriteLine("Sent: " + information.ToString());
            CommandFormatErrorReport error;
            // When Parse returns false it reports the failure through error, which is read only in
            // that branch.
            if (information.Parse(reply, out error))
            {
                Console.WriteLine("Logger {0}, serial {1}, firmware {2}, pressure rating {3}", information.LoggerType.Value,
                    information.SerialNumber.Value, information.ApplicationVersion.Value, information.PressureRating.Value);
            }
            else
            {
                Console.WriteLine("{0}: {1}", error.ErrorCategory, error.ReportText);
            }
        }
    }
}
