using System;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// The kind of modem fitted to a logger.
	/// </summary>
	public enum enModemType
	{
		None = 0,
		PortableModem = 1
	}

	/// <summary>
	/// The logger's identity: bus addresses, options (model), serial number, modem, versions and channels.
	/// Setting an empty block clears the logged memory and stops logging.
	/// </summary>
	public class CmdLogInfo : Command
	{
		/// <summary>
		/// Layout: 0-1 addresses, 2-5 options, 6-9 serial, 10 modem, 11-14 versions, 15 transducer
		/// flags, 16-17 channel counts, 18-19 HW and SW bytes. Byte 20 is not read.
		/// </summary>
		public CmdLogInfo() : base(0x01, 21)
		{
		}

		public byte AddressZero { get { return m_bytData[0]; } }
		public byte AddressOne { get { return m_bytData[1]; } }
		public uint Options { get { return GetUInt32(2); } }
		public uint SerialNo { get { return GetUInt32(6); } }
		public enModemType ModemType { get { return (enModemType)m_bytData[10]; } }

		/// <summary>
		/// The software version: major byte, then minor in hundredths (2.40 = 2, 40).
		/// </summary>
		public double SoftwareVersion { get { return m_bytData[11] + m_bytData[12] / 100.0; } }
		/// <summary>
		/// Split the same way as SoftwareVersion: bytes 1 and 5 give 1.05.
		/// </summary>
		public double HardwareVersion { get { return m_bytData[13] + m_bytData[14] / 100.0; } }
		public bool Is8BitTransducer { get { return (m_bytData[15] & 0x01) != 0; } }
		public bool IsInternal { get { return (m_bytData[15] & 0x02) != 0; } }
		public int TotalAnalogueChannels { get { return m_bytData[16]; } }
		public int TotalDigitalChannels { get { return m_bytData[17]; } }
		public byte HWByte { get { return m_bytData[18]; } }
		public byte SWByte { get { return m_bytData[19]; } }
	}

	/// <summary>
	/// The logger's clock, in the logger's time format: Logger is read from it, PC is written to it.
	/// </summary>
	public class CmdDateTime : Command
	{
		public CmdDateTime() : base(0x04, 8)
		{
		}

		/// <summary>
		/// Bytes 0-3. PC is bytes 4-7.
		/// </summary>
		public uint Logger { get { return GetUInt32(0); } }

		public uint PC
		{
			get { return GetUInt32(4); }
			set { SetUInt32(4, value); }
		}
	}

	/// <summary>
	/// The logger's memory: bytes given to logging, and bytes still free.
	/// </summary>
	public class CmdMemAllocation : Command
	{
		public CmdMemAllocation() : base(0x07, 8)
		{
		}

		public uint LoggingMem { get { return GetUInt32(0); } }

		public uint Availablememory()
		{
			return GetUInt32(4);
		}
	}

	/// <summary>
	/// Reserves memory for a number of events.
	/// </summary>
	public class CmdEventCount : Command
	{
		public CmdEventCount() : base(0x08, 4)
		{
		}

		public uint Count
		{
			get { return GetUInt32(0); }
			set { SetUInt32(0, value); }
		}
	}

	/// <summary>
	/// A block of logger RAM: Address and Length say what a read returns; Update and LoggingMemoryBlockLink
	/// prepare a write.
	/// </summary>
	public class CmdRam : Command
	{
		private const uint BLOCK_LINK_TABLE = 0x10000;

		public CmdRam() : base(0x11, 0)
		{
		}

		private uint m_uintAddress;

		public uint Address
		{
			get { return m_uintAddress; }
			set { m_uintAddress = value; }
		}

		private byte m_bytLength;

		public byte Length
		{
			get { return m_bytLength; }
			set { m_bytLength = value; }
		}

		/// <summary>
		/// Prepares the write of the update flag at an address.
		/// </summary>
		public void Update(int a_intAddress)
		{
			Address = (uint)a_intAddress;
			Length = 1;
			// One byte of value 1. Length must match the block for the write.
			m_bytData = new byte[] { 1 };
		}

		/// <summary>
		/// Prepares the write of the link from a logging block to the block that follows it.
		/// </summary>
		public void LoggingMemoryBlockLink(short a_shtPreviousBlock, short a_shtNextBlock)
		{
			// Each block has a 2-byte entry in the table at 0x10000, so block 3's link is at
			// 0x10006.
			Address = (uint)(BLOCK_LINK_TABLE + a_shtPreviousBlock * 2);
			Length = 2;
			// The block is replaced, so Data now holds only the 2-byte next-block number.
			m_bytData = BitConverter.GetBytes(a_shtNextBlock);
		}

		internal override byte[] ReadRequest()
		{
			// Layout: 0-3 address, 4 length. Length is a byte, so one read returns at most 255
			// bytes.
			byte[] bytRequest = new byte[5];
			BitConverter.GetBytes(Address).CopyTo(bytRequest, 0);
			bytRequest[4] = Length;
			return bytRequest;
		}

		internal override byte[] SetRequest()
		{
			// A write is the read header with the data after it.
			byte[] bytRequest = new byte[5 + m_bytData.Length];
			ReadRequest().CopyTo(bytRequest, 0);
			m_bytData.CopyTo(bytRequest, 5);
			return bytRequest;
		}

		internal override void Receive(byte[] a_bytPayload)
		{
			// An empty reply keeps the previous block.
			if (a_bytPayload.Length > 0)
			{
				m_bytData = a_bytPayload;
			}
		}
	}

	/// <summary>
	/// Resets the logger to its factory state (sent as a read).
	/// </summary>
	public class CmdReset : Command
	{
		/// <summary>
		/// The block is empty, so the request carries no bytes.
		/// </summary>
		public CmdReset() : base(0x0F, 0)
		{
		}
	}

	/// <summary>
	/// The flow lookup table of the logger.
	/// </summary>
	public class CmdLookupTable : Command
	{
		public CmdLookupTable() : base(0x15, 0)
		{
		}
	}

	/// <summary>
	/// Tells the logger's modem to hang up.
	/// </summary>
	public class ModemHangupString : Command
	{
		/// <summary>
		/// Seven bytes: +++ is the modem escape to command mode, and ATH then hangs up.
		/// </summary>
		private const string HANGUP = "+++ATH\r";

		public ModemHangupString() : base(0x14, HANGUP.Length)
		{
			SetText(0, HANGUP.Length, HANGUP);
		}

		/// <summary>
		/// Builds the hang-up frame for a board.
		/// </summary>
		public byte[] HangUp(CommandAddress a_objAddress)
		{
			// Sent as a set, with the seven text bytes as the payload.
			return RxTx.BuildFrame(a_objAddress, Code, RxTx.REQUEST_SET, m_bytData);
		}
	}

	/// <summary>
	/// One of the four phone numbers the logger dials (48 characters, padded with 0xFF).
	/// </summary>
	public class CmdPhoneNum : Command
	{
		private const int NUMBER_LENGTH = 48;

		public CmdPhoneNum() : base(0x0D, NUMBER_LENGTH + 1)
		{
			// Byte 0 is the index. Bytes 1-48 start as 0xFF, so unused digits read as padding.
			for (int i = 1; i <= NUMBER_LENGTH; i++)
			{
				m_bytData[i] = 0xFF;
			}
		}

		public CmdPhoneNum(byte[] a_bytNumber) : this()
		{
			// At most 48 bytes are copied. A shorter number keeps the 0xFF padding after it.
			Array.Copy(a_bytNumber, 0, m_bytData, 1, Math.Min(a_bytNumber.Length, NUMBER_LENGTH));
		}

		public int Index
		{
			get { return m_bytData[0]; }
			// Values above 255 keep only their low 8 bits.
			set { m_bytData[0] = (byte)value; }
		}

		public byte[] PhoneNumber
		{
			get
			{
				byte[] bytNumber = new byte[NUMBER_LENGTH];
				Array.Copy(m_bytData, 1, bytNumber, 0, NUMBER_LENGTH);
				return bytNumber;
			}
		}
	}
}
