using System;
using DalleRex.CommonData;
using DalleRex.CommonLib;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Application of a Look-Up Table
	/// </summary>
	public class LookupTable : AnalogueApplication
	{
		private int				m_intEntries;		//the number of table entries
		private DataUnitsType	m_intHeightUnits;	//the level unit type
		private DataUnitsType	m_intFlowUnits;		//the flow unit type
		private float []		m_pfltHeight;		//the set of level values
		private float []		m_pfltFlow;			//the set of flow values

		/// <summary>
		/// The number of table entries.
		/// </summary>
		public int Entries
		{
			get
			{
				return m_intEntries;
			}
			set
			{
				m_intEntries = value;
			}	
		}
		/// <summary>
		/// The level unit type.
		/// </summary>
		public DataUnitsType HeightUnits
		{
			get
			{
				return m_intHeightUnits;
			}
			set
			{
				m_intHeightUnits = value;
			}	
		}
		/// <summary>
		/// The flow unit type.
		/// </summary>
		public DataUnitsType FlowUnits
		{
			get
			{
				return m_intFlowUnits;
			}
			set
			{
				m_intFlowUnits = value;
			}	
		}
		/// <summary>
		/// The set of level values.
		/// </summary>
		public float[] Height
		{
			get
			{
				return m_pfltHeight;
			}
			set
			{
				m_pfltHeight = value;
			}	
		}
		/// <summary>
		/// The set of flow values.
		/// </summary>
		public float[] Flow
		{
			get
			{
				return m_pfltFlow;
			}
			set
			{
				m_pfltFlow = value;
			}	
		}

		/// <summary>
		/// Default Constructor.
		/// Initialises private members to default values.
		/// </summary>
		/// <since>1.2.6.20</since>
		public LookupTable()
		{
			m_intEntries		= 0;
			// The default table has room for 128 points but Entries is 0, so CalAppValue returns
			// NO_VALUE until Entries is set.
			m_pfltHeight		= new float[128];
			m_pfltFlow			= new float[128];
			m_intHeightUnits	= new DataUnitsType(DataUnitsEnum.LEVEL_METRES);
			m_intFlowUnits		= new DataUnitsType(DataUnitsEnum.FLOW_LPS);
		}
		/// <summary>
		/// Custom Constructor.
		/// Initialises members to custom values.
		/// </summary>
		/// <param name="a_intEntries">Number of Table Entries.</param>
		/// <param name="a_pfltHeight">Pointer to Array of Height Values.</param>
		/// <param name="a_pfltFlow">Pointer to Array of Flow Values.</param>
		/// <param name="a_intHeightUnits">Height Units.</param>
		/// <param name="a_intFlowUnits">Flow Units.</param>
		/// <since>1.2.6.20</since>
		public LookupTable(int a_intEntries, ref float[] a_pfltHeight, ref float[] a_pfltFlow, DataUnitsType a_intHeightUnits, DataUnitsType a_intFlowUnits)
		{
			m_intEntries = a_intEntries;
			m_pfltHeight = new float[a_intEntries];
			m_pfltFlow = new float[a_intEntries];
			// The table keeps the caller's arrays rather than copies, so changes made through
			// either reference are seen by both.
			m_pfltHeight = a_pfltHeight;
			m_pfltFlow = a_pfltFlow;
			m_intHeightUnits = a_intHeightUnits;
			m_intFlowUnits = a_intFlowUnits;
		}

		/// <summary>
		/// Determines if the applicational values are derived from other
		/// measured channel values such as Actual Flow
		/// </summary>
		/// <since>Version 1.2.6.20</since>
		/// <preconditions>a_intLoggingFunc is the requested logging function from an application enabled channel</preconditions>
		/// <param name="a_intLoggingFunc">Requested logging function</param>
		/// <returns>True if the calculated applicational value requires another channel value, false otherwise</returns>
		/// <postconditions>LoggingFunc is evaluated</postconditions>
		public override bool Derived(enLogFuncType a_intLoggingFunc)
		{
			switch(a_intLoggingFunc) //what logging function registered?
			{
				// Only the total is worked out from another channel's values.
				case enLogFuncType.FUNC_TOTAL:
					return true;
				default:	//All measured values require no secondary calculation
					return false;
			}
		}
		
		/// <summary>
		/// Sets a level value in the Level table.
		/// </summary>
		/// <param name="a_intIndex">Index in table</param>
		/// <param name="a_fltHeight">Level Value</param>
		/// <since>1.2.6.20</since>
		public void SetHeight(int a_intIndex, float a_fltHeight)
		{
			// The index is checked only against the array length, not against Entries.
			m_pfltHeight[a_intIndex] = a_fltHeight;
		}
		/// <summary>
		/// Gets a value from the Level table.
		/// </summary>
		/// <param name="a_intIndex">The index in the table.</param>
		/// <returns>The value at index.</returns>
		/// <since>1.2.6.20</since>
		public float GetHeight(int a_intIndex)
		{
			return m_pfltHeight[a_intIndex];
		}
		/// <summary>
		/// Sets a flow value in the flow table.
		/// </summary>
		/// <param name="a_intIndex">Index in table</param>
		/// <param name="a_fltFlow">Flow</param>
		/// <since>1.2.6.20</since>
		public void SetFlow(int a_intIndex, float a_fltFlow)
		{
			m_pfltFlow[a_intIndex] = a_fltFlow;
		}
		/// <summary>
		/// Gets a flow from the flow table.
		/// </summary>
		/// <param name="a_intIndex">Index into table</param>
		/// <returns>The flow stored at index</returns>
		/// <since>1.2.6.20</since>
		public float GetFlow(int a_intIndex)
		{
			return m_pfltFlow[a_intIndex];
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
			double dblInGradient = 0.0;

			//convert the incoming value to the same units as h as the look up table.
			a_dblValue = DataUnitsType.ConvertUnits(a_dblValue, DataUnitsEnum.LEVEL_METRES, (DataUnitsEnum)m_intHeightUnits);

			// The search starts at the second-to-last entry so that intIndex+1 is always a valid
			// upper point. It walks down to the first height not above the input, so heights are
			// expected in ascending order. Inputs above the last height follow the line through
			// the last two entries. With fewer than two entries the loop never runs and the result
			// is NO_VALUE.
			int intIndex = m_intEntries - 2; // start at the end of the table.
			for (; intIndex >= 0; intIndex--) // search down the table
			{
				dblInGradient = a_dblValue - m_pfltHeight[intIndex]; //find our hight in the table

				if(dblInGradient >= 0.0)
				{
					break;
				}
			}
  
			// The input is below the first table height, so there is no segment to use.
			if (intIndex < 0)
			{
				return LoggingFunction.NO_VALUE;
			}

			// This is the fraction of the way along the segment. Example: heights 0.5 and 1.0,
			// input 0.75: 0.25 / 0.5 = 0.5.
			dblInGradient = dblInGradient / (m_pfltHeight[intIndex+1] - m_pfltHeight[intIndex]); //line gradient
	  
			// This is linear interpolation between the two flows. Continuing the example with
			// flows 10 and 20: 10 + (20 - 10) * 0.5 = 15.
			a_dblValue = m_pfltFlow[intIndex] + (m_pfltFlow[intIndex+1] - m_pfltFlow[intIndex]) * dblInGradient;

			// The table flow is returned in litres per second, whatever unit the table holds.
			a_dblValue = DataUnitsType.ConvertUnits(a_dblValue, (DataUnitsEnum)m_intFlowUnits, DataUnitsEnum.FLOW_LPS);
			
			return a_dblValue;
		}
	}
}
