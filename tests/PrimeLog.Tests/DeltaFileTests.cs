/*
 * Builds a log data file in memory and decodes it with DeltaFile and ReadLogDataFile. Encode7,
 * Values and Stamp write numbers the way the file stores them, so the expected readings and event
 * times can be written as plain numbers. LogFile holds two data blocks, the first followed by a
 * footer line, and one event block; its text is turned into single-byte bytes before decoding.
 * Header lines that fail checks raise the static DeltaFile.AddErrorMessage event, so the handler
 * is removed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Additions;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.ErrorReporting;
using Xunit;

namespace PrimeLog.Tests
{
    public class DeltaFileTests
    {
        // A value of a log data file: 7 bits a character, low bits first, offset from '0' (or from 176 above 63).
        internal static string Encode7(uint code, int count)
        {
            // Example: code 130 with count 2 gives bits 2 then 1, written as "2" then "1"; a 7-bit
            // value of 64 is written as char 176.
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                uint bits = (code >> (7 * i)) & 0x7F;
                text.Append((char)(bits < 64 ? bits + 48 : bits + 112));
            }
            return text.ToString();
        }

        internal static string Values(params float[] values)
        {
            // Each float becomes a 21-bit code written as three 7-bit characters, so one reading
            // takes three characters in the data line.
            return string.Concat(values.Select(v => Encode7(DeltaFile.EncodeToFloat21(v), 3)));
        }

        internal static string Stamp(int seconds, int hundredths, int state)
        {
            // Hundredths take the low 7 bits, seconds bits 7 to 26 and the state bits 27 and up,
            // written as four characters; Stamp(3600, 25, 1) is read back below as 3600.25 s with
            // state 1.
            return Encode7(((uint)state << 27) | ((uint)seconds << 7) | (uint)hundredths, 4);
        }

        /// <summary>
        /// Lines start with '!' for a data block header, '*' for the footer of the block before it,
        /// and '"' for an event block header; value lines follow their header.
        /// </summary>
        internal static readonly string LogFile =
            "!A,01/02/26,06:00:00,12,1,0\r\n" + Values(1.5f, 3.25f, -0.5f) + "\r\n" +
            "*06:15:00,-0.5,06:10:00,3.25,4,6\r\n" +
            "!B,01/02/26,00:00:00,17,2,6\r\n" + Values(12f, 200.5f) + "\r\n" +
            "\"C,02/02/26,1,0.5,1\r\n" + Stamp(3600, 25, 1) + Stamp(7265, 0, 0) + "\r\n";

        private static List<byte> Bytes(string text)
        {
            // Code page 1252 writes each character, including those from 176 up, as one byte of
            // the same value, so LogFile.Length equals the byte count passed to the decoder.
            return Encoding.GetEncoding(1252).GetBytes(text).ToList();
        }

        [Fact]
        public void DecodesDataAndEventBlocks()
        {
            DeltaFile file = new DeltaFile(Bytes(LogFile), LogFile.Length);

            Assert.Equal(2, file.DataBlocks.Count);
            DeltaDataBlock first = file.DataBlocks[0];
            Assert.Equal("A", first.Header.Channel.ToString());
            Assert.Equal(TimeInterval.FIVE_MIN, first.Header.Interval);
            Assert.Equal(LoggingFunctionEnum.Pressure, first.Header.ChannelDescriptionEnum.Value);
            // The header time is 06:00 with a five-minute interval, and the first reading is
            // placed one interval later at 06:05.
            Assert.Equal(new DateTime(2026, 2, 1, 6, 5, 0), first.StartTime);
            Assert.Equal(new[] { 1.5, 3.25, -0.5 }, first.ConvertToDoubles());
            Assert.True(first.HasFooter);
            Assert.Equal(-0.5f, first.Footer.MinValue);
            Assert.Equal(new TimeSpan(6, 10, 0), first.Footer.MaxTime);
            Assert.Equal(3.25f, first.Footer.MaxValue);
            Assert.Equal(4, first.Footer.Totaliser);
            Assert.Equal(DataUnitsEnum.FLOW_LPS, first.Footer.TotalUnits);

            DeltaDataBlock second = file.DataBlocks[1];
            // The second header starts at midnight yet its first reading is expected at 01:00, one
            // interval of that block later.
            Assert.Equal(new DateTime(2026, 2, 1, 1, 0, 0), second.StartTime);
            Assert.Equal(DataUnitsEnum.FLOW_LPS, second.Header.UnitsEnumerator.Value);
            Assert.Equal(new[] { 12f, 200.5f }, second.Values);
            Assert.False(second.HasFooter);

            DeltaEventBlock events = file.EventBlocks.Single();
            Assert.Equal(new DateTime(2026, 2, 2), events.StartTime);
            Assert.Equal(EventDataBlockTypes.Pump, events.Header.EventType.Value);
            Assert.True(events.Header.ActiveHigh.Value.Value);
            Assert.Equal(2, events.EventStamps.Count);
            Assert.Equal(3600.25, events.EventStamps[0].Time.TotalSeconds, 2);
            Assert.Equal(1, events.EventStamps[0].EventState);
            Assert.Equal(TimeSpan.FromSeconds(7265), events.EventStamps[1].Time);
            Assert.Equal(0, events.EventStamps[1].EventState);
        }

        [Fact]
        public void ReadLogDataFileDecodesTheFileReadReply()
        {
            ReadLogDataFile read = new ReadLogDataFile(@"\DATA\0102.BIN");
            Assert.True(read.Parse(LogFile, LogFile.Length, @"\DATA\0102.BIN"));
            Assert.Equal((uint)LogFile.Length, read.FileSize.Value);
            Assert.Equal(2, read.Datablocks.Count);
            Assert.Equal(new[] { 12f, 200.5f }, read.Datablocks[1].Values);
            Assert.Single(read.Eventblocks);

            // A file with only an event block and no data block is expected to fail.
            Assert.False(new ReadLogDataFile("x").Parse("\"C,02/02/26,1,0.5,1\r\n", 22, "x"));
        }

        [Fact]
        public void CorruptDataAndZeroIntervalsAreReported()
        {
            List<string> messages = new List<string>();
            // The sender of this event is the message text itself, so the handler casts it to
            // string.
            DeltaFile.HeaderErrorEventHandler handler = (s, e) => messages.Add((string)s);
            DeltaFile.AddErrorMessage += handler;
            try
            {
                // An interval field of 0 drops the block and reports the header line in its
                // command form.
                string zeroInterval = "!A,01/02/26,06:00:00,0,1,0\r\n" + Values(1f) + "\r\n";
                Assert.Empty(new DeltaFile(Bytes(zeroInterval), zeroInterval.Length).DataBlocks);
                Assert.Equal("Invalid Time Interval Setup !=A,01/02/26,06:00:00,0,1,0", messages.Single());

                // The trailing "0" is a partial value with no line end; the decoder reports
                // corruption but keeps the one whole reading before it.
                string truncated = "!A,01/02/26,06:00:00,12,1,0\r\n" + Values(1f) + "0";
                DeltaFile file = new DeltaFile(Bytes(truncated), truncated.Length);
                Assert.Equal("File data is corrupted!", messages.Last());
                Assert.Equal(new[] { 1f }, file.DataBlocks.Single().Values);

                CommandFormatErrorReport error;
                // The header class on its own returns a typed report for the zero interval rather
                // than raising the event.
                Assert.False(new DataBlockHeader().Parse("!=A,01/02/26,06:00:00,0,1,0", out error));
                Assert.IsType<HeaderTimeIntervalErrorReport>(error);
            }
            finally
            {
                DeltaFile.AddErrorMessage -= handler;
            }
        }
    }
}
