/*
 * Holds the settings and collected readings for one logging function of a logger channel. The
 * constructor picks a measurement type from the channel and application code, and from that type
 * the default units. The AppendData overloads convert incoming readings from the type's base units
 * to the selected units and store them, with timestamps, in two lists kept side by side; the first
 * append on an empty store also fixes Start. PackLoggingFunc writes the chosen logging mode,
 * start/stop times and fixed range and alternative-band values into a DataLogging command.
 * GetReading and ClearAllData read and reset the stored series.
 */
namespace DalleRex.PrimeLogControl
{
	using System;
	using System.Resources;
	using System.Reflection;
	using System.Collections;
	using System.Windows.Forms;
	using DalleRex.CommonLib;
    using DalleRex.CommonData;
	using DalleRex.PrimeLogComms;
	

	/// <summary>
	/// Stores all the data for a particular logging function.
	/// </summary>
	public class LoggerData
	{
		public const int MAX_LOGGINGFUNC = 4;

        /// <summary>
        /// Each property reads and writes one field with no checking, and every field starts at
        /// zero; Trigger is backed by m_bytACVR.
        /// </summary>
        public	class LoggerParameters
        {
            private byte m_bytCVR = 0;
            private byte m_bytSper = 0;
            private byte m_bytSetl = 0;
            private byte m_bytMi = 0;
            private byte m_bytLpar = 0;
            private int m_intOver = 0;
            private int m_intUnder = 0;
            private uint m_untStartDate = 0;
            private uint m_untStopDate = 0;
            private uint m_untVCNT = 0;
            private byte m_bytABS = 0;
            private byte m_bytAMI = 0;
            private byte m_bytACVR = 0;
            private int m_intHith = 0;
            private int m_intLoth = 0;
            private int m_intHiret = 0;
            private int m_intLoret = 0;

            public byte cvr
            {
                get {return m_bytCVR;}
                set {m_bytCVR = value;}
            }

            public byte SamplePeriod
            {
                get {return m_bytSper;}
                set {m_bytSper = value;}
            }

            public byte SettlingTime
            {
                get {return m_bytSetl;}
                set {m_bytSetl = value;}
            }

            public byte MeasurementInterval
            {
                get {return m_bytMi;}
                set {m_bytMi = value;}
            }

            public byte LoggingParameters
            {
                get {return m_bytLpar;}
                set {m_bytLpar = value;}
            }

            public int OverRange
            {
                get {return m_intOver;}
                set {m_intOver = value;}
            }

            public int UnderRange
            {
                get {return m_intUnder;}
                set {m_intUnder = value;}
            }

            public uint ValueCount
            {
                get {return m_untVCNT;}
                set {m_untVCNT = value;}
            }

            public uint StartDateTime
            {
                get {return m_untStartDate;}
                set {m_untStartDate = value;}
            }

            public uint StopDateTime
            {
                get {return m_untStopDate;}
                set {m_untStopDate = value;}
            }

            public byte AlternativeBandStatus
            {
                get {return m_bytABS;}
                set {m_bytABS = value;}
            }

            public byte AlternativeMeasurementInterval
            {
                get {return m_bytAMI;}
                set {m_bytAMI = value;}
            }

            public byte Trigger
            {
                get {return m_bytACVR;}
                set {m_bytACVR = value;}
            }

            public int HighThreshold
            {
                get {return m_intHith;}
                set {m_intHith = value;}
            }

            public int LowThreshold
            {
                get {return m_intLoth;}
                set {m_intLoth = value;}
            }

            public int HighReturn
            {
                get {return m_intHiret;}
                set {m_intHiret = value;}
            }

            public int LowReturn
            {
                get {return m_intLoret;}
                set {m_intLoret = value;}
            }
        }

