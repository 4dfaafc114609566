using System;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// This class is created when first-order transducer calculation is performed with a v-notch weir for conversion of depth to flow
	/// </summary>
	public class VNotchWeir  : AnalogueApplication
	{
		/// <summary>
		/// The width between the sides of the notch
		/// </summary>
		private float m_fltChannelWidth;
		/// <summary>
		/// The angle in degrees of the notch
		/// </summary>
		private float m_fltNotchAngle;
		private float m_fltCrestHeight;
		private float m_fltMaxHead;
		private float m_fltMinHead;

		public float ChannelWidth
		{
			get { return m_fltChannelWidth;}
			set { m_fltChannelWidth = value;}
		}
		
		public float NotchAngle
		{
			get { return m_fltNotchAngle;}
			set { m_fltNotchAngle = value;}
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
		
		public VNotchWeir()
		{
			// Defaults are a 90 degree notch with heads accepted from 0 to 2.5.
			m_fltChannelWidth = 1.0f;
			m_fltNotchAngle=90.0f;
			m_fltCrestHeight=1.0f;
			m_fltMinHead=0.0f;
			m_fltMaxHead=2.5f;
		}

		/// <summary>
		/// Construct a VNotch with given parameters
		/// </summary>
		/// <param name="a_fltChannelWidth">A float</param>
		/// <param name="a_fltNotchAngle">A float</param>
		/// <param name="a_fltCrestHeight">A float</param>
		/// <param name="a_fltMaxHead">A float</param>
		/// <param name="a_fltMinHead">A float</param>
		public VNotchWeir(float a_fltChannelWidth, float a_fltNotchAngle, float a_fltCrestHeight, float a_fltMaxHead, float a_fltMinHead)
		{
			m_fltChannelWidth = a_fltChannelWidth;
			m_fltNotchAngle = a_fltNotchAngle;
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
			// Heads outside MinHead..MaxHead, bounds included, give NO_VALUE instead of a flow.
			if ((a_dblValue < m_fltMinHead) || (a_dblValue > m_fltMaxHead))
			{
				return CommonData.LoggingFunction.NO_VALUE;
			}
			else
			{
				// Constants
				double CONST_K = 28.339;
				// Feet per metre.
				double CONST_M = 3.28;
				double CONST_O = 3.14159265359;

				// head is in metres, convert to feet
				double dblHd = a_dblValue * CONST_M;

				double dblTheta = m_fltNotchAngle;
				// C and K are looked up with the angle in degrees, so this must come before the
				// conversion to radians.
				double dblC = LookupC(dblTheta);
				// K is scaled by the same factor as the head so both are in feet when added.
				double dblKE = LookupK(dblTheta) * CONST_M;
				// m_fltNotchAngle is degrees, convert to radians
				dblTheta = (dblTheta / 180.0) * CONST_O;

				// Q = 4.28 · C · tan(θ/2) · (h + k)^2.5 · 28.339. For 90 degrees and 0.3 m: h =
				// 0.984 ft, C = 0.5779 and k = 0.0029 ft, giving about 67.8.
				a_dblValue = 4.28 * dblC;
				a_dblValue *= Math.Tan(dblTheta / 2.0);
				a_dblValue *= Math.Pow((dblHd + dblKE), 2.5);
				a_dblValue *= CONST_K;

				return a_dblValue;
			}
		}

		/// <summary>
		/// Lookup value in a table for K
		/// </summary>
		/// <param name="a_dblTheta">Intepolated value not in table </param>
		/// <returns>A <see cref="System.Double">double</see>  interpolated based on angle value </returns>
		public double LookupK(double a_dblTheta)
		{
			double dblDifference = 0.0d;

			doubleLookup[] sA;

			sA = new doubleLookup[15];
			sA[0] = new doubleLookup(20,0.002723);
			sA[1] = new doubleLookup(25,0.002407);
			sA[2] = new doubleLookup(30,0.002129);
			sA[3] = new doubleLookup(35,0.001887);
			sA[4] = new doubleLookup(40,0.001678);
			sA[5] = new doubleLookup(45,0.0015);
			sA[6] = new doubleLookup(50,0.00135);
			sA[7] = new doubleLookup(55,0.001227);
			sA[8] = new doubleLookup(60,0.001127);
			sA[9] = new doubleLookup(65,0.001048);
			sA[10] = new doubleLookup(70,0.000987);
			sA[11] = new doubleLookup(75,0.000943);
			sA[12] = new doubleLookup(80,0.000913);
			sA[13] = new doubleLookup(85,0.000894);
			sA[14] = new doubleLookup(90,0.000885);

			int intLoop;
			// Starts at 13 so entry intLoop + 1 always exists. The loop stops at the highest table
			// angle strictly below theta.
			for (intLoop = 13;intLoop>=0;intLoop--)
			{
				dblDifference = a_dblTheta - sA[intLoop].Param1 ;
				if (dblDifference>0) break;
			}

			// Angles at or below 20 take the 20 degree value.
			if (intLoop < 0) 
			{
				return (0.002723);
			}
			else
			{
				// Linear interpolation between the bracketing entries. 62 degrees lies 0.4 of the
				// way from 60 to 65, so K = 0.001127 − 0.4 · 0.000079 = 0.0010954. Angles above 90
				// extend the 85 to 90 slope.
				dblDifference = dblDifference/(sA[intLoop+1].Param1-sA[intLoop].Param1);
				return sA[intLoop].Param2 + (sA[intLoop+1].Param2-sA[intLoop].Param2)*dblDifference;
			}

		}

		/// <summary>
		/// Lookup value in a table for C
		/// </summary>
		/// <param name="a_dblTheta">Intepolated value not in table </param>
		/// <returns>A <see cref="System.Double">double</see>  interpolated based on angle value </returns>
		private double LookupC(double a_dblTheta)
		{
			double dblDifference = 0.0d;

			doubleLookup[] sA;

			sA = new doubleLookup[15];
			sA[0] = new doubleLookup(20,0.5921);
			sA[1] = new doubleLookup(25,0.5891);
			sA[2] = new doubleLookup(30,0.5864);
			sA[3] = new doubleLookup(35,0.584);
			sA[4] = new doubleLookup(40,0.582);
			sA[5] = new doubleLookup(45,0.5802);
			sA[6] = new doubleLookup(50,0.5787);
			sA[7] = new doubleLookup(55,0.5775);
			sA[8] = new doubleLookup(60,0.5767);
			sA[9] = new doubleLookup(65,0.5761);
			sA[10] = new doubleLookup(70,0.5759);
			sA[11] = new doubleLookup(75,0.5759);
			sA[12] = new doubleLookup(80,0.5763);
			sA[13] = new doubleLookup(85,0.5769);
			sA[14] = new doubleLookup(90,0.5779);

			int intLoop;
			// Same search and interpolation as LookupK, over the C table.
			for (intLoop = 13;intLoop>=0;intLoop--)
			{
				dblDifference = a_dblTheta - sA[intLoop].Param1 ;
				if (dblDifference>0) break;
			}

			if (intLoop < 0) 
			{
				return (0.5921);
			}
			else
			{
				dblDifference = dblDifference/(sA[intLoop+1].Param1-sA[intLoop].Param1);
				return sA[intLoop].Param2 + (sA[intLoop+1].Param2-sA[intLoop].Param2)*dblDifference;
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
			if (a_intLoggingFunc == enLogFuncType.FUNC_TOTAL)
			{
				// Only FUNC_TOTAL is reported as derivable; every other function type gives false.
				return true;
			}
			return false;
		}
	}
}
