using System;
using DalleRex.CommonData;
using DalleRex.CommonLib;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Application of a Venturi Channel
	/// </summary>
	public class VenturiChannel : AnalogueApplication
	{
		private float m_fltCoeffInVel;		//Coefficient of Inlet Velocity
		private float m_fltCoeffWallFric;	//Coefficient of Wall Friction
		private float m_fltChannelWidth;	//Channel Width
		private float m_fltMaxHead;			//Maximum Head
		private float m_fltMinHead;			//Minimum Head

		/// <summary>
		/// Venturi Channel Inlet Coefficient.
		/// </summary>
		public float CoeffInVel
		{
			get
			{
				return m_fltCoeffInVel;
			}
			set
			{
				m_fltCoeffInVel = value;
			}
		}
		/// <summary>
		/// Venturi Channel Coefficient of Friction.
		/// </summary>
		public float CoeffWallFric
		{
			get
			{
				return m_fltCoeffWallFric;
			}
			set
			{
				m_fltCoeffWallFric = value;
			}
		}
		/// <summary>
		/// Venturi Channel Width.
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
		/// Venturi Channel Maximum Head.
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
		/// Venturi Channel Minimum Head.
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
		/// Initialises private members to 0.
		/// </summary>
		/// <since>1.2.6.20</since>
		public VenturiChannel()
		{
			// With every field at 0 the accepted head range is just 0, so CalAppValue returns
			// NO_VALUE for any other head until MinHead and MaxHead are set.
			m_fltChannelWidth = m_fltCoeffInVel = m_fltCoeffWallFric = m_fltMinHead = m_fltMaxHead = 0.0f;
		}
		/// <summary>
		/// Custom Constructor.
		/// Initialises members to custom values.
		/// </summary>
		/// <param name="a_fltCoeffInVel">Coefficient of Inlet Velocity.</param>
		/// <param name="a_fltCoeffWallFric">Coefficient of Friction.</param>
		/// <param name="a_fltChannelWidth">Channel Width.</param>
		/// <param name="a_fltMaxHead">Maximum Head.</param>
		/// <param name="a_fltMinHead">Minimum Head.</param>
		/// <since>1.2.6.20</since>
		public VenturiChannel(float a_fltCoeffInVel, float a_fltCoeffWallFric, float a_fltChannelWidth, float a_fltMaxHead, float a_fltMinHead)
		{
			m_fltCoeffInVel = a_fltCoeffInVel;
			m_fltCoeffWallFric = a_fltCoeffWallFric;
			m_fltChannelWidth = a_fltChannelWidth;
			m_fltMaxHead = a_fltMaxHead;
			m_fltMinHead = a_fltMinHead;
		}

		/// <summary>
		/// Calculates the applicational flow value from the given parameter
		/// </summary>
		/// <since>Version 1.2.6.20</since>
		/// <preconditions>
		/// a_dblValue is the input value
		/// </preconditions>
		/// <param name="a_dblValue">Input Value</param>
		/// <returns>The applicational value calculated from the input value</returns>
		/// <postconditions>The input value is evaluated</postconditions>
		public override double CalAppValue(double a_dblValue)
		{
			//Formula is:-
			//Q*g^(1/2) = 2/3*Ce*g^(1/2)*b*H^(3/2)
			//Q* = Q / g^(1/2)
			
			if ((a_dblValue < m_fltMinHead) || (a_dblValue > m_fltMaxHead)) // is the head out of range?
			{
				// The bounds are inclusive, so a head equal to MinHead or MaxHead is still
				// converted. A NaN head fails both comparisons and is not caught here, so it comes
				// out as a NaN flow.
				return LoggingFunction.NO_VALUE;//if so, return the no value flag
			}

			double dblH		= a_dblValue;
			double dblCe	= m_fltCoeffInVel;
			double dblCc	= m_fltCoeffWallFric;
			double dblg		= 9.8066;
			double dblb		= m_fltChannelWidth;

			// (2/3)^1.5 times sqrt(9.8066) is about 0.5443 × 3.1316 = 1.7045, the constant part of
			// the flow. Example: Ce = Cc = 1, b = 0.5 and H = 0.2 give 1.7045 × 0.5 × 0.0894 ×
			// 1000 ≈ 76.2 l/s.
			a_dblValue = Math.Pow(2.0 / 3.0, 1.5); //2/3 from the formula
			a_dblValue *= Math.Sqrt(dblg);	//(g)^(1/2)
			a_dblValue *= dblCe;			//coefficient of inlet velocity
			a_dblValue *= dblCc;			//coefficient of friction
			a_dblValue *= dblb;				//channel width
			// A negative head makes Math.Pow return NaN, and that can only reach here when MinHead
			// is below zero.
			a_dblValue *= Math.Pow(dblH, 1.5);	//applying the head
			// g is in m/s², so b and H in metres give m³/s, and the factor 1000 turns that into
			// litres per second.
			a_dblValue *= 1000;			//conversion to l/s
			
			return a_dblValue;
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
			switch(a_intLoggingFunc) //what logging function registered?
			{
				// Only the total is reported as derived. Every other logging function is treated
				// as a measured value.
				case enLogFuncType.FUNC_TOTAL:
					return true;
				default:	//All measured values require no secondary calculations
					return false;
			}
		}
	}
}
