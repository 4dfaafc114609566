/*
 * Numeric fields for float, byte, ushort and int values, each written and read with the logger
 * culture's number format. Every class follows the same pattern. The value constructor sets the
 * value and accepts it as the original, and the parameterless one starts at zero. Parsing returns
 * false and leaves the value untouched when the text does not fit the type.
 */
using System;
using System.Globalization;
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    #region Float Field

    public class FieldFloat : Field<float>
    {
        public FieldFloat(float value)
        {
            // Setting then accepting makes the start value the original, so IsChanged stays false
            // until the value changes; for 0 the setter sees no change and only AcceptChanges has
            // effect.
            Value = value;
            AcceptChanges();
        }

        public FieldFloat()
            : this(0)
        {
        }

        protected override string OnToString()
        {
            return Value.ToString(LoggerCulture.Instance.NumberFormat);
        }

        protected override bool OnParse(string strField)
        {
            float val;
            // NumberStyles.Float allows a sign, the culture's decimal separator, an exponent and
            // surrounding spaces, but not group separators; "15E1" reads as 150.
            if (float.TryParse(strField, NumberStyles.Float, LoggerCulture.Instance.NumberFormat, out val))
            {
                Value = val;
                return true;
            }
            return false;
        }
    }

    #endregion

    #region Integer Fields

    public class FieldUInt8 : Field<byte>
    {
        public FieldUInt8(byte value)
        {
            Value = value;
            AcceptChanges();
        }

        public FieldUInt8()
            : this(0)
        {
        }

        protected override string OnToString()
        {
            return Value.ToString(LoggerCulture.Instance.NumberFormat);
        }

        protected override bool OnParse(string strField)
        {
            byte val;
            // byte.TryParse fails on anything outside 0 to 255, such as "256" or "-1", so
            // out-of-range text is rejected rather than wrapped.
            if (byte.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val))
            {
                Value = val;
                return true;
            }
            return false;
        }
    }

    public class FieldUInt16 : Field<ushort>
    {
        public FieldUInt16(ushort value)
        {
            Value = value;
            AcceptChanges();
        }

        public FieldUInt16()
            : this(0)
        {
        }

        protected override string OnToString()
        {
            return Value.ToString(LoggerCulture.Instance.NumberFormat);
        }

        protected override bool OnParse(string strField)
        {
            ushort val;
            // The range here is 0 to 65535, so "65536" is rejected.
            if (ushort.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val))
            {
                Value = val;
                return true;
            }
            return false;
        }
    }

    public class FieldInt32 : Field<int>
    {
        public FieldInt32(int value)
        {
            Value = value;
            AcceptChanges();
        }

        public FieldInt32()
            : this(0)
        {
        }

        protected override string OnToString()
        {
            return Value.ToString(LoggerCulture.Instance.NumberFormat);
        }

        protected override bool OnParse(string strField)
        {
            int val;
            if (int.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val))
            {
                Value = val;
                return true;
            }
            return false;
        }
    }

    #endregion
}
