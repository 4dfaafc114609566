using System;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Application of a constricted Rectangular Weir.
	/// </summary>
	public class ConstrictedRectangularWeir : AnalogueApplication
	{
		private float m_fltChannelWidth;		//channel width in metres
		private float m_fltNotchWidth;			//notch width in metres
		private float m_fltCrestHeight;			//crest height in metres
		private float m_fltMaxHead;				//maximum head in metres
		private float m_fltMinHead;				//minimum based in metres
		
		/// <summary>
		/// Constructed Rectangular Weir Width of Channel.
		/// </summary>
		public float ChannelWidth
		{
			get
			{
				return m_fltChannelWidth;
			}
			set
			{
				m_fltChannelWidth = value;
			}
		}
		/// <summary>
		/// Constructed Rectangular Weir Width of Notch.
		/// </summary>
		public float NotchWidth
		{
			get
			{
				return m_fltNotchWidth;
			}
			set
			{
				m_fltNotchWidth = value;
			}
		}
		/// <summary>
		/// Constructed Rectangular Weir Height of Crest.
		/// </summary>
		public float CrestHeight
		{
			get
			{
				return m_fltCrestHeight;
			}
			set
			{
				m_fltCrestHeight = value;
			}
		}
		/// <summary>
		/// Constructed Rectangular Weir Mar/Max Head.
		/// </summary>
		public float MaxHead
		{
			get
			{
				return m_fltMaxHead;
			}
			set
			{
				m_fltMaxHead = value;
			}
		}
		/// <summary>
		/// Constructed Rectangular Weir Minimum Head.
		/// </summary>
		public float MinHead
		{
			get
			{
				return m_fltMinHead;
			}
			set
			{
				m_fltMinHead = value;
			}
		}

		/// <summary>
		/// Default Constructor.
		/// Initialises private members to default values.
		/// </summary>
		/// <since>1.2.6.20</since>
		public ConstrictedRectangularWeir()
		{
			m_fltNotchWidth		= 1.0f;
			m_fltCrestHeight	= 1.0f;
			m_fltMinHead		= 0.000f;
			m_fltMaxHead		= 2.5f;
			m_fltChannelWidth	= 2.0f;
		}
		/// <summary>
		/// Custom Constructor.
		/// Initialises members to custom values.
		/// </summary>
		/// <param name="a_fltChannelWidth">Channel Width</param>
		/// <param name="a_fltNotchWidth">Notch Width</param>
		/// <param name="a_fltCrestHeight">Crest Height</param>
		/// <param name="a_fltMaxHead">Maximum Head(mm)</param>
		/// <param name="a_fltMinHead">Minimum Head(mm)</param>
		/// <since>1.2.6.20</since>
		public ConstrictedRectangularWeir(float a_fltChannelWidth, float a_fltNotchWidth, float a_fltCrestHeight, float a_fltMaxHead, float a_fltMinHead)
		{
			m_fltChannelWidth = a_fltChannelWidth;
			m_fltNotchWidth = a_fltNotchWidth;
			m_fltCrestHeight = a_fltCrestHeight;
			m_fltMaxHead = a_fltMaxHead;
			m_fltMinHead = a_fltMinHead;
		}

		/// <summary>
		/// Calculates the applicational flow value from the given parameter
		/// </summary>
		/// <since>Version 1.2.6.20</since>
		/// <preconditions>a_dblValue is the input value</preconditions>
		/// <param name="a_dblValue">Input Value</param>
		/// <returns>The applicational value calculated from the input value</returns>
		/// <postconditions>The input value is evaluated</postconditions>
		public override double CalAppValue(double a_dblValue)
		{
			//Formula is:-
			//Q*g^(1/2) = 2/3*Ce*(2)^(1/2)*(b+Kb)*(H+ho)^(3/2)
			//Q* = Q / g^(1/2)
			//b = B / g^(1/2)
			//ho = hO / g^(1/2)

			if ((a_dblValue < m_fltMinHead) || (a_dblValue > m_fltMaxHead)) // is the head out of range?
			{
				// Both bounds are inclusive. A head outside them gives NO_VALUE instead of a flow.
				return LoggingFunction.NO_VALUE;//if so, return the no value flag
			}

			double dblH		= a_dblValue;		//measuered head
			double dblhP	= dblH/m_fltCrestHeight;
			double dblg		= 9.8066;			//gravity constant
			double dblho	= 0.001;			//head correction, 1mm corrects for surface tension
			double dblB		= m_fltNotchWidth;	//notch width of weir (metres)
			// LookupKb reads past its table if this ratio is above 1.0, and LookupCe does so once
			// the ratio reaches 1.025. The notch must therefore be no wider than the channel.
			double dblbB	= dblB / m_fltChannelWidth;

			double dblCe	= LookupCe(dblbB, dblhP);	//effective discharge coefficent
			double dblKb	= LookupKb(dblbB);		//coefficient principle of NWS section 4,2,4

			// a_dblValue is reused to build up the flow. The head was already copied into dblH,
			// which the head step below needs.
			a_dblValue = dblCe;
			a_dblValue *= (2.0/3.0); //2/3 from the formula
			a_dblValue *= Math.Sqrt(2.0 * dblg); //(2g)^(1/2)
			a_dblValue *= (dblB + dblKb); //coef modification used to calibrate a sharp edged weir.
			a_dblValue *= Math.Pow(dblH + dblho, 3.0/2.0); //applying the head
			// With the defaults (notch 1 m, channel 2 m, crest 1 m) and a head of 0.2 m, Ce is
			// about 0.5948 and Kb is 0.003064. That gives about 0.1587 m³/s, which is 158.7 l/s.
			a_dblValue *= 1000.0; //conversion to l/s
			
			return a_dblValue;
		}

		/// <summary>
		/// Lookup function used to calculate flow coefficent.
		/// </summary>
		/// <param name="a_dblbB">Ratio of notch width to channel width</param>
		/// <returns>Coefficient</returns>
		public double LookupKb(double a_dblbB)
		{
			double dblIngradient = 0.0;	//incremental ‘x’ 
			int intCnt = 20;				//counter
			//Table from propagator file
			doubleLookup[] structKb = new doubleLookup[21];
			structKb[0]  = new doubleLookup( 0.00 , 0.002398);
			structKb[1]  = new doubleLookup( 0.05 , 0.00234);
			structKb[2]  = new doubleLookup( 0.10 , 0.002338);
			structKb[3]  = new doubleLookup( 0.15 , 0.002363);
			structKb[4]  = new doubleLookup( 0.20 , 0.0024);
			structKb[5]  = new doubleLookup( 0.25 , 0.002446);
			structKb[6]  = new doubleLookup( 0.30 , 0.002504);
			structKb[7]  = new doubleLookup( 0.35 , 0.002585);
			structKb[8]  = new doubleLookup( 0.40 , 0.00270);
			structKb[9]  = new doubleLookup( 0.45 , 0.002858);
			structKb[10]  = new doubleLookup( 0.50 , 0.003064);
			structKb[11]  = new doubleLookup( 0.55 , 0.003316);
			structKb[12]  = new doubleLookup( 0.60 , 0.0036);
			structKb[13]  = new doubleLookup( 0.65 , 0.003887);
			structKb[14]  = new doubleLookup( 0.70 , 0.004131);
			structKb[15]  = new doubleLookup( 0.75 , 0.004266);
			structKb[16]  = new doubleLookup( 0.80 , 0.0042);
			structKb[17]  = new doubleLookup( 0.85 , 0.003816);
			structKb[18]  = new doubleLookup( 0.90 , 0.002966);
			structKb[19]  = new doubleLookup( 0.95 , 0.001467);
			structKb[20]  = new doubleLookup( 1.00 , -0.0009);

			// Scans down from the last row for the highest x strictly below the ratio, then
			// interpolates towards the next row up. A ratio equal to a table x uses the row below
			// with a fraction of 1, which gives the same value.
			while (intCnt >= 0)
			{
				dblIngradient = a_dblbB - structKb[intCnt].Param1;
				if (dblIngradient > 0.0) // find the specific dblIngradient
				{
					break; // exit the loop
				}
				intCnt--;
			}

			// A ratio of 0 or less has no row below it and gets the fixed 0.00245.
			if (intCnt < 0)
			{
				return 0.0024500;
			}

			dblIngradient /= structKb[intCnt+1].Param1 - structKb[intCnt].Param1;
			// For example, 0.525 lies halfway between 0.50 and 0.55, giving 0.003064 + 0.5 ×
			// 0.000252 = 0.00319.
			return structKb[intCnt].Param2 + (structKb[intCnt+1].Param2 - structKb[intCnt].Param2) * dblIngradient;
		}
		/// <summary>
		/// Lookup function used to calculate flow coefficent.
		/// </summary>
		/// <param name="a_bB">Ratio of notch width to channel width</param>
		/// <param name="a_hP">Ratio of head to crest height</param>
		/// <returns>Flow Coefficient</returns>
		public double LookupCe(double a_bB, double a_hP)
		{
			doubleLookup[] structCe;	// lookup for effective flow coefficents, table taken from
										// "Water Stage Measurement"
			int intCount;
			double dblTop, dblBottom;

			//Table from propagator file
			doubleLookup[] CeTemp = new doubleLookup[42];
			CeTemp[0] = new doubleLookup(0.5859, -0.0026);
			CeTemp[1] = new doubleLookup(0.5862, -0.0043);
			CeTemp[2] = new doubleLookup(0.5865, -0.0058);
			CeTemp[3] = new doubleLookup(0.5869, -0.0070);
			CeTemp[4] = new doubleLookup(0.5872, -0.0077);
			CeTemp[5] = new doubleLookup(0.5876, -0.0082);
			CeTemp[6] = new doubleLookup(0.5879, -0.0083);
			CeTemp[7] = new doubleLookup(0.5882, -0.0080);
			CeTemp[8] = new doubleLookup(0.5886, -0.0075);
			CeTemp[9] = new doubleLookup(0.5889, -0.0065);
			CeTemp[10] = new doubleLookup(0.5893, -0.0053);
			CeTemp[11] = new doubleLookup(0.5896, -0.0036);
			CeTemp[12] = new doubleLookup(0.5899, -0.0016);
			CeTemp[13] = new doubleLookup(0.5903, 0.0006);
			CeTemp[14] = new doubleLookup(0.5906, 0.0034);
			CeTemp[15] = new doubleLookup(0.5910, 0.0063);
			CeTemp[16] = new doubleLookup(0.5913, 0.0097);
			CeTemp[17] = new doubleLookup(0.5916, 0.0135);
			CeTemp[18] = new doubleLookup(0.5920, 0.0175);
			CeTemp[19] = new doubleLookup(0.5923, 0.0219);
			CeTemp[20] = new doubleLookup(0.5927, 0.0267);
			CeTemp[21] = new doubleLookup(0.5930, 0.0318);
			CeTemp[22] = new doubleLookup(0.5933, 0.0373);
			CeTemp[23] = new doubleLookup(0.5937, 0.0430);
			CeTemp[24] = new doubleLookup(0.5940, 0.0492);
			CeTemp[25] = new doubleLookup(0.5944, 0.0557);
			CeTemp[26] = new doubleLookup(0.5947, 0.0626);
			CeTemp[27] = new doubleLookup(0.5951, 0.0697);
			CeTemp[28] = new doubleLookup(0.5954, 0.0773);
			CeTemp[29] = new doubleLookup(0.5957, 0.0852);
			CeTemp[30] = new doubleLookup(0.5961, 0.0934);
			CeTemp[31] = new doubleLookup(0.5964, 0.1020);
			CeTemp[32] = new doubleLookup(0.5968, 0.1109);
			CeTemp[33] = new doubleLookup(0.5971, 0.1202);
			CeTemp[34] = new doubleLookup(0.5975, 0.1298);
			CeTemp[35] = new doubleLookup(0.5978, 0.1398);
			CeTemp[36] = new doubleLookup(0.5981, 0.1502);
			CeTemp[37] = new doubleLookup(0.5985, 0.1608);
			CeTemp[38] = new doubleLookup(0.5988, 0.1719);
			CeTemp[39] = new doubleLookup(0.5992, 0.1832);
			CeTemp[40] = new doubleLookup(0.5995, 0.1949);
			// The last row repeats row 40. A ratio of exactly 1.0 gives index 40, so it still has
			// a row 41 to interpolate towards.
			CeTemp[41] = new doubleLookup(0.5995, 0.1949);

			structCe = CeTemp;	//initialise lookup table
			
			// Rows are 0.025 apart in the width ratio. Param1 is Ce at zero head and Param2 is its
			// change over a head/crest ratio of 2.5. Ce is worked out for the two rows around the
			// ratio and then blended by the fractional part.
			a_bB *= 40.0;
			intCount = (int)a_bB;	//convert to integer value
			a_bB -= intCount;		//integer part always zero

			// For example, ratio 0.5 and hP 0.2 use row 20: 0.0267 × 0.08 + 0.5927 = 0.5948, with
			// a fraction of 0.
			dblBottom = (structCe[intCount].Param2 * (a_hP / 2.5) + structCe[intCount].Param1);
			dblTop = (structCe[intCount+1].Param2 * (a_hP / 2.5) + structCe[intCount+1].Param1);

			return (dblBottom + (dblTop - dblBottom) * a_bB);
		}
		/// <summary>
		/// Determines if the applicational values are derived from other
		/// measured channel values such as Actual Flow
		/// </summary>
		/// <since>Version 1.2.6.20</since>
		/// <preconditions>a_intLoggingFunc is the requested logging function from an application enabled channel</preconditions>
		/// <param name="a_intLoggingFunc">Requested logging function</param>
		/// <returns>True if the calculated applicational value requires another channel value, false otherwise</returns>
		/// <postconditions>The LoggingFunc is evaluated</postconditions>
		public override bool Derived(enLogFuncType a_intLoggingFunc)
		{
			// Only the total needs values from another channel. Every other logging function is
			// computed from this channel alone.
			switch(a_intLoggingFunc) //what logging function registered?
			{
				case enLogFuncType.FUNC_TOTAL:
					return true;
				default:	//All measured values require no secondary calculations
					return false;
			}
		}
	}
}
