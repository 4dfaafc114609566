// Stand-in for the Valmebex.SerialComms library (the serial line to a logger), which these machines lack.
// The line is carried in-process: Connect attaches the port to the device registered for the settings'
// port name (Register); with no device there, Connect fails as it does on an empty port.
using System;
using System.Collections.Generic;

namespace Valmebex.SerialComms
{
    public enum enCommsSettings
    {
        Serial = 0,
        Modem = 1,
        COMMS_SERIAL = Serial,
        COMMS_MODEM = Modem,
        METHOD_ONSEQUENCE = Serial,
        METHOD_BROADBAND = Modem,
        MODEM = Modem
    }

    public enum EscapeFunctions
    {
        ClearRts = 4
    }

    public class SerialCommsException : Exception
    {
        public SerialCommsException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// The port a line uses.
    /// </summary>
    public class SerialPortSettings
    {
        public string PortName { get; set; }
    }

    /// <summary>
    /// The equipment at the other end of a line: it takes the bytes sent and gives back the bytes it sends.
    /// </summary>
    public interface ISerialDevice
    {
        byte[] Answer(byte[] data);
    }

    public class SerialPort
    {
        private static readonly Dictionary<string, ISerialDevice> m_Devices = new Dictionary<string, ISerialDevice>();
        private readonly Queue<byte> m_Received = new Queue<byte>();
        private ISerialDevice m_Device;

        /// <summary>
        /// Puts a device at the end of a port (null takes it away).
        /// </summary>
        public static void Register(string portName, ISerialDevice device)
        {
            lock (m_Devices)
            {
                m_Devices.Remove(portName);
                if (device != null)
                {
                    m_Devices.Add(portName, device);
                }
            }
        }

        public bool IsConnected
        {
            get { return m_Device != null; }
        }

        public virtual bool Connect(object owner, SerialPortSettings settings)
        {
            ISerialDevice device;
            lock (m_Devices)
            {
                m_Devices.TryGetValue(settings == null || settings.PortName == null ? "" : settings.PortName, out device);
            }
            return Attach(device);
        }

        public virtual void Disconnect()
        {
            m_Device = null;
            m_Received.Clear();
        }

        public void Write(byte[] data)
        {
            if (m_Device == null)
            {
                throw new SerialCommsException("The port is not open.");
            }
            foreach (byte b in m_Device.Answer(data))
            {
                m_Received.Enqueue(b);
            }
        }

        /// <summary>
        /// Reads what has arrived, at most count bytes; nothing arriving is a time-out.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (m_Received.Count == 0)
            {
                throw new SerialCommsException("Time-out: nothing received.");
            }
            int read = 0;
            while (read < count && m_Received.Count > 0)
            {
                buffer[offset + read++] = m_Received.Dequeue();
            }
            return read;
        }

        protected bool Attach(ISerialDevice device)
        {
            m_Received.Clear();
            m_Device = device;
            return device != null;
        }
    }
}
