using System;
using System.Collections.Generic;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// A host-information block: 64 bytes the logger keeps for the PC, numbered by Index. Blocks 0 to 3 hold
	/// the site, notes, survey test and survey location; blocks 4 to 9 the channels' configuration.
	/// The frame carries the block number before the block.
	/// </summary>
	public class CmdHostInfo : Command
	{
		/// <summary>
		/// The blocks of the channels: the block number less 4 is the channel (0 DIG1A, 1 DIG1B, 2 ANA1,
		/// 3 DIG2A, 4 DIG2B, 5 ANA2). Other names of a block equal it.
		/// </summary>
		public enum enHostBlock
		{
			Digital1 = 4,
			Digital2 = 5,
			Analogue1 = 6,
			Digital3 = 7,
			Digital4 = 8,
			Analogue2 = 9,
			HOST_DIGIN1 = Digital1,
			HOST_DIGIN2 = Digital2,
			HOST_ANALOGUE1 = Analogue1,
			HOST_DIGOUT1 = Digital3,
			HOST_DIGOUT2 = Digital4,
			HOST_ANALOGUE2 = Analogue2,
			ANALOGUE1 = Analogue1,
			ANALOGUE2 = Analogue2,
			AnalogChan3 = Analogue1,
			AnalogChan6 = Analogue2,
			ANALOGUE_CHANNEL_1 = Analogue2,
			DIGITAL_CHANNEL_2 = Digital2,
			DIGITAL_CHANNEL_4 = Digital4,
			/// <summary>
			/// The default index. ReadRequest sends it as block number 0xFF.
			/// </summary>
			Unknown = 0xFF
		}

		private const int BLOCK_LENGTH = 64;

		/// <summary>
		/// Public construction leaves the index Unknown until Index is set.
		/// </summary>
		public CmdHostInfo() : this(enHostBlock.Unknown)
		{
		}

		protected CmdHostInfo(enHostBlock a_enIndex) : base(0x20, BLOCK_LENGTH)
		{
			Index = a_enIndex;
		}

		private enHostBlock m_enIndex;

		public enHostBlock Index
		{
			get { return m_enIndex; }
			set { m_enIndex = value; }
		}

		public static IEnumerable<enHostBlock> AnalogueChannelIndices
		{
			// Returns a new array on each call, so a caller cannot change the list.
			get { return new enHostBlock[] { enHostBlock.Analogue1, enHostBlock.Analogue2 }; }
		}

		public static IEnumerable<enHostBlock> DigitalChannelIndices
		{
			get { return new enHostBlock[] { enHostBlock.Digital1, enHostBlock.Digital2, enHostBlock.Digital3, enHostBlock.Digital4 }; }
		}

		internal override byte[] ReadRequest()
		{
			// A read sends only the block number.
			return new byte[] { (byte)Index };
		}

		internal override byte[] SetRequest()
		{
			// 65 bytes: the block number, then the 64-byte block.
			byte[] bytRequest = new byte[BLOCK_LENGTH + 1];
			bytRequest[0] = (byte)Index;
			m_bytData.CopyTo(bytRequest, 1);
			return bytRequest;
		}

		internal override void Receive(byte[] a_bytPayload)
		{
			// The first reply byte is the block number and is skipped. A reply of one byte or less
			// leaves the block unchanged, and bytes beyond 64 are dropped.
			if (a_bytPayload.Length > 1)
			{
				Array.Copy(a_bytPayload, 1, m_bytData, 0, Math.Min(a_bytPayload.Length - 1, BLOCK_LENGTH));
			}
		}
	}

	/// <summary>
	/// Host block 0: site name (22), this modem's phone number (24), host-block version and whether the
	/// blocks were written by this program (new configuration format).
	/// </summary>
	public class CmdHostSiteInfo : CmdHostInfo
	{
		public CmdHostSiteInfo() : base((enHostBlock)0)
		{
			// Marks the block as written by this program when it is set. A read overwrites the
			// flag with the logger's copy.
			m_bytData[48] = 1;
		}

		/// <summary>
		/// Layout: 0-21 site, 22-45 phone, 46-47 version, 48 flag. Bytes 49-63 are not used here.
		/// </summary>
		public string SiteName
		{
			get { return GetText(0, 22); }
			set { SetText(0, 22, value); }
		}

		public string PhoneNumber
		{
			get { return GetText(22, 24); }
			set { SetText(22, 24, value); }
		}

		public short Version
		{
			get { return GetInt16(46); }
			set { SetInt16(46, value); }
		}

		public bool ProgrammedByPW
		{
			get { return m_bytData[48] != 0; }
		}
	}

	/// <summary>
	/// Host block 1: notes (32).
	/// </summary>
	public class CmdHostNotes : CmdHostInfo
	{
		public CmdHostNotes() : base((enHostBlock)1)
		{
		}

		public string Notes
		{
			// Bytes 32-63 are not used here.
			get { return GetText(0, 32); }
			set { SetText(0, 32, value); }
		}
	}

	/// <summary>
	/// Host block 2: network node (10) and test name (16).
	/// </summary>
	public class CmdHostSurveyTest : CmdHostInfo
	{
		public CmdHostSurveyTest() : base((enHostBlock)2)
		{
		}

		/// <summary>
		/// Layout: 0-9 node, 10-25 test name.
		/// </summary>
		public string Node
		{
			get { return GetText(0, 10); }
			set { SetText(0, 10, value); }
		}

		public string TestName
		{
			get { return GetText(10, 16); }
			set { SetText(10, 16, value); }
		}
	}

	/// <summary>
	/// Host block 3: DMA (4) and grid references east and north (16 each).
	/// </summary>
	public class CmdHostSurveyLocation : CmdHostInfo
	{
		public CmdHostSurveyLocation() : base((enHostBlock)3)
		{
		}

		/// <summary>
		/// Layout: 0-3 DMA, 4-19 east, 20-35 north.
		/// </summary>
		public string DMA
		{
			get { return GetText(0, 4); }
			set { SetText(0, 4, value); }
		}

		public string GridRefEast
		{
			get { return GetText(4, 16); }
			set { SetText(4, 16, value); }
		}

		public string GridRefNorth
		{
			get { return GetText(20, 16); }
			set { SetText(20, 16, value); }
		}
	}

	/// <summary>
	/// The host block of a digital channel; read without a block number it is the old-format block, one
	/// entry (sensor byte, calibration float) per digital channel.
	/// </summary>
	public class CmdHostDigitalInfo : CmdHostInfo
	{
		/// <summary>
		/// The application of a digital channel. Other names of one application equal it; 0 is the flow meter.
		/// </summary>
		public enum enDigApp
		{
			APP_FLOWMETER = 0,
			APP_RAINGAUGE = 1,
			APP_PUMP = 2,
			APP_OVERFLOW = 3,
			APP_NOEXTRA = 4,
			EVENT = 5,
			RPM = 6,
			FLOW_RATE = 7,
			APP_PULSE_ONLY = 8,
			APP_PRESSURE_METER = 9,
			APP_DIGITAL_COMBINED = 10,
			DIG_APP_KEYPAD = 11,
			DIG_APP_COUNTER = 12,
			APP_FLOW_METER = APP_FLOWMETER,
			APP_FLOW = APP_FLOWMETER,
			DIG_FLOW = APP_FLOWMETER,
			DIG_APP_FLOW = APP_FLOWMETER,
			FLOW_TOTAL = APP_FLOWMETER,
			DIG_RAIN = APP_RAINGAUGE,
			DIG_PUMP = APP_PUMP,
			DIG_OVERFLOW = APP_OVERFLOW
		}

		/// <summary>
		/// A digital channel of the old-format block.
		/// </summary>
		public class DigitalChannel
		{
			public int Sensor;
			public float Calib;
		}

		/// <summary>
		/// Keeps the Unknown index, which is how the old-format block is read.
		/// </summary>
		public CmdHostDigitalInfo()
		{
		}

		public DigitalChannel[] Digital
		{
			get
			{
				// Five bytes per entry. A 64-byte block gives 12 entries (60 bytes), and its last
				// 4 bytes are ignored.
				DigitalChannel[] objChannels = new DigitalChannel[Data.Length / 5];
				for (int i = 0; i < objChannels.Length; i++)
				{
					objChannels[i] = new DigitalChannel();
					objChannels[i].Sensor = Data[i * 5];
					objChannels[i].Calib = GetSingle(i * 5 + 1);
				}
				return objChannels;
			}
		}
	}

	/// <summary>
	/// The host block of an analogue channel; read without a block number it is the old-format block, one
	/// entry (sensor byte, calibration, range, ground level, zero reading floats) per analogue channel, then
	/// one "calibration is scaled by 100" byte per channel.
	/// </summary>
	public class CmdHostAnalogueInfo : CmdHostInfo
	{
		private const int ENTRY_LENGTH = 17;
		private const int OLD_FORMAT_CHANNELS = 2;

		/// <summary>
		/// An analogue channel of the old-format block.
		/// </summary>
		public class AnalogueChannel
		{
			public int Sensor;
			public float Calib;
			public float Range;
			public float GroundLevel;
			public float ZeroReading;
		}

		public CmdHostAnalogueInfo()
		{
		}

		private int m_intBlockNumber;

		/// <summary>
		/// The number of old-format blocks asked for.
		/// </summary>
		public int BlockNumber
		{
			get { return m_intBlockNumber; }
			set { m_intBlockNumber = value; }
		}

		public AnalogueChannel[] Analogue
		{
			get
			{
				AnalogueChannel[] objChannels = new AnalogueChannel[OLD_FORMAT_CHANNELS];
				for (int i = 0; i < OLD_FORMAT_CHANNELS; i++)
				{
					// Entry layout: 0 sensor, 1-4 calibration, 5-8 range, 9-12 ground level, 13-16
					// zero reading. Two entries fill bytes 0-33.
					int intOffset = i * ENTRY_LENGTH;
					objChannels[i] = new AnalogueChannel
					{
						Sensor = Data[intOffset],
						Calib = GetSingle(intOffset + 1),
						Range = GetSingle(intOffset + 5),
						GroundLevel = GetSingle(intOffset + 9),
						ZeroReading = GetSingle(intOffset + 13)
					};
				}
				return objChannels;
			}
		}

		public byte[] Scaled
		{
			get
			{
				byte[] bytScaled = new byte[OLD_FORMAT_CHANNELS];
				// The scaled flags follow the entries, at bytes 34 and 35.
				Array.Copy(Data, OLD_FORMAT_CHANNELS * ENTRY_LENGTH, bytScaled, 0, OLD_FORMAT_CHANNELS);
				return bytScaled;
			}
		}
	}
}
