using System;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Application of a Polynomial Equation
	/// </summary>
	public class PolynomialFormula : AnalogueApplication
	{
		/// <summary>
		/// The seven coefficients are stored as float. CalAppValue widens them to double before it
		/// evaluates anything.
		/// </summary>
		private float m_fltA;					//polynomial offset
		private float m_fltB;					//linear multiplier
		private float m_fltC;					//linear offset
		private float m_fltD;					//power multiplier
		private float m_fltN;					//power
		private float m_fltMaxHead;				//maximum head
		private float m_fltMinHead;				//minimum head

		/// <summary>
		/// Polynomial Formula A Value member.
		/// </summary>
		public float A
		{
			// Plain accessors with no validation. Any float, including NaN or MaxHead below
			// MinHead, is accepted as given.
			get
			{
				return m_fltA;
			}
			set
			{
				m_fltA = value;
			}
		}
		/// <summary>
		/// Polynomial Formula B Value member.
		/// </summary>
		public float B
		{
			get
			{
				return m_fltB;
			}
			set
			{
				m_fltB = value;
			}
		}
		/// <summary>
		/// Polynomial Formula C Value member.
		/// </summary>
		public float C
		{
			get
			{
				return m_fltC;
			}
			set
			{
				m_fltC = value;
			}
		}
		/// <summary>
		/// Polynomial Formula D Value member.
		/// </summary>
		public float D
		{
			get
			{
				return m_fltD;
			}
			set
			{
				m_fltD = value;
			}
		}
		/// <summary>
		/// Polynomial Formula N Value member.
		/// </summary>
		public float N
		{
			get
			{
				return m_fltN;
			}
			set
			{
				m_fltN = value;
			}
		}
		/// <summary>
		/// Polynomial Formula Maximum Head member.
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
		/// Polynomial Formula Minimum Head member.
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
		/// </summary>
		/// <since>1.2.6.20</since>
		public PolynomialFormula()
		{
		}

		/// <summary>
		/// Custom Constructor.
		/// </summary>
		/// <param name="a_fltA">A-Value</param>
		/// <param name="a_fltB">B-Value</param>
		/// <param name="a_fltC">C-Value</param>
		/// <param name="a_fltD">D-Value</param>
		/// <param name="a_fltN">N-Value</param>
		/// <param name="a_fltMaxHead">Maximum Head</param>
		/// <param name="a_fltMinHead">Minimum Head</param>
		/// <since>1.2.6.20</since>
		public PolynomialFormula(float a_fltA, float a_fltB, float a_fltC, float a_fltD, float a_fltN, float a_fltMaxHead, float a_fltMinHead)
		{
			m_fltA = a_fltA;
			m_fltB = a_fltB;
			m_fltC = a_fltC;
			m_fltD = a_fltD;
			m_fltN = a_fltN;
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
			//Q = A * (B * h + C) * (h ^ N) + D

			if ((a_dblValue < m_fltMinHead) || (a_dblValue > m_fltMaxHead)) // is the head out of range?
			{
				// Both range ends are inclusive. A head outside MinHead..MaxHead gives the
				// NO_VALUE flag instead of an extrapolated flow. After the default constructor
				// both limits are 0, so every head except 0 returns NO_VALUE.
				return LoggingFunction.NO_VALUE;//if so, return the no value flag
			}

			// The coefficients are copied into doubles so the whole product and power are computed
			// in double rather than float.
			double dblH	= a_dblValue; //the input
			double dblA	= m_fltA;
			double dblB	= m_fltB;
			double dblC	= m_fltC;
			double dblD	= m_fltD;
			double dblN	= m_fltN;
			
			// Builds A * (B*h + C) * h^N + D in place. Example: A=2, B=1, C=0, D=5, N=1.5, h=4
			// gives 2 * 4 * 8 + 5 = 69.
			a_dblValue = dblA;
			a_dblValue *= (dblB * dblH + dblC);
			// Math.Pow returns NaN for a negative h with a non-integer N, and 1 for any h when N
			// is 0.
			a_dblValue *= Math.Pow(dblH, dblN);
			a_dblValue += dblD;
 
			return a_dblValue;
		}
		/// <summary>
		/// Determines if the applicational values are derived from other
		/// measured channel values such as Actual Flow.
		/// </summary>
		/// <since>Version 1.2.6.20</since>
		/// <preconditions>a_intLoggingFunc is the requested logging function from an application enabled channel</preconditions>
		/// <param name="a_intLoggingFunc">Requested logging function</param>
		/// <returns>True if the calculated applicational value requires another channel value, false otherwise</returns>
		/// <postconditions>The LoggingFunc is evaluated</postconditions>
		public override bool Derived(enLogFuncType a_intLoggingFunc)
		{
			switch(a_intLoggingFunc) //what logging function registered?
			{
				// Only the total is worked out from another channel's values. Every other function
				// uses this channel's own value directly.
				case enLogFuncType.FUNC_TOTAL:
					return true;
				default:	//All measured values require no secondary calcualtions
					return false;
			}
		}
	}
}