		/// <summary>
		/// Looks up localised strings from the PrimeLogControl.Language resources embedded in this
		/// assembly.
		/// </summary>
		private ResourceManager resourceManager  = new ResourceManager ("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
		
		private enLogFuncType m_intLoggingFuncType;
		private enChanNum m_intChannelNum;
		private enLogFuncMode m_enLoggingMode;
		/// <summary>
		/// When non-zero, PackLoggingFunc uses this mode in place of LoggingMode.
		/// </summary>
		private enLogFuncMode m_intPhantomLoggingMode;
		private int m_intMeasInterval;
		/// <summary>
		/// When non-zero, the block AppendData overloads no longer overwrite MeasurementInterval
		/// with the interval index of the first block.
		/// </summary>
		private int m_intPhantomMeasInterval;
		/// <summary>
		/// Set to the time of the first reading whenever an append starts on an empty store;
		/// PackLoggingFunc converts it for start/stop logging.
		/// </summary>
		private uint m_lngStart;
		private uint m_lngEnd;
		private LoggingFunctionEnum m_intMeasType;
		private DataUnitsType m_intMeasUnits;
		private ArrayList m_pdblData;
		private ArrayList m_pulTimeData;
        private LoggerParameters m_objLoggerParam=new LoggerParameters();
		private DataLogging m_objCmdSetLoggingFunction = new DataLogging();
        private JulianConversion m_objJc=new JulianConversion();
        private string m_strLoggingModeDescription = "";
        private Event[] m_objEvent;
		/// <summary>
		/// Only the MeasurementUnits setter sets this; the constructor writes the units field
		/// directly, so the flag stays false until the setter is used, and nothing in this class
		/// clears it.
		/// </summary>
		private bool m_blnMeasUnitsChanged;
		public enLogFuncType LoggingFunctionType {get { return m_intLoggingFuncType;} set { m_intLoggingFuncType = value;}}
		public enChanNum ChannelNumber {get { return m_intChannelNum;} set { m_intChannelNum = value;}}
		/// <summary>
		/// The setter also refreshes the cached description; the constructor never calls it, so
		/// LoggingModeDescription is an empty string until a mode is assigned.
		/// </summary>
		public enLogFuncMode LoggingMode {get { return m_enLoggingMode;} set { m_enLoggingMode = value; m_strLoggingModeDescription = LoggingFunctionMode.GetDescription(m_enLoggingMode);}}
        public string LoggingModeDescription { get { return m_strLoggingModeDescription; } }
        public enLogFuncMode PhantomLoggingMode { get { return m_intPhantomLoggingMode; } set { m_intPhantomLoggingMode = value; } }
		public int MeasurementInterval {get { return m_intMeasInterval;} set { m_intMeasInterval = value;}}
		public int PhantomMeasurementInterval {get { return m_intPhantomMeasInterval;} set { m_intPhantomMeasInterval = value;}}
		public uint Start {get { return m_lngStart;} set { m_lngStart = value;}}
		public uint End {get { return m_lngEnd;} set { m_lngEnd = value;}}
		public LoggingFunctionEnum MeasurementType {get { return m_intMeasType;} set { m_intMeasType = value;}}
		public DataUnitsType MeasurementUnits
		{
			get 
			{
				return m_intMeasUnits;
			} 
			set 
			{
				m_intMeasUnits = value;
				m_blnMeasUnitsChanged = true;
			}
		}

		public bool MeasurementUnitsChanged {get {return m_blnMeasUnitsChanged;}}
        /// <summary>
        /// Counts Data only, not TimeData.
        /// </summary>
        public uint Readings { get { return (uint)m_pdblData.Count; } }
        /// <summary>
        /// The setter replaces the list without touching TimeData, so the two can then differ in
        /// length; the AppendData overloads expect both to be non-null.
        /// </summary>
        public ArrayList	Data {get { return m_pdblData;} set { m_pdblData = value;}}
        public ArrayList	TimeData {get { return m_pulTimeData;} set { m_pulTimeData = value;}}
        public LoggerParameters LoggerParams { get { return m_objLoggerParam; } set { m_objLoggerParam = value; } }
		public DataLogging CmdSetLoggFunc {get { return m_objCmdSetLoggingFunction;} set { m_objCmdSetLoggingFunction = value;}}
        public Event[] mEvent { get { return m_objEvent; } set { m_objEvent = value; } }

		public LoggerData(enLogFuncType a_intLoggingFuncType, enChanNum a_intChannelNum, int a_intApplication)
		{
            // Every slot gets its own new Event, so no element of the array is null after
            // construction.
            m_objEvent = new Event[Convert.ToInt32(enEventNum.NUM_EVENTS)];
			m_intLoggingFuncType = a_intLoggingFuncType;
			m_intChannelNum = a_intChannelNum;
			m_lngStart = 0;
			m_lngEnd = 0;

			for (int i = 0; i < Convert.ToInt32(enEventNum.NUM_EVENTS); i++)
			{
				m_objEvent[i] = new Event();
			}

			// Analogue channels read a_intApplication as an enAnaApp, any other channel as an
			// enDigApp. For example, APP_VNOTCHWEIR with FUNC_TOTAL gives FLOW_TOTAL and with any
			// other function type FLOW_VALUE, while APP_VOLUME gives FLOW_TOTAL whatever the
			// function type.
			if (a_intChannelNum == enChanNum.CHANNEL_ANA1 || a_intChannelNum == enChanNum.CHANNEL_ANA2)
			{
				switch ((enAnaApp)a_intApplication)
				{
					case enAnaApp.APP_RECTWEIR:				
					case enAnaApp.APP_CONSTRECTWEIR:
					case enAnaApp.APP_VNOTCHWEIR:	
					case enAnaApp.APP_VENTURI:	
					case enAnaApp.APP_POLYNOMIAL:
					case enAnaApp.APP_FLOW:
						if (a_intLoggingFuncType == enLogFuncType.FUNC_TOTAL) 		m_intMeasType = LoggingFunctionEnum.FLOW_TOTAL; 
						else														m_intMeasType = LoggingFunctionEnum.FLOW_VALUE;
						break;
					case enAnaApp.APP_TEMPERATURE:			m_intMeasType = LoggingFunctionEnum.TEMPERATURE;	break;
					case enAnaApp.APP_CHLORINE:				m_intMeasType = LoggingFunctionEnum.CHLORINE;	break;
					case enAnaApp.APP_DEPTH:				m_intMeasType = LoggingFunctionEnum.DEPTH;	break;
					case enAnaApp.APP_VOLUME:				m_intMeasType = LoggingFunctionEnum.FLOW_TOTAL;	break;
					// Any analogue application not listed above is logged as a level.
					default:								m_intMeasType = LoggingFunctionEnum.LEVEL;		break;
				}
			}
			else
			{
				// The combined digital application gives the combined total or data type; every
				// other digital application is treated as flow.
				switch ((CmdHostDigitalInfo.enDigApp)a_intApplication)
				{
					case CmdHostDigitalInfo.enDigApp.APP_DIGITAL_COMBINED:		if (a_intLoggingFuncType == enLogFuncType.FUNC_TOTAL) 		m_intMeasType = LoggingFunctionEnum.TOTAL_COMBINED; 
																				else														m_intMeasType = LoggingFunctionEnum.DATA_COMBINED;
																				break;
					default:													if (a_intLoggingFuncType == enLogFuncType.FUNC_TOTAL) 		m_intMeasType = LoggingFunctionEnum.FLOW_TOTAL; 
																				else														m_intMeasType = LoggingFunctionEnum.FLOW_VALUE;
																				break;
				}
			}
	
			// Written to the field rather than the property, so MeasurementUnitsChanged stays
			// false for these defaults.
			m_intMeasUnits = DataUnitsType.GetPrimeLogDefaultUnits(m_intMeasType);

			m_pdblData = new ArrayList();
			m_pulTimeData = new ArrayList();
	
		}

		//**********************************************************************************************
		//*   void CLoggerData::PackLoggingFunc(CmdSetLoggingFunction *a_objCmdSetFunc)
		//*   Purpose:	Packs the command with data the programming interface command format
		//*
		//**********************************************************************************************
		public int PackLoggingFunc(DataLogging a_objCmdSetFunction)
		{
			// Set measurement parameters

			JulianConversion l_objJc = new JulianConversion();
			// With neither interval set, the command is left untouched and 0 is returned;
			// otherwise the method returns 1.
			if (m_intMeasInterval == 0 && m_intPhantomMeasInterval == 0)			return 0;
            
			enLogFuncMode mode = enLogFuncMode.LOG_CYCLIC;

            // The phantom mode wins when it is non-zero. In both branches a MeasureInt of 0 on the
            // command forces LOG_NOTHING, so the caller must set MeasureInt on the command before
            // calling this.
            if (m_intPhantomLoggingMode==0)
            {
                if (a_objCmdSetFunction.MeasureInt == 0)		mode = enLogFuncMode.LOG_NOTHING;
                else	mode = m_enLoggingMode;
            }
            else // load phantom mode
            {
                if (a_objCmdSetFunction.MeasureInt == 0)		mode = enLogFuncMode.LOG_NOTHING;
                else	mode = m_intPhantomLoggingMode;
            }
			switch ( mode )
			{
				case enLogFuncMode.LOG_NOTHING:
					// Only this case replaces LogParam outright. The other modes OR their code (1,
					// 2 or 3) into the value already in LogParam, so bits the caller set earlier
					// remain.
					a_objCmdSetFunction.LogParam = Convert.ToByte(0);
					a_objCmdSetFunction.StartDateTime = a_objCmdSetFunction.StopDateTime = 0;
					a_objCmdSetFunction.ValueCount = 0;
				break;
				case enLogFuncMode.LOG_STARTSTOP:
					a_objCmdSetFunction.LogParam |= Convert.ToByte(1);
					
					// Start and End hold the times kept by this object, turned into the logger's
					// format by JulianConversion.
					a_objCmdSetFunction.StartDateTime = l_objJc.GetTimeLoggerFormat(m_lngStart);
					a_objCmdSetFunction.StopDateTime = l_objJc.GetTimeLoggerFormat(m_lngEnd);
					a_objCmdSetFunction.ValueCount = 0;
					break;
				
				case enLogFuncMode.LOG_STOPWHENFULL:
					a_objCmdSetFunction.LogParam |= 2;
					a_objCmdSetFunction.StartDateTime = a_objCmdSetFunction.StopDateTime = 0;
					a_objCmdSetFunction.ValueCount = 0;
					break;
				// Unlike the other modes, cyclic logging leaves the command's ValueCount as it
				// was.
				case enLogFuncMode.LOG_CYCLIC:
					a_objCmdSetFunction.LogParam |= 3;
					a_objCmdSetFunction.StartDateTime = a_objCmdSetFunction.StopDateTime = 0;
					break;

			}

			// Range limits are fixed at plus and minus 32000, and the alternative-band and
			// threshold fields below are zeroed; the values in LoggerParams are not copied into
			// the command here.
			a_objCmdSetFunction.OverRange = 32000;
			a_objCmdSetFunction.UnderRange = -32000;

			a_objCmdSetFunction.AltBandStatus = 0;
			a_objCmdSetFunction.AltMeasureInt = 0;
			a_objCmdSetFunction.TrigAlt = 0;
			a_objCmdSetFunction.HighThreshold = 0;
			a_objCmdSetFunction.LowThreshold = 0;
			a_objCmdSetFunction.HighReturn = 0;
			a_objCmdSetFunction.LowReturn = 0;

			return 1;
		}


		//**********************************************************************************************
		//*   int CLoggerData::AppendData(double a_dblData, ulong a_ulTime)
		//*   Purpose:	Adds a data value and associated timer to the data storage
		//*
		//**********************************************************************************************
		public int AppendData(double a_dblData, uint a_ulTime)
		{
			// The first reading on an empty store sets Start to its own time.
			if (m_pdblData.Count==0)
			{
				m_pdblData = new ArrayList();
				m_lngStart =a_ulTime;
			}

			// The value is converted once, from the base units of the measurement type to the
			// units selected now. Readings already stored are not converted again if
			// MeasurementUnits changes later.
			m_pdblData.Add(DataUnitsType.ConvertUnits(a_dblData, (DataUnitsEnum) DataUnitsType.GetPrimeLogBaseUnits(m_intMeasType), (DataUnitsEnum) m_intMeasUnits));

			if (m_pulTimeData.Count == 0)
			{
				m_pulTimeData = new ArrayList();
			}

			m_pulTimeData.Add(a_ulTime);


			// Returns the number of values held after the add.
			return m_pdblData.Count;
		}


		//**********************************************************************************************
		//*   int CLoggerData::AppendData(ulong *a_pdblData, ulong a_ulStartTime, int a_intInterval, ulong a_lngReadings)
		//*   Purpose:	Adds a data values and staggered times based on the start time and interval.  Used
		//*				for task 1 method 3 logging operation.
		//*
		//**********************************************************************************************
		public int AppendData(ref double[] a_pdblData, uint a_ulStartTime, int a_intInterval, uint a_lngReadings)
		{
			// a_intInterval is an index into the shared MeasureInterval table, and its
			// MeasureSeconds is the gap between consecutive timestamps.
			int		l_intSecs = Convert.ToInt32(PLUtility.Instance.MeasureInterval[a_intInterval].MeasureSeconds);

			// On the first block, Start and, unless a phantom interval is set, MeasurementInterval
			// are taken from this block.
			if (m_pdblData.Count == 0)
			{
				m_pdblData = new ArrayList();				
				m_lngStart = a_ulStartTime;
				// For calculating a flow total
				if (m_intPhantomMeasInterval == 0)
					m_intMeasInterval = a_intInterval;
			}

			// Converts the caller's array in place through ref, so the caller also sees the
			// converted values. a_pdblData must hold at least a_lngReadings entries.
			DataUnitsType.ConvertPrimeLogDataUnits(ref a_pdblData, Convert.ToInt32(a_lngReadings), DataUnitsType.GetPrimeLogBaseUnits(m_intMeasType), m_intMeasUnits);
			for (int i=0; i<a_lngReadings; i++)
				m_pdblData.Add(a_pdblData[i]);

			if (m_pulTimeData.Count == 0)
			{
				m_pulTimeData = new ArrayList();
			}

			// Timestamps are evenly spaced: a start of 1000 with a 900 second interval and 3
			// readings gives 1000, 1900 and 2800.
			for (int i=0; i<a_lngReadings; i++)
			{
				m_pulTimeData.Add(a_ulStartTime);
				a_ulStartTime+=Convert.ToUInt32(l_intSecs);
			}

			return m_pdblData.Count;
		}


		//**********************************************************************************************
		//*   int CLoggerData::AppendData(ulong *a_lngData, short *a_pintTimeData, ulong a_ulStartTime, int a_intInterval, ulong a_lngReadings)
		//*   Purpose:	Adds a data values and staggered times based on the start time, interval and time data values
		//*				Used for task 1 method 1 logging operation.
		//*
		//**********************************************************************************************
		public int AppendData(ref double[] a_pdblData, short[] a_pshtTimeData, uint a_ulStartTime, int a_intInterval, uint a_lngReadings)
		{
			// Same start and interval handling as the evenly spaced overload above; only the
			// timestamps differ.
			int		l_intSecs = Convert.ToInt32(PLUtility.Instance.MeasureInterval[a_intInterval].MeasureSeconds);

			if (m_pdblData.Count == 0)
			{
				m_pdblData = new ArrayList();				
				m_lngStart = a_ulStartTime;
				if (m_intPhantomMeasInterval == 0)
					m_intMeasInterval = a_intInterval;
			}

			DataUnitsType.ConvertPrimeLogDataUnits(ref a_pdblData, Convert.ToInt32(a_lngReadings), DataUnitsType.GetPrimeLogBaseUnits(m_intMeasType), m_intMeasUnits);
			for (int i=0; i<a_lngReadings; i++)
				m_pdblData.Add(a_pdblData[i]);

			if (m_pulTimeData.Count == 0)
			{
				m_pulTimeData = new ArrayList();
			}

			for (uint i=0; i<a_lngReadings; i++)
			{
				// Each timestamp is midnight of the running time plus the time-data entry times 60
				// seconds. For example, a running time of 90000 (86400 plus 3600) and an entry of
				// 75 give 86400 + 4500 = 90900. The running time advances by the interval, so the
				// day base moves on once it passes midnight. a_pshtTimeData must hold at least
				// a_lngReadings entries.
				uint	l_ulSecsSinceMidnight = (uint) (a_ulStartTime - a_ulStartTime % 86400) + (uint) (a_pshtTimeData[i]*60);
				m_pulTimeData.Add(l_ulSecsSinceMidnight);
				a_ulStartTime+=Convert.ToUInt32(l_intSecs);
			}

			return m_pdblData.Count;
		}


		//**********************************************************************************************
		//*   double CLoggerData::GetReading(int a_intReading)
		//*   Purpose:	Returns a data value from this logging function
		//*
		//**********************************************************************************************
		public double GetReading(int a_intReading)
		{
			// An index at or past the end returns LoggingFunction.NO_VALUE instead of throwing; a
			// negative index still makes ArrayList throw ArgumentOutOfRangeException.
			if (a_intReading >= m_pdblData.Count)					return LoggingFunction.NO_VALUE;

			return Convert.ToDouble(m_pdblData[a_intReading]);
		}


		//**********************************************************************************************
		//*   int CLoggerData::ClearAllData()
		//*   Purpose:	Empties the data stores
		//*
		//********************************************************************************************** 
		public int ClearAllData()
		{
			// New lists are created instead of clearing the old ones, so lists obtained earlier
			// through Data or TimeData keep their contents. Start, the units and the intervals are
			// left as they are, but the next append resets Start because the store is empty.
			// Always returns 0.
			m_pdblData = new ArrayList();
			m_pulTimeData = new ArrayList();

			return 0;
		}

	}
}
