/*
 * Tri-state boolean field written as 0 for false, 1 for true and 2 for null.
 */
using DalleRex.CommonLib;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries.Fields
{
	public class FieldFlag:Field<bool?>
	{
		public FieldFlag(bool value):base()
		{
			Value = value;
			AcceptChanges();
		}

		public FieldFlag():this(false)
		{
		}

		protected override bool OnHasChanges()
		{
			// GetValueOrDefault treats null and false as equal, so the HasValue check is needed
			// for a change from null to false to count.
			return Value.GetValueOrDefault() != OriginalValue.GetValueOrDefault()
				|| Value.HasValue != OriginalValue.HasValue;
		}

		protected override string OnToString()
		{
			if(!Value.HasValue)
			{
				return "2";
			}
			return Convert.ToInt32(Value).ToString();
		}

		protected override bool OnParse(string strField)
		{
			bool result = false;
			int value = int.MinValue;
			// Parsing uses LoggerCulture's number format.
			if(int.TryParse(strField,NumberStyles.Integer,LoggerCulture.Instance.NumberFormat, out value))
			{
				switch(value)
				{
					case 0:
						Value = false;
						break;
					case 1:
						Value = true;
						break;
					case 2:
						Value = null;
						break;
				}
				// Any integer counts as parsed, but a value other than 0, 1 or 2 leaves Value
				// unchanged.
				result = true;
			}

			return result;
		}
	}
}
