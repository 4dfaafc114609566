// Stand-in for a PrimeLog data logger (the device these machines lack) at the end of the serial line or the
// modem. It reads the frames RxTx sends (STX, address, command, request, length, payload, checksum) and
// answers them as the logger does, keeping its memory as plain data that a test or the example sets up:
// identity, clock, NVR, host blocks, phone numbers, and per board the sensor configuration, sample table,
// logging functions with their logged values, event and output triggers, current values, A/D readings and
// event records. It computes nothing for the Logger: values are stored and returned as raw bytes.
using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.SerialComms;

namespace PrimeLogStandIn
{
    /// <summary>
    /// A logging function of a board: its 48-byte block as last set, and the raw values it has logged, in the
    /// order written; with a value count (bytes 5-8 of the block) they fill a ring of that many positions.
    /// </summary>
    public class StandInLoggingFunction
    {
        public byte[] Config = new byte[48];
        public List<uint> Values = new List<uint>();
        /// <summary>The logger time (seconds since 01/01/2000) of the first value.</summary>
        public uint FirstValueTime;
        public int IntervalSeconds;
        public uint NextPos;
        public uint OldestPos;
    }

    /// <summary>
    /// One logging board of the logger.
    /// </summary>
    public class PrimeLogBoard
    {
        public byte[] SensorConfig = new byte[11];
        public byte[] SampleTable = new byte[12];
        public SortedDictionary<byte, StandInLoggingFunction> LoggingFunctions = new SortedDictionary<byte, StandInLoggingFunction>();
        public Dictionary<byte, byte[]> EventTriggers = new Dictionary<byte, byte[]>();
        public Dictionary<byte, byte[]> OutputTriggers = new Dictionary<byte, byte[]>();
        /// <summary>Current values by CVR; a CVR not here reads 0x82828282 (no value).</summary>
        public Dictionary<byte, uint> CurrentValues = new Dictionary<byte, uint>();
        /// <summary>The raw A/D readings of the analogue input, returned in turn.</summary>
        public List<int> AnalogReadings = new List<int> { 0 };
        /// <summary>The event records (8 bytes each), oldest first; record k is in ring position k % EventCapacity.</summary>
        public List<byte[]> Events = new List<byte[]>();
        /// <summary>The number of event records the memory holds.</summary>
        public uint EventCapacity;
        public uint OldestEvent;
        public uint LoggingMemory = 120720;
        internal int NextReading;

        internal void Clear()
        {
            LoggingFunctions.Clear();
            Events.Clear();
        }
    }

    public class PrimeLogLogger : ISerialDevice
    {
        private const byte STX = 0x02;
        private const byte OK = 0, NODATA = 1, NAK = 2;
        private static readonly DateTime LOGGER_EPOCH = new DateTime(2000, 1, 1);

        public byte AddressZero = 1;
        public byte AddressOne = 2;
        /// <summary>The options word that names the model (0x0003 = PrimeLog 4).</summary>
        public uint Options = 0x0003;
        public uint SerialNumber;
        public byte ModemType;
        public byte SoftwareMajor = 3, SoftwareMinor = 20, HardwareMajor = 2, HardwareMinor = 0;
        public bool Is8BitTransducer;
        public bool IsInternal;
        public byte AnalogueChannels = 2, DigitalChannels = 4;
        public byte HWByte, SWByte;
        /// <summary>The logger clock is the machine's clock moved by this much.</summary>
        public TimeSpan ClockOffset;
        public Dictionary<int, byte> Nvr = new Dictionary<int, byte>();
        public Dictionary<uint, byte> Ram = new Dictionary<uint, byte>();
        public byte[][] HostBlocks = Enumerable.Range(0, 10).Select(i => new byte[64]).ToArray();
        public byte[][] PhoneNumbers = Enumerable.Range(0, 4).Select(i => Enumerable.Repeat((byte)0xFF, 48).ToArray()).ToArray();
        public PrimeLogBoard[] Boards = { new PrimeLogBoard(), new PrimeLogBoard() };
        public int FactoryResets, HangUps;

        private readonly List<byte> m_Input = new List<byte>();

