/*
 * Reads a log data file through the FileRead command and turns its content lines into
 * DeltaDataBlock and DeltaEventBlock lists via DeltaFile. Parse(data, size, path) rebuilds a full
 * reply string so the normal command parsing path runs, and OnParse then re-encodes the lines and
 * decodes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Logger.DeltaSeries.Additions;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Reads a log data file from the logger and decodes its data and event blocks.
    /// </summary>
    public class ReadLogDataFile : FileRead
    {
        private List<DeltaDataBlock> m_datablocks = new List<DeltaDataBlock>();
        private List<DeltaEventBlock> m_eventblocks = new List<DeltaEventBlock>();

        public List<DeltaDataBlock> Datablocks
        {
            get
            {
                return m_datablocks;
            }
        }

        public List<DeltaEventBlock> Eventblocks
        {
            get
            {
                return m_eventblocks;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ReadLogDataFile class
        /// </summary>
        public ReadLogDataFile(string strPath) : base(strPath)
        {           
        }

        public void SetDataBlocks(DeltaFile file)
        {
            // Takes the file's own lists, not copies, so the command and the DeltaFile share the
            // same list objects afterwards.
            m_datablocks = file.DataBlocks;
            m_eventblocks = file.EventBlocks;
            this.AcceptChanges();          
        }

        public bool Parse(string a_strData, int a_intSize , string a_strFilePath)
        {
            CommandFormatErrorReport l_error = null;
            // Builds the receive prefix, 'FRD', '=', the path, ',', the size, a CRLF and then the
            // data, matching the header-plus-lines form that FileRead.OnParse expects.
            string l_command = string.Format("{0}{1}{2}{3},{4}\r\n{5}", this.ReceivePrefix, this.CommandPrefix, "=", a_strFilePath, a_intSize, a_strData);

            return Parse(l_command, out l_error);
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {            
            bool l_valid= true;
            

            try
            {
                if (base.OnParse(strCommand, out error))
                {
                    // Blocks from any earlier parse are dropped before decoding.
                    m_datablocks.Clear();
                    m_eventblocks.Clear();
                    try
                    {
                        // Windows-1252 encodes each character as a single byte, and characters
                        // 176–239 keep their codes, which DecodeValue needs for values 64–127.
                        Encoding l_windowsEncoding = Encoding.GetEncoding(1252);

                        //Joins all the lines together, but now extracts the line feeds 
                        //and replaces them with the corrent control codes.
                        List<byte> l_data = new List<byte>();
                        foreach (string line in Lines)
                        {
                        
                            // Each line gets CRLF again because DeltaFile uses CR and LF to end
                            // header and footer text.
                            l_data.AddRange(l_windowsEncoding.GetBytes(line + "\r\n"));                                              
                        }


                        // A corrupt footer throws here and is caught below as an invalid format.
                        DeltaFile l_file = new DeltaFile(l_data, (int)this.FileSize.Value);
                        m_datablocks.AddRange(l_file.DataBlocks);
                        m_eventblocks.AddRange(l_file.EventBlocks);

                        if (m_datablocks.Count == 0)
                        {
                            // Event blocks alone do not make the file valid, and the error report
                            // is left as the header parse set it.
                            l_valid = false;
                        }
                    }
                    catch
                    {
                        error = new InvalidFormatErrorReport(strCommand, this);
                        l_valid = false;
                    }

                    
                }
                else
                {
                    l_valid = false;
                }
            }
            catch
            {
                l_valid = false;
                error = new InvalidFormatErrorReport(strCommand, this);
            }


            

            return l_valid;
        }
    }
}
