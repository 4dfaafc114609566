/*
 * Describes the read-only, non-volatile LI command, which returns logger details as fifteen
 * positional fields: type, pressure rating, modem flag, three version strings, serial number,
 * channel counts and descriptions, file system capacity, eco flag and control output count. The
 * typed properties are views onto Fields by index, so the order of the Add calls in the
 * constructor binds each property to its position in the reply. After the base parser fills the
 * fields, OnParse derives CanCompressMessages from the channel layout and raises a property change
 * for it.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class LoggerInformation : DeltaCommand
    {
        private bool m_CanCompressMessages;

        public FieldString LoggerType
        {
            get
            {                
                return Fields[0] as FieldString;
            }
        }

        public FieldFloat PressureRating
        {
            get
            {
                return Fields[1] as FieldFloat;
            }
        }

        public FieldFlag HasModem
        {
            get
            {
                return Fields[2] as FieldFlag;
            }
        }

        public FieldString ApplicationVersion
        {
            get
            {
                return Fields[3] as FieldString;
            }
        }

        public FieldString BootLoaderVersion
        {
            get
            {
                return Fields[4] as FieldString;
            }
        }

        public FieldString SensorPICVersion
        {
            get
            {
                return Fields[5] as FieldString;
            }
        }

        public FieldString SerialNumber
        {
            get
            {
                return Fields[6] as FieldString;
            }
        }

        public FieldInt16 DigitalChannels
        {
            get
            {
                return Fields[7] as FieldInt16;
            }
        }

        public FieldAnalogChanDescCollection AnalogueChannels
        {
            get
            {
                return Fields[8] as FieldAnalogChanDescCollection;
            }
        }

        public FieldUInt8 LoggerMaxChannels
        {
            get
            {
                return Fields[9] as FieldUInt8;
            }
        }

        public FieldString FileSystemCapacity
        {
            get
            {
                return Fields[10] as FieldString;
            }
        }

        public FieldEcoFlag EcoFlag
        {
            get
            {
                // Index 13. Indices 11 and 12 (a FieldUInt8 and a FieldWiringOptions) have no
                // typed property but still take their positions in the reply.
                return Fields[13] as FieldEcoFlag;
            }
        }

        public FieldInt32 ControlOutputCount
        {
            get
            {
                return Fields[14] as FieldInt32;
            }
        }

        public bool CanCompressMessages
        {
            get
            {
                return m_CanCompressMessages;
            }
            set
            {
                m_CanCompressMessages = value;
                // Change notification is raised on every set, even when the value is unchanged.
                NotifyPropertyChanged("CanCompressMessages");
            }
        }

        public LoggerInformation(string strSendPrefix = "#", string strReceivePrefix = "d"):base("LI", strSendPrefix, strReceivePrefix)
        {
            IsReadOnly = true;
            // The field order must match the reply: inserting or removing an Add shifts every
            // later index and breaks the properties above.
            this.Fields.Add(new FieldString());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldFlag(true));
            this.Fields.Add(new FieldString());
            this.Fields.Add(new FieldString());
            this.Fields.Add(new FieldString());
            this.Fields.Add(new FieldString());
            // The digital channel count starts at 0, which keeps CanCompressMessages false until a
            // reply sets it.
            this.Fields.Add(new FieldInt16(0));
            this.Fields.Add(new FieldAnalogChanDescCollection());
            this.Fields.Add(new FieldUInt8());            
            this.Fields.Add(new FieldString());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldWiringOptions());
            this.Fields.Add(new FieldEcoFlag());
            this.Fields.Add(new FieldInt32());
            this.IsVolatile = false;
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            bool l_blnRetVal = base.OnParse(strCommand, out error);

            // Derived even when the base parse fails, from whatever values the fields hold at that
            // point. Compression needs at least one digital channel and an internal first analogue
            // channel; for example, 2 digital channels with an external first analogue channel
            // give false.
            if (DigitalChannels.Value > 0 && AnalogueChannels.Channels.Count > 0)
            {
                CanCompressMessages = AnalogueChannels.Channels[0].IsInternal;
            }
            else
            {
                CanCompressMessages = false;
            }

            return l_blnRetVal;
        }
    }

    /// <summary>
    /// Responds to FTX command by transmitting all files in specified directory to FTP server.
    /// </summary>
    public class FTPTransmit : DeltaCommand
    {
        public FTPTransmit(string strSendPrefix, string strReceivePrefix):base("FTX", strSendPrefix, strReceivePrefix)
        {
            throw new Exception("Implement of fields for command are required!");
        }
    }

}
