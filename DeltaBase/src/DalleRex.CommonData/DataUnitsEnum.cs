namespace DalleRex.CommonData
{
    /// <summary>
    /// The units of logged data. The value is the code sent to a logger; other spellings of one unit equal it.
    /// </summary>
    public enum DataUnitsEnum
    {
        /// <summary>
        /// The values are the codes the logger and the host blocks use. Do not renumber them:
        /// FindPrimeLogDataUnit casts the stored byte straight back to this enum.
        /// </summary>
        kPa = 0,
        PRES_UNIT_MBAR = 1,
        PRES_UNIT_BAR = 2,
        /// <summary>
        /// This alias has the same value as PRES_UNIT_BAR. It is one member to the compiler, so a
        /// switch cannot list both, and ToString may give either name.
        /// </summary>
        unitsBAR = PRES_UNIT_BAR,
        PRES_UNIT_PSI = 3,
        unitsPSI = PRES_UNIT_PSI,
        PRES_UNIT_METRES = 4,
        LEVEL_METRES = 5,
        FLOW_LPS = 6,
        DATAUNITS_CUBICMETRESPERDAY = 7,
        GPSI = 8,
        GPHU = 9,
        GPHLI = 10,
        MaxGPHU = 11,
        litres = 12,
        LPP = 13,
        M3PP = 14,
        GPPI = 15,
        GPPU = 16,
        GPPLI = 17,
        MaxGPPU = 18,
        Celsius = 19,
        DATAUNITS_PERCENTAGE = 20,
        Rainfall = 21,
        Revs = 22,
        Pulses = 23,
        /// <summary>
        /// Every value here needs an entry in DataUnitsType.m_Units. Without one, its Description
        /// and conversions throw KeyNotFoundException.
        /// </summary>
        EndofInterval = 24
    }

    /// <summary>
    /// What a logger measures. The value is the code sent to a logger; other spellings of one function equal it.
    /// </summary>
    public enum LoggingFunctionEnum
    {
        /// <summary>
        /// None has no case in LoggingFunctionType.GetDefaultUnits, so it defaults to percentage.
        /// </summary>
        None = 0,
        Pressure = 1,
        Flow = 2,
        FLOW_VALUE = Flow,
        Cumulative_Flow = 3,
        FLOW_TOTAL = Cumulative_Flow,
        Volume_Flow = 4,
        Cumulative_Volume = 5,
        Volume = 6,
        Depth = 7,
        DEPTH = Depth,
        Height = 8,
        LEVEL = Height,
        Temperature = 9,
        TEMPERATURE = Temperature,
        AirTemperature = 10,
        Chlorine = 11,
        CHLORINE = Chlorine,
        Colour = 12,
        Conductivity = 13,
        DissolvedOxygen = 14,
        pH = 15,
        REDOX = 16,
        Turbidity = 17,
        Velocity = 18,
        Rainfall = 19,
        Speed = 20,
        DigitalInput = 21,
        TOTAL_COMBINED = 22,
        DATA_COMBINED = 23,
        LFMIN_TOTAL = 24,
        LFMIN_LEVEL = 25,
        LFMIN_CURRENT = 26,
        LFMIN_MAX = 27,
        LFMIN_PEAK = 28,
        LFMIN_DEPTH = 29
    }

    /// <summary>
    /// What a reading of a logging function is: the function type of the channel, or a pressure.
    /// </summary>
    public enum ReadingsTypeEnum
    {
        Average = 0,
        Minimum = 1,
        Maximum = 2,
        Total = 3,
        Pressure = 4
    }

    /// <summary>
    /// The type of a PrimeLog event record: the logger's type code (1-7) less one. The logger codes
    /// 1 = system, 2 = threshold, 6 = change of state.
    /// </summary>
    public enum EventType
    {
        SYSTEM_EVNT = 0,
        THRESHOLD_EVNT = 1,
        CHANGE_OF_STATE_EVNT = 5
    }

    /// <summary>
    /// The state of a system event.
    /// </summary>
    public enum SystemEventState
    {
        ProgrammedButtonPressSystemEvent = 0
    }

    /// <summary>
    /// The state of a change-of-state event: the input's new level.
    /// </summary>
    public enum ChangeOfStateEventState
    {
    }

    /// <summary>
    /// The state of a threshold event: which threshold was crossed.
    /// </summary>
    public enum ThresholdEventState
    {
        LOW_CROSSED = 0,
        HIGH_CROSSED = 1
    }

    /// <summary>
    /// The kind of event a Delta event block records.
    /// </summary>
    public enum EventDataBlockTypes : byte
    {
        RainGauge = 0,
        Pump = 1,
        Overflow = 2
    }
}
