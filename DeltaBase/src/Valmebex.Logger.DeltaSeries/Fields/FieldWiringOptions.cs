using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Represents a field to access digital channel wiring options.
    /// </summary>
    public class FieldWiringOptions : Field<WiringOptions>
    {
        /// <summary>
        /// Parses an input to set the value of the field.
        /// </summary>
        /// <param name="strField">Input to be parsed.</param>
        protected override bool OnParse(string strField)
        {
            if (!String.IsNullOrEmpty(strField))
            {
                // Only the first character is used and any further characters are ignored. Null or
                // empty input returns false and leaves Value unchanged.
                Char field = strField[0];
                Value = (WiringOptions)field;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the value of the field to string.
        /// </summary>
        protected override string OnToString()
        {
            // Mirrors OnParse by writing the enum value back as a single character.
            return ((Char)Value).ToString();
        }
    }
}
