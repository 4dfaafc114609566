/*
 * Holds a 64-bit integer field that starts at Int64.MinValue, writes plain decimal text and parses
 * with the logger culture's number format.
 */
using System;
using System.Globalization;

using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Fields
{
	public class FieldLong : Field<System.Int64>
	{
		public FieldLong(long value)
		{
			base.Value = value;

			base.AcceptChanges();
		}

		public FieldLong()
			: this(Int64.MinValue)
		{ }

		protected override bool OnHasChanges()
		{
			return (base.Value != base.OriginalValue);
		}

		protected override string OnToString()
		{
			return base.Value.ToString();
		}

		protected override bool OnParse(string strField)
		{
			bool bSucceeded = false;
			long lValue = Int64.MinValue;
			// NumberStyles.Integer allows surrounding whitespace and a leading sign; if parsing
			// fails, Value is left unchanged and false is returned.
			if (Int64.TryParse(strField, NumberStyles.Integer, LoggerCulture.Instance.NumberFormat,
				out lValue))
			{
				base.Value = lValue;
				bSucceeded = true;
			}

			return bSucceeded;
		}
	}
}
