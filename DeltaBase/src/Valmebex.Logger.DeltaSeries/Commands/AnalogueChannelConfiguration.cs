using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Additions;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// This class implements the Analogue Channel Configuration Command
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AnalogueChannelConfiguration : ChannelConfigCommand
    {
        #region Properties
        /// <summary>
        /// Enabled field (indicates that this channel is in use)
        /// </summary>
        override public FieldFlag Enabled { get { return (FieldFlag)Fields[0]; } }
        /// <summary>
        /// Sensor Type field taken from the SensorTypes class
        /// </summary>
        public FieldAnalogSensorType SensorType { get { return (FieldAnalogSensorType)Fields[1]; } }
        /// <summary>
        /// Whether or not the internal power supply of the Delta Logger is powering the sensor
        /// </summary>
        public FieldFlag SupplyPower { get { return (FieldFlag)Fields[2]; } }
        /// <summary>
        /// Whether or not the channel is enabled for SMS messaging (the global SMS setting must also be true to enable)
        /// </summary>
        override public FieldFlag MessagingEnabled { get { return (FieldFlag)Fields[3]; } }
        /// <summary>
        /// The sampling interval for the channel
        /// </summary>
        override public FieldTimeInterval SampleInterval { get { return (FieldTimeInterval)Fields[4]; } }
        /// <summary>
        /// The logging interval for the channel
        /// </summary>
        override public FieldTimeInterval LogInterval { get { return (FieldTimeInterval)Fields[5]; } }
        /// <summary>
        /// The min and max sampling interval for the channel (unused) - legacy
        /// </summary>
        override public FieldTimeInterval MinMaxSampleInterval { get { return (FieldTimeInterval)Fields[6]; } }
        /// <summary>
        /// The SMS sending interval for the channel
        /// </summary>
        override public FieldTimeInterval SMSDataInterval { get { return (FieldTimeInterval)Fields[7]; } }
        /// <summary>
        /// The calibration user offset
        /// </summary>
        public FieldFloat UserOffset { get { return (FieldFloat)Fields[8]; } }
        /// <summary>
        /// The autocalibration offset
        /// </summary>
        public FieldFloat AutoCalOffset { get { return (FieldFloat)Fields[9]; } }
        /// <summary>
        /// The calibration E0 value
        /// </summary>
        public FieldFloat ParameterE0 { get { return (FieldFloat)Fields[10]; } }
        /// <summary>
        /// The calibration E1 value
        /// </summary>
        public FieldFloat ParameterE1 { get { return (FieldFloat)Fields[11]; } }
        /// <summary>
        /// The calibration P0 value
        /// </summary>
        public FieldFloat ParameterP0 { get { return (FieldFloat)Fields[12]; } }
        /// <summary>
        /// The calibration P1 value
        /// </summary>
        public FieldFloat ParameterP1 { get { return (FieldFloat)Fields[13]; } }
        /// <summary>
        /// The sensor index value in EEROM for a vibrating wire or accelerometer sensor
        /// </summary>
        public FieldUInt8 SensorIndex { get { return (FieldUInt8)Fields[14]; } }
        /// <summary>
        /// The SMS message type to use for compressed messaging
        /// </summary>
        override public FieldSMSMessageType SMSMessageType { get { return (FieldSMSMessageType)Fields[15]; } }
        /// <summary>
        /// The type of logging (mapped to the LoggingFunctionEnum)
        /// </summary>
        override public FieldLoggingFunctionEnum ChannelDescriptionEnum { get { return (FieldLoggingFunctionEnum)Fields[16]; } }
        /// <summary>
        /// The units to be used on the channel (mapped to the DataUnitsType)
        /// </summary>
        override public FieldUnits UnitsEnum { get { return (FieldUnits)Fields[17]; } }
        /// <summary>
        /// Indicates whether this channel is a shadow of another channel
        /// </summary>
        override public FieldFlag IsShadowChannel { get { return (FieldFlag)Fields[18]; } }
        #endregion
        #region Construction
        /// <summary>
        /// AnalogueChannelConfiguration Constructor
        /// </summary>
        /// <param name="channelnumber">The channel number</param>
        /// <param name="strSendPrefix">The command prefix (normally #)</param>
        /// <param name="strReceivePrefix">The response prefix (normally d)</param>
        public AnalogueChannelConfiguration(int channelnumber, string strSendPrefix = "#", string strReceivePrefix = "d")
            : base("ACC", channelnumber, strSendPrefix, strReceivePrefix)
        {
            // These 19 fields are positional: the order here is the wire order and the index each
            // property reads.
            Fields.Add(new FieldFlag());
            Fields.Add(new FieldAnalogSensorType());
            Fields.Add(new FieldFlag());
            Fields.Add(new FieldFlag());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldUInt8());
            Fields.Add(new FieldSMSMessageType(MessageTypeCode.Generic_10bit_report));
            Fields.Add(new FieldLoggingFunctionEnum());
            Fields.Add(new FieldUnits());
            // The shadow-channel flag starts false and is marked ReadOnly.
            Fields.Add(new FieldFlag(false) { Priority = FieldPriority.ReadOnly });

            // Set defaults
            ChannelDescriptionEnum.Value = LoggingFunctionEnum.Pressure;

            // This is subscribed after the default is set, so setting Pressure above does not run
            // the units check. Only later changes do.
            ChannelDescriptionEnum.PropertyChanged += ChannelDescriptionEnum_PropertyChanged;
        }
        bool m_IsEnabledChanging;
        /// <summary>
        /// All five conditions are needed: a 15-minute SMS interval, pressure logging, kPa units,
        /// channel enabled, and messaging enabled. The flags are read with Value.Value, so a null
        /// flag throws once the earlier conditions hold.
        /// </summary>
        public bool CanSMSMessagesCompress()
        {
            if (SMSDataInterval.Value == TimeInterval.FIFTEEN_MIN &&
                ChannelDescriptionEnum.Value == LoggingFunctionEnum.Pressure && 
                UnitsEnum.Value ==    DataUnitsEnum.kPa &&
                Enabled.Value.Value &&
                MessagingEnabled.Value.Value)
                return true;
            return false;
        }
        
        /// <summary>
        /// Keeps UnitsEnum convertible from the default units of the chosen logging function. Any
        /// exception is swallowed, so a failed lookup leaves the units as they were.
        /// </summary>
        void ChannelDescriptionEnum_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                LoggingFunctionEnum eType = ChannelDescriptionEnum.Value;

                LoggingFunctionType oType = new LoggingFunctionType(eType);
                
                var convertableList = new DataUnitsType(oType.GetDefaultUnits()).GetConvertableUnits();
                
                // A unit that is already compatible is left alone, so a user's choice survives a
                // function change when possible.
                if (!new List<DataUnitsType>(convertableList).Contains((DataUnitsType)UnitsEnum.Value))
                {
                    var unitsList = convertableList;
                    // If no convertible units exist, the current unit is kept. Otherwise the first
                    // one in the list is used.
                    if (unitsList.Length > 0)
                        UnitsEnum.Value = (DataUnitsEnum)unitsList[0];
                }
            }
            catch
            { }
        }

        #endregion

        #region Parser

        #region Parsing
        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            return base.OnParse(strCommand, out error);
        }
        #endregion

        #endregion

        #region Serialisation
        public override string ToString()
        {
            return base.ToString();
        }
        #endregion

    }
}
