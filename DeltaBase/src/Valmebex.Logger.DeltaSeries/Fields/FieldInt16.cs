/*
 * Field holding a signed 16-bit value. It parses text with the number format of LoggerCulture and
 * formats with the plain ToString of short.
 */
using System;
using DalleRex.CommonLib;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries.Fields
{
	/// <summary>
	/// A Field class for use with Int16
	/// </summary>
    public class FieldInt16 : Field<short>
    {
        public FieldInt16(short value)
        {
            Value = value;
            AcceptChanges();
        }

        /// <summary>
        /// The parameterless form starts at short.MinValue and accepts it as the original value, so
        /// a new field reports no changes.
        /// </summary>
        public FieldInt16()
            : this(short.MinValue)
        {
        }
        protected override bool OnHasChanges()
        {
            return !(Value == OriginalValue);
        }

        protected override string OnToString()
        {
            return Value.ToString();
        }

        protected override bool OnParse(string strField)
        {
            bool success = false;
            short val = short.MinValue;
            // Only a successful parse updates Value. Text out of range, such as "40000", or text
            // that is not an integer returns false and leaves the previous value in place.
            if (short.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val))
            {
                Value = val;
                success = true;
            }
            return success;
        }
    }
}
