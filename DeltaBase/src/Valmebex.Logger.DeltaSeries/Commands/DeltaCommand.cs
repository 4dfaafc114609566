using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A command of the Delta-series text protocol: a name and a list of fields.
    /// </summary>
    /// <remarks>
    /// The wire form of a command line is the prefix, the name (<see cref="CommandPrefix"/>), "=" and the
    /// fields' texts joined by ",":
    /// <list type="bullet">
    /// <item>sent: <c>{SendPrefix}{Name}={f0},{f1},...</c>, e.g. <c>#ECHO=1</c>. A query sends only the name and,
    /// after "=", the fields of priority Always (<c>#LI</c>, <c>#FRD=EXTRAS.TXT</c>). In ChangesOnly form an
    /// unchanged field leaves its place empty (<c>#LOG=,,31/12/26,,</c>). ReadOnly fields are never sent, and a
    /// read-only command is always sent as a query.</item>
    /// <item>received: <c>{ReceivePrefix}{Name}={f0},{f1},...</c>, e.g. <c>dECHO=1</c>; one trailing empty
    /// field (a line ending in ",") is allowed. The line may end with CR/LF.</item>
    /// </list>
    /// The prefixes are normally "#" and "d" (<see cref="DeltaLoggerConstants"/>); blocks of data files
    /// use none, AT commands use "AT+" and "+".
    /// </remarks>
    public abstract class DeltaCommand : INotifyPropertyChanged
    {
        private const string NAME_SEPARATOR = "=";
        private const char FIELD_SEPARATOR = ',';

        private readonly List<FieldBase> m_Fields = new List<FieldBase>();
        /// <summary>
        /// Commands are volatile unless a subclass clears this.
        /// </summary>
        private bool m_IsVolatile = true;

        /// <summary>
        /// Raised when a property of the command changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised after a reply has been parsed successfully.
        /// </summary>
        public event EventHandler<CommandParsedEventArgs> Parsed;

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string CommandPrefix { get; private set; }

        /// <summary>
        /// Gets the prefix of a sent command line.
        /// </summary>
        public string SendPrefix { get; private set; }

        /// <summary>
        /// Gets the prefix of a reply line.
        /// </summary>
        public string ReceivePrefix { get; private set; }

        /// <summary>
        /// Gets the fields of the command, in their order on the command line.
        /// </summary>
        public List<FieldBase> Fields
        {
            get { return m_Fields; }
        }

        /// <summary>
        /// Gets or sets whether the command can only be queried and parsed, never set.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets whether the logger's value may change by itself, so that it must be read again.
        /// </summary>
        public bool IsVolatile
        {
            get { return m_IsVolatile; }
            set { m_IsVolatile = value; }
        }

        /// <summary>
        /// Initializes a command.
        /// </summary>
        /// <param name="strCommandPrefix">The name of the command.</param>
        /// <param name="strSendPrefix">The prefix of a sent line (normally #).</param>
        /// <param name="strReceivePrefix">The prefix of a reply (normally d).</param>
        protected DeltaCommand(string strCommandPrefix, string strSendPrefix, string strReceivePrefix)
        {
            CommandPrefix = strCommandPrefix;
            SendPrefix = strSendPrefix;
            ReceivePrefix = strReceivePrefix;
        }

        /// <summary>
        /// Parses a reply into the fields; on success the fields' values are accepted and Parsed is raised.
        /// </summary>
        /// <param name="strCommand">The reply line.</param>
        /// <param name="error">The report of the parse: ValidCommandReport on success.</param>
        public bool Parse(string strCommand, out CommandFormatErrorReport error)
        {
            bool result = OnParse(strCommand, out error);
            if (result)
            {
                // Values are accepted before Parsed is raised, so handlers see every field as
                // unchanged.
                AcceptChanges();
                if (Parsed != null)
                {
                    Parsed(this, new CommandParsedEventArgs(strCommand));
                }
            }
            return result;
        }

        /// <summary>
        /// Parses a reply into the fields.
        /// </summary>
        public bool Parse(string strCommand)
        {
            CommandFormatErrorReport error;
            return Parse(strCommand, out error);
        }

        /// <summary>
        /// Parses a reply of the form {ReceivePrefix}{Name}={f0},{f1},... into the fields.
        /// </summary>
        protected virtual bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            try
            {
                // CR/LF are dropped here, so a trailing "\r\n" never reaches the last field.
                string line = strCommand.TrimEnd('\r', '\n');
                // Checked first, so a reply to another command is reported as WrongPrefix rather
                // than as a count error.
                if (!StartsWith(line))
                {
                    error = new WrongPrefixErrorReport(strCommand, this);
                    return false;
                }
                string body = RemovePrefix(line);
                // An empty body is zero tokens only for a field-less command; otherwise Split
                // returns one empty token, so a one-field command reads "" as its value.
                List<string> tokens = body.Length == 0 && Fields.Count == 0 ? new List<string>() : body.Split(FIELD_SEPARATOR).ToList();
                // Exactly one extra empty token is dropped: "dECHO=1," parses for one field,
                // "dECHO=1,," does not.
                if (tokens.Count == Fields.Count + 1 && tokens[tokens.Count - 1].Length == 0)
                {
                    tokens.RemoveAt(tokens.Count - 1);
                }
                if (tokens.Count != Fields.Count)
                {
                    // Arguments are received, then expected.
                    error = new ParameterCountErrorReport(strCommand, this, tokens.Count, Fields.Count);
                    return false;
                }
                for (int i = 0; i < tokens.Count; i++)
                {
                    // Fields are parsed in order; the first failure stops the loop and reports its
                    // zero-based index.
                    if (!Fields[i].Parse(tokens[i]))
                    {
                        error = new InvalidParameterErrorReport(strCommand, this, i);
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including one from a null line, becomes a format report instead
                // of escaping.
                error = new InvalidFormatErrorReport(strCommand, this);
                return false;
            }
            error = new ValidCommandReport();
            return true;
        }

        /// <summary>
        /// Formats the command line to send.
        /// </summary>
        public virtual string ToString(CommandFormat format)
        {
            // A read-only command is never set, whatever form is asked for.
            if (IsReadOnly)
            {
                format = CommandFormat.Query;
            }
            List<string> tokens = new List<string>();
            foreach (FieldBase field in Fields)
            {
                FieldPriority priority = field.Priority;
                // ReadOnly fields are never sent; a query sends only Always fields.
                if (priority == FieldPriority.ReadOnly || (format == CommandFormat.Query && priority != FieldPriority.Always))
                {
                    continue;
                }
                // In ChangesOnly form every field except Always and AlwaysNeverQuery is written
                // short; in Normal form only OnlyWhenChanged fields are.
                bool changesOnly = (format == CommandFormat.ChangesOnly && priority != FieldPriority.Always && priority != FieldPriority.AlwaysNeverQuery)
                    || (format == CommandFormat.Normal && priority == FieldPriority.OnlyWhenChanged);
                tokens.Add(field.ToString(changesOnly));
            }
            string line = SendPrefix + CommandPrefix;
            // With no tokens no "=" is written, e.g. "#LI".
            if (tokens.Count > 0)
            {
                line += NAME_SEPARATOR + string.Join(FIELD_SEPARATOR.ToString(), tokens);
            }
            return line;
        }

        /// <summary>
        /// Formats the command line to send, in the Normal form.
        /// </summary>
        public override string ToString()
        {
            return ToString(CommandFormat.Normal);
        }

        /// <summary>
        /// Whether a reply belongs to this command.
        /// </summary>
        public virtual bool VerifyResponse(string a_Data)
        {
            // Null is not a reply; CR/LF are trimmed as in OnParse.
            return a_Data != null && StartsWith(a_Data.TrimEnd('\r', '\n'));
        }

        /// <summary>
        /// Whether the name of a command is this command's name.
        /// </summary>
        public virtual bool VerifyPrefix(string prefixToCheck)
        {
            // Ordinal, case-sensitive compare of the name alone, without either prefix.
            return prefixToCheck == CommandPrefix;
        }

        /// <summary>
        /// Takes the fields' current values as the logger's values.
        /// </summary>
        public void AcceptChanges()
        {
            foreach (FieldBase field in Fields)
            {
                field.AcceptChanges();
            }
        }

        /// <summary>
        /// Whether a field has changed since its value was accepted.
        /// </summary>
        protected virtual bool HasChanged()
        {
            return Fields.Any(p => p.IsChanged);
        }

        /// <summary>
        /// Whether the line starts with the receive prefix and the name of this command.
        /// </summary>
        protected bool StartsWith(string strCommand)
        {
            string head = ReceivePrefix + CommandPrefix;
            // The head matches only when followed by "=" or the end of the line: for name "LOG",
            // "dLOG=1" matches and "dLOGX=1" does not.
            return strCommand.StartsWith(head, StringComparison.Ordinal)
                && (strCommand.Length == head.Length || strCommand.Substring(head.Length).StartsWith(NAME_SEPARATOR, StringComparison.Ordinal));
        }

        /// <summary>
        /// Returns the fields' part of a line, after the receive prefix, the name and "=".
        /// </summary>
        protected string RemovePrefix(string strCommand)
        {
            // Math.Min keeps a line holding only prefix and name from throwing; the body is then
            // empty.
            int start = Math.Min(strCommand.Length, (ReceivePrefix + CommandPrefix + NAME_SEPARATOR).Length);
            return strCommand.Substring(start);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Data of the Parsed event: the line that was parsed.
    /// </summary>
    public class CommandParsedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the parsed line.
        /// </summary>
        public string Command { get; private set; }

        public CommandParsedEventArgs(string command)
        {
            Command = command;
        }
    }

    /// <summary>
    /// A command of a numbered item (channel, totaliser, output...): its name is the prefix followed by the number.
    /// </summary>
    public abstract class NumberedCommand : DeltaCommand
    {
        /// <summary>
        /// E.g. prefix "X" and number 2 give the name "X2".
        /// </summary>
        protected NumberedCommand(string strCommandPrefix, int intNumber)
            : base(strCommandPrefix + intNumber, DeltaLoggerConstants.COMMAND_SEND_CHAR, DeltaLoggerConstants.COMMAND_RESPONSE_CHAR)
        {
        }
    }

    /// <summary>
    /// A command of one channel: its name is the prefix followed by the channel's letter.
    /// </summary>
    public abstract class ChannelIndexCommand : DeltaCommand
    {
        protected ChannelIndexCommand(string strCommandPrefix, ChannelIndex channelIndex)
            : base(strCommandPrefix + channelIndex, DeltaLoggerConstants.COMMAND_SEND_CHAR, DeltaLoggerConstants.COMMAND_RESPONSE_CHAR)
        {
        }
    }
}
