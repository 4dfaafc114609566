/*
 * Converts string fields to and from escaped field text, with a password variant that keeps null
 * and empty apart. Both write an empty value as "$0" and unescape parsed text through
 * EscapeSequence. The plain string also trims NUL characters, while the password variant maps
 * empty input to null.
 */
using System;

using Valmebex.Logger.DeltaSeries.Additions;

namespace Valmebex.Logger.DeltaSeries.Fields
{
	public class FieldString : Field<System.String>
	{
		public FieldString(string value)
		{
			base.Value = value;
            base.AcceptChanges();
		}

		public FieldString(string value, FieldValidationCallback validationCallback)
			: base(validationCallback)
		{
			base.Value = value;
			base.AcceptChanges();
		}

		public FieldString()
            : this ((string) null)
		{ }

		protected override bool OnHasChanges()
		{
			return (base.Value != base.OriginalValue);
		}

		protected override string OnToString()
		{
			string strFinalValue = "";
            // Null and empty are both written as "$0", so once sent the two cannot be told apart.
            if (string.IsNullOrEmpty(this.Value))
            {
                strFinalValue = "$0";
            }
            else
            {
                strFinalValue = EscapeSequence.AddEscapedCharacters(this.Value);
            }

			return strFinalValue;
		}

		protected override bool OnParse(string strField)
		{
			string strTempValue = EscapeSequence.RemoveEscapedCharacters(strField);
            // Trims NUL characters from both ends only, not spaces, and parsing never reports
            // failure.
            base.Value = strTempValue.Trim(new char[]{'\0'});

			return true;
		}
	}

    public class FieldPassword : FieldString
    {
       

        public FieldPassword(string value)
        {
            base.Value = value;
            base.AcceptChanges();
        }

        /// <summary>
        /// The base constructor has already set and accepted this value; here it is set and
        /// accepted again.
        /// </summary>
        public FieldPassword(string value, FieldValidationCallback validationCallback)
            : base(value, validationCallback)
        {
            base.Value = value;
            base.AcceptChanges();
        }

        public FieldPassword()
            : this((string)null)
        { }

        private bool m_IsEmpty;
        public bool IsEmpty
        {
            get { return m_IsEmpty; }
            set { m_IsEmpty = value; }
        }

        protected override bool OnHasChanges()
        {
            return (base.Value != base.OriginalValue);
        }

        protected override string OnToString()
        {
           string strFinalValue = "";
            // Null is written as empty text and an empty string as "$0", unlike FieldString, which
            // writes "$0" for both.
            if(Value == null)
            {
                strFinalValue = string.Empty;
            }
            else if (Value == string.Empty)
            {
                strFinalValue = "$0";
            }
            else
            {
                strFinalValue = EscapeSequence.AddEscapedCharacters(this.Value);
            }

            return strFinalValue;
        }

        protected override bool OnParse(string strField)
        {
            // Empty input becomes null, so an empty field reads back as null rather than an empty
            // string; other text is unescaped without trimming.
            if (strField.Length > 0)
            {
                base.Value = EscapeSequence.RemoveEscapedCharacters(strField);
 
            }
            else
            {
                base.Value = null;
            }

            return true;
        }
    }
}
