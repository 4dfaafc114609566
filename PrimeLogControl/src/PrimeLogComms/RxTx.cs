using System;
using Valmebex.ModemComms;
using Valmebex.SerialComms;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// The address of the logging board that commands go to: board (slave) 0 or 1, and the bus address of each.
	/// </summary>
	public class CommandAddress
	{
		private int m_intSlave;

		public int Slave
		{
			get { return m_intSlave; }
			set { m_intSlave = value; }
		}

		private byte m_bytZero;

		public byte Zero
		{
			get { return m_bytZero; }
			set { m_bytZero = value; }
		}

		private byte m_bytOne;

		public byte One
		{
			get { return m_bytOne; }
			set { m_bytOne = value; }
		}

		internal byte Address
		{
			// Slave 0 picks Zero; any other value, not just 1, picks One.
			get { return Slave == 0 ? Zero : One; }
		}
	}

	/// <summary>
	/// Sends commands to a PrimeLog logger over the serial line (or the modem) and reads its replies.
	/// </summary>
	/// <remarks>
	/// A frame, sent and received alike, is
	/// <c>STX(0x02) address command request/status length(2, little endian) payload checksum</c>:
	/// address = the bus address of the board (<see cref="CommandAdd"/>), command = the command's number,
	/// request = 'R' read, 'S' set, 'X' stop a logging function, 'N' read the n-th configured logging function;
	/// in a reply that byte is the <see cref="LoggerResponse"/>. The checksum makes all bytes after STX add up
	/// to 0 (mod 256). A read sends the command's request bytes and the reply's payload fills the command; a set
	/// sends the command's block.
	/// </remarks>
	public class RxTx
	{
		/// <summary>
		/// The logger's answer to a frame. Success is 0, whatever the name.
		/// </summary>
		public enum LoggerResponse : byte
		{
			Success = 0,
			/// <summary>
			/// These names all share the value 0, so formatting a response as text may show any one
			/// of them. Compare values, not names.
			/// </summary>
			ACK = Success,
			LGR_OK = Success,
			LR_SUCCESS = Success,
			NoErr = Success,
			Ok = Success,
			LR_NODATA = 1,
			NAK = 2
		}

		#region Constants
		internal const byte STX = 0x02;
		internal const byte REQUEST_READ = (byte)'R';
		internal const byte REQUEST_SET = (byte)'S';
		internal const byte REQUEST_STOP = (byte)'X';
		internal const byte REQUEST_NEXT = (byte)'N';
		private const int HEADER_LENGTH = 6;
		#endregion

		#region Private Variables
		private readonly CommandAddress m_objCommandAdd = new CommandAddress();
		private SerialPort m_objSerial = new SerialPort();
		private ModemPort m_objModem = new ModemPort();
		#endregion

		#region Public Properties
		public CommandAddress CommandAdd
		{
			get { return m_objCommandAdd; }
		}

		/// <summary>
		/// The line the frames go over.
		/// </summary>
		public SerialPort Serial
		{
			get { return m_objSerial; }
			set { m_objSerial = value; }
		}

		/// <summary>
		/// The dial-up modem, which becomes the line once a call connects.
		/// </summary>
		public ModemPort Modem
		{
			get { return m_objModem; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Prepares a new line for the settings, unless the line is already connected.
		/// </summary>
		public void SetUpConnection(SerialPortSettings a_objSettings)
		{
			// A connected line is kept. Only a missing or unconnected one is replaced by a new
			// SerialPort.
			if (m_objSerial == null || !m_objSerial.IsConnected)
			{
				m_objSerial = new SerialPort();
			}
		}

		public LoggerResponse Read(Command a_objCommand)
		{
			return Exchange(a_objCommand, BuildFrame(m_objCommandAdd, a_objCommand.Code, REQUEST_READ, a_objCommand.ReadRequest()));
		}

		/// <summary>
		/// Sends a request frame built by the command and reads the reply into it.
		/// </summary>
		public LoggerResponse Read(Command a_objCommand, byte[] a_bytRequest)
		{
			return Exchange(a_objCommand, a_bytRequest);
		}

		public LoggerResponse Set(Command a_objCommand)
		{
			return Exchange(a_objCommand, BuildFrame(m_objCommandAdd, a_objCommand.Code, REQUEST_SET, a_objCommand.SetRequest()));
		}

		/// <summary>
		/// Sends a request frame built by the command.
		/// </summary>
		public LoggerResponse Set(Command a_objCommand, byte[] a_bytRequest)
		{
			return Exchange(a_objCommand, a_bytRequest);
		}
		#endregion

		#region Frames
		/// <summary>
		/// Builds a frame for the board the address selects.
		/// </summary>
		internal static byte[] BuildFrame(CommandAddress a_objAddress, byte a_bytCode, byte a_bytRequest, byte[] a_bytPayload)
		{
			// The frame is six header bytes, the payload, then one checksum byte. A 3-byte payload
			// makes a 10-byte frame.
			byte[] bytFrame = new byte[HEADER_LENGTH + a_bytPayload.Length + 1];
			bytFrame[0] = STX;
			bytFrame[1] = a_objAddress.Address;
			bytFrame[2] = a_bytCode;
			bytFrame[3] = a_bytRequest;
			bytFrame[4] = (byte)(a_bytPayload.Length & 0xFF);
			// The length goes out as two bytes, low byte first, so only the low 16 bits of the
			// payload length are sent.
			bytFrame[5] = (byte)(a_bytPayload.Length >> 8);
			Array.Copy(a_bytPayload, 0, bytFrame, HEADER_LENGTH, a_bytPayload.Length);
			// Computed last, over every byte after STX up to but not including the checksum slot.
			bytFrame[bytFrame.Length - 1] = Checksum(bytFrame, bytFrame.Length - 1);
			return bytFrame;
		}

		private static byte Checksum(byte[] a_bytFrame, int a_intCount)
		{
			int intSum = 0;
			// Starts at 1 so STX is left out of the sum.
			for (int i = 1; i < a_intCount; i++)
			{
				intSum += a_bytFrame[i];
			}
			// The negated sum brings the total to 0 mod 256. Bytes summing to 0x1F3 give 0x0D, and
			// 0xF3 + 0x0D = 0x100.
			return (byte)(-intSum & 0xFF);
		}

		private LoggerResponse Exchange(Command a_objCommand, byte[] a_bytFrame)
		{
			if (m_objSerial == null || !m_objSerial.IsConnected)
			{
				throw new SerialCommsException("The line is not connected.");
			}
			m_objSerial.Write(a_bytFrame);

			// The header is read alone first because its bytes 4 and 5 give how much follows.
			byte[] bytHeader = ReadBytes(HEADER_LENGTH);
			int intLength = bytHeader[4] | (bytHeader[5] << 8);
			// One more than the payload for the checksum, so even an empty reply reads one byte
			// here.
			byte[] bytRest = ReadBytes(intLength + 1);
			byte[] bytReply = new byte[HEADER_LENGTH + intLength + 1];
			bytHeader.CopyTo(bytReply, 0);
			bytRest.CopyTo(bytReply, HEADER_LENGTH);
			// The reply must start with STX, echo the command number sent and carry a matching
			// checksum. The address byte is not compared.
			if (bytReply[0] != STX || bytReply[2] != a_bytFrame[2] || Checksum(bytReply, bytReply.Length - 1) != bytReply[bytReply.Length - 1])
			{
				throw new SerialCommsException("The logger's reply is corrupt.");
			}

			// Any status byte is cast as it is. Values outside the enum come back unnamed and do
			// not count as Success.
			LoggerResponse enResponse = (LoggerResponse)bytReply[3];
			// Only a successful reply reaches the command. On LR_NODATA, NAK or any other status
			// the command keeps its previous data.
			if (enResponse == LoggerResponse.Success)
			{
				byte[] bytPayload = new byte[intLength];
				Array.Copy(bytReply, HEADER_LENGTH, bytPayload, 0, intLength);
				a_objCommand.Receive(bytPayload);
			}
			return enResponse;
		}

		private byte[] ReadBytes(int a_intCount)
		{
			byte[] bytBuffer = new byte[a_intCount];
			int intRead = 0;
			while (intRead < a_intCount)
			{
				// Read can return fewer bytes than asked, so the loop keeps the offset and asks
				// only for the rest.
				intRead += m_objSerial.Read(bytBuffer, intRead, a_intCount - intRead);
			}
			return bytBuffer;
		}
		#endregion
	}
}
