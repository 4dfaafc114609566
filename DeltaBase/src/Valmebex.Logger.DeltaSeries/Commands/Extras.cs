/*
 * Keeps two unit settings in a device file named EXTRAS.TXT, one field per line. Queries are sent
 * as a FileRead of that file. Writes go out as a FileWriteString whose Lines text is rebuilt from
 * the fields just before sending. Parsing accepts either reply form and fills the fields line by
 * line in order, so the order of the fields matches the order of the lines in the file.
 */
using System;
using System.Linq;
using System.Text;
using Valmebex.Logger.DeltaSeries.Fields;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class Extras : DeltaCommand, IFileSystemCommand
    {
        #region Constants
        private const string m_filename = "EXTRAS.TXT";
        #endregion

        #region Fields
        private FileRead m_readfile;
        private FileWriteString m_writefile;
        #endregion

        #region Properties
        public FieldUnits Digital1FCALUnits
        { get { return (FieldUnits)this.Fields[0]; } }
        public FieldUnits Digital2FCALUnits
        { get { return (FieldUnits)this.Fields[1]; } }
        #endregion

        public Extras(string strSendPrefix, string strReceivePrefix)
            : base(m_filename, strSendPrefix, strReceivePrefix)
        {
            this.IsVolatile = false;
            this.m_readfile = new FileRead(m_filename);
            this.m_writefile = new FileWriteString(strSendPrefix, strReceivePrefix, m_filename);
            // Both inner commands point at the same file. CommandPrefix here is the file name
            // passed to the base constructor.
            this.m_readfile.FilePath.Value = this.CommandPrefix;
            this.m_readfile.AcceptChanges();
            this.m_writefile.FilePath.Value = this.CommandPrefix;
            this.m_writefile.AcceptChanges();

            // Both unit fields default to Rainfall and use Always priority.
            this.Fields.Add(new FieldUnits(DataUnitsEnum.Rainfall) { Priority = FieldPriority.Always });
            this.Fields.Add(new FieldUnits(DataUnitsEnum.Rainfall) { Priority = FieldPriority.Always });


        }
        /// <summary>
        /// Joins each field's text with CRLF, then trims the final CRLF. For example, fields "A"
        /// and "B" give "A\r\nB". With no fields, the Length -= 2 step would throw, but the
        /// constructor always adds two.
        /// </summary>
        private void UpdateWriteCommand()
        {
            string r_strLines = 
                Enumerable.Aggregate<FieldBase, StringBuilder, string>(
                    this.Fields, new StringBuilder(), (s, p) => s.Append(p.ToString(false) + "\r\n"), p => { p.Length -= 2; return p.ToString(); });
            this.m_writefile.Lines.Value = r_strLines;
        }


        /// <summary>
        /// Tries the write form first and falls back to the read form. It fails if neither parses,
        /// and any exception becomes InvalidFormatErrorReport. Success only requires that the error
        /// is not InvalidParameterErrorReport, so a null error or another report type still returns
        /// true.
        /// </summary>
        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            try
            {
                if (this.m_writefile.Parse(strCommand, out error))
                {
                    if (this.m_writefile.Lines.Value != "")
                    {
                        // Splitting on CR and LF with empty entries removed turns CRLF pairs and
                        // blank lines into no extra entries.
                        error = this.ParseLines(this.m_writefile.Lines.Value.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries), strCommand);
                    }
                }
                else
                {
                    if (!this.m_readfile.Parse(strCommand, out error))
                    {
                        error = new InvalidParameterErrorReport(strCommand, this, -1);
                        return false;
                    }
                    if (this.m_readfile.Lines.Count >= 1)
                    {
                        error = this.ParseLines(this.m_readfile.Lines.ToArray(), strCommand);
                    }
                }
            }
            catch
            {
                error = new InvalidFormatErrorReport(strCommand, this);
                return false;
            }
            return !(error is InvalidParameterErrorReport);
        }
        /// <summary>
        /// Parses min(field count, line count) entries. Extra lines are ignored, and fields with no
        /// line keep their values. Returns a report naming the first index that fails, or null if
        /// none fails.
        /// </summary>
        private CommandFormatErrorReport ParseLines(string[] lines, string fullCommand)
        {
            for (int i = 0; i < this.Fields.Count && i < lines.Count(); i++)
            {
                if (!this.Fields[i].Parse(lines[i]))
                {
                    return new InvalidParameterErrorReport(fullCommand, this, i);
                }
            }
            return null;
        }
        /// <summary>
        /// Before a write is formatted, the Lines text is rebuilt so it reflects the current field
        /// values.
        /// </summary>
        public override string ToString(CommandFormat format)
        {
            if (format == CommandFormat.Query)
            {
                return this.m_readfile.ToString(CommandFormat.Query);
            }
            else
            {
                this.UpdateWriteCommand();
                return this.m_writefile.ToString(CommandFormat.Normal);
            }
        }
        /// <summary>
        /// A reply counts only if the matching inner command accepts it and it also contains the
        /// file name. The write form is checked before the read form.
        /// </summary>
        public override bool VerifyResponse(string a_Data)
        {
            bool r_verified = this.m_writefile.VerifyResponse(a_Data) && a_Data.Contains(m_filename);
            if (!r_verified)
            {
                r_verified = this.m_readfile.VerifyResponse(a_Data) && a_Data.Contains(m_filename);
            }
            return r_verified;
        }
        public override bool VerifyPrefix(string prefixToCheck)
        {
            return this.m_readfile.VerifyPrefix(prefixToCheck) || this.m_writefile.VerifyPrefix(prefixToCheck);
        }

        #region IFileSystemCommand members
        public string FilePath
        {
            get { return Extras.m_filename; }
        }
        #endregion
    }
}
