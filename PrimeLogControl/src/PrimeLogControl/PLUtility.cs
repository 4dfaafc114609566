using System;
using DalleRex.PrimeLogControl.Measure;
using DalleRex.PrimeLogControl.Sensors;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// The one place that looks up the PrimeLog catalogues (analogue sensors, flow meters, logger types,
	/// measurement intervals, CVR functions) and converts between their numbers.
	/// </summary>
	public class PLUtility
	{
		#region Private Variables
		/// <summary>
		/// A single instance is built eagerly when the type is first used.
		/// </summary>
		private static readonly PLUtility m_objInstance = new PLUtility();

		/// <summary>
		/// The properties below hand out these same arrays, so changing an element changes the
		/// catalogue for every caller.
		/// </summary>
		private readonly sAnalogueSensor[] m_objAnalogueSensors = sAnalogueSensor.Sensors;
		private readonly sFlowMeter[] m_objFlowMeters = sFlowMeter.Meters;
		private readonly sLoggerType[] m_objLoggerTypes = sLoggerType.Types;
		private readonly sMeasureInterval[] m_objMeasureIntervals = sMeasureInterval.Intervals;
		private readonly sCVRFunction[] m_objCVRFunctions = sCVRFunction.Functions;

		/// <summary>
		/// The sample periods of the logger in seconds, by sample-period index.
		/// </summary>
		private readonly int[] m_intSampleSeconds = 
		{
			0, 1, 2, 3, 4, 5, 6, 8, 10, 12, 15, 20, 30, 60,
			120, 180, 240, 300, 600, 900, 1200, 1800, 3600, 7200, 10800, 14400, 21600, 43200
		};
		#endregion

		#region Constructors
		private PLUtility()
		{
		}
		#endregion

		#region Catalogues
		public static PLUtility Instance
		{
			get { return m_objInstance; }
		}

		public sAnalogueSensor[] AnalogueSensor
		{
			get { return m_objAnalogueSensors; }
		}

		public sFlowMeter[] FlowMeter
		{
			get { return m_objFlowMeters; }
		}

		public sLoggerType[] LoggerType
		{
			get { return m_objLoggerTypes; }
		}

		public sMeasureInterval[] MeasureInterval
		{
			get { return m_objMeasureIntervals; }
		}

		public int[] SampleSeconds
		{
			get { return m_intSampleSeconds; }
		}
		#endregion

		#region Measurement Intervals and Sample Periods
		/// <summary>
		/// The seconds of a measurement-interval index (0 when there is no such index).
		/// </summary>
		public long IndexToMeasInt(int a_intIndex)
		{
			// An out-of-range index gives 0 rather than throwing.
			return (a_intIndex >= 0 && a_intIndex < m_objMeasureIntervals.Length) ? m_objMeasureIntervals[a_intIndex].MeasureSeconds : 0;
		}

		/// <summary>
		/// The measurement-interval index whose seconds are nearest.
		/// </summary>
		public int ApproxMeasIntToIndex(int a_intSeconds)
		{
			// The strict comparison keeps the earlier entry on a tie. For example, 90 seconds
			// between 60 and 120 picks the 60 entry. An empty catalogue still returns 0.
			int intBest = 0;
			for (int i = 1; i < m_objMeasureIntervals.Length; i++)
			{
				if (Math.Abs(m_objMeasureIntervals[i].MeasureSeconds - a_intSeconds) < Math.Abs(m_objMeasureIntervals[intBest].MeasureSeconds - a_intSeconds))
				{
					intBest = i;
				}
			}
			return intBest;
		}

		/// <summary>
		/// The sample-period index used with a measurement-interval index.
		/// </summary>
		public int MeasIntToSampPer(int a_intMeasIntIndex)
		{
			// The index is not range-checked, so a bad index throws.
			return m_objMeasureIntervals[a_intMeasIntIndex].AnalogueSamplePercentage;
		}

		/// <summary>
		/// The sample-period index of a sample period in seconds (-1 when there is none).
		/// </summary>
		public int SampPerToIndex(int a_intSeconds)
		{
			// Only an exact match is found. For example, 8 seconds gives index 7, while 7 seconds
			// gives -1.
			return Array.IndexOf(m_intSampleSeconds, a_intSeconds);
		}
		#endregion

		#region CVRs
		/// <summary>
		/// The CVR of a logging function of a channel within its board (0 when the channel has none).
		/// </summary>
		public int ChannelToCVR(enChanNum a_enChannel, enLogFuncType a_enType)
		{
			// The first catalogue entry with both the channel and the type wins.
			foreach (sCVRFunction objFunction in m_objCVRFunctions)
			{
				if (objFunction.Channel == a_enChannel && objFunction.Type == a_enType)
				{
					return objFunction.CVR;
				}
			}
			return 0;
		}

		/// <summary>
		/// The channel within its board of a CVR (0 for the board's own CVRs).
		/// </summary>
		public int CVRToChannel(int a_intCVR)
		{
			sCVRFunction objFunction = FindCVR(a_intCVR);
			// An unknown CVR also gives 0, the same as a board CVR.
			return objFunction == null ? 0 : (int)objFunction.Channel;
		}

		/// <summary>
		/// The logging-function type of a CVR (FUNC_NOTSET for the board's own CVRs).
		/// </summary>
		public int CVRToFuncType(int a_intCVR)
		{
			sCVRFunction objFunction = FindCVR(a_intCVR);
			return (int)(objFunction == null ? enLogFuncType.FUNC_NOTSET : objFunction.Type);
		}

		/// <summary>
		/// The size code of a CVR's values: 0, 1, 2 for 1, 2, 4 bytes.
		/// </summary>
		public int CVRToDataSize(int a_intCVR)
		{
			sCVRFunction objFunction = FindCVR(a_intCVR);
			// An unknown CVR gives code 0, the same as a 1-byte value.
			return objFunction == null ? 0 : objFunction.Size;
		}

		private sCVRFunction FindCVR(int a_intCVR)
		{
			foreach (sCVRFunction objFunction in m_objCVRFunctions)
			{
				if (objFunction.CVR == a_intCVR)
				{
					return objFunction;
				}
			}
			return null;
		}
		#endregion

		#region Analogue Sensors
		/// <summary>
		/// The sensor number of an analogue sensor by its place in the table.
		/// </summary>
		public int IndexToSensorNumber(int a_intIndex, bool a_blnAnalogue)
		{
			return m_objAnalogueSensors[a_intIndex].SensorNumber;
		}

		/// <summary>
		/// The place in the table of an analogue sensor by its number (-1 when unknown).
		/// </summary>
		public int SensorNumberToIndex(int a_intSensorNumber, bool a_blnAnalogue)
		{
			for (int i = 0; i < m_objAnalogueSensors.Length; i++)
			{
				if (m_objAnalogueSensors[i].SensorNumber == a_intSensorNumber)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The range of the analogue sensor with a number (0 when unknown).
		/// </summary>
		public float SensorNumberToRange(int a_intSensorNumber)
		{
			int intIndex = SensorNumberToIndex(a_intSensorNumber, true);
			return intIndex < 0 ? 0 : m_objAnalogueSensors[intIndex].Range;
		}

		public sAppGroup.enAppGroup SensorIndexToAppGroup(int a_intIndex)
		{
			return m_objAnalogueSensors[a_intIndex].AppGroup;
		}
		#endregion

		#region Flow Meters
		/// <summary>
		/// The name of the flow meter with a sensor number ("" when there is none).
		/// </summary>
		public string FlowMeterName(int a_intSensorNumber)
		{
			sFlowMeter objMeter = FlowMeterUsingSensorNumber((short)a_intSensorNumber);
			return objMeter == null ? "" : objMeter.SensorDescription;
		}

		public sFlowMeter FlowMeterUsingSensorNumber(short a_shtSensorNumber)
		{
			foreach (sFlowMeter objMeter in m_objFlowMeters)
			{
				if (objMeter.SensorNumber == a_shtSensorNumber)
				{
					return objMeter;
				}
			}
			return null;
		}

		/// <summary>
		/// The meter type of the flow meter at a place in the table: 1 a meter on input A only, 2 a meter
		/// that also takes input B.
		/// </summary>
		public int IndexToMeterType(int a_intIndex)
		{
			return MeterType(m_objFlowMeters[a_intIndex]);
		}

		/// <summary>
		/// The meter type of the flow meter with a sensor number (0 when unknown).
		/// </summary>
		public int SensorNumberToMeterType(int a_intSensorNumber)
		{
			sFlowMeter objMeter = FlowMeterUsingSensorNumber((short)a_intSensorNumber);
			return objMeter == null ? 0 : MeterType(objMeter);
		}

		private static int MeterType(sFlowMeter a_objMeter)
		{
			// Example: MeterConfig 0x0C has bit 0x08 set and gives 1, while 0x04 gives 2.
			return (a_objMeter.MeterConfig & 0x08) != 0 ? 1 : 2;
		}
		#endregion

		#region Logger Types
		/// <summary>
		/// The name of the logger model an options word gives ("" when unknown).
		/// </summary>
		public string OptsToLoggerType(uint a_uintOptions)
		{
			foreach (sLoggerType objType in m_objLoggerTypes)
			{
				// This compares the whole options word for exact equality.
				if (objType.LoggerType == a_uintOptions)
				{
					return objType.LoggerDescription;
				}
			}
			return "";
		}

		public int LoggerStringToIndex(string a_strLoggerType)
		{
			for (int i = 0; i < m_objLoggerTypes.Length; i++)
			{
				// The == operator compares strings ordinally, so case and spacing must match
				// exactly.
				if (m_objLoggerTypes[i].LoggerDescription == a_strLoggerType)
				{
					return i;
				}
			}
			return -1;
		}

		public string IndexToLoggerString(int a_intIndex)
		{
			return m_objLoggerTypes[a_intIndex].LoggerDescription;
		}
		#endregion

		/// <summary>
		/// The name of a channel's application.
		/// </summary>
		public string IndexToApplicationName(enChanType a_enChannelType, int a_intApplication)
		{
			// A number with no named enum member comes back as its digits.
			return a_enChannelType == enChanType.CHANTYPE_DIGITAL
				? ((DalleRex.PrimeLogComms.CmdHostDigitalInfo.enDigApp)a_intApplication).ToString()
				: ((enAnaApp)a_intApplication).ToString();
		}
	}

	/// <summary>
	/// The sizes of logged values.
	/// </summary>
	public class DataConvert
	{
		/// <summary>
		/// These use the same numbering as the size codes that CVRToDataSize returns (0, 1, 2).
		/// </summary>
		public enum ByteSize
		{
			SIZE_BYTE = 0,
			SIZE_WORD = 1,
			SIZE_TIME = 2
		}
	}
}
