using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleRex.CommonData
{
    /// <summary>
    /// A unit of logged data with its description and the units it converts to.
    /// </summary>
    public class DataUnitsType
    {
        /// <summary>
        /// Units convert only within one quantity. Volume and VolumePerPulse are separate, so
        /// litres and LPP never convert to each other although both are litres.
        /// </summary>
        private enum Quantity { Pressure, Level, Flow, Volume, VolumePerPulse, Temperature, Percentage, Rainfall, Revolutions, Pulses, Interval }

        private class UnitInfo
        {
            public readonly Quantity Quantity;
            public readonly double Factor;
            public readonly string Description;
            public readonly string ShortDescription;

            public UnitInfo(Quantity quantity, double factor, string description, string shortDescription)
            {
                Quantity = quantity;
                Factor = factor;
                Description = description;
                ShortDescription = shortDescription;
            }
        }

        // Factor: the unit in the base unit of its quantity (kPa, metres, litres per second, litres, litres per pulse).
        private static readonly Dictionary<DataUnitsEnum, UnitInfo> m_Units = new Dictionary<DataUnitsEnum, UnitInfo>
        {
            { DataUnitsEnum.kPa, new UnitInfo(Quantity.Pressure, 1.0, "Kilopascals", "kPa") },
            { DataUnitsEnum.PRES_UNIT_MBAR, new UnitInfo(Quantity.Pressure, 0.1, "Millibar", "mbar") },
            { DataUnitsEnum.PRES_UNIT_BAR, new UnitInfo(Quantity.Pressure, 100.0, "Bar", "bar") },
            { DataUnitsEnum.PRES_UNIT_PSI, new UnitInfo(Quantity.Pressure, 6.894757293, "Pounds per square inch", "psi") },
            { DataUnitsEnum.PRES_UNIT_METRES, new UnitInfo(Quantity.Pressure, 9.80665, "Metres head", "mH2O") },
            { DataUnitsEnum.LEVEL_METRES, new UnitInfo(Quantity.Level, 1.0, "Metres", "m") },
            { DataUnitsEnum.FLOW_LPS, new UnitInfo(Quantity.Flow, 1.0, "Litres per second", "l/s") },
            { DataUnitsEnum.DATAUNITS_CUBICMETRESPERDAY, new UnitInfo(Quantity.Flow, 1000.0 / 86400.0, "Cubic metres per day", "m3/d") },
            { DataUnitsEnum.GPSI, new UnitInfo(Quantity.Flow, 4.54609, "Gallons per second (Imperial)", "gal/s") },
            { DataUnitsEnum.GPHU, new UnitInfo(Quantity.Flow, 3.785411784 / 3600.0, "Gallons per hour (US)", "USgal/h") },
            { DataUnitsEnum.GPHLI, new UnitInfo(Quantity.Flow, 4546.09 / 3600.0, "Thousand gallons per hour (Imperial)", "kgal/h") },
            { DataUnitsEnum.MaxGPHU, new UnitInfo(Quantity.Flow, 3785411.784 / 3600.0, "Million gallons per hour (US)", "MUSgal/h") },
            { DataUnitsEnum.litres, new UnitInfo(Quantity.Volume, 1.0, "Litres", "l") },
            { DataUnitsEnum.LPP, new UnitInfo(Quantity.VolumePerPulse, 1.0, "Litres", "l") },
            { DataUnitsEnum.M3PP, new UnitInfo(Quantity.VolumePerPulse, 1000.0, "Cubic metres", "m3") },
            { DataUnitsEnum.GPPI, new UnitInfo(Quantity.VolumePerPulse, 4.54609, "Gallons (Imperial)", "gal") },
            { DataUnitsEnum.GPPU, new UnitInfo(Quantity.VolumePerPulse, 3.785411784, "Gallons (US)", "USgal") },
            { DataUnitsEnum.GPPLI, new UnitInfo(Quantity.VolumePerPulse, 4546.09, "Thousand gallons (Imperial)", "kgal") },
            { DataUnitsEnum.MaxGPPU, new UnitInfo(Quantity.VolumePerPulse, 3785411.784, "Million gallons (US)", "MUSgal") },
            { DataUnitsEnum.Celsius, new UnitInfo(Quantity.Temperature, 1.0, "Degrees Celsius", "C") },
            { DataUnitsEnum.DATAUNITS_PERCENTAGE, new UnitInfo(Quantity.Percentage, 1.0, "Percent", "%") },
            { DataUnitsEnum.Rainfall, new UnitInfo(Quantity.Rainfall, 1.0, "Millimetres of rain", "mm") },
            { DataUnitsEnum.Revs, new UnitInfo(Quantity.Revolutions, 1.0, "Revolutions", "revs") },
            { DataUnitsEnum.Pulses, new UnitInfo(Quantity.Pulses, 1.0, "Pulses", "pulses") },
            { DataUnitsEnum.EndofInterval, new UnitInfo(Quantity.Interval, 1.0, "State at end of interval", "state") },
        };

        /// <summary>
        /// Gets the unit.
        /// </summary>
        public DataUnitsEnum Unit { get; private set; }

        /// <summary>
        /// Unit keeps its default value, kPa (0).
        /// </summary>
        public DataUnitsType()
        {
        }

        public DataUnitsType(DataUnitsEnum unit)
        {
            Unit = unit;
        }

        /// <summary>
        /// Gets the name of the unit.
        /// </summary>
        public string Description
        {
            // A Unit cast from a number that has no table entry throws KeyNotFoundException here
            // and in every lookup below.
            get { return m_Units[Unit].Description; }
        }

        /// <summary>
        /// Gets the abbreviation of the unit.
        /// </summary>
        public string ShortDescription
        {
            get { return m_Units[Unit].ShortDescription; }
        }

        /// <summary>
        /// Gets the units that measure the same quantity, this one included.
        /// </summary>
        public DataUnitsType[] GetConvertableUnits()
        {
            Quantity quantity = m_Units[Unit].Quantity;
            // The result includes this unit. Each alias appears once, under the name of the member
            // it shares a key with.
            return m_Units.Where(p => p.Value.Quantity == quantity).Select(p => new DataUnitsType(p.Key)).ToArray();
        }

        /// <summary>
        /// Converts a value between two units of one quantity; between different quantities the value is kept.
        /// </summary>
        public static double ConvertUnits(double value, DataUnitsEnum from, DataUnitsEnum to)
        {
            UnitInfo source = m_Units[from];
            UnitInfo target = m_Units[to];
            // NO_VALUE is returned as it is, so a missing reading stays recognisable. Scaling
            // double.MinValue would turn it into an ordinary number.
            if (source.Quantity != target.Quantity || value == LoggingFunction.NO_VALUE)
            {
                return value;
            }
            // Both factors are in the quantity's base unit. Example: 2 bar to psi is 2 * 100 /
            // 6.894757293, about 29.0 psi.
            return value * source.Factor / target.Factor;
        }

        /// <summary>
        /// Converts the first count values of data in place between two units.
        /// </summary>
        public static void ConvertPrimeLogDataUnits(ref double[] data, int count, DataUnitsType from, DataUnitsType to)
        {
            // count must not exceed data.Length, or this throws IndexOutOfRangeException. Values
            // past count are left unchanged.
            for (int i = 0; i < count; i++)
            {
                data[i] = ConvertUnits(data[i], from.Unit, to.Unit);
            }
        }

        /// <summary>
        /// Gets the units in which a PrimeLog logger's calibrated values of a measurement type come.
        /// </summary>
        public static DataUnitsType GetPrimeLogBaseUnits(LoggingFunctionEnum measType)
        {
            // Pressure and height come in metres head, a Pressure unit, so they convert to kPa,
            // bar or psi. Depth comes in LEVEL_METRES, which converts only to other Level units.
            switch (measType)
            {
                case LoggingFunctionEnum.Pressure:
                case LoggingFunctionEnum.Height:
                case LoggingFunctionEnum.LFMIN_LEVEL:
                case LoggingFunctionEnum.LFMIN_MAX:
                case LoggingFunctionEnum.LFMIN_PEAK:
                    return new DataUnitsType(DataUnitsEnum.PRES_UNIT_METRES);
                case LoggingFunctionEnum.Depth:
                case LoggingFunctionEnum.LFMIN_DEPTH:
                    return new DataUnitsType(DataUnitsEnum.LEVEL_METRES);
                case LoggingFunctionEnum.Cumulative_Flow:
                case LoggingFunctionEnum.TOTAL_COMBINED:
                case LoggingFunctionEnum.LFMIN_TOTAL:
                    return new DataUnitsType(DataUnitsEnum.litres);
                case LoggingFunctionEnum.Temperature:
                case LoggingFunctionEnum.AirTemperature:
                    return new DataUnitsType(DataUnitsEnum.Celsius);
                case LoggingFunctionEnum.Flow:
                case LoggingFunctionEnum.DATA_COMBINED:
                case LoggingFunctionEnum.LFMIN_CURRENT:
                    return new DataUnitsType(DataUnitsEnum.FLOW_LPS);
                default:
                    // Other types take the function's logged default units. For example, Volume
                    // gives litres and an unlisted type gives percentage.
                    return new DataUnitsType(new LoggingFunctionType(measType).GetDefaultUnits());
            }
        }

        /// <summary>
        /// Gets the units in which a measurement type is shown until the user picks others: its base units.
        /// </summary>
        public static DataUnitsType GetPrimeLogDefaultUnits(LoggingFunctionEnum measType)
        {
            return GetPrimeLogBaseUnits(measType);
        }

        /// <summary>
        /// Gets the number a PrimeLog host block stores for this unit: its code.
        /// </summary>
        public int GetPrimeLogdataUnitIndex(LoggingFunctionEnum measType)
        {
            // The number is the enum value, so an alias gives the same number.
            // FindPrimeLogDataUnit reverses it.
            return (int)Unit;
        }

        /// <summary>
        /// Gets the unit a PrimeLog host block stores as a number; an unknown number gives the measurement
        /// type's default units.
        /// </summary>
        public static DataUnitsType FindPrimeLogDataUnit(LoggingFunctionEnum measType, byte unitIndex)
        {
            // The byte is widened to int first because Enum.IsDefined throws when the value's type
            // differs from the enum's underlying type. Example: 255 is not defined, so Pressure
            // gives metres head.
            return Enum.IsDefined(typeof(DataUnitsEnum), (int)unitIndex) ? new DataUnitsType((DataUnitsEnum)unitIndex) : GetPrimeLogDefaultUnits(measType);
        }

        public static explicit operator DataUnitsType(DataUnitsEnum unit)
        {
            return new DataUnitsType(unit);
        }

        /// <summary>
        /// A null unit throws NullReferenceException.
        /// </summary>
        public static explicit operator DataUnitsEnum(DataUnitsType unit)
        {
            return unit.Unit;
        }

        /// <summary>
        /// Equality goes by Unit only, so two instances of one unit are equal. GetHashCode follows
        /// the same rule.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataUnitsType other = obj as DataUnitsType;
            return other != null && other.Unit == Unit;
        }

        public override int GetHashCode()
        {
            return Unit.GetHashCode();
        }

        public override string ToString()
        {
            return Description;
        }
    }

    /// <summary>
    /// A logging function with the units it is logged in by default.
    /// </summary>
    public class LoggingFunctionType
    {
        private readonly LoggingFunctionEnum m_Function;

        public LoggingFunctionType(LoggingFunctionEnum function)
        {
            m_Function = function;
        }

        public static explicit operator LoggingFunctionType(LoggingFunctionEnum function)
        {
            return new LoggingFunctionType(function);
        }

        public override string ToString()
        {
            return m_Function.ToString();
        }

        /// <summary>
        /// Gets the units in which the function is logged by default.
        /// </summary>
        public DataUnitsEnum GetDefaultUnits()
        {
            // Cumulative types default to LPP, a per-pulse unit, not to litres. Every type not
            // listed here, None included, defaults to percentage.
            switch (m_Function)
            {
                case LoggingFunctionEnum.Pressure:
                    return DataUnitsEnum.kPa;
                case LoggingFunctionEnum.Flow:
                case LoggingFunctionEnum.Volume_Flow:
                    return DataUnitsEnum.FLOW_LPS;
                case LoggingFunctionEnum.Cumulative_Flow:
                case LoggingFunctionEnum.Cumulative_Volume:
                    return DataUnitsEnum.LPP;
                case LoggingFunctionEnum.Volume:
                    return DataUnitsEnum.litres;
                case LoggingFunctionEnum.Depth:
                case LoggingFunctionEnum.Height:
                    return DataUnitsEnum.LEVEL_METRES;
                case LoggingFunctionEnum.Temperature:
                case LoggingFunctionEnum.AirTemperature:
                    return DataUnitsEnum.Celsius;
                case LoggingFunctionEnum.Rainfall:
                    return DataUnitsEnum.Rainfall;
                case LoggingFunctionEnum.Speed:
                    return DataUnitsEnum.Revs;
                case LoggingFunctionEnum.DigitalInput:
                    return DataUnitsEnum.EndofInterval;
                default:
                    return DataUnitsEnum.DATAUNITS_PERCENTAGE;
            }
        }
    }

    /// <summary>
    /// What the readings of a logged data set are.
    /// </summary>
    public class ReadingsType
    {
        private readonly ReadingsTypeEnum m_Type;

        public ReadingsType(ReadingsTypeEnum type)
        {
            m_Type = type;
        }

        public static explicit operator ReadingsType(ReadingsTypeEnum type)
        {
            return new ReadingsType(type);
        }
    }
}
