/*
 * Tests the command field model of the logger command library. Fields remember an original value
 * and can roll back, and change handlers and lock states can veto edits. Some commands have fields
 * that drive one another, alarm profiles encode their values, and some commands carry a minimum
 * firmware version. Each fact builds its own commands, drives them through Parse and ToString, and
 * checks field values. Strings it builds start with "#" and replies it parses start with "d",
 * matching the two prefixes passed to the constructors. No state is shared between facts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries;
using Valmebex.Logger.DeltaSeries.Additions;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;
using Xunit;

namespace PrimeLog.Tests
{
    /// <summary>
    /// Each fact is independent, so the facts can run in any order.
    /// </summary>
    public class FieldRulesTests
    {
        [Fact]
        public void FieldsTrackEditsAndObeyLocksAndHandlers()
        {
            // Parse fills both Value and OriginalValue, so the parsed text becomes the point that
            // RejectChanges returns to.
            Name name = new Name("#", "d");
            Assert.True(name.Parse("dNAME=Pump station"));
            // Assigning Value after a parse marks the field changed, but OriginalValue keeps the
            // parsed text until the change is rejected.
            name.SiteName.Value = "Reservoir";
            Assert.True(name.SiteName.IsChanged);
            Assert.Equal("Pump station", name.SiteName.OriginalValue);
            name.SiteName.RejectChanges();
            Assert.Equal("Pump station", name.SiteName.Value);
            Assert.False(name.SiteName.IsChanged);

            // A ValueChanging handler that sets AllowChange to false vetoes the assignment
            // silently: no exception, and the field keeps its previous value.
            name.SiteName.ValueChanging += (s, e) => e.AllowChange = (string)e.NewValue != "Refused";
            name.SiteName.Value = "Refused";
            Assert.Equal("Pump station", name.SiteName.Value);

            // ParseOnly ignores assignments made in code but still takes values from Parse, so
            // only the logger's reply can change the field.
            name.SiteName.LockStatus = FieldLockStatus.ParseOnly;
            name.SiteName.Value = "By user";
            Assert.Equal("Pump station", name.SiteName.Value);
            Assert.True(name.Parse("dNAME=By logger"));
            Assert.Equal("By logger", name.SiteName.Value);

            // Frozen also blocks Parse. The reply is still accepted, since Parse returns true, but
            // the value stays "By logger".
            name.SiteName.LockStatus = FieldLockStatus.Frozen;
            Assert.True(name.Parse("dNAME=Again"));
            Assert.Equal("By logger", name.SiteName.Value);

            // Setting OriginalValue directly also shows through Value, so a field can be seeded
            // without going through Parse.
            EventConfiguration events = new EventConfiguration(ChannelIndex.FromString("A"));
            events.EventType.OriginalValue = EventDataBlockTypes.Overflow;
            Assert.Equal(EventDataBlockTypes.Overflow, events.EventType.Value);
        }

        [Fact]
        public void LoggingControlStartEndAndCyclicLogging()
        {
            LoggingControl log = new LoggingControl("#", "d");
            // The LOG reply gives start date and time, end date and time, then a byte count. Dates
            // are day/month/two-digit year, so "01/02/27,08:15" is 1 February 2027 at 08:15.
            Assert.True(log.Parse("dLOG=01/02/27,08:15,30/06/27,17:45,2048"));
            Assert.Equal(new DateTime(2027, 2, 1, 8, 15, 0), log.LoggingStart);
            Assert.Equal(new DateTime(2027, 6, 30, 17, 45, 0), log.LoggingEnd);

            // Turning cyclic logging on replaces the end with 31 Dec 2099 23:59 and the byte count
            // with 1048576. Turning it off brings back the parsed 30 June end and 2048, so the
            // earlier values are kept while cyclic is on.
            log.CyclicLogging = true;
            Assert.Equal(new DateTime(2099, 12, 31, 23, 59, 0), log.LoggingEnd);
            Assert.Equal(1048576u, log.MinBytesBeforePurge.Value);
            log.CyclicLogging = false;
            Assert.Equal(new DateTime(2027, 6, 30, 17, 45, 0), log.LoggingEnd);
            Assert.Equal(2048u, log.MinBytesBeforePurge.Value);
            // Parse infers the flag from the reply. The 2099 end together with 1048576 reads as
            // cyclic, but the same end with a count of 0 does not, so both parts decide it.
            Assert.True(log.Parse("dLOG=01/02/27,08:15,31/12/99,23:59,1048576"));
            Assert.True(log.CyclicLogging);
            Assert.True(log.Parse("dLOG=01/02/27,08:15,31/12/99,23:59,0"));
            Assert.False(log.CyclicLogging);
        }

        [Fact]
        public void CommandRulesFollowTheirFields()
        {
            // The poll rate follows the FTP flag: true gives TEN_MIN, while null and false both
            // give OFF.
            ModemPowerSchedule schedule = new ModemPowerSchedule("#", "d");
            schedule.IsFTPEnabled.Value = true;
            Assert.Equal(TimeInterval.TEN_MIN, schedule.DefaultFTPPollRate.Value);
            schedule.IsFTPEnabled.Value = null;
            Assert.Equal(TimeInterval.OFF, schedule.DefaultFTPPollRate.Value);
            schedule.IsFTPEnabled.Value = false;
            Assert.Equal(TimeInterval.OFF, schedule.DefaultFTPPollRate.Value);
            // The MPS reply is positional. Its fourth item becomes the end of the first transmit
            // window, and its fifth is a seven-character day-flag string that ToString returns
            // unchanged.
            Assert.True(schedule.Parse("dMPS=1,0,08:00,09:30,0111110,17,20:00,20:30,1111111,18,00:00,00:00,0000000,13,1"));
            Assert.Equal(new TimeSpan(9, 30, 0), schedule.TransmitWindowEnd.Value.TimeOfDay);
            Assert.Equal("0111110", schedule.TransmitWindowDayFlags.ToString());
            // A day-flag string of three characters makes Parse return false, so each flag string
            // must hold exactly seven characters.
            Assert.False(schedule.Parse("dMPS=1,0,08:00,09:30,011,17,20:00,20:30,1111111,18,00:00,00:00,0000000,13,1"));

            // The query form is "#ACC" followed by the channel number given to the constructor.
            AnalogueChannelConfiguration channel = new AnalogueChannelConfiguration(1);
            Assert.Equal("#ACC1", channel.ToString(CommandFormat.Query));
            // Choosing a logging function sets its default units: Depth gives LEVEL_METRES and
            // Pressure gives kPa.
            channel.ChannelDescriptionEnum.Value = LoggingFunctionEnum.Depth;
            Assert.Equal(DataUnitsEnum.LEVEL_METRES, channel.UnitsEnum.Value);
            channel.ChannelDescriptionEnum.Value = LoggingFunctionEnum.Pressure;
            Assert.Equal(DataUnitsEnum.kPa, channel.UnitsEnum.Value);
            // A hand-picked unit does not survive a change of function. After choosing bar,
            // switching to Temperature and back to Pressure resets the units to kPa.
            channel.UnitsEnum.Value = DataUnitsEnum.PRES_UNIT_BAR;
            channel.ChannelDescriptionEnum.Value = LoggingFunctionEnum.Temperature;
            channel.ChannelDescriptionEnum.Value = LoggingFunctionEnum.Pressure;
            Assert.Equal(DataUnitsEnum.kPa, channel.UnitsEnum.Value);

            AlarmFunction alarm = new AlarmFunction(ChannelIndex.FromString("A"));
            // The alarm query form is "#ALM" followed by the channel letter.
            Assert.Equal("#ALMA", alarm.ToString(CommandFormat.Query));
            // With no profile set, DeadbandValue writes straight into Deadband. Switching the
            // profile flag to Profile moves the 2.5 into ProfileAlarmWidth and zeroes Deadband.
            alarm.DeadbandValue = 2.5f;
            Assert.Equal(2.5f, alarm.Deadband.Value);
            alarm.ProfileAlarmFlag.Value = ProfileFlagType.Profile;
            Assert.Equal(0f, alarm.Deadband.Value);
            Assert.Equal(2.5f, alarm.ProfileAlarmWidth.Value);
            alarm = new AlarmFunction(ChannelIndex.FromString("A"));
            // After this reply, DeadbandValue reads 50 from the reply's fifth item 0.5, and
            // writing 150 stores 1.5. So in this state the property is the field scaled by 100.
            Assert.True(alarm.Parse("dALMA=1,9,10,2,0.5,5,101,000,011,000,0,0,1"));
            Assert.Equal(50f, alarm.DeadbandValue);
            alarm.DeadbandValue = 150f;
            Assert.Equal(1.5f, alarm.Deadband.Value);

            PumpRunningTime running = new PumpRunningTime();
            // The PRT reply holds hour and minute pairs. Pair one (12,30) is GetValue(1, A) and
            // pair four (1,2) is GetValue(2, B). An index past the parsed pairs returns
            // TimeSpan.Zero rather than throwing.
            Assert.True(running.Parse("dPRT=12,30,0,0,5,15,1,2"));
            Assert.Equal(new TimeSpan(12, 30, 0), running.GetValue(1, SubChannel.A));
            Assert.Equal(new TimeSpan(1, 2, 0), running.GetValue(2, SubChannel.B));
            Assert.Equal(TimeSpan.Zero, running.GetValue(3, SubChannel.A));
        }

        [Fact]
        public void AlarmProfileCarriesFloat21Values()
        {
            // The profile holds 24 values. This one encodes each value as six hex characters.
            AlarmProfile profile = new AlarmProfile(ProfileType.HighEnvelopeProfile, 2, ChannelIndex.FromString("B"), Float21DataType.HexCharacters);
            List<ProfileValueChangedEventArgs> changes = new List<ProfileValueChangedEventArgs>();
            // Each edit raises ProfileValueChanged once, carrying the slot index and the new
            // value.
            profile.ProfileValueChanged += (s, e) => changes.Add(e);
            profile.ProfileValues[3].Value = 1.5f;
            Assert.Equal(3, changes.Single().Index);
            Assert.Equal(1.5, changes.Single().Value);

            // Normal format writes "#AEH2B=" and then all 24 slots in order. Unset slots are
            // written as "FFFFFF", so the single set value lands fourth.
            string line = profile.ToString(CommandFormat.Normal);
            Assert.Equal("#AEH2B=" + string.Concat(Enumerable.Repeat("FFFFFF", 3)) + ProfileValueEncoding.EncodeValue(1.5f)
                + string.Concat(Enumerable.Repeat("FFFFFF", 20)), line);

            // The values run from -2 to 3.75 in steps of 0.25. They are exactly representable, so
            // the round trip can be compared exactly.
            float[] values = Enumerable.Range(0, 24).Select(i => i * 0.25f - 2f).ToArray();
            CommandFormatErrorReport error;
            Assert.True(profile.Parse("dAEH2B=" + ProfileValueEncoding.EncodeValues(values), out error));
            Assert.Equal(values, profile.ProfileValues.Select(p => (float)p.Value.Value));
            // A reply with 23 values fails and reports a ParameterCountErrorReport, so exactly 24
            // values are required.
            Assert.False(profile.Parse("dAEH2B=" + ProfileValueEncoding.EncodeValues(values.Take(23)), out error));
            Assert.IsType<ParameterCountErrorReport>(error);

            AlarmProfile ascii = new AlarmProfile(ProfileType.AlarmProfile, 1, ChannelIndex.FromString("A"), Float21DataType.ASCIICharacter);
            ascii.ProfileValues[0].Value = -12.25f;
            ascii.ProfileValues[23].Value = 1000f;
            string asciiLine = ascii.ToString();
            // In ASCII form each of the 24 values takes three characters after a six-character
            // header, giving 6 + 72 = 78 characters.
            Assert.Equal(6 + 24 * 3, asciiLine.Length);
            AlarmProfile copy = new AlarmProfile(ProfileType.AlarmProfile, 1, ChannelIndex.FromString("A"), Float21DataType.ASCIICharacter);
            // Replacing the leading "#" with "d" turns the sent line into a reply. Slot 1 was
            // never set and parses back as null, so unset slots survive the round trip.
            Assert.True(copy.Parse("d" + asciiLine.Substring(1)));
            Assert.Equal(-12.25f, (float)copy.ProfileValues[0].Value.Value);
            Assert.Equal(1000f, (float)copy.ProfileValues[23].Value.Value);
            Assert.Null(copy.ProfileValues[1].Value);
        }

        [Fact]
        public void VersionLimitedCommandsNeedWasteWaterFirmware()
        {
            // Each of these four commands reports a minimum firmware version of 3.6.
            IVersionLimited[] limited = { new PumpFlowRates(), new PumpRunningTime(), new ConfigureEventChannel(ChannelIndex.FromString("C")), new AutomaticControlOutput(1) };
            foreach (IVersionLimited command in limited)
            {
                Assert.True(command.VersionInformation.HasMin);
                Assert.Equal(new Version(3, 6), command.VersionInformation.MinVersion);
            }
        }

        [Fact]
        public void CalibrationUnitsNameTheirPerPulseUnits()
        {
            // The catalogue holds 12 units. Each unit names its per-pulse unit and carries the
            // logging rate and data type that go with it.
            Assert.Equal(12, CalibrationUnit.AvaliableUnits.Length);
            Assert.Equal("Litres per pulse", CalibrationUnit.LitresPerPulseForFlow.DisplayName);
            CalibrationUnit gallons = CalibrationUnit.AvaliableUnits.Single(p => p.DataUnit == DataUnitsEnum.GPHU);
            Assert.Equal("Gallons (US) per pulse", gallons.DisplayName);
            Assert.Equal(RateLoggingEnum.UnitsPerHour, gallons.RateOfLogging);
            Assert.Equal(LoggingFunctionEnum.Volume_Flow, gallons.DataType);
        }
    }
}