        /// <summary>
        /// The logger clock in the logger's format (seconds since 01/01/2000).
        /// </summary>
        public uint Clock
        {
            get { return (uint)(DateTime.Now + ClockOffset - LOGGER_EPOCH).TotalSeconds; }
            set { ClockOffset = LOGGER_EPOCH.AddSeconds(value) - DateTime.Now; }
        }

        /// <summary>
        /// Writes a 2-byte little-endian value into the NVR.
        /// </summary>
        public void SetNvr(int address, int value)
        {
            Nvr[address] = (byte)(value & 0xFF);
            Nvr[address + 1] = (byte)(value >> 8);
        }

        public byte[] Answer(byte[] data)
        {
            m_Input.AddRange(data);
            List<byte> output = new List<byte>();
            while (m_Input.Count >= 7)
            {
                int start = m_Input.IndexOf(STX);
                if (start < 0)
                {
                    m_Input.Clear();
                    break;
                }
                m_Input.RemoveRange(0, start);
                if (m_Input.Count < 7)
                {
                    break;
                }
                int length = m_Input[4] | (m_Input[5] << 8);
                if (m_Input.Count < length + 7)
                {
                    break;
                }
                byte[] frame = m_Input.Take(length + 7).ToArray();
                m_Input.RemoveRange(0, length + 7);
                if (frame.Skip(1).Aggregate(0, (sum, b) => sum + b) % 256 != 0)
                {
                    output.AddRange(Frame(frame[1], frame[2], NAK, new byte[0]));
                    continue;
                }
                byte status;
                byte[] reply = Execute(frame[1], frame[2], frame[3], frame.Skip(6).Take(length).ToArray(), out status);
                output.AddRange(Frame(frame[1], frame[2], status, reply));
            }
            return output.ToArray();
        }

        private static byte[] Frame(byte address, byte code, byte status, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 7];
            frame[0] = STX;
            frame[1] = address;
            frame[2] = code;
            frame[3] = status;
            frame[4] = (byte)(payload.Length & 0xFF);
            frame[5] = (byte)(payload.Length >> 8);
            payload.CopyTo(frame, 6);
            frame[frame.Length - 1] = (byte)(-frame.Skip(1).Take(frame.Length - 2).Aggregate(0, (sum, b) => sum + b) & 0xFF);
            return frame;
        }

