using System;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using Valmebex.SerialComms;
using DalleRex.PrimeLogComms;
using Valmebex.ModemComms;
using DalleRex.CommonLib;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
    public partial class Logger
	{
        private const int LoggerBattery = 1;
        private const int ModemBattery = 2;
        private const int AuxBattery = 3;

		#region Constants
		private const int MAX_PRIMELOG_CHANNELS = 6;
		private const uint EIGHT_BYTE_BLOCK = 8;
		public const double CHLORINE_GAIN = 0.3;
		public const double CHLORINE_DEFAULT_DEFAULT_OFFSETV = 0.045;
		public const double CHLORINE_DEFAULT_OFFSET_MGL = 0.15;
		public const double CHLORINE_SPAN_V = 2;
		#endregion

		private ResourceManager resourceManager = new ResourceManager("PrimeLogControl.Language", Assembly.GetExecutingAssembly());

		#region Public Variables
		public string[] strCommsErrors;
		public enDialType DialType;
		public enSync m_enUpdateClock;
		public int m_intTimeBandSecs;
		public bool m_bolAutoZero1;
		public bool m_bolAutoZero2;
		public bool ReadbackFromLogger;
		#endregion

		#region Private Variables
		private int m_intChannels;

		private string m_strSiteName = "";			// the name of the logger installation - 22
		private string m_strTestName = "";			// a test name - 16
		private string m_strNode = "";				// the network node - 10
		private string m_strDMA = "";				// digital multiplex address - 4
		private string m_strGridRefEast = "";		// approx. grid reference (Easting) - 16
		private string m_strGridRefNorth = "";		// approx. grid reference (Northing) - 16
		private string m_strNotes = "";				// additional user notes - 32

		private bool m_blnNewConfig;				// is this a new config since last configuration was sent?
		private enSync m_enSynchronise;				// synchronise logger to host dateTime?

		private uint[] m_ulNumCyclicBytesPerDay;	// the number of cyclic bytes the func logs per day
		private int m_intNumEventFunctions;			// number of event logging functions
		private int m_intTotalFunctions;			// the total number of logging functions
		
		private Channel[] m_objChannel;				// an array of channels
		private DigitalOutput[] m_objDigitalOutput;	// an array of digital outputs
		private EventLog m_objEventLog;				// the event log

		private uint m_untLastRead;					// the last block read
		private bool m_bolConfigValid;				// whether a physical configuartion is fully set up

        private int m_intVersion;					// the version of the current logger - Based from cmdnvr, the version of logger is in XX.XX format, the major number is base 10, the minor is base 100...
                                                    // Note: this was originally modelled upon established software version numbers, eg. 2.XX. before the software was GTPL'ed...
                                                    // i.e. a version number of 2.XX was a 2 followed by a 2 diget number...like 2.16

		#region Comms
        private Valmebex.SerialComms.enCommsSettings m_enCommsSetting;		// what settings the comms interface uses

		private ModemPortSettings m_objModemPortSettings;					// the modem settings - used when communicating via a modem
		private string m_strThisPhoneNumber = "";							// phone number of modem being used - i.e source number
		private string[] m_strPhoneNumbersToDial = new string[4];			// phone numbers to dial when communicating - 50 chars only (48 valid)
		private string[] m_strModemStrings = new string[5];					// the modem strings - 64 chars only (62 valid)
		private RxTx communication = new RxTx();							// the communication object - global
		private SerialPortSettings m_objSerialPortSettings;					// the serial port settings used when ever we have comms problems
		#endregion

		private uint m_ulMemAvailable;										// the size of the logger memory in bytes	
		private bool m_blnAutoDialOrAlarmInProgress;										// flag if a modem has completely gone through a modem set up if there are dial numbers present.
		private long m_lngStart;											// start of custom read
		private long m_lngEnd;												// end of custom read	
		private bool m_blnAbortClicked;

		private int m_intAtoDCount;											// This holds the # of analogue channels (set when ReadAnalogueInfo() is called)

		private enLoggerType m_intLoggerType;							// the type of logger

		private DalleRex.PrimeLogComms.enModemType m_enModemType;
		private BatteryLevel m_objBatteryLevel = new BatteryLevel();		// the battery limits
		private DalleRex.CommonData.JulianConversion m_objJulianConversion = new DalleRex.CommonData.JulianConversion();  // converts julian dates

		private uint m_ulSerialNumber;							// serial number
		private double m_dblSoftwareVersion;						// software version
		private double m_dblHardwareVersion;						// hardware version

		private bool m_Is8BitTransducer;
		private bool m_Is12BitTransducer = true;
		/// <summary>
		/// These fields start at the same values as the CHLORINE_ constants above but are set on
		/// their own, so changing one does not change the other.
		/// </summary>
		private double m_dblChlorineGain = 0.3;	// default gain with chlorine 90 sensors...
		private double m_dblChlorineDefaultOffsetV = 0.045;
		private double m_dblChlorineDefaultOffsetMgL = 0.15;
		private double m_dblChlorineSpanV = 2;

		private bool m_IsInternal;

		private int m_intNumAnalogueChannels;
		private int m_intNumDigitalChannels;

		private byte m_byteHWVersion;						// internal synchronized logger hardware version
		private int m_intMeasType;
		private int m_intSensor;
		#region type constants
		private int m_intApplication = 1; 
		private int m_intLoggingFunc1MI = 2;
		private int m_intLoggingFunc1Unit = 3;

		private int m_intLoggingFunc2MI = 4;
		private int m_intLoggingFunc3MI = 5;


		private int m_intLoggingFunc4MI = 6;
		private int m_intLoggingFunc4Unit = 7;

		//type 1 PWL2 and PWLInternal
		private int m_intFCAL = 9;
		private int m_intM1 = 13;
		private int m_intC1 = 17;
		private int m_intSamplePeriod = 25;
		private int m_intLowFlows = 29;
		private int m_intHeightPerTip = 8;
		private int m_intFlowRate = 8;	//used with pulse rain gauge extension
		private int m_intActiveHigh = 12;	//used with pulse rain gauge extension
		private int m_intPeriodStart = 21;//used with pulse rain gauge extension

		private int m_intMeasType2 = 1;		//used for type 2 PWL0
		private int m_intApplication2 = 2;	//used for type 2 PWL0
		private int m_intRange = 3;			//used for type 2 PWL0
		private int m_intPCal = 7;			//used for type 2 PWL0
		private int m_intOffset = 11;		//used for type 2 PWL0
		private int m_intNonLinear = 15;	//used for type 2 PWL0
		private int m_intGroundLevel = 19;	//used for type 2 PWL0
		private int m_intCurrOffset = 3;			//used for type 2 PWL0
		private int m_intMinScale = 7;		//used for type 2 PWL0
		private int m_intFullScale = 11;	//used for type 2 PWL0

		private int m_intVoltOffset = 3; //used with Voltage extension
		private int m_intMinScale2 = 7;		 //used with Voltage extension
		private int m_intFullScale2 = 11;	//used with Voltage extension

		//for PWL0
		private int m_intLoggingFunc1MI2 = 23;
		private int m_intLoggingFunc1Unit2 = 24;

		private int m_intLoggingFunc2MI2 = 25;

		private int m_intLoggingFunc3MI2 = 26;


		private int m_intLoggingFunc4MI2 = 27;
		private int m_intLoggingFunc4Unit2 = 28;



		private int m_intWidth = 29;
		private int m_intCrestHeight = 33;
		private int m_intMaxHead = 37;
		private int m_intMinHead = 41;
		//Type 2 PWL0
		private int m_intChannelWidth = 29; 

		private int m_intNotchWidth = 33;
		private int m_intCrestHeight2 = 37;
		private int m_intMaxHead2 = 41;
		private int m_intMinHead2 = 45;

		private int m_intChannelWidth2 = 29;
		private int m_intNotchAngle = 33;
		private int m_intCrestHeight3 = 37;
		private int m_intMaxHead3 = 41;
		private int m_intMinHead3 = 45;

		private int m_intCoeffInVel = 29;
		private int m_intCoeffWallFric = 33;
		private int m_intChannelWidth3 = 37;
		private int m_intMaxHead4 = 41;
		private int m_intMinHead4 = 45;

		private int m_intA = 29;
		private int m_intB = 33;
		private int m_intC = 37;
		private int m_intD = 41;
		private int m_intN = 45;
		private int m_intMaxHead5 = 49;
		private int m_intMinHead5 = 53;

		private int m_intSensorNumber = 57;
		#endregion

		private DalleRex.PrimeLogComms.CmdMemAllocation cmdMemAllocation = new DalleRex.PrimeLogComms.CmdMemAllocation();
		private DalleRex.PrimeLogComms.CmdNVR cmdNVR = new DalleRex.PrimeLogComms.CmdNVR();
		private DalleRex.PrimeLogComms.DataLogging cmdLogging = new DalleRex.PrimeLogComms.DataLogging();
		private DalleRex.PrimeLogComms.CmdLogInfo cmdReadLogInfo = new DalleRex.PrimeLogComms.CmdLogInfo();
		#endregion

		#region Public Properties
		public int MaxPrimeLogChannels
		{
			get
			{
				return MAX_PRIMELOG_CHANNELS;
			}
		}
		public int NumberAnalogueChannels
		{
			get
			{
				// Types not listed fall to the default and report no analogue channels.
				switch(m_intLoggerType)
				{
					case enLoggerType.PrimeLog_1F:
					case enLoggerType.PrimeLog_1FM:
						return 0;
					
					case enLoggerType.PrimeLog_1P:
					case enLoggerType.PrimeLog_1PM:
					case enLoggerType.PrimeLog_1A:
					case enLoggerType.PrimeLog_2:
					case enLoggerType.PrimeLog_2MCM:
					case enLoggerType.PrimeLog_2I:
					case enLoggerType.PrimeLog_2IM:
						return 1;

					case enLoggerType.PrimeLog_4:
					case enLoggerType.PrimeLog_4MCM:
					case enLoggerType.PrimeLog_4I:
						return 2;

					default:
						return 0;
				}
			}
		}
		public int NumberDigitalChannels
		{
			get
			{
				// Types not listed fall to the default and report no digital channels.
				switch(m_intLoggerType)
				{
					case enLoggerType.PrimeLog_1P:
					case enLoggerType.PrimeLog_1PM:
					case enLoggerType.PrimeLog_1A:
						return 0;

					case enLoggerType.PrimeLog_1F:
					case enLoggerType.PrimeLog_1FM:
					case enLoggerType.PrimeLog_2:
					case enLoggerType.PrimeLog_2MCM:
					case enLoggerType.PrimeLog_2I:
					case enLoggerType.PrimeLog_2IM:
						return 1;

					case enLoggerType.PrimeLog_4:
					case enLoggerType.PrimeLog_4MCM:
					case enLoggerType.PrimeLog_4I:
						return 2;

					default:
						return 0;
				}
			}
		}
		public uint SerialNumber
		{
			get { return m_ulSerialNumber; }
			set { m_ulSerialNumber = value; }
		}

		public string SiteName											
		{ 
			get 
			{ 
				return m_strSiteName; 
			} 
			set 
			{ 
				// NUL characters are stripped so that padded names read from the logger compare
				// and display as plain text. A null value throws here, because Replace is called
				// on it.
				m_strSiteName = value.Replace("\0", "");
			} 
		}
		public int Version
		{ 
			get { return m_intVersion; }
			set { m_intVersion = value; }
		}
		public string TestName											
		{ 
			get { return m_strTestName; } 
			set { m_strTestName = value; } 
		}
		public string Node												
		{ 
			get { return m_strNode; } 
			set { m_strNode = value; } 
		}
		public string DMA												
		{ 
			get { return m_strDMA; } 
			set { m_strDMA = value; } 
		}
		public string GridRefEast										
		{ 
			get { return m_strGridRefEast; } 
			set { m_strGridRefEast = value; } 
		}
		public string GridRefNorth										
		{ 
			get { return m_strGridRefNorth; } 
			set { m_strGridRefNorth = value; } 
		}
		public string Notes												
		{ 
			get { return m_strNotes; } 
			set { m_strNotes = value; } 
		}
		public enLoggerType LoggerType									
		{ 
			get { return m_intLoggerType; }
			set { m_intLoggerType = value; }
		}
		public int Channels												
		{ 
			get { return m_intChannels; } 
			set { m_intChannels = value; }
		}
		public bool NewConfig											
		{ 
			get { return m_blnNewConfig; } 
			set { m_blnNewConfig = value; }
		}
		public uint[] NumCyclicBytesPerDay								
		{ 
			get { return m_ulNumCyclicBytesPerDay; } 
			set { m_ulNumCyclicBytesPerDay = value; }
		}
		public int NumEventFunctions
		{ 
			get { return m_intNumEventFunctions; } 
			set { m_intNumEventFunctions = value; }
		}
		public int TotalFunctions
		{ 
			get { return m_intTotalFunctions; } 
			set { m_intTotalFunctions = value; }
		}
		public enSync Synchronise										
		{ 
			get { return m_enSynchronise; } 
			set { m_enSynchronise = value; }
		}

		public Channel[] LoggChannel
		{ 
			get { return m_objChannel; } 
			set { m_objChannel = value; }
		}													
		public DigitalOutput[] DigOutput
		{ 
			get { return m_objDigitalOutput; }
			set { m_objDigitalOutput = value; }
		}
		public EventLog EventLog
		{ 
			get { return m_objEventLog; } 
			set { m_objEventLog = value; }
		}

		public uint LastRead
		{ 
			get { return m_untLastRead; }
			set { m_untLastRead = value; } 
		}

		public bool ConfigValid										
		{ 
			get { return m_bolConfigValid; } 
			set { m_bolConfigValid = value; }
		}

		public DalleRex.PrimeLogComms.enModemType ModemType
		{
			get { return m_enModemType; } 
			set { m_enModemType = value; }
		}
		public BatteryLevel BatteryLevel
		{
			get { return m_objBatteryLevel; }
			set { m_objBatteryLevel = value; }
		}
		public string ThisPhoneNumber									
		{ 
			get { return m_strThisPhoneNumber; } 
			set { m_strThisPhoneNumber = value; }
		}
		public string[] PhoneNumbersToDial							
		{ 
			get { return m_strPhoneNumbersToDial; } 
			set { m_strPhoneNumbersToDial = value; }
		}
		public string[] ModemString									
		{ 
			get { return m_strModemStrings; } 
			set { m_strModemStrings = value; }
		}
		
		public ModemPortSettings ModemSettings						
		{ 
			get { return m_objModemPortSettings; } 
			set { m_objModemPortSettings = value; } 
		}

		public long Start
		{
			get
			{
				return m_lngStart;
			}
			set
			{
				m_lngStart = value;
			}
		}
		public long End
		{
			get 
			{	
				return m_lngEnd;
			}
			set
			{
				m_lngEnd = value;
			}
		}

		#region Chlorine Calibration Settings
		public double ChlorineGain
		{
			get
			{				
				return m_dblChlorineGain;
			}
			set
			{
				m_dblChlorineGain = value;
			}
		}
		public double ChlorineDefaultOffsetV
		{
			get
			{				
				return m_dblChlorineDefaultOffsetV;
			}
			set
			{
				m_dblChlorineDefaultOffsetV = value;
			}
		}
		public double ChlorineDefaultOffsetMgL
		{
			get
			{				
				return m_dblChlorineDefaultOffsetMgL;
			}
			set
			{
				m_dblChlorineDefaultOffsetMgL = value;
			}
		}
		public double ChlorineSpanV
		{
			get
			{				
				return m_dblChlorineSpanV;
			}
			set
			{
				m_dblChlorineSpanV = value;
			}
		}
		#endregion 

		public bool AbortClicked
		{	
			get
			{
				return m_blnAbortClicked;
			}
			set
			{
				m_blnAbortClicked = value;
			}
		}

		public int AtoDCount
		{
			get
			{
				return m_intAtoDCount;
			}
		}
		#endregion

		#region Idle
		public event IdleEventHandler Idle;

		private void tapi_Idle(object sender, int deviceID)
		{
			// Each handler raises its event only when a subscriber exists, so a call with no
			// subscribers does nothing.
			if (Idle!=null)
			{
				Idle(sender);
			}
		}
		#endregion

		#region Connect

		public event ConnectEventHandler Connected;

		private void tapi_Connected(object sender, int deviceID)
		{
			if (Connected != null)
			{
				Connected(sender, new ModemStatusEventArgs(SiteName, ThisPhoneNumber));
			}
		}
		#endregion
		#region Disconnect
		public DisconnectEventHandler Disconnected;
		
		private void tapi_Disconnected(object sender, int deviceID)
		{
			if (Disconnected!=null)
			{
				Disconnected(sender);
			}
		}
		#endregion
		#region Dial
		public DiallingEventHandler Dialling;

		private void tapi_Dialling(object sender, int deviceID)
		{
			if (Dialling != null)
			{
				Dialling(sender, new ModemStatusEventArgs(SiteName, ThisPhoneNumber));
			}
		}
		#endregion

		#region SendReceive
		public event SendReceiveEventHandler SendReceive;
		#endregion

		#region Progress Bar Update
		public event ProgressBarUpdateEventHandler ProgressBarUpdate;
		#endregion

		#region All Functions Read
		public event LoggingFunctionReadHandler DataRead;
		#endregion

		#region All Data read
		public event EventHandler AllDataRead;
		#endregion

		#region Constructors
		/// <summary>
		/// Each constructor chains to the parameterless one first, so the error table, channels,
		/// outputs and default strings exist before the comms settings are assigned.
		/// </summary>
		public Logger(Valmebex.SerialComms.enCommsSettings a_enCommsSetting, SerialPortSettings a_objSerialPortSettings, ModemPortSettings a_objModemPortSettings) : this()
		{
			m_enCommsSetting = a_enCommsSetting;
			m_objSerialPortSettings = a_objSerialPortSettings;
			m_objModemPortSettings = a_objModemPortSettings;
		}

		public Logger(ModemPortSettings a_objModemPortSettings) : this()
		{
			// The modem settings object is also stored as the serial settings, so a modem logger
			// has a serial settings object to fall back on when comms problems occur.
			m_enCommsSetting = enCommsSettings.Modem;
			m_objModemPortSettings = a_objModemPortSettings;
			m_objSerialPortSettings = a_objModemPortSettings;
		}

		public Logger(SerialPortSettings a_objSerialPortSettings) : this()
		{
			m_enCommsSetting = enCommsSettings.Serial;
			m_objSerialPortSettings = a_objSerialPortSettings;
			// A serial-only logger has no modem settings, so code that uses m_objModemPortSettings
			// must allow for null in this case.
			m_objModemPortSettings = null;
		}

		public Logger() 
		{
			#region Error Table
			// create a table with the error codes so they can be quickly translated into strings
			strCommsErrors = new string[] {
				resourceManager.GetString("srNoError"),
												  resourceManager.GetString("srAborted"),
												  resourceManager.GetString("srInitialisation"),
												  resourceManager.GetString("srReadLogInfo"),
												  resourceManager.GetString("srReadSiteInfo"),
												  resourceManager.GetString("srSetBatteryLevels"),
												  resourceManager.GetString("srReadDigitalInfo"),
												  resourceManager.GetString("srReadAnalogueInfo"),
												  resourceManager.GetString("srLoggerIncompatibility"),
												  resourceManager.GetString("srClearMemory"),
												  resourceManager.GetString("srSetTime"),
												  resourceManager.GetString("srReadAmpGain"),
												  resourceManager.GetString("srReadPCAL"),
												  resourceManager.GetString("srReadNonLinearity"),
												  resourceManager.GetString("srReadTransducer"),
												  resourceManager.GetString("srReadVoltageGain"),
												  resourceManager.GetString("srReadVoltageImpedance"),
												  resourceManager.GetString("srReadVoltageOffset"),
												  resourceManager.GetString("srReadCurrentGain"),
												  resourceManager.GetString("srReadCurrentImpedance"),
												  resourceManager.GetString("srReadCurrentOffset"),
												  resourceManager.GetString("srReadSensor"),
												  resourceManager.GetString("srSetSensor"),
												  resourceManager.GetString("srSetSampleTable"),
												  resourceManager.GetString("srAutoZero"),
												  resourceManager.GetString("srReadMemoryAllocation"),
												  resourceManager.GetString("srAllocateEventMemory"),
												  resourceManager.GetString("srReadLoggingFunction"),
												  resourceManager.GetString("srSetLoggingFunction"),
												  resourceManager.GetString("srWriteHostInfo"),
												  resourceManager.GetString("srReadHostInfo"),
												  resourceManager.GetString("srSetBatteryLevels"),
												  resourceManager.GetString("srReadNVR"),
												  resourceManager.GetString("srReadCVR"),
												  resourceManager.GetString("srReadData"),
												  resourceManager.GetString("srSetEvent"),
												  resourceManager.GetString("srReadEvent"),
												  resourceManager.GetString("srLoggingFunctionTime"),
												  resourceManager.GetString("srSetLookupTable"),
												  resourceManager.GetString("srReadLookupTable"),
												  resourceManager.GetString("srReadMemory"),
												  resourceManager.GetString("srWriteMemory"),
												  resourceManager.GetString("srWriteCVR"),
												  resourceManager.GetString("srStartStopError"),
												  resourceManager.GetString("srConnect"),
												  resourceManager.GetString("srRdPhoneNum"),
												  resourceManager.GetString("srSetPhoneNum"),
												  resourceManager.GetString("srRdModemString"),
												  resourceManager.GetString("srSetModemString"),
												  resourceManager.GetString("srModemDisconnectNormal"),
												  resourceManager.GetString("srNoDialtone"),
												  resourceManager.GetString("srNoModem"),
												  resourceManager.GetString("srNoAnswer"),
												  resourceManager.GetString("srConnectionCancelled"),
												  resourceManager.GetString("srOutofOrder"),
												  resourceManager.GetString("srUnknownModemErr") };
			#endregion
			#region Initialisation
			// initialise the channels...
			m_objChannel = new Channel[MAX_PRIMELOG_CHANNELS];
			m_objDigitalOutput = new DigitalOutput[Convert.ToInt32(enDigOut.NUM_DIGOUTS)];

			int i;
			for (i=0; i<MAX_PRIMELOG_CHANNELS; i++)
			{
				// AI channels are special...
				if(i == Convert.ToInt32(enChanNum.CHANNEL_ANA1) || i == Convert.ToInt32(enChanNum.CHANNEL_ANA2))
				{
					m_objChannel[i] = new Channel( enChanType.CHANTYPE_ANALOGUE, (enChanNum)i);
				}
				else
				{
					m_objChannel[i] = new Channel( enChanType.CHANTYPE_DIGITAL, (enChanNum)i);
				}
			}

			// initialise the digital outputs...
			for(i = 0; i < Convert.ToInt32(enDigOut.NUM_DIGOUTS); i++)
			{
				m_objDigitalOutput[i] = new DigitalOutput();
			}

			// initialise the event log structure
			m_objEventLog = new EventLog();

			m_ulNumCyclicBytesPerDay = new uint[2];
			m_enSynchronise = enSync.Sync_Always;

			// initialise the arrays of phone numbers to dial...
			for (i=0; i<4; i++)
			{
				// Each number to dial starts as 48 NUL characters, which matches the 48 valid
				// characters noted for these strings.
				m_strPhoneNumbersToDial[i] = new String('\0', 48);
			}

			// initialise the default modem strings...
			m_strModemStrings[0] = "ATV0S0=1";
			m_strModemStrings[1] = "ATDT";
			m_strModemStrings[2] = "ATA";
			m_strModemStrings[3] = "+++";
			m_strModemStrings[4] = "ATH";
			#endregion

			// default logger type to 4...
			SetLoggerType(enLoggerType.PrimeLog_4);
		}
		#endregion

		#region GetLines
		/// <summary>
		/// Returns a list of all Lines, as a Line[]
		/// This will cause the exe to wait until all lines have been initialised, so this method should not be called on the GUI thread.
		/// </summary>
		/// <returns></returns>
		public static Line[] GetLines()
		{
			// The Tapi instance is created once and reused by later calls, but the lines are
			// initialised again on every call.
			if (ModemPort.Tapi == null)
			{
				ModemPort.Tapi = new Tapi();
			}

			ModemPort.Initialise();

			foreach (Line l in ModemPort.Lines)
			{
				l.GetDeviceCaps();
				l.FillAddressCaps();
			}

			return ModemPort.Lines;
		}
		#endregion

		#region CheckSerialNumber
		public bool CheckSerialNumber (uint originalSerial)
		{
			bool retVal = false;
			// If the connection fails this returns false without reading anything. The result of
			// ReadLogInfo is ignored, so the comparison uses whatever SerialNumber holds
			// afterwards. This method does not disconnect.
			if (Connect())
			{
				ReadLogInfo(true);
				if (originalSerial == SerialNumber)
				{
					retVal = true;
				}
			}

			return retVal;
		}

		#endregion

		#region ReadBack
		public enComms ReadBack (bool a_blnCyclic, bool a_blnAutoDialOrAlarmInProgress, bool blnUpdateClock)
		{
			m_blnAutoDialOrAlarmInProgress = a_blnAutoDialOrAlarmInProgress;

			DalleRex.PrimeLogComms.CmdDateTime cmdDateTime = new DalleRex.PrimeLogComms.CmdDateTime();
			enComms commsErr = enComms.COMMS_NO_ERR;
			int i;
			bool disconnect = false;

			try
			{
				// Need to know what channel mode we have...
				if (!ConfigValid)
				{
					// Calling Read config twice in this manner will cause problems...
					return ReadConfig(false, a_blnAutoDialOrAlarmInProgress); 
				}

				// We need to reset the progress bar
				if (m_enCommsSetting == enCommsSettings.Modem)
				{
					if (ProgressBarUpdate != null)
					{
						ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srConnect")));
						ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "1"));
					}
				}

				// make the required connection...
				if (Connect())
				{
					ClearAllData() ;

					if (ProgressBarUpdate != null)
					{
						ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETTEXT, resourceManager.GetString("srReading")));
						ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETVALUE, "0"));
						// The progress maximum of 20 is a fixed step count set before reading
						// starts. It is not derived from the number of reads done below.
						ProgressBarUpdate(this, new ProgressBarUpdateEventArgs(enProgressType.PROGRESS_SETMAX, "20"));
					}
					// UpdateCommsProgress returning false is treated as the user aborting, and
					// each later check maps to COMMS_ABORTED in the same way.
					if (!UpdateCommsProgress())
					{
						commsErr = enComms.COMMS_ABORTED;
						goto PassOrFail;
					}

					// Address a bug in logger software version 2.3 or earlier
					// i.e. < 2.3

					if (this.m_dblSoftwareVersion < 2.4)
					{
						if (a_blnCyclic) 
							FixLogBlockLinks();
					}

					// check battery level...
					commsErr = CheckBatteryStatus(false, LoggerBattery, true);
					if (commsErr != enComms.COMMS_NO_ERR)
					{
						goto PassOrFail;
					}

					// use the current time...
					if (communication.Read(cmdDateTime) != RxTx.LoggerResponse.Success)
					{
						commsErr = enComms.COMMS_SETTIME_ERR;
						goto PassOrFail;
					}

					if (!UpdateCommsProgress())
					{
						commsErr = enComms.COMMS_ABORTED;
						goto PassOrFail;
					}

					// The PC time is taken after the logger time has been read, so the difference
					// also includes the time the read took.
					cmdDateTime.PC = m_objJulianConversion.GetCurTimeLoggerFormat(0);

					DialogResult result = DialogResult.No;

					// check if the time offset is greater than a minute
					if ((Math.Max(cmdDateTime.PC, cmdDateTime.Logger) - Math.Min(cmdDateTime.PC, cmdDateTime.Logger)) > 60)
					{
						if (blnUpdateClock)
						{
							// During an auto-dial or alarm no dialog is shown and the update is
							// taken as accepted, so an unattended run is never held up waiting for
							// a user.
							if (m_blnAutoDialOrAlarmInProgress)
							{
								result = DialogResult.Yes;
							}
							else
							{
								result = ModelessMessageBox.Show(resourceManager.GetString("srloggertimeoutbymorethan1minute"), 
									resourceManager.GetString("srLoggerTime"), MessageBoxButtons.YesNo, 
									MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
							}

							if (result == DialogResult.Yes )
							{							
								// Clear the CVR...
								cmdLogging.CVR = 1;
								communication.Read(cmdLogging);

								// The PC time is read again just before it is sent, because the
								// dialog above may have waited on the user long enough for the
								// first value to be out of date.
								cmdDateTime.PC = m_objJulianConversion.GetCurTimeLoggerFormat(0);
								if(communication.Set(cmdDateTime) != RxTx.LoggerResponse.Success)
								{
									commsErr = enComms.COMMS_SETTIME_ERR;
									goto PassOrFail;
								}
								if (!UpdateCommsProgress())
								{
									commsErr = enComms.COMMS_ABORTED;
									goto PassOrFail;
								}
							}
						}
					}

					// A logger with up to three channels is served by one slave and anything
					// larger by two, so the loop below reads slave 0 and, when needed, slave 1.
					// For example, Channels = 4 gives numSlaves = 2.
					int numSlaves = (Channels <= 3) ? 1 : 2;

					for (i=0; i<numSlaves; i++)
					{
						communication.CommandAdd.Slave = i;

						// save the existing event log (for comparison purposes)
						if (i == 0) EventLog.ClearAllData();
						if ((commsErr = ReadEventLog(i)) != enComms.COMMS_NO_ERR)
							break;

						communication.Set(cmdMemAllocation);

					
						// Then readback any new data
						if ((commsErr = ReadbackNewData(i, cmdDateTime, result)) != enComms.COMMS_NO_ERR)
							break;
					}

					// The slave address is reset to 0 after the loop, whether it finished or broke
					// early, so later commands on this connection go to the first slave again.
					communication.CommandAdd.Slave = 0;
				}
				else
				{
					commsErr = enComms.COMMS_CONNECT_ERR;
				}
			}
			catch (SerialCommsException)
			{
				commsErr = enComms.COMMS_COMMS_ERR;
			}

			// Every failure inside the try reaches this point, either by goto or by falling
			// through. Aborts and incompatibility errors are not shown as errors, since they are
			// not treated as comms faults to report.
			PassOrFail:
			if (commsErr != enComms.COMMS_NO_ERR &&
				commsErr != enComms.COMMS_ABORTED && 
				commsErr != enComms.COMMS_INCOMPAT_ERR)
			{
				ShowError(commsErr);
			}

			// A low-level comms exception skips Disconnect. The disconnect flag is never changed
			// from false in this method.
			if (commsErr != enComms.COMMS_COMMS_ERR)
			{
				Disconnect(disconnect);
			}

			// AllDataRead is raised on success and on failure alike, so listeners must check the
			// returned code rather than assume the data is complete.
			if (this.AllDataRead != null)
				this.AllDataRead(this, new EventArgs());

			return commsErr;
		}
		#endregion
	}
}
