/*
 * Describes one asynchronous logging function of a Prime Log CVR: its CVR code, the channel it
 * reads, a display description, the data field size in bytes and the function type. The public
 * constants are the CVR codes. Setting CVR also sets CVRNumber by casting the same integer, so the
 * two start out matching. The static Functions property builds the standard list of these
 * descriptors each time it is read, taking localized descriptions from the assembly's
 * "PrimeLogControl.Language" resources.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Text;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
    /// Function available in this CVR
	/// </summary>
    public class sCVRFunction 
	{
		// Name,Channel,Size,Type
		public const int CVR_FLOW1_TOTAL = 0x01;	 // NAME,FLOW1,2,SUM
		/// <summary>
		/// Each trailing comment reads as Name, Channel, Size, Type; size is 2 for SUM, MAX and MIN
		/// codes, 1 for CUR and AVG, and 0 for state and time codes.
		/// </summary>
		public const int CVR_FLOW1_CUR = 0x02;		 // NAME,FLOW1,1,CUR
		public const int CVR_FLOW1_AVG = 0x03;		 // NAME,FLOW1,1,AVG
		public const int CVR_FLOW1_MAX = 0x04;		 // NAME,FLOW1,2,MAX
		public const int CVR_FLOW1_MIN = 0x05;		 // NAME,FLOW1,2,MIN

		public const int CVR_FLOW2_TOTAL = 0x06;	 // NAME,FLOW2,2,SUM
		public const int CVR_FLOW2_CUR = 0x07;		 // NAME,FLOW2,1,CUR
		public const int CVR_FLOW2_AVG = 0x08;		 // NAME,FLOW2,1,AVG
		public const int CVR_FLOW2_MAX = 0x09;		 // NAME,FLOW2,2,MAX
		public const int CVR_FLOW2_MIN = 0x0A;		 // NAME,FLOW2,2,MIN

		/// <summary>
		/// Only the analogue channel has no TOTAL code, and its codes jump from 0x0E to 0x10 at the
		/// digital state entries.
		/// </summary>
		public const int CVR_ANALOG_CUR = 0x0B;		 // NAME,ANALOG1,1,CUR
		public const int CVR_ANALOG_AVG = 0x0C;		 // NAME,ANALOG1,1,AVG
		public const int CVR_ANALOG_MAX = 0x0D;		 // NAME,ANALOG1,2,MAX
		public const int CVR_ANALOG_MIN = 0x0E;		 // NAME,ANALOG1,2,MIN

		public const int CVR_DIG1_STATE = 0x10;	     // NAME,DIG1,0,CUR

		public const int CVR_DIG2_STATE = 0x11;	     // NAME,DIG2,0,CUR

		/// <summary>
		/// The battery and time codes are defined here but Functions builds no entries for them.
		/// </summary>
		public const int CVR_LOGGER_BATT = 0x12;	 // NAME,LOG_BATTERY,1,CUR

		public const int CVR_MODEM_BATT = 0x13;	     // NAME,MODEM_BATTERY,1,CUR

		public const int CVR_AUX_BATT = 0x14;	     // NAME,AUXILLIARY_BATTERY,1,CUR

		public const int CVR_DAY_TIME = 0x15;	     // NAME,SLAVE_TIME,0,CUR

        private int m_intCVR;
        private enChanNum m_intChannel;
        private string m_strFuncDesc;
        private int m_intSize;
		private enLogFuncType m_intType;
		/// <summary>
		/// Starts as cvr1, but the constructor sets CVR, which replaces this value.
		/// </summary>
		private eCVRNumber m_eCVRNumber = eCVRNumber.cvr1;

		/// <summary>
        /// Construct a new instance of a <c>sCVRFunction</c>
		/// </summary>
		/// <param name="a_intCVR">CVR Number</param>
		/// <param name="a_intChannel">Channel Number</param>
		/// <param name="a_strFuncDesc">Function Description</param>
		/// <param name="a_intSize">Size of data field in bytes</param>
		/// <param name="a_intType">Function type</param>
        public sCVRFunction(int a_intCVR,enChanNum a_intChannel,string a_strFuncDesc,int a_intSize,enLogFuncType a_intType)
		{
            // Sets the property rather than the field so m_eCVRNumber is filled too; for example
            // CVR_FLOW1_AVG (0x03) gives eCVRNumber value 3.
            CVR = a_intCVR;
            m_intChannel = a_intChannel;
            m_strFuncDesc = a_strFuncDesc;
            m_intSize = a_intSize;
            m_intType = a_intType;
		}
        /// <summary>
        /// Async logging CVR
        /// </summary>
        public int CVR
        {
            get { return (m_intCVR); }
            set 
            {
                 m_intCVR = value;
                 // A C# enum cast does not check the value, so a code with no named eCVRNumber
                 // member is still stored.
                 m_eCVRNumber = (eCVRNumber)m_intCVR;
            }
        }
        /// <summary>
        /// Logging function channel
        /// </summary>
        public enChanNum Channel
        {
            get { return (m_intChannel); }
            set { m_intChannel = value; }
        }
        /// <summary>
        /// Function Description
        /// </summary>
        public string FunctionDescription
        {
            get { return (m_strFuncDesc); }
            set { m_strFuncDesc = value; }
        }
        /// <summary>
        /// Size of CVR data field
        /// </summary>
        public int Size
        {
            get { return (m_intSize); }
            set { m_intSize = value; }
        }
        /// <summary>
        /// Async logging function type
        /// </summary>
        public enLogFuncType Type
        {
            get { return (m_intType); }
            set { m_intType = value; }
        }

		public eCVRNumber CVRNumber
		{
			get { return (m_eCVRNumber); }
			// Does not update m_intCVR, so after this setter CVR and CVRNumber can disagree.
			set { m_eCVRNumber = value; }
		}

		/// <summary>
		/// Gets an array of all async logging functions on a Prime Log
		/// </summary>
		public static sCVRFunction[] Functions
		{
			get 
			{
                // A new ResourceManager is made on every read; GetString returns null for a
                // missing key, leaving that entry's description null.
                ResourceManager res_man = new ResourceManager("PrimeLogControl.Language",Assembly.GetExecutingAssembly());
				sCVRFunction[] result;
				// Entries run per channel as current, average, minimum, maximum, total, then the
				// two state entries (16 in all), not in code order; sizes match the constants'
				// trailing comments.
				result = new sCVRFunction[]{new sCVRFunction(CVR_FLOW1_CUR,enChanNum.CHANNEL_DIG1A,res_man.GetString("srDigACurrent"),1,enLogFuncType.FUNC_CURRENT),
									 new sCVRFunction(CVR_FLOW1_AVG,enChanNum.CHANNEL_DIG1A,res_man.GetString("srDigAAverage"),1,enLogFuncType.FUNC_AVERAGE),
									 new sCVRFunction(CVR_FLOW1_MIN,enChanNum.CHANNEL_DIG1A,res_man.GetString("srDigAMinimum"),2,enLogFuncType.FUNC_MINIMUM),
									 new sCVRFunction(CVR_FLOW1_MAX,enChanNum.CHANNEL_DIG1A,res_man.GetString("srDigAMaximum"),2,enLogFuncType.FUNC_MAXIMUM),
									 new sCVRFunction(CVR_FLOW1_TOTAL,enChanNum.CHANNEL_DIG1A,res_man.GetString("srDigATotal"),2,enLogFuncType.FUNC_TOTAL),
									 new sCVRFunction(CVR_FLOW2_CUR,enChanNum.CHANNEL_DIG1B,res_man.GetString("srDigBCurrent"),1,enLogFuncType.FUNC_CURRENT),
									 new sCVRFunction(CVR_FLOW2_AVG,enChanNum.CHANNEL_DIG1B,res_man.GetString("srDigBAverage"),1,enLogFuncType.FUNC_AVERAGE),
									 new sCVRFunction(CVR_FLOW2_MIN,enChanNum.CHANNEL_DIG1B,res_man.GetString("srDigBMinimum"),2,enLogFuncType.FUNC_MINIMUM),
									 new sCVRFunction(CVR_FLOW2_MAX,enChanNum.CHANNEL_DIG1B,res_man.GetString("srDigBMaximum"),2,enLogFuncType.FUNC_MAXIMUM),
									 new sCVRFunction(CVR_FLOW2_TOTAL,enChanNum.CHANNEL_DIG1B,res_man.GetString("srDigBTotal"),2,enLogFuncType.FUNC_TOTAL),
									 new sCVRFunction(CVR_ANALOG_CUR,enChanNum.CHANNEL_ANA1,res_man.GetString("srAnaCurrent"),1,enLogFuncType.FUNC_CURRENT),
									 new sCVRFunction(CVR_ANALOG_AVG,enChanNum.CHANNEL_ANA1,res_man.GetString("srAnaAverage"),1,enLogFuncType.FUNC_AVERAGE),
									 new sCVRFunction(CVR_ANALOG_MIN,enChanNum.CHANNEL_ANA1,res_man.GetString("srAnaMinimum"),2,enLogFuncType.FUNC_MINIMUM),
									 new sCVRFunction(CVR_ANALOG_MAX,enChanNum.CHANNEL_ANA1,res_man.GetString("srAnaMaximum"),2,enLogFuncType.FUNC_MAXIMUM),
									 new sCVRFunction(CVR_DIG1_STATE,enChanNum.CHANNEL_DIG1A,res_man.GetString("srDigAState"),0,enLogFuncType.FUNC_STATE),
									 new sCVRFunction(CVR_DIG2_STATE,enChanNum.CHANNEL_DIG1B,res_man.GetString("srDigBState"),0,enLogFuncType.FUNC_STATE)};
					
				// Each read returns a new array, so a caller that changes entries does not affect
				// later reads.
				return (result);
			}
		}
    }	
}
