/*
 * Tests commands that read or write files on the logger. It checks the query and write strings
 * they build, and how they turn a reply back into data. Line breaks in written content appear
 * escaped as "$0D$0A", while read replies carry real CRLF line breaks that the parsers split on.
 * Each fact works on fresh command objects.
 */
using System;
using System.Linq;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Commands;
using Xunit;

namespace PrimeLog.Tests
{
    /// <summary>
    /// Each fact builds its own commands and shares nothing.
    /// </summary>
    public class FileCommandTests
    {
        [Fact]
        public void ControlOutputDataFileReadsEventsWithTheDateOfItsPath()
        {
            // The query asks for the file by its path. The date and the Index come from that path:
            // the asserts below give 15 March 2026 and 2.
            ControlOutputDataFile file = new ControlOutputDataFile(@"\1\2026\03\2-1500.txt") { SiteName = "Outfall" };
            Assert.Equal(@"#FRD=\1\2026\03\2-1500.txt", file.ToString(CommandFormat.Query));
            // After the header line, each reply line is "time,description", and each time is
            // joined to the date taken from the path. The "rubbish" line is dropped, leaving two
            // entries. SiteName is copied onto every entry.
            Assert.True(file.Parse("dFRD=\\1\\2026\\03\\2-1500.txt,24\r\n08:15:00,EH\r\n09:00:30,C\r\nrubbish\r\n"));
            Assert.Equal(2, file.Index);
            Assert.Equal(new[] { new DateTime(2026, 3, 15, 8, 15, 0), new DateTime(2026, 3, 15, 9, 0, 30) }, file.Data.Select(p => p.Timestamp));
            Assert.Equal(new[] { "EH", "C" }, file.Data.Select(p => p.Description));
            Assert.All(file.Data, p => Assert.Equal("Outfall", p.Sitename));
        }

        [Fact]
        public void ExtrasWritesAndReadsItsUnitsFile()
        {
            Extras extras = new Extras("#", "d");
            // The query form reads EXTRAS.TXT, while Normal format writes the whole file with FWS.
            // Its two unit codes are separated by an escaped line break, and the second code
            // follows Digital2FCALUnits.
            Assert.Equal("#FRD=EXTRAS.TXT", extras.ToString(CommandFormat.Query));
            extras.Digital2FCALUnits.Value = DataUnitsEnum.M3PP;
            Assert.Equal("#FWS=EXTRAS.TXT,21$0D$0A14", extras.ToString(CommandFormat.Normal));

            Extras read = new Extras("#", "d");
            // VerifyResponse accepts only a reply for EXTRAS.TXT. Parse accepts both a read reply
            // with real CRLF and an FWS echo with escaped breaks.
            Assert.True(read.VerifyResponse("dFRD=EXTRAS.TXT,6\r\n13\r\n15"));
            Assert.False(read.VerifyResponse("dFRD=OTHER.TXT,6"));
            Assert.True(read.Parse("dFRD=EXTRAS.TXT,6\r\n13\r\n15"));
            Assert.Equal(DataUnitsEnum.LPP, read.Digital1FCALUnits.Value);
            Assert.Equal(DataUnitsEnum.GPPI, read.Digital2FCALUnits.Value);
            Assert.True(read.Parse("dFWS=EXTRAS.TXT,16$0D$0A18"));
            Assert.Equal(DataUnitsEnum.MaxGPPU, read.Digital2FCALUnits.Value);
        }

        [Fact]
        public void ModemConfigWritesItsATScript()
        {
            // The script is written to CONFIG\MDMCFG.ATS as AT lines. Each line ends with the
            // escaped platform newline, which is why the expected text builds nl through
            // AddEscapedCharacters.
            ModemConfig config = new ModemConfig("#", "d");
            config.Band.Value = 3;
            config.UserId.Value = "web";
            config.Pswd.Value = "pass";
            string nl = Valmebex.Logger.DeltaSeries.Fields.EscapeSequence.AddEscapedCharacters(Environment.NewLine);
            Assert.Equal(@"#FWS=CONFIG\MDMCFG.ATS,AT#BND$3D3" + nl + @"AT#USERID$3D""web""" + nl + @"AT#PASSW$3D""pass""" + nl + "AT#SKTSAV" + nl, config.ToString(CommandFormat.Normal));
            // Band -1 and a null user id cut the written content down to "$0", even though Pswd is
            // still set.
            config.Band.Value = -1;
            config.UserId.Value = null;
            Assert.Equal(@"#FWS=CONFIG\MDMCFG.ATS,$0", config.ToString());
            // Parse accepts an FWS echo for this script file and returns false for any other
            // reply.
            Assert.True(config.Parse(@"dFWS=CONFIG\MDMCFG.ATS,AT#BND$3D3"));
            Assert.False(config.Parse("dFWS=OTHER"));
        }

        [Fact]
        public void FileSystemAndScriptCommands()
        {
            // FileWrite escapes the CRLF in Lines. The query form drops the content and keeps only
            // the path.
            FileWrite write = new FileWrite("#", "d", @"LOGS\A.TXT");
            write.Lines.Value = "one\r\ntwo";
            Assert.Equal(@"#FWR=LOGS\A.TXT,one$0D$0Atwo", write.ToString());
            Assert.Equal(@"#FWR=LOGS\A.TXT", write.ToString(CommandFormat.Query));

            MakeDirectory mkdir = new MakeDirectory("#", "d");
            mkdir.DirectoryPath.Value = "LOGS";
            Assert.Equal("#MKDIR=LOGS", mkdir.ToString());
            Assert.Equal("#DO=RUN.ATS,OUT.TXT", new Do("RUN.ATS", "OUT.TXT", "#", "d").ToString(CommandFormat.Query));
            Assert.Equal("#ABORT", new Abort().ToString());
            Assert.True(new Abort().Parse("dABORT"));

            // The SFP reply value is parsed into the integer Progress field.
            ScriptFileProgress progress = new ScriptFileProgress("#", "d");
            Assert.True(progress.Parse("dSFP=75"));
            Assert.Equal(75, progress.Progress.Value);
        }
    }
}
