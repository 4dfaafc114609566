/*
 * Describes the file-read command (prefix FRD, sent with '#', answered with 'd'). Its fields are a
 * file path and a size, and its reply carries the file contents as extra lines after the header.
 * OnParse hands the first line to the base command parser and keeps the rest in Lines for
 * subclasses such as ReadLogDataFile.
 */
using System;
using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class FileRead : DeltaCommand
    {        
        public new static string FILEREAD_PREFIX = "FRD";
        private List<String> lines = new List<String>();

        public FieldString FilePath
        {
            get
            {
                return Fields[0] as FieldString;
            }
        }

        public FieldUInt32 FileSize
        {
            get
            {
                return Fields[1] as FieldUInt32;
            }
        }

        public List<String> Lines
        {
            get
            {
                return lines;
            }
            set
            {
                lines = value;
            }
        }

        public FileRead(string strFilePath)
            : base(FILEREAD_PREFIX, "#", "d")
        {
            this.Fields.Add(new FieldString(strFilePath));
            this.Fields.Add(new FieldUInt32());
            // The path is marked FieldPriority.Always, while the size field starts from its
            // default.
            this.FilePath.Priority = FieldPriority.Always;
        }


        /// <summary>
        /// Parse 
        /// FRD #"c:\deltaportable.data\test\7-10-13_1-13PM.BIN\sys",3462
        /// </summary>
        /// <param name="strCommand"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
           error = new ValidCommandReport();
            bool l_blnValid = true;
          
            try {
                // CR characters are removed before splitting on LF, so CRLF and LF endings give
                // the same lines; a trailing newline leaves an empty last entry.
                String[] l_fields = strCommand.Replace("\r", "").Split(new String[] { "\n" }, StringSplitOptions.None);           
                
                //std header parsing
                if ((l_blnValid = base.OnParse(l_fields[0], out error)))
                {
                    // Lines is only refreshed when the header parses; on failure it keeps its
                    // previous contents.
                    Lines.Clear();
                    for (int i = 1; i < l_fields.Length; i++)
                    {                    
                            // Every occurrence of "$0" is removed from each content line.
                            Lines.Add(l_fields[i].Replace("$0", ""));                                        
                    }                                       
                   
                }
               }
            catch (Exception)
            {
                // Any exception, such as one from a null command string, yields an
                // InvalidFormatErrorReport and a false result.
                l_blnValid = false;
                error = new InvalidFormatErrorReport(strCommand, this);
            }
            
            return l_blnValid;
        }

        public override string ToString(CommandFormat format)
        {
            return base.ToString(format);
        }
    }
}
