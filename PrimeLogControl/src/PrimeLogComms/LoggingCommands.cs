using System;
using DalleRex.PrimeLogControl;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// A logging function of the logger, keyed by its CVR: how it logs (LogParam: bits 0-1 mode, bits 5-6 value
	/// size 1/2/4 bytes), its measurement interval and sample period indices, its limits, and, read back, where
	/// its values are: OldestPos, CurPos (the next value written), NextPos (the first value not yet read back)
	/// and CurDateTime (the logger time of the value before CurPos).
	/// </summary>
	public class DataLogging : Command
	{
		/// <summary>
		/// One read command per function, reused for every read-back.
		/// </summary>
		private readonly CmdLoggedData m_objLoggedData = new CmdLoggedData();

		/// <summary>
		/// Layout: 0 CVR, 1 LogParam, 2 interval index, 3 sample period, 4 settling, 5-8 count,
		/// 9-12 start, 13-16 stop, 17-20 ranges, 21-23 alternate band, 24-31 thresholds, 32-35 time
		/// of the last value, 36-47 positions.
		/// </summary>
		public DataLogging() : base(0x12, 48)
		{
		}

		public byte CVR
		{
			get { return m_bytData[0]; }
			set { m_bytData[0] = value; }
		}

		public byte LogParam
		{
			get { return m_bytData[1]; }
			set { m_bytData[1] = value; }
		}

		public byte MeasureInt
		{
			get { return m_bytData[2]; }
			set { m_bytData[2] = value; }
		}

		public byte SamplePeriod
		{
			get { return m_bytData[3]; }
			set { m_bytData[3] = value; }
		}

		public byte SettlingTime
		{
			get { return m_bytData[4]; }
			set { m_bytData[4] = value; }
		}

		public uint ValueCount
		{
			get { return GetUInt32(5); }
			set { SetUInt32(5, value); }
		}

		public uint StartDateTime
		{
			get { return GetUInt32(9); }
			set { SetUInt32(9, value); }
		}

		public uint StopDateTime
		{
			get { return GetUInt32(13); }
			set { SetUInt32(13, value); }
		}

		public short OverRange
		{
			get { return GetInt16(17); }
			set { SetInt16(17, value); }
		}

		public short UnderRange
		{
			get { return GetInt16(19); }
			set { SetInt16(19, value); }
		}

		public byte AltBandStatus
		{
			get { return m_bytData[21]; }
			set { m_bytData[21] = value; }
		}

		public byte AltMeasureInt
		{
			get { return m_bytData[22]; }
			set { m_bytData[22] = value; }
		}

		public byte TrigAlt
		{
			get { return m_bytData[23]; }
			set { m_bytData[23] = value; }
		}

		public short HighThreshold
		{
			get { return GetInt16(24); }
			set { SetInt16(24, value); }
		}

		public short LowThreshold
		{
			get { return GetInt16(26); }
			set { SetInt16(26, value); }
		}

		public short HighReturn
		{
			get { return GetInt16(28); }
			set { SetInt16(28, value); }
		}

		public short LowReturn
		{
			get { return GetInt16(30); }
			set { SetInt16(30, value); }
		}

		public uint CurDateTime
		{
			get { return GetUInt32(32); }
			set { SetUInt32(32, value); }
		}

		public uint CurPos { get { return GetUInt32(36); } }
		public uint NextPos { get { return GetUInt32(40); } }
		public uint OldestPos { get { return GetUInt32(44); } }

		/// <summary>
		/// The command that reads this function's values.
		/// </summary>
		public CmdLoggedData LoggedData
		{
			get { return m_objLoggedData; }
		}

		/// <summary>
		/// Sets a function's CVR with nothing logged.
		/// </summary>
		public void Init(int a_intCVR)
		{
			// Clearing zeroes the positions and count as well as the settings.
			Array.Clear(m_bytData, 0, m_bytData.Length);
			CVR = (byte)a_intCVR;
		}

		/// <summary>
		/// Builds the frame that stops the function of a CVR.
		/// </summary>
		public byte[] Stop(byte a_bytCVR, CommandAddress a_objAddress)
		{
			// The stop frame carries only the CVR, not the block.
			return RxTx.BuildFrame(a_objAddress, Code, RxTx.REQUEST_STOP, new byte[] { a_bytCVR });
		}

		/// <summary>
		/// Builds the frame that reads the function configured in the CVR-th place (from 0, in CVR order).
		/// </summary>
		public byte[] ReadNext(CommandAddress a_objAddress)
		{
			// The CVR field is sent as the place number, so set CVR to the place before calling.
			return RxTx.BuildFrame(a_objAddress, Code, RxTx.REQUEST_NEXT, new byte[] { CVR });
		}

		/// <summary>
		/// The logger time of the value at a position.
		/// </summary>
		public uint TimeOfValue(uint a_uintPosition)
		{
			// How far the position lies behind the last written value (CurPos - 1). With CurPos 10
			// and position 7, it is 2 behind.
			long lngBehind = (long)CurPos - 1 - a_uintPosition;
			// A position past CurPos lies before the ring's wrap. With CurPos 2, position 98 and
			// ValueCount 100: -97 + 100 = 3 behind. When ValueCount is 0, the count stays
			// negative.
			if (lngBehind < 0 && ValueCount > 0)
			{
				lngBehind += ValueCount;
			}
			// Steps back one interval per value. With CurDateTime 1000, 2 behind and an interval
			// of 60, the result is 880. It is then cut to 32 bits.
			return (uint)(CurDateTime - lngBehind * PLUtility.Instance.IndexToMeasInt(MeasureInt));
		}
	}

	/// <summary>
	/// A read of NumValues values of ValueSize (0, 1, 2: 1, 2, 4 bytes) of a function from Position; the reply
	/// holds how many values came, the logger time of the first (DtTm) and the values.
	/// </summary>
	public class CmdLoggedData : Command
	{
		public CmdLoggedData() : base(0x13, 0)
		{
		}

		private byte m_bytCVR;

		public byte CVR
		{
			get { return m_bytCVR; }
			set { m_bytCVR = value; }
		}

		private uint m_uintPosition;

		public uint Position
		{
			get { return m_uintPosition; }
			set { m_uintPosition = value; }
		}

		private byte m_bytValueSize;

		public byte ValueSize
		{
			get { return m_bytValueSize; }
			set { m_bytValueSize = value; }
		}

		private byte m_bytNumValues;

		public byte NumValues
		{
			get { return m_bytNumValues; }
			set { m_bytNumValues = value; }
		}

		private uint m_uintDtTm;

		public uint DtTm
		{
			get { return m_uintDtTm; }
			private set { m_uintDtTm = value; }
		}

		internal override byte[] ReadRequest()
		{
			// Layout: 0 CVR, 1-4 position, 5 size code, 6 count.
			byte[] bytRequest = new byte[7];
			bytRequest[0] = CVR;
			BitConverter.GetBytes(Position).CopyTo(bytRequest, 1);
			bytRequest[5] = ValueSize;
			bytRequest[6] = NumValues;
			return bytRequest;
		}

		internal override void Receive(byte[] a_bytPayload)
		{
			// The reply starts with a 5-byte header: the count, then the 4-byte time. A reply
			// shorter than 5 bytes throws. The rest are the values, NumValues times 1, 2 or 4
			// bytes.
			NumValues = a_bytPayload[0];
			DtTm = BitConverter.ToUInt32(a_bytPayload, 1);
			m_bytData = new byte[a_bytPayload.Length - 5];
			Array.Copy(a_bytPayload, 5, m_bytData, 0, m_bytData.Length);
		}
	}

	/// <summary>
	/// Where a read-back starts and how many values it reads.
	/// </summary>
	public class CmdReadLogData
	{
		private uint m_uintStartPos;

		public uint StartPos
		{
			get { return m_uintStartPos; }
			set { m_uintStartPos = value; }
		}

		private uint m_uintValuesToRead;

		public uint ValuesToRead
		{
			get { return m_uintValuesToRead; }
			set { m_uintValuesToRead = value; }
		}
	}

	/// <summary>
	/// The size codes of logged values (LogParam bits 5-6).
	/// </summary>
	public enum enLogFuncSize
	{
		/// <summary>
		/// Code n gives 2^n bytes: code 0 is 1 byte and code 1 is 2 bytes.
		/// </summary>
		DATASIZE_1 = 0,
		DATASIZE_2 = 1
	}

	/// <summary>
	/// The sensor numbers of the PrimeLog's pressure and depth transducers.
	/// </summary>
	public enum enAnRange
	{
		AN_PRESSURE_75 = 1,
		AN_PRESSURE_150 = 2,
		AN_PRESSURE_350 = 3,
		AN_DEPTH_700 = 4,
		AN_PRESSURE_1 = 5,
		AN_PRESSURE_1_5 = 6,
		AN_PRESSURE_2 = 7,
		AN_PRESSURE_3 = 8,
		AN_PRESSURE_3_5 = 9,
		AN_PRESSURE_5 = 10,
		AN_PRESSURE_7 = 11,
		AN_PRESSURE_10 = 12,
		AN_PRESSURE_15 = 13,
		AN_PRESSURE_16 = 14,
		AN_PRESSURE_20 = 15,
		AN_PRESSURE_25 = 16,
		AN_PRESSURE_30 = 17,
		AN_PRESSURE_35 = 18,
		AN_PRESSURE_60 = 19
	}
}
