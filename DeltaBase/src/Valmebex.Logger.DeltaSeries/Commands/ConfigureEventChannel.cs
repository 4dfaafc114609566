using System;
using Valmebex.Logger.DeltaSeries.Fields;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command to configure an event channel, eg flow unit ( x1000m3 , mgal etc ) .
    /// </summary>
    public class ConfigureEventChannel : ChannelIndexCommand, IVersionLimited
    {
        /// <summary>
        /// Gets a flag indicating if this channel is enabled.
        /// </summary>
        public FieldFlag Enabled { get { return this.Fields[0] as FieldFlag; } }

        /// <summary>
        /// Gets the event sensor type.
        /// </summary>
        public FieldExtendedEventSensorType SensorType { get { return (FieldExtendedEventSensorType)this.Fields[1]; } }
     
        /// <summary>
        /// Gets a flag indicating if SMS messages should be sent for this channel.
        /// </summary>
        public FieldFlag MessagingEnabledFlag { get { return this.Fields[2] as FieldFlag; } }

        /// <summary>
        /// Gets the logging interval.
        /// </summary>
        public FieldTimeInterval LoggingInterval { get { return (FieldTimeInterval)this.Fields[3]; } }
      
        /// <summary>
        /// Gets the min max sampling interval.
        /// </summary>
        public FieldTimeInterval MinMaxSampleInterval { get { return (FieldTimeInterval)this.Fields[4]; } }

        /// <summary>
        /// Gets the SMS flow data interval.
        /// </summary>
        public FieldTimeInterval SMSDataInterval { get { return (FieldTimeInterval)this.Fields[5]; } }
      
        /// <summary>
        /// Gets the calibration factor.
        /// </summary>
        public FieldFloat CalibrationFactor { get { return this.Fields[6] as FieldFloat; } }

        /// <summary>
        /// Fields 7 to 12 have no summaries. Their meaning rests on the order of the Add calls in
        /// the constructor.
        /// </summary>
        public FieldRateLoggingEnum RateLoggingEnumerator { get { return this.Fields[7] as FieldRateLoggingEnum; } }
      
        public FieldUInt8 SensorIndex { get { return this.Fields[8] as FieldUInt8; } }

        public FieldSMSMessageType SMSMessageType { get { return this.Fields[9] as FieldSMSMessageType; } }

        public FieldLoggingFunctionEnum DataType { get { return this.Fields[10] as FieldLoggingFunctionEnum; } }

        public FieldUnits PerEventUnits { get { return this.Fields[11] as FieldUnits; } }

        public FieldUnits LoggingUnits { get { return this.Fields[12] as FieldUnits; } }

        /// <summary>
        /// Only a lower bound is declared here. No maximum version is set.
        /// </summary>
        private VersionInformation m_VersionInfo = new VersionInformation
        {
            HasMin = true,
            MinVersion = DeltaLoggerConstants.WASTE_WATER_VERSION,
        };

        /// <summary>
        /// Creates a new instance of the type <see cref="ConfigureEventChannel"/>
        /// </summary>
        /// <param name="index">Index of the channel.</param>
        public ConfigureEventChannel(ChannelIndex index)
            : base("CEC", index)
        {
            // The getters above read these fields by position, so this order must match indexes 0
            // to 12. Getters using "as" return null on a type mismatch, and the direct casts
            // throw.
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldExtendedEventSensorType());
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldRateLoggingEnum());
            this.Fields.Add(new FieldUInt8());
            // The SMS message type starts as Flow_10bit_report rather than a parameterless
            // default.
            this.Fields.Add(new FieldSMSMessageType(MessageTypeCode.Flow_10bit_report));
            this.Fields.Add(new FieldLoggingFunctionEnum());
            // Index 11 is read as PerEventUnits and index 12 as LoggingUnits. Both have the same
            // type, so swapping them would not fail a cast and would silently swap the two
            // properties.
            this.Fields.Add(new FieldUnits());
            this.Fields.Add(new FieldUnits());
        }

        /// <summary>
        /// This satisfies IVersionLimited by returning the version information set up at
        /// construction.
        /// </summary>
        public VersionInformation VersionInformation
        {
            get { return m_VersionInfo; }
        }
    }
}
