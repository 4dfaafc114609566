using System;
using System.Text;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// The base of the PrimeLog logger's commands. A command is a numbered block of bytes (<see cref="Data"/>);
	/// its properties are fields at fixed offsets of the block, little endian. <see cref="RxTx"/> sends the
	/// block (or the request bytes of a read) in a frame and copies the reply's bytes back into the block.
	/// </summary>
	public class Command
	{
		#region Private Variables
		private readonly byte m_bytCode;
		/// <summary>
		/// This is protected so commands whose size comes from the reply can replace the array.
		/// Data then returns the new one.
		/// </summary>
		protected byte[] m_bytData;
		#endregion

		#region Constructors
		protected Command(byte a_bytCode, int a_intSize)
		{
			m_bytCode = a_bytCode;
			m_bytData = new byte[a_intSize];
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The command's block of bytes.
		/// </summary>
		public byte[] Data
		{
			get { return m_bytData; }
		}
		#endregion

		#region Internal Interface
		/// <summary>
		/// The command's number in a frame.
		/// </summary>
		internal byte Code
		{
			get { return m_bytCode; }
		}

		/// <summary>
		/// The bytes sent with a read request: by default the block, whose key fields say what to read.
		/// </summary>
		internal virtual byte[] ReadRequest()
		{
			// Returns the block itself, not a copy.
			return m_bytData;
		}

		/// <summary>
		/// The bytes sent with a set request: by default the block.
		/// </summary>
		internal virtual byte[] SetRequest()
		{
			return m_bytData;
		}

		/// <summary>
		/// Takes the bytes of a successful reply: by default they overwrite the start of the block.
		/// </summary>
		internal virtual void Receive(byte[] a_bytPayload)
		{
			// A shorter reply leaves the rest of the block unchanged. A longer one is cut to the
			// block's length.
			Array.Copy(a_bytPayload, m_bytData, Math.Min(a_bytPayload.Length, m_bytData.Length));
		}
		#endregion

		#region Field Helpers
		/// <summary>
		/// BitConverter uses the machine's byte order, which on x86 and x64 is the little-endian
		/// order of the fields.
		/// </summary>
		protected short GetInt16(int a_intOffset)
		{
			return BitConverter.ToInt16(m_bytData, a_intOffset);
		}

		protected void SetInt16(int a_intOffset, short a_shtValue)
		{
			Array.Copy(BitConverter.GetBytes(a_shtValue), 0, m_bytData, a_intOffset, 2);
		}

		protected uint GetUInt32(int a_intOffset)
		{
			return BitConverter.ToUInt32(m_bytData, a_intOffset);
		}

		protected void SetUInt32(int a_intOffset, uint a_uintValue)
		{
			Array.Copy(BitConverter.GetBytes(a_uintValue), 0, m_bytData, a_intOffset, 4);
		}

		protected float GetSingle(int a_intOffset)
		{
			return BitConverter.ToSingle(m_bytData, a_intOffset);
		}

		/// <summary>
		/// A text field: ASCII, padded with NULs.
		/// </summary>
		protected string GetText(int a_intOffset, int a_intLength)
		{
			// Only trailing NULs are removed. A NUL inside the field stays in the string.
			return Encoding.ASCII.GetString(m_bytData, a_intOffset, a_intLength).TrimEnd('\0');
		}

		protected void SetText(int a_intOffset, int a_intLength, string a_strValue)
		{
			// Clearing first pads a shorter value with NULs. A value of full length has no
			// terminator, and a longer one is cut. Characters outside ASCII are encoded as '?'.
			Array.Clear(m_bytData, a_intOffset, a_intLength);
			if (a_strValue == null)
			{
				a_strValue = "";
			}
			byte[] bytText = Encoding.ASCII.GetBytes(a_strValue);
			Array.Copy(bytText, 0, m_bytData, a_intOffset, Math.Min(bytText.Length, a_intLength));
		}
		#endregion
	}
}
