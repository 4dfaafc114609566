/*
 * Describes the pulse-calibration units a digital channel can use. Each unit pairs a data unit
 * with a per-pulse unit, a logging function and a logging rate. The constructor is private, so the
 * only instances are the ones built in the static fields, and callers pick from AvaliableUnits or
 * LitresPerPulseForFlow. Convert and Inverse pass a value through a stored delegate when one is
 * set and return it unchanged otherwise.
 */
using Valmebex.Logger.DeltaSeries.Additions;
using DalleRex.CommonData;
using System;
namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class CalibrationUnit
    {
        private Func<decimal, decimal> m_Conversion;
        private Func<decimal, decimal> m_Inversion;
        /// <summary>
        /// Static initialisers run in textual order, so this field must stay above AvaliableUnits;
        /// if it were moved below, the first array element would be null.
        /// </summary>
        public static CalibrationUnit LitresPerPulseForFlow = new CalibrationUnit(DataUnitsEnum.litres,
            DataUnitsEnum.LPP,
            LoggingFunctionEnum.Flow,
            RateLoggingEnum.UnitsPerSecond);

        /// <summary>
        /// A reference to all avaliable units
        /// </summary>
        public static CalibrationUnit[] AvaliableUnits = new CalibrationUnit[]{
            LitresPerPulseForFlow,
            new CalibrationUnit(DataUnitsEnum.LPP, DataUnitsEnum.LPP, LoggingFunctionEnum.Cumulative_Flow, RateLoggingEnum.Cumulative),
            new CalibrationUnit(DataUnitsEnum.M3PP, DataUnitsEnum.M3PP, LoggingFunctionEnum.Cumulative_Flow, RateLoggingEnum.Cumulative),
            new CalibrationUnit(DataUnitsEnum.GPPI, DataUnitsEnum.GPPI, LoggingFunctionEnum.Cumulative_Volume, RateLoggingEnum.Cumulative),
            new CalibrationUnit(DataUnitsEnum.GPPU, DataUnitsEnum.GPPU, LoggingFunctionEnum.Cumulative_Volume, RateLoggingEnum.Cumulative),
            new CalibrationUnit(DataUnitsEnum.GPPLI, DataUnitsEnum.GPPLI, LoggingFunctionEnum.Cumulative_Volume, RateLoggingEnum.Cumulative),
            new CalibrationUnit(DataUnitsEnum.MaxGPPU, DataUnitsEnum.MaxGPPU, LoggingFunctionEnum.Cumulative_Volume, RateLoggingEnum.Cumulative),
            new CalibrationUnit(DataUnitsEnum.GPSI, DataUnitsEnum.GPPI, LoggingFunctionEnum.Volume_Flow, RateLoggingEnum.UnitsPerSecond),
            new CalibrationUnit(DataUnitsEnum.GPHU, DataUnitsEnum.GPPU, LoggingFunctionEnum.Volume_Flow, RateLoggingEnum.UnitsPerHour),
            new CalibrationUnit(DataUnitsEnum.GPHLI, DataUnitsEnum.GPPLI, LoggingFunctionEnum.Volume_Flow, RateLoggingEnum.UnitsPerHour),
            new CalibrationUnit(DataUnitsEnum.MaxGPHU, DataUnitsEnum.MaxGPPU, LoggingFunctionEnum.Volume_Flow, RateLoggingEnum.UnitsPerHour),
            new CalibrationUnit(DataUnitsEnum.Revs, DataUnitsEnum.Pulses, LoggingFunctionEnum.Speed, RateLoggingEnum.UnitsPerSecond),
        };

        /// <summary>
        /// Built in the constructor by inserting the per-pulse unit's description into a resource
        /// format string, so entries sharing a per-pulse unit, such as GPPU and GPHU, show the same
        /// name.
        /// </summary>
        public string DisplayName { get; private set; }
        public DataUnitsEnum DataUnit { get; private set; }
        public LoggingFunctionEnum DataType { get; private set; }
        public RateLoggingEnum RateOfLogging { get; private set; }
        public DataUnitsEnum PerPulseUnits { get; private set; }

        private CalibrationUnit(DataUnitsEnum dataUnit, DataUnitsEnum perPulseUnit, LoggingFunctionEnum dataType, RateLoggingEnum rateOfLogging, Func<decimal, decimal> conversion = null, Func<decimal, decimal> inversion = null)
        {
            DataUnit = dataUnit;
            DataType = dataType;
            RateOfLogging = rateOfLogging;
            PerPulseUnits = perPulseUnit;
            DisplayName = string.Format(Resources.String_DigitalChanSetup_PerPulse, new DataUnitsType(perPulseUnit).Description);
        }

     

        /// <summary>
        /// Applies m_Conversion when it is set; with no delegate, 12.5 comes back as 12.5.
        /// </summary>
        public decimal Convert(decimal value)
        {
            if (m_Conversion != null)
            {
                return m_Conversion.Invoke(value);
            }
            return value;
        }

        /// <summary>
        /// Counterpart of Convert that uses m_Inversion, with the same pass-through when that
        /// delegate is null.
        /// </summary>
        public decimal Inverse(decimal value)
        {
            if (m_Inversion != null)
            {
                return m_Inversion.Invoke(value);
            }
            return value;
        }

    }
}
