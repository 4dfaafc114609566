using System;
using System.Linq;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Codes do not follow duration. The ranges 0x01 to 0x18 run from one second to 24 hours, then
    /// millisecond intervals follow at 0x19 to 0x1F. So a numeric test such as "value &gt;=
    /// TWELVE_HOUR" also matches TWENTYFOUR_HOUR and every millisecond value.
    /// </summary>
    public enum TimeInterval
    {
        OFF         = 0x00,
        ONE_SEC     = 0x01,
        TWO_SEC     = 0x02,
        THREE_SEC   = 0x03,
        FIVE_SEC    = 0x04,
        TEN_SEC     = 0x05,
        FIFTEEN_SEC = 0x06,
        TWENTY_SEC  = 0x07,
        THIRTY_SEC  = 0x08,
        ONE_MIN     = 0x09,
        TWO_MIN     = 0x0A,
        THREE_MIN   = 0x0B,
        FIVE_MIN    = 0x0C,
        TEN_MIN     = 0x0D,
        FIFTEEN_MIN = 0x0E,
        TWENTY_MIN  = 0x0F,
        THIRTY_MIN  = 0x10,
        ONE_HOUR    = 0x11,
        TWO_HOUR    = 0x12,
        THREE_HOUR  = 0x13,
        FOUR_HOUR   = 0x14,
        SIX_HOUR    = 0x15,
        EIGHT_HOUR  = 0x16,
        TWELVE_HOUR = 0x17,
        TWENTYFOUR_HOUR = 0x18,
        FIVE_MS     = 0x19,
        TEN_MS      = 0x1A,
        TWENTY_MS   = 0x1B,
        FIFTY_MS    = 0x1C,
        ONE_HUNDRED_MS = 0x1D,
        TWO_HUNDRED_MS = 0x1E,
        FIVE_HUNDRED_MS = 0x1F
    }

    /// <summary>
    /// A uses bits 0 and 1 and B uses bits 2 and 3. For example, RisingEdgeA | FallingEdgeB is
    /// 0x09.
    /// </summary>
    [Flags]
    public enum DigitalEventType
    {
        None = 0x00,

        RisingEdgeA = 0x01,
        FallingEdgeA = 0x02,
        RisingEdgeB = 0x04,
        FallingEdgeB = 0x08
    }

    /// <summary>
    /// Both edges together are 0x03.
    /// </summary>
    [Flags]
    public enum EventType
    {
        None = 0x00,
        RisingEdge = 0x01,
        FallingEdge = 0x02
    }

    // Userd as Subchannel A and B
    public enum SubChannel
    {
        /// <summary>
        /// None is 2, after the two real subchannels.
        /// </summary>
        A = 0,
        B = 1,
        None = 2
    }

    /// <summary>
    /// Non-zero values sit in the top two bits of a byte, 0x40 and 0x80, and Digital is zero.
    /// </summary>
    public enum ChannelType
    {
        Digital = 0x00,
        Analogue = 0x40,
        Serial = 0x80
    }

    /// <summary>
    /// These are byte-backed, so each value converts directly to a single byte.
    /// </summary>
    public enum DigitalSensorType : byte
    {
        /// <summary>
        /// No sensor selected
        /// </summary>
        None                = 0,

        /// <summary>
        /// Forward flow with A as FLOW pulses
        /// </summary>
        ForwardA            = 1,
        
        /// <summary>
        /// Forward flow with A as FLOW pulses, B as directional
        /// </summary>
        ForwardAForwardB    = 2,
        
        /// <summary>
        /// Forward flow with A as FLOW pulses, B as reverse direction
        /// </summary>
        ForwardAReverseB    = 3,

        /// <summary>
        /// Forward Flow B as FLOW pulses and A as Reverse direction
        /// </summary>
        BothAReverseB       = 4,

        /// <summary>
        /// Bi-directional flow A as FLOW pulses and B as direction indicator
        /// </summary>
        PulsesADirectionB   = 5,

        /// <summary>
        /// Bi-directional flow A as FLOW pulses and B as reverse direction indicator
        /// </summary>
        PulsesAInverseB     = 6,

        /// <summary>
        /// A current-loop pulse counter on A
        /// </summary>
        CurrentLoopPulseCounter = 7,
    }

    /// <summary>
    /// The connection types
    /// </summary>
    public enum AnalogueSensorTypes : byte
    {
        NoSensor = 0,
        MilliVolts = 1,
        Voltage0To2 = 2,
        Voltage0To5 = 3,
        Voltage0To10 = 4,
        CurrentTransducer = 5
    }

    public enum ExtendedEventSensorType
    {
        Derived = 0x00,
        CumulativePerEvent = 0x01,
        ChangeOfStateIndependant = 0x02,
        ChangeOfStateSystem = 0x03
    }

    /// <summary>
    /// None is 6, following the five numbered layouts.
    /// </summary>
    public enum DigitalChannelLayout
    {
        SingleUniDirectional = 0x00,
        SingleBiDirectional = 0x01,
        TwoUniDirectional = 0x02,
        SingleEventLogging = 0x03,
        DualEventLogging = 0x04,
        UniDirectionalandEventLogging = 0x05,
        None = 6
    }

    public enum Float21DataType
    {
        HexCharacters = 0x00,
        ASCIICharacter = 0x01,
    }

    /// <summary>
    /// The values are implicit, 0 to 7 in declaration order, so inserting a member renumbers every
    /// member after it.
    /// </summary>
    public enum ControlOutputDataType
    {
        Immediate,
        Quantity,
        Timed,
        EnterHighThreshold,
        EnterLowThreshold,
        ClearHighThreshold,
        ClearLowThreshold,
        Regular
    }

    /// <summary>
    /// The values are implicit, 0 and 1 in declaration order.
    /// </summary>
    public enum LoggedDataType
    {
        Regular,
        ControlOutput,
    }

    public enum ConfigState
    {
        Fresh = 0,
        Associated = 1
    }

    /**
    The wiring to your flow sensor can be set to be from 3 locations
    Selecting Normal indicates that you have a normal flow sensor and can wire the meter to 
    P320C,P360C,P790 and the P860 connection block. 


    French indicates that you are going to wire to a French Flow Sensor and all you have is a 9 pin connection box that the
    flow sensor goes in to. There are also two number in the 2nd block, this is the LAN number and serial number identifying 
    the flow sensor. 
    */
    public enum WiringOptions
    {
        /// <summary>
        /// The underlying values are the character codes. For example, (int)Normal is 78, and
        /// (char)value gives back the letter.
        /// </summary>
        Normal = 'N',
        French = 'F',
        NivusFlowSensor = 'S'
    }

    /// <summary>
    /// InternalPressure takes two bits, 0x40 and 0x10. None is 0xFF rather than zero, so its bits
    /// include every other member. Enum.HasFlag(None) is true only for 0xFF, while 0xFF has every
    /// other flag set.
    /// </summary>
    [Flags]
    public enum AnalogueChannelCapability
    {
        InternalPressure = 0x50,        // Always Both A & B

        Current = 0x04,                 // Always Both A & B
        Voltage = 0x02,                 // Always Both A & B
        MilliVolt = 0x01,               // Always Both A & B
        None = 0xff
    }

    /// <summary>
    /// Zero means cumulative. Values 1 to 3 select the rate per second, per minute or per hour.
    /// </summary>
    public enum RateLoggingEnum
    {
        Cumulative      = 0,
        UnitsPerSecond  = 1,
        UnitsPerMinute  = 2,
        UnitsPerHour    = 3,
    };

    public enum ProfileFlagType
    {
        FixedWidth = 0,
        Profile = 1,
        Envelope = 2,
    }

    /// <summary>
    /// The state that the device can be placed in to undergo commissioning / packing
    /// This is controled from the CMD_PPS command and the logger firmware will
    /// remove itself from the mode automatically after the elapsed time.
    /// </summary>
    public enum CommissioningModeState
    {
        /// <summary>
        /// The device is not in commissioning mode
        /// </summary>
        OFF = 0,
        /// <summary>
        /// The device is in commissioning mode
        /// </summary>
        ON = 1,
        /// <summary>
        /// The device is in freight mode
        /// </summary>
        FREIGHTMODE = 2    
    }
}