        private byte[] Execute(byte address, byte code, byte request, byte[] p, out byte status)
        {
            PrimeLogBoard board = Boards[address == AddressOne && AddressOne != AddressZero ? 1 : 0];
            bool set = request == (byte)'S';
            status = OK;
            switch (code)
            {
                case 0x01:
                    if (set)
                    {
                        board.Clear();
                        return new byte[0];
                    }
                    byte[] info = new byte[21];
                    info[0] = AddressZero;
                    info[1] = AddressOne;
                    BitConverter.GetBytes(Options).CopyTo(info, 2);
                    BitConverter.GetBytes(SerialNumber).CopyTo(info, 6);
                    info[10] = ModemType;
                    info[11] = SoftwareMajor;
                    info[12] = SoftwareMinor;
                    info[13] = HardwareMajor;
                    info[14] = HardwareMinor;
                    info[15] = (byte)((Is8BitTransducer ? 1 : 0) | (IsInternal ? 2 : 0));
                    info[16] = AnalogueChannels;
                    info[17] = DigitalChannels;
                    info[18] = HWByte;
                    info[19] = SWByte;
                    return info;
                case 0x02:
                    int nvrAddress = p[0] | (p[1] << 8);
                    return Enumerable.Range(nvrAddress, p[2]).Select(a => Nvr.ContainsKey(a) ? Nvr[a] : (byte)0).ToArray();
                case 0x03:
                    if (set)
                    {
                        board.CurrentValues[p[0]] = BitConverter.ToUInt32(p, 1);
                        return new byte[0];
                    }
                    return p.SelectMany(cvr => BitConverter.GetBytes(board.CurrentValues.ContainsKey(cvr) ? board.CurrentValues[cvr] : 0x82828282)).ToArray();
                case 0x04:
                    if (set)
                    {
                        Clock = BitConverter.ToUInt32(p, 4);
                        return new byte[0];
                    }
                    return BitConverter.GetBytes(Clock).Concat(p.Skip(4).Take(4)).ToArray();
                case 0x05:
                    return Store(set, p, board.SensorConfig);
                case 0x06:
                    return Store(set, p, board.SampleTable);
                case 0x07:
                    uint used = board.EventCapacity * 8 + (uint)board.LoggingFunctions.Values.Sum(f => f.Values.Count * 4);
                    return BitConverter.GetBytes(board.LoggingMemory).Concat(BitConverter.GetBytes(board.LoggingMemory - Math.Min(used, board.LoggingMemory))).ToArray();
                case 0x08:
                    board.EventCapacity = BitConverter.ToUInt32(p, 0);
                    return new byte[0];
                case 0x09:
                    uint capacity = board.EventCapacity;
                    uint current = capacity == 0 ? 0 : (uint)(board.Events.Count % capacity);
                    return BitConverter.GetBytes(current).Concat(BitConverter.GetBytes(board.OldestEvent)).Concat(BitConverter.GetBytes(capacity)).ToArray();
                case 0x0A:
                    return EventRecords(board, BitConverter.ToUInt32(p, 0), p[4]);
                case 0x0B:
                    return Keyed(set, p, board.EventTriggers, 11);
                case 0x0C:
                    return Keyed(set, p, board.OutputTriggers, 15);
                case 0x0D:
                    if (set)
                    {
                        PhoneNumbers[p[0]] = p.Skip(1).Take(48).ToArray();
                        return new byte[0];
                    }
                    return new[] { p[0] }.Concat(PhoneNumbers[p[0]]).ToArray();
                case 0x0E:
                    int reading = board.AnalogReadings[board.NextReading++ % board.AnalogReadings.Count];
                    return BitConverter.GetBytes(reading);
                case 0x0F:
                    FactoryReset();
                    return new byte[0];
                case 0x11:
                    uint ramAddress = BitConverter.ToUInt32(p, 0);
                    if (set)
                    {
                        for (int i = 5; i < p.Length; i++)
                        {
                            Ram[ramAddress + (uint)(i - 5)] = p[i];
                        }
                        return new byte[0];
                    }
                    return Enumerable.Range(0, p[4]).Select(i => Ram.ContainsKey(ramAddress + (uint)i) ? Ram[ramAddress + (uint)i] : (byte)0).ToArray();
                case 0x12:
                    return LoggingFunction(board, request, p, out status);
                case 0x13:
                    return LoggedData(board, p, out status);
                case 0x14:
                    HangUps++;
                    return new byte[0];
                case 0x20:
                    if (p[0] >= HostBlocks.Length)
                    {
                        return set ? new byte[0] : new byte[65];
                    }
                    if (set)
                    {
                        Array.Copy(p, 1, HostBlocks[p[0]], 0, 64);
                        return new byte[0];
                    }
                    return new[] { p[0] }.Concat(HostBlocks[p[0]]).ToArray();
                default:
                    status = NAK;
                    return new byte[0];
            }
        }

        private static byte[] Store(bool set, byte[] p, byte[] block)
        {
            if (set)
            {
                Array.Copy(p, block, Math.Min(p.Length, block.Length));
                return new byte[0];
            }
            return (byte[])block.Clone();
        }

        private static byte[] Keyed(bool set, byte[] p, Dictionary<byte, byte[]> blocks, int length)
        {
            if (set)
            {
                blocks[p[0]] = p.Take(length).ToArray();
                return new byte[0];
            }
            byte[] block;
            if (!blocks.TryGetValue(p[0], out block))
            {
                block = new byte[length];
                block[0] = p[0];
            }
            return block;
        }

        private static byte[] EventRecords(PrimeLogBoard board, uint position, int count)
        {
            List<byte> records = new List<byte>();
            int sent = 0;
            uint capacity = board.EventCapacity;
            uint current = capacity == 0 ? 0 : (uint)(board.Events.Count % capacity);
            while (sent < count && capacity > 0 && position != current)
            {
                long record = Written(board.Events.Count, capacity, position);
                if (record < 0)
                {
                    break;
                }
                records.AddRange(board.Events[(int)record]);
                position = (position + 1) % capacity;
                sent++;
            }
            return new[] { (byte)sent }.Concat(records).ToArray();
        }

