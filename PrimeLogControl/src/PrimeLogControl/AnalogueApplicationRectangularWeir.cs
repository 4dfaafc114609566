using System;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// This class is created when first-order transducer calculation is performed with a rectangular weir for conversion from depth to flow
	/// </summary>
	public class RectangularWeir  : AnalogueApplication
	{
		/// <summary>
		/// The width of the weir in metres
		/// </summary>
		private float m_fltWidth;
		private float m_fltCrestHeight;
		private float m_fltMaxHead;
		private float m_fltMinHead;


		public float Width
		{
			get { return m_fltWidth;}
			set { m_fltWidth = value;}
		}
				
		public float CrestHeight
		{
			get { return m_fltCrestHeight;}
			set { m_fltCrestHeight = value;}
		}
		
		public float MaxHead
		{
			get { return m_fltMaxHead;}
			set { m_fltMaxHead = value;}
		}
		
		public float MinHead
		{
			get { return m_fltMinHead;}
			set { m_fltMinHead = value;}
		}
		
		/// <summary>
		/// A new RectangularWeir uses SI units (metres, kilograms, seconds and radians)
		/// </summary>
		public RectangularWeir()
		{
			m_fltWidth = 1.0f;
			m_fltCrestHeight=1.0f;
			m_fltMinHead=0.0f;
			m_fltMaxHead=2.5f;
		}
		/// <summary>
		/// Construct a RectangularWeir with given parameters
		/// </summary>
		/// <param name="a_fltWidth">A float</param>
		/// <param name="a_fltCrestHeight">A float</param>
		/// <param name="a_fltMaxHead">A float</param>
		/// <param name="a_fltMinHead">A float</param>
		public RectangularWeir(float a_fltWidth, float a_fltCrestHeight, float a_fltMaxHead, float a_fltMinHead)
		{
			m_fltWidth = a_fltWidth;
			m_fltCrestHeight = a_fltCrestHeight;
			m_fltMaxHead = a_fltMaxHead;
			m_fltMinHead = a_fltMinHead;
		}
		/// <summary>
		/// Convert a depth in [metres] to a flow in [litres/second]
		/// </summary>
		/// <param name="a_dblValue"> A depth in [metres]</param>
		/// <returns>A flow in [litres/second]</returns>
		public override double CalAppValue(double a_dblValue)
		{
			// Both bounds are inclusive, so a depth exactly at MinHead or MaxHead is still
			// converted; anything outside gives NO_VALUE rather than a flow.
			if ((a_dblValue < m_fltMinHead) || (a_dblValue > m_fltMaxHead))
			{
				return CommonData.LoggingFunction.NO_VALUE;
			}
			else
			{
				// Constants
				double CONST_G = 9.8066;
				double CONST_H = 0.001;
				double CONST_E = m_fltWidth;
				double CONST_I = -0.0009;

				double dblHd = a_dblValue;
				double dblBm = dblHd / m_fltCrestHeight;
				double dblDm = 0.0;

				// A zero head leaves the coefficient at 0, so the flow is exactly 0 and not the
				// small value the 0.001 head offset would otherwise give.
				if (dblBm != 0.0)
				{
					// The coefficient rises linearly from 0.6 with head over crest height; for
					// example, 0.5 m of head on a 1 m crest gives 0.6387.
					dblDm = ((0.19355 * (dblBm / 2.5)) + 0.6);
				}

				a_dblValue = dblDm;
				a_dblValue *= (2.0/3.0);
				a_dblValue *= Math.Sqrt(2.0 * CONST_G);
				a_dblValue *= (CONST_E + CONST_I);
				a_dblValue *= Math.Pow(dblHd + CONST_H, 1.5);
				// Converts cubic metres per second to litres per second. With the default weir,
				// 0.5 m of head gives about 0.668 m³/s, or 668 l/s.
				a_dblValue *= 1000.0;

				return a_dblValue;
			}
		}
		/// <summary>
		/// Get whether this type of conversion is possible
		/// </summary>
		/// <param name="a_intLoggingFunc">Conversion of interest</param>
		/// <returns>Yes/No</returns>
		public override bool Derived(enLogFuncType a_intLoggingFunc)
		{
			// If folks want totals, we can get them
			if (a_intLoggingFunc ==enLogFuncType.FUNC_TOTAL)
			{
				return true;
			}
			return false;
		}
	}
}
