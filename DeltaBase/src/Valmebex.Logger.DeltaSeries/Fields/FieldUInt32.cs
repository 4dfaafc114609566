using System;
using DalleRex.CommonData;
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldUInt32 : Field<UInt32>
    {
        /// <summary>
        /// Creates a new instance of the type <see cref="FieldUInt32"/>
        /// </summary>
        /// <param name="value"></param>
        public FieldUInt32(UInt32 value)
        {
            Value = value;
            // This is called after the assignment, so the constructor value is what gets accepted.
            // HasChanges compares Value against OriginalValue.
            AcceptChanges();
        }

        /// <summary>
        /// Creates a new instance of the type <see cref="FieldUInt32"/>
        /// </summary>
        public FieldUInt32()
            : this(0)
        {
        }

        /// <summary>
        /// Gets the value of this field to pass to the logger.
        /// </summary>
        public new UInt32 OriginalValue { get { return base.OriginalValue; } }

        /// <summary>
        /// Determines if value of this field has changed.
        /// </summary>
        protected override bool OnHasChanges()
        {
            return Value != OriginalValue;
        }
        
        /// <summary>
        /// Converts the value of the field to string.
        /// </summary>
        protected override string OnToString()
        {
            return Value.ToString();
        }

        /// <summary>
        /// Parses an input to set the value of the field.
        /// </summary>
        /// <param name="strField">Input to be parsed.</param>
        protected override bool OnParse(string strField)
        {
            Boolean result = false;
            UInt32 val = 0;
            // Integer style allows surrounding whitespace and a sign, but negatives and values
            // above 4294967295 fail. On failure, including null input, Value stays unchanged and
            // false is returned.
            if (UInt32.TryParse(strField, System.Globalization.NumberStyles.Integer, LoggerCulture.Instance.NumberFormat, out val))
            {
                Value = val;
                result = true;
            }
            return result;
        }
    }
}
