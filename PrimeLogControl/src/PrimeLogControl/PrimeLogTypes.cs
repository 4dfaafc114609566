namespace DalleRex.PrimeLogControl
{
    /// <summary> The PrimeLogger channel (CVR) number. </summary>
    public enum eCVRNumber
    {
        /// <summary> CVR number 1</summary>
        cvr1 = 1,

        /// <summary> CVR number 2</summary>
        cvr2 = 2,

        /// <summary> CVR number 3</summary>
        cvr3 = 3,

        /// <summary> CVR number 4</summary>
        cvr4 = 4,

        /// <summary> CVR number 5</summary>
        cvr5 = 5,

        /// <summary> CVR number 6</summary>
        cvr6 = 6,

        /// <summary> CVR number 7</summary>
        cvr7 = 7,

        /// <summary> CVR number 8</summary>
        cvr8 = 8,

        /// <summary> CVR number 9</summary>
        cvr9 = 9,

        /// <summary> CVR number 10</summary>
        cvr10 = 10,

        /// <summary> CVR number 11</summary>
        cvr11 = 11,

        /// <summary> CVR number 12</summary>
        cvr12 = 12,

        /// <summary> CVR number 13</summary>
        cvr13 = 13,

        /// <summary> CVR number 14</summary>
        cvr14 = 14,

        /// <summary> CVR number 16</summary>
        cvr16 = 16,

        /// <summary> CVR number 17</summary>
        cvr17 = 17,

        /// <summary> CVR number 18</summary>
        cvr18 = 18,

        /// <summary> CVR number 19</summary>
        cvr19 = 19,

        /// <summary> CVR number 20</summary>
        cvr20 = 20,

        /// <summary> CVR number 21</summary>
        cvr21 = 21,
    }; // eCVRNumber

    /// <summary> The instrument applications available in the PrimeLogger software. </summary>
    public enum enAnaApp
    {
        /// <summary> The Pressure Measurement instrument application. </summary>
        APP_PRESSURE = 0,

        /// <summary> The Depth Measurement instrument application. </summary>
        APP_DEPTH = 1,

        /// <summary> The Rectangular Weir instrument application. </summary>
        APP_RECTWEIR = 2,

        /// <summary> The Constant Rectangular Weir instrument application. </summary>
        APP_CONSTRECTWEIR = 3,

        /// <summary> The V-Notch Weir instrument application. </summary>
        APP_VNOTCHWEIR = 4,

        /// <summary> The Venturi instrument application. </summary>
        APP_VENTURI = 5,

        /// <summary> The Polynomial instrument application. </summary>
        APP_POLYNOMIAL = 6,

        /// <summary> The Flow instrument application. </summary>
        APP_FLOW = 7,

        /// <summary> The Temperature Measurement instrument application. </summary>
        APP_TEMPERATURE = 8,

        /// <summary> The Chlorine Measurement instrument application. </summary>
        APP_CHLORINE = 9,

        /// <summary> The Colour Measurement instrument application. </summary>
        APP_COLOUR = 10,

        /// <summary> The Turbidity Measurement instrument application. </summary>
        APP_TURBIDITY = 11,

        /// <summary> The Volume Measurement instrument application. </summary>
        APP_VOLUME = 12,

        /// <summary> The Redox instrument application. </summary>
        APP_REDOX = 13,

        /// <summary> The pH instrument application. </summary>
        APP_PH = 14,

        /// <summary> The Dissolved Oxygen instrument application. </summary>
        APP_DISSOLVED_OXYGEN = 15,

        /// <summary> The Conductivity instrument application. </summary>
        APP_CONDUCTIVITY = 16,

        /// <summary>
        /// Values are written out explicitly. Inserting a new application before this member would
        /// change its number.
        /// </summary>
        APP_NOTSET = 17
    }

    /// <summary> The PrimeLogger sensor options. </summary>
    public enum enAnaSens
    {
        /// <summary>
        /// Values are implicit from 0 in declaration order. Inserting a member shifts every later
        /// value.
        /// </summary>
        DEPTH_75MBAR = 0,
        DEPTH_150MBAR,
        DEPTH_350MBAR,
        DEPTH_700MBAR,
        DEPTH_1BAR,
        PRES_1POINT5BAR,
        PRES_2BAR,
        PRES_3BAR,
        PRES_3POINT5BAR,
        PRES_5BAR,
        PRES_7BAR,
        PRES_10BAR,
        PRES_15BAR,
        PRES_16BAR,
        PRES_20BAR,
        PRES_25BAR,
        PRES_30BAR,
        PRES_35BAR,
        PRES_60BAR,
        VOLTAGE_2V,
        VOLTAGE_5V,
        VOLTAGE_10V,
        CURRENT_10MA,
        CURRENT_20MA,
        PRIMECENSE_CHLR1,
        PRIMECENSE_CHLR2
    }

    /// <summary>
    /// Starts at 1, so 0, the default of an unassigned field, matches no named member.
    /// </summary>
    public enum enAnaSensType
    {
        SENSTYPE_TRANSDUCER = 1,
        SENSTYPE_VOLTAGE,
        SENSTYPE_CURRENT,
        SENSTYPE_NONE
    }

    public enum enSens
    {
        /// <summary>
        /// Starts at 1. The TTA group jumps to 20, so 4 to 19 are unused and the following members
        /// run on to 26.
        /// </summary>
        SENS_TRANSDUCER = 1,
        SENS_VOLTAGE,
        SENS_CURRENT,
        SENS_TTA_VOLT_2V = 20,
        SENS_TTA_VOLT_5V,
        SENS_TTA_VOLT_10V,
        SENS_TTA_CURR_10MA,
        SENS_TTA_CURR_20MA,
        SENS_PRIMECENCE_1PT_CLC,
        SENS_PRIMECENCE_2PT_CLC
    }

    public enum enChanType
    {
        /// <summary>
        /// NUM_CHANTYPES is the count of real types (2) and is not itself a channel type.
        /// </summary>
        CHANTYPE_DIGITAL = 0,
        CHANTYPE_ANALOGUE,
        NUM_CHANTYPES
    }

    public enum enChanNum
    {
        /// <summary>
        /// Each bank lists digital A, digital B, then analogue: DIG1A=0 to ANA2=5, and
        /// NUM_CHANNELS=6. Pump and RainGauge choose their CVR by matching the A and B inputs.
        /// </summary>
        CHANNEL_DIG1A = 0,
        CHANNEL_DIG1B,
        CHANNEL_ANA1,
        CHANNEL_DIG2A,
        CHANNEL_DIG2B,
        CHANNEL_ANA2,
        NUM_CHANNELS
    }

    public enum enDigOut
    {
        /// <summary>
        /// NUM_DIGOUTS (4) is the count and not an output.
        /// </summary>
        DIG_OUTPUT1 = 0,
        DIG_OUTPUT2,
        DIG_OUTPUT3,
        DIG_OUTPUT4,
        NUM_DIGOUTS
    }

    public enum enEventNum
    {
        /// <summary>
        /// NUM_EVENTS (3) is the count and not an event.
        /// </summary>
        EVENT_INTERNAL = 0,
        EVENT_OUTPUT1,
        EVENT_OUTPUT2,
        NUM_EVENTS
    }

    public enum enLogFuncMode
    {
        LOG_NOTHING = 0,
        LOG_STARTSTOP,
        LOG_STOPWHENFULL,
        LOG_CYCLIC,
        /// <summary>
        /// LOG_FIXEDINTERVAL shares value 0 with LOG_NOTHING. A switch cannot list both as cases,
        /// and ToString on 0 may return either name.
        /// </summary>
        LOG_FIXEDINTERVAL = LOG_NOTHING
    }

    public enum enLogFuncType
    {
        FUNC_AVERAGE = 0,
        FUNC_MINIMUM,
        FUNC_MAXIMUM,
        FUNC_TOTAL,
        FUNC_CURRENT,
        FUNC_STATE,
        FUNC_NOTSET,
        /// <summary>
        /// LOGFUNCTYPE_INSTANT equals FUNC_AVERAGE (0) and LOGFUNCTYPE_WAVEFORM equals FUNC_TOTAL
        /// (3). Code testing FUNC_TOTAL therefore also catches waveform.
        /// </summary>
        LOGFUNCTYPE_INSTANT = FUNC_AVERAGE,
        LOGFUNCTYPE_WAVEFORM = FUNC_TOTAL
    }

    public enum enEventType
    {
        /// <summary>
        /// The unset event is 0, so a defaulted field reads as not set.
        /// </summary>
        EVENT_NOTSET = 0,
        EVENT_GTTHRES,
        EVENT_LTTHRES,
        EVENT_OUTTHRES,
        EVENT_INTHRES,
        EVENT_VOLACTIVE,
        EVENT_DIGLOW,
        EVENT_DIGHIGH,
        EVENT_DIGBOTH
    }

    public enum enLoggerType
    {
        PrimeLog_1P = 0,
        PrimeLog_1PM,
        PrimeLog_1A,
        PrimeLog_1F,
        PrimeLog_1FM,
        PrimeLog_2,
        PrimeLog_2MCM,
        PrimeLog_2I,
        PrimeLog_2IM,
        PrimeLog_4,
        PrimeLog_4MCM,
        PrimeLog_4I,
        /// <summary>
        /// MaxLoggerTypes (12) counts the real types. The two aliases after it equal 0 and do not
        /// add to the count.
        /// </summary>
        MaxLoggerTypes,
        PrimeLog = PrimeLog_1P,
        PrimeLog_1 = PrimeLog_1P
    }

    public enum enSync
    {
        /// <summary>
        /// Implicit values 0, 1 and 2.
        /// </summary>
        Sync_Never,
        Sync_Always,
        Sync_MoreThan
    }
}
