using System;


namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Stores an error code emmitted by the logger when using the "CLIENT MODE" command. 
    /// </summary>
    public class FieldErrorCode : Field<ErrorCode>
    {
        /// <summary>
        /// Initialize a new instance of the FieldErrorCode class.
        /// </summary>
        public FieldErrorCode() : base()
        {
            // AcceptChanges makes this default the original value, so a new field reports no
            // changes.
            Value = ErrorCode.COMMAND_TOO_LONG;
            AcceptChanges();
        }

        /// <summary>
        /// Sets or Gets the current value of this instance.
        /// </summary>
        public new ErrorCode Value
        {
            get { return base.Value; }
            set { base.Value = value; }
        }

        /// <summary>
        /// Gets the original value of this instance.
        /// </summary>
        public new ErrorCode OriginalValue
        {
            get
            {
                return base.OriginalValue;
            }
        }


        /// <summary>
        /// Checks to see if this field has been modified since being POLLED.
        /// </summary>
        /// <returns></returns>
        protected override bool OnHasChanges()
        {
            // Enum values are compared directly, so changing a value and then setting it back
            // counts as unchanged.
            return Value != OriginalValue;
        }

        /// <summary>
        /// Tries to parse the provided string.
        /// </summary>
        /// <param name="strField"></param>
        /// <returns></returns>
        protected override bool OnParse(string strField)
        {
            bool l_succeeded = false;
            int l_value = 0;

            // Text that is not a number returns false and leaves Value unchanged.
            if (Int32.TryParse(strField, out l_value))
            {
                // The bound is the number of ErrorCode members and is inclusive. With 5 members, 0
                // to 5 pass and 6 is rejected.
                if (l_value < 0 || l_value > Enum.GetValues(typeof(ErrorCode)).Length) //ignore values that are out of range
                {
                    return l_succeeded;
                }

                Value = (ErrorCode)l_value;
                l_succeeded = true;
            }

            return l_succeeded;
        }

        /// <summary>
        /// Gets the string representation of the data.
        /// </summary>
        /// <returns></returns>
        protected override string OnToString()
        {
            // An unchanged field writes an empty string. A changed one writes the enum name, or
            // the number if the value is not a defined member.
            if (IsChanged)
            {
                return Value.ToString();
            }
            return "";
        }
    }
}
