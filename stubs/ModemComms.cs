// Stand-in for the Valmebex.ModemComms library (Windows telephony, TAPI), which these machines lack.
// It has one line; dialling a number connects the port to the device registered for that number
// (RegisterNumber), raising the events a modem would; a number with no device gives NoAnswer. The dialling
// locations are the telephony host's, machine-wide (HostLocations), filled by the caller.
using System;
using System.Collections;
using System.Collections.Generic;
using Valmebex.SerialComms;

namespace Valmebex.ModemComms
{
    public class Tapi
    {
        public delegate void DiallingEventHandler(object sender, int deviceID);
        public delegate void IdleEventHandler(object sender, int deviceID);
        public delegate void ConnectEventHandler(object sender, int deviceID);
        public delegate void DisconnectEventHandler(object sender, int deviceID);
    }

    public class Line
    {
        public IntPtr hLine;

        public Line(IntPtr handle)
        {
            hLine = handle;
        }

        public void GetDeviceCaps()
        {
        }

        public void FillAddressCaps()
        {
        }

        public void LineClose()
        {
        }
    }

    public class Location
    {
        public int PermanentID { get; set; }

        public string LocalAccessCode { get; set; }
    }

    public class LocationCollection : CollectionBase
    {
        public void Add(Location location)
        {
            List.Add(location);
        }
    }

    public class Locations
    {
        private readonly LocationCollection m_LocationList = new LocationCollection();

        public LocationCollection LocationList
        {
            get { return m_LocationList; }
        }

        public int CurrentLocation { get; set; }
    }

    public class ModemPortSettings : SerialPortSettings
    {
        public Line CurrentLine { get; set; }
    }

    public class ModemPort : SerialPort
    {
        public enum DisconnectError
        {
            NoErr,
            UserRequest,
            NoAnswer
        }

        private static readonly Dictionary<string, ISerialDevice> m_Numbers = new Dictionary<string, ISerialDevice>();
        private static Line[] m_Lines = new Line[0];
        private static readonly Locations m_Locations = new Locations();
        private ISerialDevice m_Dialled;

        public static Tapi Tapi { get; set; }

        public static Line[] Lines
        {
            get { return m_Lines; }
        }

        /// <summary>
        /// The dialling locations of the telephony host, machine-wide: every modem dials through them.
        /// </summary>
        public static Locations HostLocations
        {
            get { return m_Locations; }
        }

        /// <summary>
        /// Finds the lines: the stand-in has one.
        /// </summary>
        public static void Initialise()
        {
            if (m_Lines.Length == 0)
            {
                m_Lines = new[] { new Line(new IntPtr(1)) };
            }
        }

        /// <summary>
        /// Puts a device at the end of a phone number (null takes it away).
        /// </summary>
        public static void RegisterNumber(string number, ISerialDevice device)
        {
            lock (m_Numbers)
            {
                m_Numbers.Remove(number);
                if (device != null)
                {
                    m_Numbers.Add(number, device);
                }
            }
        }

        public event Tapi.DiallingEventHandler Dialling;
        public event Tapi.IdleEventHandler ModemIdle;
        public event Tapi.ConnectEventHandler ModemConnected;
        public event Tapi.DisconnectEventHandler ModemDisconnected;

        public bool Connected
        {
            get { return IsConnected; }
        }

        public bool AutoAnswerFlag { get; set; }

        public IntPtr LineHandle { get; set; }

        public Locations Locations
        {
            get { return m_Locations; }
        }

        public DisconnectError DisconnectErr { get; set; }

        public void ResetTapi(Line line)
        {
        }

        /// <summary>
        /// Dials a number on a line: NoErr when a device answers.
        /// </summary>
        public DisconnectError DialNumber(Line line, string number)
        {
            int deviceID = (int)LineHandle;
            if (Dialling != null)
            {
                Dialling(this, deviceID);
            }
            lock (m_Numbers)
            {
                m_Numbers.TryGetValue(number ?? "", out m_Dialled);
            }
            if (m_Dialled == null)
            {
                if (ModemIdle != null)
                {
                    ModemIdle(this, deviceID);
                }
                return DisconnectError.NoAnswer;
            }
            return DisconnectError.NoErr;
        }

        /// <summary>
        /// Takes the line of the call dialled.
        /// </summary>
        public override bool Connect(object owner, SerialPortSettings settings)
        {
            if (!Attach(m_Dialled))
            {
                return false;
            }
            if (ModemConnected != null)
            {
                ModemConnected(this, (int)LineHandle);
            }
            return true;
        }

        public bool WaitForConnection()
        {
            return Connected;
        }

        public void EscapeCommFunction(EscapeFunctions function)
        {
        }

        public void HangUp()
        {
            bool wasConnected = Connected;
            base.Disconnect();
            m_Dialled = null;
            if (wasConnected && ModemDisconnected != null)
            {
                ModemDisconnected(this, (int)LineHandle);
            }
            if (ModemIdle != null)
            {
                ModemIdle(this, (int)LineHandle);
            }
        }

        public void FlushPort()
        {
        }

        public void Abort()
        {
        }

        public override void Disconnect()
        {
            HangUp();
        }
    }
}
