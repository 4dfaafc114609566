namespace DalleRex.CommonData
{
    /// <summary>
    /// The units of logged data. The value is the code sent to a logger; other spellings of one unit equal it.
    /// </summary>
    public enum DataUnitsEnum
    {
        kPa = 0,
        PRES_UNIT_MBAR = 1,
        PRES_UNIT_BAR = 2,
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
        EndofInterval = 24
    }

    /// <summary>
    /// What a logger measures. The value is the code sent to a logger; other spellings of one function equal it.
    /// </summary>
    public enum LoggingFunctionEnum
    {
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
        DigitalInput = 21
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
