/*
 * Provides fields for a profile flag enum, for hexadecimal integers and for a control output event
 * gate that packs a channel and a trigger state into one hex value. Each overrides text output and
 * parsing, and the event gate rebuilds its packed value whenever either part changes.
 */
using System;
using System.Globalization;
using Valmebex.Logger.DeltaSeries.Additions;
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Fields
{
	#region Profile Flag Field

	public class FieldProfileType : Field<ProfileFlagType>
	{
		public FieldProfileType()
		{
			base.Value = ProfileFlagType.FixedWidth;

			base.AcceptChanges();
		}

		protected override string OnToString()
		{
			// Writes the enum's numeric value, not its name.
			return ((int)base.Value).ToString();
		}

		protected override bool OnParse(string strField)
		{
			try
			{
				// Enum.Parse accepts a member name or a numeric string; other text throws, which
				// resets the value to FixedWidth and returns false.
				Object objValue = Enum.Parse(typeof(ProfileFlagType), strField);

				if ((objValue != null) && objValue is ProfileFlagType)
				{
					base.Value = (ProfileFlagType)objValue;

					return true;
				}
			}
			catch (Exception /*exception*/)
			{
				base.Value = ProfileFlagType.FixedWidth;
			}

			return false;
		}
	}

	#endregion

	#region Hexadecimal Field

	public class FieldHex : Field<int>
	{
		public FieldHex(int value)
		{
			base.Value = value;

			base.AcceptChanges();
		}

		public FieldHex()
		{
		}

		protected override bool OnHasChanges()
		{
			return (base.Value != base.OriginalValue);
		}

		protected override string OnToString()
		{
			// Writes uppercase hex without a prefix, so 26 becomes "1A".
			string strReturnValue = string.Format("{0:X}", base.Value);

			return strReturnValue;
		}

		protected override bool OnParse(string strField)
		{
			bool bSucceeded = false;
			int iValue = int.MinValue;
			// If parsing fails, Value keeps its previous content and false is returned.
			if (int.TryParse(strField, NumberStyles.HexNumber, LoggerCulture.Instance.NumberFormat, out iValue))
			{
				base.Value = iValue;
				bSucceeded = true;
			}

			return bSucceeded;
		}
	}

	#endregion

	#region Event Gate Field

	public class FieldControlOutputEventGate : FieldHex
	{
		#region Private Members

		private int m_EventChannel;
		private bool m_TriggerState;

		#endregion

		#region Public Properties

		public int EventChannel
		{
			get { return m_EventChannel; }
			set
			{
				m_EventChannel = value;
				CompileValue();
			}
		}

		public bool TriggerState
		{
			get { return m_TriggerState; }
			set
			{
				m_TriggerState = value;
				CompileValue();
			}
		}

		#endregion

		#region Private Functions

		private void CompileValue()
		{
			// Bit 4 holds the trigger state and bits 0 to 3 hold the channel. Channel 5 with the
			// trigger set gives 0x15, written as "15", and a channel above 15 loses its high bits.
			this.Value = Convert.ToInt32((Convert.ToByte(TriggerState) << 4) | (EventChannel & 0xF));
		}

		private void DecompileValue()
		{
			int iParsedValue = this.Value;
			// Any bit above the low nibble counts as set. Each setter recompiles, so a parsed 0x25
			// becomes trigger set, channel 5 and Value 0x15.
			this.TriggerState = Convert.ToBoolean(iParsedValue >> 4);
			this.EventChannel = Convert.ToInt32(iParsedValue & 0xF);
		}

		protected override bool OnParse(string strField)
		{
			bool bReturnValue = base.OnParse(strField);
			DecompileValue();

			return bReturnValue;
		}

		#endregion
	}
	#endregion
}
