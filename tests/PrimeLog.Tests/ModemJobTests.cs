/*
 * Runs a modem job against a simulated PrimeLogLogger registered under a phone number on the
 * static ModemPort: Logger dials, reads the configuration and hangs up. The test checks the order
 * of events, that a location's local access code is put in front of the dialled number, and that
 * dialling an unregistered number fails to connect.
 */
using System.Collections.Generic;
using System.IO;
using DalleRex.PrimeLogControl;
using PrimeLogStandIn;
using Valmebex.ModemComms;
using Xunit;

namespace PrimeLog.Tests
{
    public class ModemJobTests
    {
        [Fact]
        public void ReadConfigDialsTheLoggerAndHangsUp()
        {
            Line[] lines = Logger.GetLines();
            Line line = Assert.Single(lines);
            PrimeLogLogger device = new PrimeLogLogger { SerialNumber = 777, Options = 0x0002, AnalogueChannels = 1, DigitalChannels = 2 };
            device.SetNvr(426, 400);
            // Byte 0 of host block 0 is what the read reports as SiteName, as the assertion on "Q"
            // shows.
            device.HostBlocks[0][0] = (byte)'Q';
            device.HostBlocks[0][46] = 2;
            device.HostBlocks[0][48] = 1;
            device.HostBlocks[6] = new Logger().PackData(DalleRex.PrimeLogComms.CmdHostInfo.enHostBlock.Analogue1, new byte[64]);
            ModemPort.RegisterNumber("01632 960001", device);

            Logger logger = new Logger(new ModemPortSettings { CurrentLine = line }) { ThisPhoneNumber = "01632 960001", Version = 2 };
            List<string> calls = new List<string>();
            // Dialling and Disconnected are assigned rather than added to, so each one replaces
            // any earlier handler.
            logger.Dialling = (s, e) => calls.Add("dialling " + e.PhoneNumber);
            logger.Connected += (s, e) => calls.Add("connected " + e.SiteName + " " + e.PhoneNumber);
            logger.Disconnected = s => calls.Add("disconnected");

            Assert.Equal(DalleRex.PrimeLogControl.enComms.COMMS_NO_ERR, logger.ReadConfig(false, true));
            Assert.Equal(777u, logger.SerialNumber);
            Assert.Equal("Q", logger.SiteName);
            // Connected fires twice per read, each time with the site name the logger already
            // holds, so this first read shows an empty name and the second read below shows Q.
            Assert.Equal(new[] { "dialling 01632 960001", "connected  01632 960001", "connected  01632 960001" }, calls);

            logger.Disconnect();
            Assert.Equal("disconnected", calls[calls.Count - 1]);
            // ReadConfig leaves the line up, so the one hang-up counted here comes from
            // Disconnect.
            Assert.Equal(1, device.HangUps);

            ModemPort.HostLocations.LocationList.Add(new Location { PermanentID = 3, LocalAccessCode = "9" });
            ModemPort.HostLocations.CurrentLocation = 3;
            // The device now answers only at the number that starts with location 3's access code
            // "9", so a successful read shows the prefix was applied, even though Dialling still
            // reports the bare number.
            ModemPort.RegisterNumber("01632 960001", null);
            ModemPort.RegisterNumber("901632 960001", device);
            calls.Clear();
            logger.ThisPhoneNumber = "01632 960001";
            Assert.Equal(DalleRex.PrimeLogControl.enComms.COMMS_NO_ERR, logger.ReadConfig(false, true));
            logger.Disconnect();
            Assert.Equal(new[] { "dialling 01632 960001", "connected Q 01632 960001", "connected Q 01632 960001", "disconnected" }, calls);

            Logger nobody = new Logger(new ModemPortSettings { CurrentLine = line }) { ThisPhoneNumber = "01632 960999" };
            Assert.Equal(DalleRex.PrimeLogControl.enComms.COMMS_CONNECT_ERR, nobody.ReadConfig(true, true));
        }
    }
}
