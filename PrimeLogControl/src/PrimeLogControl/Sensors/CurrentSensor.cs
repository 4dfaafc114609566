/*
 * Converts raw analogue counts from a current-loop sensor to a scaled value and back again. It
 * first turns counts into a current using gain and offset values held in sixteenths, then maps
 * that current linearly from the sensor's offset-and-range span onto the MinScale–FullScale span.
 */
using System;
using System.Resources;
using System.Reflection;

using DalleRex.PrimeLogControl.Sensors;

namespace DalleRex.PrimeLogControl.Sensors
{
	public class CurrentSensor : AnalogueSensorType
	{
		private float m_fltMinScale;
		private float m_fltFullScale = 100.0f;
		// Sensor asm
		private UInt32 m_uiCurrGain = 16;
		private UInt32 m_uiCurrImp = 1;
		private UInt32 m_uiCurrOffset;

		public float MinScale
		{
			get { return m_fltMinScale; }
			set { m_fltMinScale = value; }
		}

		public float FullScale
		{
			get { return m_fltFullScale; }
			set { m_fltFullScale = value; }
		}

		public UInt32 CurrentGain
		{
			get { return m_uiCurrGain; }
			set { m_uiCurrGain = value; }
		}

		public UInt32 CurrentImpendence
		{
			get { return m_uiCurrImp; }
			set { m_uiCurrImp = value; }
		}

		public UInt32 CurrentOffset
		{
			get { return m_uiCurrOffset; }
			set { m_uiCurrOffset = value; }
		}


		public CurrentSensor() : base(enAnaSensType.SENSTYPE_CURRENT)
		{
			Range = 100.0f;
			Offset = 0;
		}

		/// <summary>
		/// Only range, offset and amplifier gain are set here; full scale, gain, impedance and
		/// current offset keep their field defaults.
		/// </summary>
		public CurrentSensor(float a_fltRange, float a_fltOffset, float a_fltAmpGain) : base(enAnaSensType.SENSTYPE_CURRENT)
		{
			Range = a_fltRange;
			Offset = a_fltOffset;
			AmpGain = a_fltAmpGain;
		}

		public CurrentSensor(float a_fltRange, float a_fltFullScale, float a_fltOffset, UInt32 a_uiCurrGain, UInt32 a_uiCurrImp, UInt32 a_uiCurrOffset) : base(enAnaSensType.SENSTYPE_CURRENT)
		{
			Range = a_fltRange;
			Offset = a_fltOffset;
			m_fltFullScale = a_fltFullScale;
			m_uiCurrGain = a_uiCurrGain;
			m_uiCurrImp = a_uiCurrImp;
			m_uiCurrOffset = a_uiCurrOffset;
		}

		/// <summary>
		/// The offset and ground-level flags are not read by this override.
		/// </summary>
		public override double CalPressureValue(UInt32 a_intValue, bool a_bolUseOffset, bool a_bolGrndLevel)
		{
			int intTemp;
			double dblBuffer;

			if ((a_intValue & 0xFFFF) == 0x8282) 	// Calibration Value Missing
				return Logger.FLOAT_NO_VALUE;

			if ((a_intValue & 0xFFFF) == 0x8181)	// Under Range
				return Logger.FLOAT_UNDER_RANGE;

			if ((a_intValue & 0xFFFF) == 0x807F)	// Over Range
				return Logger.FLOAT_OVER_RANGE;

			// With the defaults (gain 16, current offset 0, Offset 0, Range 100, MinScale 0,
			// FullScale 100), a converted count of 50 becomes 50 × 20 = 1000, then 1000 × 100 /
			// 100 + 0 = 1000.
			intTemp = ConvertValue(Convert.ToUInt32(a_intValue));
			dblBuffer = (double)intTemp;

			// value to current (uA) based on ASM
			dblBuffer -= ((double)m_uiCurrOffset) / 16.0;
			// A zero gain gives an infinite or NaN double here, not an exception.
			dblBuffer /= ((double)m_uiCurrGain) / 16.0;
			dblBuffer *= 20.0;

			// now back to level (mbar)
			double dblOffset = Offset / 100.0f;
			dblBuffer -= dblOffset;
			dblBuffer *= FullScale - MinScale;
			dblBuffer /= Range - dblOffset;			// ignore the effect of the offset now it has been used above
			dblBuffer += MinScale;

			// return value
			return dblBuffer;
		}

		/// <summary>
		/// Runs the steps of CalPressureValue in reverse order; it does not undo ConvertValue or
		/// check for the three marker values.
		/// </summary>
		public override int UnCalPressureValue(double a_dblValue, bool a_bolUseOffset, bool a_bolGrndLevel)
		{
			double dblBuffer;

			// level to current
			dblBuffer = a_dblValue - MinScale;

			double dblOffset = Offset / 100.0f;
			dblBuffer *= Range - dblOffset;
			// If FullScale equals MinScale, the result is infinite or NaN, and the Convert.ToInt32
			// below then throws OverflowException.
			dblBuffer /= FullScale - MinScale;
			dblBuffer += dblOffset;

			// current to Counts
			dblBuffer /= 20.0;
			dblBuffer *= (double)m_uiCurrGain / 16.0;
			dblBuffer += ((double)m_uiCurrOffset / 16.0);

			// return value
			return Convert.ToInt32(dblBuffer);
		}
	}
}