        /// <summary>
        /// Which record, in the order written, now fills a ring position (negative: none yet); record k is
        /// written to position k % capacity, over the one before it. With no capacity there is no ring.
        /// </summary>
        private static long Written(int count, uint capacity, uint position)
        {
            if (capacity == 0)
            {
                return position < count ? (long)position : -1;
            }
            return position >= capacity ? -1 : count - 1 - ((count - 1 - (long)position) % capacity + capacity) % capacity;
        }

        private byte[] LoggingFunction(PrimeLogBoard board, byte request, byte[] p, out byte status)
        {
            status = OK;
            StandInLoggingFunction function;
            switch (request)
            {
                case (byte)'S':
                    if (!board.LoggingFunctions.TryGetValue(p[0], out function))
                    {
                        function = new StandInLoggingFunction();
                        board.LoggingFunctions.Add(p[0], function);
                    }
                    Array.Copy(p, function.Config, 32);
                    return new byte[0];
                case (byte)'X':
                    board.LoggingFunctions.Remove(p[0]);
                    return new byte[0];
                case (byte)'N':
                    function = board.LoggingFunctions.Values.Where(f => f.Config[2] != 0).Skip(p[0]).FirstOrDefault();
                    break;
                default:
                    board.LoggingFunctions.TryGetValue(p[0], out function);
                    break;
            }
            if (function == null)
            {
                status = NODATA;
                return new byte[0];
            }
            byte[] block = (byte[])function.Config.Clone();
            uint count = (uint)function.Values.Count;
            uint capacity = BitConverter.ToUInt32(function.Config, 5);
            BitConverter.GetBytes(count == 0 ? Clock : (uint)(function.FirstValueTime + (count - 1) * function.IntervalSeconds)).CopyTo(block, 32);
            BitConverter.GetBytes(capacity == 0 ? count : count % capacity).CopyTo(block, 36);
            BitConverter.GetBytes(function.NextPos).CopyTo(block, 40);
            BitConverter.GetBytes(function.OldestPos).CopyTo(block, 44);
            return block;
        }

        private static byte[] LoggedData(PrimeLogBoard board, byte[] p, out byte status)
        {
            StandInLoggingFunction function;
            if (!board.LoggingFunctions.TryGetValue(p[0], out function))
            {
                status = NODATA;
                return new byte[0];
            }
            status = OK;
            uint position = BitConverter.ToUInt32(p, 1);
            uint capacity = BitConverter.ToUInt32(function.Config, 5);
            int size = new[] { 1, 2, 4 }[Math.Min((int)p[5], 2)];
            if (p[6] == 0)
            {
                function.NextPos = position;
            }
            long first = Written(function.Values.Count, capacity, position);
            List<byte> values = new List<byte>();
            int count = 0;
            while (count < p[6])
            {
                long value = Written(function.Values.Count, capacity, position + (uint)count);
                if (value < 0)
                {
                    break;
                }
                values.AddRange(BitConverter.GetBytes(function.Values[(int)value]).Take(size));
                count++;
            }
            List<byte> reply = new List<byte> { (byte)count };
            reply.AddRange(BitConverter.GetBytes((uint)(function.FirstValueTime + (first < 0 ? position : first) * function.IntervalSeconds)));
            reply.AddRange(values);
            return reply.ToArray();
        }

        private void FactoryReset()
        {
            FactoryResets++;
            foreach (PrimeLogBoard board in Boards)
            {
                board.Clear();
                board.EventTriggers.Clear();
                board.OutputTriggers.Clear();
                Array.Clear(board.SensorConfig, 0, board.SensorConfig.Length);
                Array.Clear(board.SampleTable, 0, board.SampleTable.Length);
                board.EventCapacity = 0;
            }
            foreach (byte[] block in HostBlocks)
            {
                Array.Clear(block, 0, block.Length);
            }
            foreach (byte[] number in PhoneNumbers)
            {
                for (int i = 0; i < number.Length; i++)
                {
                    number[i] = 0xFF;
                }
            }
        }
    }
}
