/*
 * Models the "DCC" command that configures one numbered digital channel as 29 positional fields.
 * The constructor's Add order defines the indexes that every property casts, including the
 * overrides of the ChannelConfigCommand accessors. CanSMSMessagesCompress combines five of those
 * fields into one yes-or-no check, and parsing is left to the base command.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class DigitalChannelConfiguration : ChannelConfigCommand
    {
        #region Properties
        /// <summary>
        /// These accessors are read-only. Callers change settings through each field object's Value
        /// rather than by replacing the field.
        /// </summary>
        public override FieldFlag Enabled
        { get { return (FieldFlag)this.Fields[0]; } }
        public FieldDigitalType SensorType
        { get { return (FieldDigitalType)this.Fields[1]; } }
        public FieldFlag ContinuousPower
        { get { return (FieldFlag)this.Fields[2]; } }
        public FieldFlag VoltageDoubler
        { get { return (FieldFlag)this.Fields[3]; } }
        public FieldFlag CombinePulseCounts
        { get { return (FieldFlag)this.Fields[4]; } }
        public override FieldFlag MessagingEnabled
        { get { return (FieldFlag)this.Fields[5]; } }
        public override FieldTimeInterval SampleInterval
        { get { return (FieldTimeInterval)this.Fields[6]; } }
        public override FieldTimeInterval LogInterval
        { get { return (FieldTimeInterval)this.Fields[7]; } }
        public override FieldTimeInterval MinMaxSampleInterval
        { get { return (FieldTimeInterval)this.Fields[8]; } }
        public override FieldTimeInterval SMSDataInterval
        { get { return (FieldTimeInterval)this.Fields[9]; } }
        public FieldTimeInterval EventLogMinimumPeriod
        { get { return (FieldTimeInterval)this.Fields[10]; } }
        public FieldTimeInterval PulseIntervalTimingMinimumPeriod
        { get { return (FieldTimeInterval)this.Fields[11]; } }

        public FieldFloat FCALA
        { get { return (FieldFloat)this.Fields[12]; } }
        public FieldFloat FCALB
        { get { return (FieldFloat)this.Fields[13]; } }
        public FieldRateLoggingEnum RateLoggingEnum
        { get { return (FieldRateLoggingEnum)this.Fields[14]; } }
        public FieldUInt8 SensorIndex
        { get { return (FieldUInt8)this.Fields[15]; } }
        public override FieldSMSMessageType SMSMessageType
        { get { return (FieldSMSMessageType)this.Fields[16]; } }
        public override FieldLoggingFunctionEnum ChannelDescriptionEnum
        { get { return (FieldLoggingFunctionEnum)this.Fields[17]; } }
        public override FieldUnits UnitsEnum
        { get { return (FieldUnits)this.Fields[18]; } }
        public FieldUInt8 FlashFireWidth
        { get { return (FieldUInt8)this.Fields[19]; } }
        public FieldUInt8 FlashFire0
        { get { return (FieldUInt8)this.Fields[20]; } }
        public FieldUInt8 FlashFire1
        { get { return (FieldUInt8)this.Fields[21]; } }
        public FieldUInt8 FlashFire2
        { get { return (FieldUInt8)this.Fields[22]; } }
        public FieldUInt8 FlashFire3
        { get { return (FieldUInt8)this.Fields[23]; } }
        public FieldUInt8 FlashFire4
        { get { return (FieldUInt8)this.Fields[24]; } }
        public FieldUInt8 FlashFire5
        { get { return (FieldUInt8)this.Fields[25]; } }
        public FieldUInt8 FlashFire6
        { get { return (FieldUInt8)this.Fields[26]; } }
        public FieldUInt8 FlashFire7
        { get { return (FieldUInt8)this.Fields[27]; } }
        public override FieldFlag IsShadowChannel
        { get { return (FieldFlag)this.Fields[28]; } }

        #endregion

        #region constructor

        /// <summary>
        /// The default prefixes are "#" for sending and "d" for receiving. The 29 Add calls must
        /// stay in the same order as the property indexes 0 to 28.
        /// </summary>
        public DigitalChannelConfiguration(int channelnumber, string strSendPrefix = "#", string strReceivePrefix = "d")
            : base("DCC", channelnumber, strSendPrefix, strReceivePrefix)
        {
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldDigitalType());
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldRateLoggingEnum());
            this.Fields.Add(new FieldUInt8());
            // The SMS message type field starts at Flow_10bit_report.
            this.Fields.Add(new FieldSMSMessageType(MessageTypeCode.Flow_10bit_report));
            this.Fields.Add(new FieldLoggingFunctionEnum());
            this.Fields.Add(new FieldUnits());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            // IsShadowChannel is created with ReadOnly priority, unlike the other fields here.
            this.Fields.Add(new FieldFlag() { Priority = FieldPriority.ReadOnly });
			// This must come after the Add calls, because ChannelDescriptionEnum reads Fields[17].
			this.ChannelDescriptionEnum.Value = DalleRex.CommonData.LoggingFunctionEnum.DigitalInput;
		}
		#endregion
        /// <summary>
        /// Returns true only when all five hold: a fifteen-minute SMS data interval, a DigitalInput
        /// description, EndofInterval units, Enabled set, and MessagingEnabled set. The flag checks
        /// use Value.Value, so a null flag throws, but only after the first three tests pass.
        /// </summary>
        public bool CanSMSMessagesCompress()
        {
            if (this.SMSDataInterval.Value == TimeInterval.FIFTEEN_MIN
                && this.ChannelDescriptionEnum.Value == DalleRex.CommonData.LoggingFunctionEnum.DigitalInput
                && this.UnitsEnum.Value == DalleRex.CommonData.DataUnitsEnum.EndofInterval)
            {
                if (this.Enabled.Value.Value)
                {
                    if (this.MessagingEnabled.Value.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Passes parsing straight to the base command with no extra checks.
        /// </summary>
        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            return base.OnParse(strCommand, out error);
        }
    }
}
