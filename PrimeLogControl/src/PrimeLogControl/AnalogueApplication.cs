using System;
using System.Collections;
using System.Resources;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Groups of analogue applications available for each transducer type.
	/// </summary>
	public class sAppGroup
	{
		/// <summary>
		/// Group values index the list array and NUM_AGS is its size, so new groups go before
		/// NUM_AGS.
		/// </summary>
		public enum enAppGroup
		{
			AG_DEPTHTRANS=0,
			AG_PRESTRANS,
			AG_VOLTCURR,
			AG_CHLORINE,
			NUM_AGS,
			/// <summary>
			/// An alias of AG_PRESTRANS, not a group of its own.
			/// </summary>
			PressureGroup = AG_PRESTRANS
		};

        private ArrayList[] m_arlAppGroup;
		public sAppGroup()
		{
            // AG_DEPTHTRANS
            m_arlAppGroup = new ArrayList[(int)enAppGroup.NUM_AGS];
            // The order of each list is the index that IndexToApp and AppToIndex use, so
            // reordering or inserting changes which application an index means.
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS] = new ArrayList();
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS].Add(enAnaApp.APP_DEPTH);
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS].Add(enAnaApp.APP_RECTWEIR);
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS].Add(enAnaApp.APP_CONSTRECTWEIR);
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS].Add(enAnaApp.APP_VNOTCHWEIR);
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS].Add(enAnaApp.APP_VENTURI);
            m_arlAppGroup[(int)enAppGroup.AG_DEPTHTRANS].Add(enAnaApp.APP_POLYNOMIAL);

            // AG_PRESTRANS
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS] = new ArrayList();
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS].Add(enAnaApp.APP_PRESSURE);
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS].Add(enAnaApp.APP_RECTWEIR);
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS].Add(enAnaApp.APP_CONSTRECTWEIR);
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS].Add(enAnaApp.APP_VNOTCHWEIR);
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS].Add(enAnaApp.APP_VENTURI);
            m_arlAppGroup[(int)enAppGroup.AG_PRESTRANS].Add(enAnaApp.APP_POLYNOMIAL);

            // AG_VOLTCURR
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR] = new ArrayList();
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_DEPTH);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_PRESSURE);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_FLOW);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_TEMPERATURE);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_CHLORINE);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_VOLUME);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_COLOUR);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_TURBIDITY);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_REDOX);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_PH);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_DISSOLVED_OXYGEN);
            m_arlAppGroup[(int)enAppGroup.AG_VOLTCURR].Add(enAnaApp.APP_CONDUCTIVITY);

            // AG_CHLORINE
            m_arlAppGroup[(int)enAppGroup.AG_CHLORINE] = new ArrayList();
            m_arlAppGroup[(int)enAppGroup.AG_CHLORINE].Add(enAnaApp.APP_CHLORINE);
        }
		/// <summary>
		/// Gets the enAnaApp based on the index number and the AppGroup
		/// </summary>
		/// <param name="a_intIndex"></param>
		/// <param name="a_enAppGroup"></param>
		/// <returns></returns>
		public enAnaApp IndexToApp(enAppGroup a_enAppGroup, int a_intIndex)
		{
			// An index outside the group throws, as ArrayList indexing does.
			return (enAnaApp) m_arlAppGroup[(int) a_enAppGroup][a_intIndex];
		}
		/// <summary>
		/// Gets the index in the current group based on the AppGroup and the enAnaApp
		/// </summary>
		/// <param name="a_enAppGroup"></param>
		/// <param name="a_enAnaApp"></param>
		/// <returns></returns>
		public int AppToIndex(enAppGroup a_enAppGroup, enAnaApp a_enAnaApp)
		{
			// Run through the set of Availiable logging options
			for (int intLoop = 0;intLoop<m_arlAppGroup[(int) a_enAppGroup].Count;intLoop++)
			{
				if ((enAnaApp) m_arlAppGroup[(int) a_enAppGroup][intLoop] == a_enAnaApp) 
				{
					// Found the right one
					return intLoop;
				}
			}
			// An application not in the group returns 0, the same as the group's first entry.
			return 0;
		}

		/// <summary>
		/// Gets the maximum number of applications in a particular group 0=>(value-1)
		/// </summary>
		/// <param name="a_enAppGroup"></param>
		/// <returns></returns>
		public int GetMaxApp(enAppGroup a_enAppGroup)
		{
			return m_arlAppGroup[(int) a_enAppGroup].Count;
		}
	}

    /// <summary>
    /// Base class for all analogue applications
    /// </summary>
    public class AnalogueApplication
    {
        /// <summary>
        /// Default: c-tor
        /// </summary>
        public AnalogueApplication()
        {
        }
        /// <summary>
        /// This method takes on original value and based on this AnalogueApplication, 
        /// converts it to the required value
        /// </summary>
        /// <param name="m_dblValue">Original value</param>
        /// <returns>Converted value</returns>
        public virtual double CalAppValue(double m_dblValue)
        {
            // The base conversions return the value unchanged in both directions.
            return (m_dblValue);
        }
        /// <summary>
        /// This method takes on original value and based on this AnalogueApplication, 
        /// converts it to the required value
        /// </summary>
        /// <param name="m_dblValue">Original value</param>
        /// <returns>Converted value</returns>
        public virtual double UnCalAppValue(double m_dblValue)
        {
            return m_dblValue;
        }
        /// <summary>
        /// Get whether this type of conversion is possible
        /// </summary>
        /// <param name="a_intLoggingFunc">Conversion of interest</param>
        /// <returns>Yes/No</returns>
        public virtual bool Derived(enLogFuncType a_intLoggingFunc)
        {
            // The base application derives nothing.
            return false;
        }
        /// <summary>
        /// Derive values for PC-Logging Logger Data
        /// </summary>
        /// <param name="a_objAverage">Source data</param>
        /// <param name="a_objDest">Destination data</param>
        /// <returns></returns>
        public virtual int DeriveValues(LoggerData a_objAverage, LoggerData a_objDest)
        {
            int intLoop;

            // Clear out the destination data in case some already exists
            a_objDest.ClearAllData();

            // Currently we know we are deriving from a 'AVERAGE' or 'CURRENT' logging function on the Prime Log
            int intSrcMeasEntry = (a_objAverage.PhantomMeasurementInterval == 0x00 ? a_objAverage.MeasurementInterval : a_objAverage.PhantomMeasurementInterval);
            int intDestMeasEntry = (a_objDest.PhantomMeasurementInterval == 0x00 ? a_objDest.MeasurementInterval : a_objDest.PhantomMeasurementInterval);
            // Seconds between source readings. 0 marks change logging, which none of the cases
            // derive from.
            int intMeasureInterval = Convert.ToInt32(PLUtility.Instance.MeasureInterval[intSrcMeasEntry].MeasureSeconds);

            // Only minimum, maximum and total are derived; any other type leaves the destination
            // empty.
            switch (a_objDest.LoggingFunctionType)
            {
                case enLogFuncType.FUNC_MINIMUM:
                    {
                        // If measurement interval == 0 then we are logging changes only
                        //  we can not derive 'minimums' from change logging
                        if (intMeasureInterval > 0)
                        {
                            int intLogInterval = Convert.ToInt32(PLUtility.Instance.MeasureInterval[intDestMeasEntry].MeasureSeconds);

                            if (intLogInterval > 0)
                            {
                                uint uiTempTime = a_objAverage.Start;
                                uint uiLogTime = a_objDest.Start;
                                intLoop = 0;

                                // If we have no start time for the destination logger, we can derive it from the source data
                                if (uiLogTime == 0)
                                {
                                    // The first window ends at the next multiple of the log
                                    // interval strictly after the source start. Start 1000 with
                                    // 900 s gives 1800, and start 1800 gives 2700.
                                    uiLogTime = (uint)(uiTempTime + intLogInterval - (uiTempTime % intLogInterval));
                                }

                                while (intLoop < a_objAverage.Readings)
                                {
                                    // Starts at FLT_MAX so the first valid reading replaces it.
                                    double dblMin = Logger.FLT_MAX;
                                    // Reading n is timed at the source start plus n measure
                                    // intervals, and a reading timed exactly at the window end
                                    // belongs to that window. With 60 s readings from 1000, the
                                    // window ending at 1800 takes 14 readings.
                                    while ((uiTempTime <= uiLogTime) && (intLoop < a_objAverage.Readings))
                                    {
                                        double dblItem = (double)a_objAverage.Data[intLoop];
                                        if ((dblItem != CommonData.LoggingFunction.NO_VALUE) && (dblItem < dblMin))
                                        {
                                            dblMin = dblItem;
                                        }
                                        intLoop++;
                                        uiTempTime += (uint)intMeasureInterval;
                                    }
                                    // A window is written only once the readings run past its end,
                                    // so a last window the readings stop inside is dropped.
                                    if (uiTempTime > uiLogTime)
                                    {
                                        a_objDest.AppendData(dblMin, uiLogTime);
                                    }
                                    uiLogTime += (uint)intLogInterval;
                                }
                            }
                        }
                    }
                    break;
                case enLogFuncType.FUNC_MAXIMUM:
                    {
                        // If measurement interval == 0 then we are logging changes only
                        //  we can not derive 'maximums' from change logging
                        if (intMeasureInterval > 0)
                        {
                            int intLogInterval = Convert.ToInt32(PLUtility.Instance.MeasureInterval[intDestMeasEntry].MeasureSeconds);

                            if (intLogInterval > 0)
                            {
                                uint uiTempTime = a_objAverage.Start;
                                uint uiLogTime = a_objDest.Start;
                                intLoop = 0;

                                // If we have no start time for the destination logger, we can derive it from the source data
                                if (uiLogTime == 0)
                                {
                                    uiLogTime = (uint)(uiTempTime + intLogInterval - (uiTempTime % intLogInterval));
                                }

                                while (intLoop < a_objAverage.Readings)
                                {
                                    double dblMax = Logger.FLT_MIN;
                                    // Same windowing as the minimum case; only the comparison is
                                    // reversed.
                                    while ((uiTempTime <= uiLogTime) && (intLoop < a_objAverage.Readings))
                                    {
                                        double dblItem = (double)a_objAverage.Data[intLoop];
                                        if ((dblItem != CommonData.LoggingFunction.NO_VALUE) && (dblItem > dblMax))
                                        {
                                            dblMax = dblItem;
                                        }
                                        intLoop++;
                                        uiTempTime += (uint)intMeasureInterval;
                                    }
                                    if (uiTempTime > uiLogTime)
                                    {
                                        a_objDest.AppendData(dblMax, uiLogTime);
                                    }
                                    uiLogTime += (uint)intLogInterval;
                                }
                            }
                        }
                    }
                    break;
                case enLogFuncType.FUNC_TOTAL:
                    {
                        // If measurement interval == 0 then we are logging changes only
                        //  we can not derive 'totals' from change logging
                        if (intMeasureInterval > 0)
                        {
                            int intLogInterval = Convert.ToInt32(PLUtility.Instance.MeasureInterval[intDestMeasEntry].MeasureSeconds);

                            if (intLogInterval > 0)
                            {
                                uint uiTempTime = a_objAverage.Start;
                                uint uiLogTime = a_objDest.Start;
                                intLoop = 0;

                                // If we have no start time for the destination logger, we can derive it from the source data
                                if (uiLogTime == 0)
                                {
                                    uiLogTime = (uint)(uiTempTime + intLogInterval - (uiTempTime % intLogInterval));
                                }
                                while (intLoop < a_objAverage.Readings)
                                {
                                    double dblTotal = 0;
                                    while ((uiTempTime <= uiLogTime) && (intLoop < a_objAverage.Readings))
                                    {
                                        double dblItem = (double)a_objAverage.Data[intLoop];
                                        // NO_VALUE readings are left out of the sum, but time
                                        // still advances past them.
                                        if (dblItem != CommonData.LoggingFunction.NO_VALUE)
                                        {
                                            dblTotal += dblItem;
                                        }
                                        intLoop++;
                                        uiTempTime += (uint)intMeasureInterval;
                                    }
                                    if (uiTempTime > uiLogTime)
                                    {
                                        a_objDest.AppendData((double)dblTotal, uiLogTime);
                                    }
                                    uiLogTime += (uint)intLogInterval;
                                }
                            }
                        }
                    }
                    break;
            }

            // Always 0.
            return (0);
        }
    }
	
}
