/*
 * Fields whose values are enumeration members or totaliser units. Each is written to a command
 * line as the member's integer and read back only when that integer names a defined member.
 * FieldEnum<T> does the conversion for any enum type, and most classes here only fix T, while
 * FieldTotaliserUnits wraps the parsed unit in a DataUnitsType. Both use the logger culture's
 * number format, and when text is rejected Parse returns false without touching the value.
 */
using System;
using System.Globalization;
using DalleRex.CommonData;
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A field whose value is an enumeration, sent as the member's number.
    /// </summary>
    public abstract class FieldEnum<T> : Field<T> where T : struct
    {
        protected override string OnToString()
        {
            // Convert.ToInt32 works on the boxed member without knowing T's underlying type; a
            // member numbered 5 is written "5".
            return Convert.ToInt32(Value).ToString(LoggerCulture.Instance.NumberFormat);
        }

        protected override bool OnParse(string strField)
        {
            int val;
            // Both checks are needed: TryParse accepts any integer, and Enum.ToObject builds a
            // member from an undefined number such as 99 without complaint, so IsDefined is what
            // rejects it.
            if (int.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val)
                && Enum.IsDefined(typeof(T), Enum.ToObject(typeof(T), val)))
            {
                Value = (T)Enum.ToObject(typeof(T), val);
                return true;
            }
            return false;
        }
    }

    public class FieldTimeInterval : FieldEnum<TimeInterval>
    {
    }

    public class FieldUnits : FieldEnum<DataUnitsEnum>
    {
        public FieldUnits()
        {
        }

        /// <summary>
        /// Accepting right after setting makes the given unit the original, so a new field reports
        /// IsChanged false until the unit is changed.
        /// </summary>
        public FieldUnits(DataUnitsEnum value)
        {
            Value = value;
            AcceptChanges();
        }
    }

    public class FieldLoggingFunctionEnum : FieldEnum<LoggingFunctionEnum>
    {
    }

    /// <summary>
    /// The data type column of a data-file header: a logging function.
    /// </summary>
    public class FieldDataType : FieldLoggingFunctionEnum
    {
    }

    public class FieldRateLoggingEnum : FieldEnum<RateLoggingEnum>
    {
    }

    public class FieldExtendedEventSensorType : FieldEnum<ExtendedEventSensorType>
    {
    }

    public class FieldAnalogSensorType : FieldEnum<AnalogueSensorTypes>
    {
    }

    /// <summary>
    /// The units of a totaliser, sent as the unit's number.
    /// </summary>
    public class FieldTotaliserUnits : Field<DataUnitsType>
    {
        public FieldTotaliserUnits(DataUnitsEnum value)
        {
            Value = new DataUnitsType(value);
            AcceptChanges();
        }

        protected override string OnToString()
        {
            // Only the Unit of the DataUnitsType is written, cast to its integer.
            return ((int)Value.Unit).ToString(LoggerCulture.Instance.NumberFormat);
        }

        protected override bool OnParse(string strField)
        {
            int val;
            // A number that names no DataUnitsEnum member is rejected before a DataUnitsType is
            // built from it.
            if (int.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val)
                && Enum.IsDefined(typeof(DataUnitsEnum), val))
            {
                Value = new DataUnitsType((DataUnitsEnum)val);
                return true;
            }
            return false;
        }
    }
}
