using DalleRex.CommonLib;
using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
	/// <summary>
	/// One byte packs the event flags in the high nibble and the sensor type in the low nibble. For
	/// example, events 0x05 and sensor 0x03 give 0x53, serialized as "83".
	/// </summary>
	public class FieldDigitalType:Field<byte>
	{
		private DigitalSensorType m_digitalSensorType;
		public DigitalEventType DigitalEvents
		{
			get { return m_digitalEvents; }
			set 
			{
				m_digitalEvents = value;
				SetValue();
			}
		}

		
		private DigitalEventType m_digitalEvents;
		/// <summary>
		/// Indicates the type of digital sensor being used
		/// </summary>
		public DigitalSensorType DigitalSensorType
		{
			get { return m_digitalSensorType; }
			set 
			{
				m_digitalSensorType = value;
				SetValue();
			}
		}

		/// <summary>
		/// Indicates whether or not the events on part A are accessable. 
		/// </summary>
		public bool CanUseEventsOnA
		{
			get
			{
				// Relies on enum order: sensor types up to and including CurrentLoopPulseCounter
				// allow A events, while B requires a strictly lower type.
				return (DigitalSensorType <= DigitalSensorType.CurrentLoopPulseCounter);
			}
		}

		/// <summary>
		/// Indicates whether or not the events on part B are accessable
		/// </summary>
		public bool CanUseEventsOnB
		{
			get
			{
				return (DigitalSensorType < DigitalSensorType.CurrentLoopPulseCounter);
			}
		}

		/// <summary>
		/// The events avtive on point A
		/// </summary>
		public EventType DigitalEventsA
		{
			get
			{
				EventType retval = EventType.None;
				if ((m_digitalEvents & DigitalEventType.FallingEdgeA) == DigitalEventType.FallingEdgeA)
				{
					retval |= EventType.FallingEdge;
				}
				if ((m_digitalEvents & DigitalEventType.RisingEdgeA) == DigitalEventType.RisingEdgeA)
				{
					retval |= EventType.RisingEdge;
				}

				return retval;
			}
			set
			{
				DigitalEventType param = DigitalEventType.None;
				if ((value & EventType.FallingEdge) == EventType.FallingEdge)
				{
					param |= DigitalEventType.FallingEdgeA;
				}
				if ((value & EventType.RisingEdge) == EventType.RisingEdge)
				{
					param |= DigitalEventType.RisingEdgeA;
				}
				// Keeps the 0x0c bits of the events (the B half) and replaces the rest with the
				// new A flags.
				m_digitalEvents = (DigitalEventType)(byte)((byte)m_digitalEvents & 0x0c | (byte)param);
				SetValue();
			}
		}

		/// <summary>
		/// The events avtive on point B
		/// </summary>
		public EventType DigitalEventsB
		{
			get
			{
				EventType retval = EventType.None;
				if ((m_digitalEvents & DigitalEventType.FallingEdgeB) == DigitalEventType.FallingEdgeB)
				{
					retval |= EventType.FallingEdge;
				}
				if ((m_digitalEvents & DigitalEventType.RisingEdgeB) == DigitalEventType.RisingEdgeB)
				{
					retval |= EventType.RisingEdge;
				}

				return retval;
			}
			set
			{
				DigitalEventType param = DigitalEventType.None;
				if ((value & EventType.FallingEdge) == EventType.FallingEdge)
				{
					param |= DigitalEventType.FallingEdgeB;
				}
				if ((value & EventType.RisingEdge) == EventType.RisingEdge)
				{
					param |= DigitalEventType.RisingEdgeB;
				}

				// Keeps the 0x03 bits of the events (the A half) and replaces the rest with the
				// new B flags.
				m_digitalEvents = (DigitalEventType)(byte)((byte)m_digitalEvents & 0x03 | (byte)param);
				SetValue();
			}
		}
		public FieldDigitalType() : base()
		{
			// The enum fields default to 0, which matches this value. AcceptChanges stops a new
			// field from reporting changes.
			Value = 0x00;
			AcceptChanges();
		}

		/// <summary>
		/// Sets the byte-value of this field based upon the two enums contained within the control.
		/// Raises property change notifications for both enums.
		/// </summary>
		private void SetValue()
		{
			// If the events value is above 0x0F, the shift exceeds 255 and Convert.ToByte throws
			// OverflowException.
			Value = Convert.ToByte(((byte)m_digitalEvents << 4) | (byte)m_digitalSensorType);
			NotifyPropertyChanged("DigitalEvents");
			NotifyPropertyChanged("DigitalSensorType");
		}

		protected override bool OnParse(string strField)
		{
			bool result = true;
			try
			{
				// Parses decimal text. Non-numeric input or values outside 0–255 throw, and the
				// catch returns false with the previous state kept.
				byte value = Convert.ToByte(strField, 10);
				SetEnumValues(value);
				Value = value;
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Parses the byte value and determines the two enums.
		/// </summary>
		/// <param name="bvalue">Value to be parsed.</param>
		private void SetEnumValues(byte bvalue)
		{
			byte temp;

			temp = (byte)(bvalue & 0xf0);
			temp >>= 4;
			m_digitalEvents = (DigitalEventType)temp;

			temp = (byte)(bvalue & 0x0f);
			m_digitalSensorType = (DigitalSensorType)temp;

			NotifyPropertyChanged("DigitalEvents");
			NotifyPropertyChanged("DigitalSensorType");
		}

		protected override string OnToString()
		{
			string strValue = string.Empty;
			strValue = Value.ToString();
			return strValue;
		}

		protected override bool OnHasChanges()
		{
			return Value != OriginalValue;
		}
	}
}
