/*
 * Configures the modem by writing AT command lines into a file on the logger instead of sending
 * text under its own name. It wraps a FileWriteString aimed at MODEM_FILE_NAME, which also serves
 * as this command's name. Each call to ToString rebuilds the file contents from the band, user id
 * and password fields. Parsing, response checks and prefix checks are all handed to the wrapped
 * command.
 */
using System;
using System.Text;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Configures the modem frequency band and connection credentials by writing the modem configuration file.
    /// </summary>
    public class ModemConfig : DeltaCommand
    {
        public const string MODEM_FILE_NAME = @"CONFIG\MDMCFG.ATS";

        /// <summary>
        /// The file-write command that actually goes over the wire; this object only supplies its
        /// contents.
        /// </summary>
        FileWriteString m_writefile;

        const string AT = "AT#";
        const string BND = "BND";
        const string USER_ID = "USERID";
        const string PASSW = "PASSW";
        const string SKTSAV = "SKTSAV";

        public Valmebex.Logger.DeltaSeries.Fields.FieldInt32 Band { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldInt32)this.Fields[0]; } }

        public Valmebex.Logger.DeltaSeries.Fields.FieldString UserId { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldString)this.Fields[1]; } }

        public Valmebex.Logger.DeltaSeries.Fields.FieldString Pswd { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldString)this.Fields[2]; } }

        public Valmebex.Logger.DeltaSeries.Fields.FieldString SktSave { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldString)this.Fields[3]; } }

        private String BandCommand { get { return String.Format("{0}{1}={2}", AT, BND, Band.ToString()); } }

        private String UserIdCommand { get { return String.Format("{0}{1}=\"{2}\"", AT, USER_ID, UserId.Value); } }

        private String PswdCommand { get { return String.Format("{0}{1}=\"{2}\"", AT, PASSW, Pswd.Value); } }

        private String SktSaveCommand { get { return String.Format("{0}{1}", AT, SKTSAV); } }

        public ModemConfig(string strSendPrefix, string strReceivePrefix)
            : base(MODEM_FILE_NAME, strSendPrefix, strReceivePrefix)
        {
            m_writefile = new FileWriteString(strSendPrefix, strReceivePrefix, MODEM_FILE_NAME);
            // CommandPrefix is the first value passed to the base constructor, MODEM_FILE_NAME, so
            // the write targets that file. AcceptChanges then makes this path the accepted
            // baseline.
            m_writefile.FilePath.Value = CommandPrefix;
            m_writefile.AcceptChanges();

            // The order of these Add calls sets the indexes the accessors use: 0 band, 1 user id,
            // 2 password, 3 socket save.
            this.Fields.Add(new FieldInt32());

            this.Fields.Add(new FieldString());

            this.Fields.Add(new FieldString());

            this.Fields.Add(new FieldString());
        }

        private void UpdateWriteCommand()
        {
            StringBuilder builder = new StringBuilder();
            // A band of -1 leaves the band line out of the file.
            if (Band.Value != -1)
            {
                builder.AppendLine(BandCommand);
            }
            // Credentials are written only when a user id is set. The password and socket-save
            // lines go with it as a group, so an empty user id drops all three. Example: band text
            // 2, user "u", password "p" gives AT#BND=2, AT#USERID="u", AT#PASSW="p", AT#SKTSAV,
            // one per line.
            if (!string.IsNullOrEmpty(UserId.Value))
            {
                builder.AppendLine(UserIdCommand);
                builder.AppendLine(PswdCommand);
                builder.AppendLine(SktSaveCommand);
            }
            // The whole file content is replaced each time, so it follows the current field
            // values.
            m_writefile.Lines.Value = builder.ToString();
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            try
            {
                // A false result from the wrapped parse replaces that command's error with an
                // invalid-parameter report at index -1. Any exception becomes an invalid-format
                // report.
                if (!m_writefile.Parse(strCommand, out error))
                {
                    error = new InvalidParameterErrorReport(strCommand, this, -1);
                    return false;
                }
            }
            catch
            {
                error = new InvalidFormatErrorReport(strCommand, this);
                return false;
            }

            return true;
        }

        public override string ToString(CommandFormat format)
        {
            // The lines are rebuilt first. The requested format is ignored, and the file write is
            // always rendered in Normal format.
            UpdateWriteCommand();
            return m_writefile.ToString(CommandFormat.Normal);
        }

        public override bool VerifyResponse(string a_Data)
        {
            // Responses and prefixes are checked by the wrapped command, because the exchange on
            // the wire is a file write, not a command with this name.
            return m_writefile.VerifyResponse(a_Data);
        }

        public override bool VerifyPrefix(string prefixToCheck)
        {
            return m_writefile.VerifyPrefix(prefixToCheck);
        }
    }
}
