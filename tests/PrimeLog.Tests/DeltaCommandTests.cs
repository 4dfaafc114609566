/*
 * Exercises the Delta series command classes both ways. Fields set in code are formatted as
 * command lines under each CommandFormat, and reply lines are parsed back into the same fields.
 * Failed parses come back as typed CommandFormatErrorReport objects whose category and text are
 * checked. Each command is built with the "#" sending prefix and the "d" reply prefix, and replies
 * must start with that reply prefix followed by the command's own keyword.
 */
using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Commands;
using Xunit;

namespace PrimeLog.Tests
{
    public class DeltaCommandTests
    {
        [Fact]
        public void FormatsCommandLinesFromFields()
        {
            Echo echo = new Echo("#", "d");
            echo.IsEchoOn.Value = true;
            Assert.Equal("#ECHO=1", echo.ToString());
            // Query drops the "=" and all parameters, leaving only the keyword after the prefix.
            Assert.Equal("#ECHO", echo.ToString(CommandFormat.Query));

            Name name = new Name("#", "d");
            name.SiteName.Value = "Weir, North=1";
            // Reserved characters in a value are written as "$" plus two hex digits, so ','
            // becomes $2C and '=' becomes $3D and the value cannot split the parameter list.
            Assert.Equal("#NAME=Weir$2C North$3D1", name.ToString(CommandFormat.ForceAll));

            Assert.Equal("#LI", new LoggerInformation().ToString(CommandFormat.Normal));
            Assert.Equal(@"#FRD=c:\data\7-10-13.BIN", new FileRead(@"c:\data\7-10-13.BIN").ToString(CommandFormat.Query));
        }

        [Fact]
        public void ChangesOnlyKeepsPlacesOfUnchangedFields()
        {
            LoggingControl log = new LoggingControl("#", "d");
            log.LoggingEnd = new System.DateTime(2027, 3, 1, 18, 30, 0);
            // ChangesOnly leaves unchanged fields empty but keeps their commas, so LoggingEnd
            // stays in the third and fourth places; Normal writes every field, with the unset
            // start shown as 01/01/01,00:00 and the last field as 0.
            Assert.Equal("#LOG=,,01/03/27,18:30,", log.ToString(CommandFormat.ChangesOnly));
            Assert.Equal("#LOG=01/01/01,00:00,01/03/27,18:30,0", log.ToString(CommandFormat.Normal));
        }

        [Fact]
        public void ParsesRepliesIntoFields()
        {
            CommandFormatErrorReport error;
            Name name = new Name("#", "d");
            List<string> parsed = new List<string>();
            name.Parsed += (s, e) => parsed.Add(e.Command);
            Assert.True(name.Parse("dNAME=Weir$2C North\r\n", out error));
            Assert.IsType<ValidCommandReport>(error);
            Assert.Equal("Weir, North", name.SiteName.Value);
            // A value that came from the logger is not flagged as changed, so a later ChangesOnly
            // format will not send it back.
            Assert.False(name.SiteName.IsChanged);
            Assert.Single(parsed);

            LoggerInformation info = new LoggerInformation();
            // Only some fields of this reply are checked: the serial number, the pressure rating
            // as a float, a channel list of two whose first entry is internal, and the flags and
            // counts that follow.
            Assert.True(info.Parse("dLI=P790,20.5,1,3.6.1,1.2,0.9,123456,2,P1,4,512MB,1,N,E,2", out error));
            Assert.Equal("123456", info.SerialNumber.Value);
            Assert.Equal(20.5f, info.PressureRating.Value);
            Assert.Equal(2, info.AnalogueChannels.Channels.Count);
            Assert.True(info.AnalogueChannels.Channels[0].IsInternal);
            Assert.True(info.CanCompressMessages);
            Assert.True(info.EcoFlag.Value);
            Assert.Equal(2, info.ControlOutputCount.Value);

            FileRead read = new FileRead("LOG.TXT");
            // The reply header gives the file name and size; each following line becomes one entry
            // of Lines, and the "$0" line becomes an empty string.
            Assert.True(read.Parse("dFRD=LOG.TXT,19\r\nfirst line\r\n$0\r\nlast", out error));
            Assert.Equal(19u, read.FileSize.Value);
            Assert.Equal(new[] { "first line", "", "last" }, read.Lines);

            RetrieveSMSData sms = new RetrieveSMSData(ChannelIndex.FromString("A"), "#", "d");
            Assert.True(sms.Parse("dRSD=A,01/02/27,08:15:00,S", out error));
            Assert.False(sms.SendToHost.Value);
        }

        [Fact]
        public void BadRepliesGiveTheirReports()
        {
            CommandFormatErrorReport error;
            Echo echo = new Echo("#", "d");

            // The reply carries another command's keyword, so Echo rejects it as a wrong prefix
            // and quotes the whole reply in its report text.
            Assert.False(echo.Parse("dNAME=1", out error));
            Assert.IsType<WrongPrefixErrorReport>(error);
            Assert.Contains("dNAME=1", error.ReportText);
            Assert.Equal("Wrong prefix", error.ErrorCategory);

            // ECHO takes one parameter; a second one gives a count report holding the number
            // received.
            Assert.False(echo.Parse("dECHO=1,0", out error));
            ParameterCountErrorReport count = Assert.IsType<ParameterCountErrorReport>(error);
            Assert.Equal(2, count.NumberReceived);
            Assert.Contains("ECHO expects 1 parameters, 2 received", error.ReportText);
            Assert.Equal("Parameter count invalid", error.ErrorCategory);

            Assert.False(echo.Parse("dECHO=x", out error));
            Assert.Equal(0, Assert.IsType<InvalidParameterErrorReport>(error).ParameterIndex);
            Assert.Contains("Parameter Value Invalid: parameter 0", error.ReportText);
            // A failed parse leaves the field at false rather than taking a new value.
            Assert.False(echo.IsEchoOn.Value.Value);
        }

        [Fact]
        public void CommsReportsNameTheCommand()
        {
            Echo echo = new Echo("#", "d");
            TimeOutErrorReport timeout = new TimeOutErrorReport(echo);
            // The timeout text embeds the command as it would be sent, here with the default echo
            // state formatted as 0.
            Assert.Equal("Timeout: #ECHO=0.", timeout.ReportText);
            Assert.Equal("Timeout", timeout.ErrorCategory);
            Assert.Equal("No Error", new NoErrorReport().ErrorCategory);
        }
    }
}
