/*
 * Decodes a logger download, given as raw bytes, into data blocks of float samples and event
 * blocks of timestamps, and encodes floats into the logger's 21-bit format. The constructor runs
 * DecompressBytes at once, which scans byte by byte. A header prefix starts a block, a footer
 * prefix closes the current data block, and other non-CR/LF bytes are decoded as 3-character
 * samples or 4-character events, depending on which kind of header came last. Each character
 * carries 7 bits through DecodeValue, and 21-bit values become floats through
 * CompressedTo32bitFloat. Problems are reported through the static AddErrorMessage event, which
 * all instances share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.ErrorReporting;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class DeltaFile
    {
        public delegate void HeaderErrorEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Static, so a handler receives messages from every DeltaFile; the message text is passed
        /// as the sender argument, not inside the EventArgs.
        /// </summary>
        public static event HeaderErrorEventHandler AddErrorMessage;
        

        public List<DeltaDataBlock> DataBlocks            
        {
            get
            {
                return m_dataBlocks;
            }
        }

        public List<DeltaEventBlock> EventBlocks
        {
            get
            {
                return m_eventBlocks;
            }
        }
        
        private int m_intfilesize;
        private bool m_blnValidFile;
        private List<DeltaDataBlock> m_dataBlocks = new List<DeltaDataBlock>();
        private List<DeltaEventBlock> m_eventBlocks = new List<DeltaEventBlock>();
        private Exception m_DecompressError;

        public DeltaFile(List<byte> bytes, int a_intfilesize)
        {
                m_intfilesize = a_intfilesize;
                // Blocks are parsed during construction, so DataBlocks and EventBlocks are
                // complete once the constructor returns, and an exception from a corrupt footer
                // propagates out of it.
                m_blnValidFile = DecompressBytes(bytes);
        }

        /// <summary>
        /// Takes a floating point value and encodes it to the format stored in the logger.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A uint encoding the input float.</returns>
        public static UInt32 EncodeToFloat21(float value)
        {
            uint l_result = 0;
            uint l_originalFloat = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);

            // Unbiased IEEE exponent taken from bits 23–30; -127 means the float is zero or
            // subnormal.
            int l_floatExponent = (((int)l_originalFloat >> 23) & 0xFF) - 127;

            //Handle underflow of 32 bit float for 0 value
            if (l_floatExponent == -127)
            {
                l_result = 0;
            }
            //handle underflows of out logger limitations
            else if (l_floatExponent < -30)
            {
                if (value < 0)
                {
                    value = -value;
                }

                // Below 2^-30 the logger stores an unnormalized mantissa in units of 2^-44
                // (2^-30/16384, as decoded in CompressedTo32bitFloat), so the magnitude is scaled
                // by 2^44 and truncated; the sign is added separately below.
                value *= 17592186044416.0f;
                l_result = (uint)(value);
            }
            //handle overflows of our logger limitations
            else if (l_floatExponent > 31)
            {
                // 0xFC000 is exponent field 0x3F with a zero mantissa, which
                // CompressedTo32bitFloat decodes as float.MaxValue.
                l_result = 0xFC000;
            }
            //any sane number gets translated here
            else
            {
                // Layout: sign at bit 20, biased exponent (exponent + 31, so 1–62) at bits 14–19,
                // mantissa at bits 0–13. For example, -2.5f has exponent 1 and mantissa bits
                // 0x1000, so 32<<14 | 0x1000 | 1<<20 = 0x181000.
                l_result = (uint)(l_floatExponent + 31) << 14;
                // Keeps the 14 most significant of the float's 23 mantissa bits; the lower 9 are
                // truncated, not rounded.
                l_result |= (l_originalFloat >> 9) & 0x3FFF;
            }

            //add in the sign bit
            if ((l_originalFloat & 0x80000000) != 0)
            {
                // Applied after every branch, so -0.0f encodes as 0x100000.
                l_result |= (1 << 20);
            }

            return l_result;
        }

        /// <summary>
        /// Encodes a float and returns a 6 digit hex string.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>The hex string stored in the logger's memory.</returns>
        public static string EncodeToFloat21Hex(float value)
        {
            uint l_compressedValue = EncodeToFloat21(value);
            // On a little-endian host this reverses the three low bytes. For example, 0x07C000
            // (1.0f) gives bytes 00 C0 07, which are rearranged to 07 C0 00, and the resulting
            // string is 00C007.
            List<byte> l_fixedBytes = new List<byte>(BitConverter.GetBytes(l_compressedValue));
            l_fixedBytes.RemoveAt(3);
            l_fixedBytes.Reverse();
            l_fixedBytes.Insert(3, 0);
            l_compressedValue = BitConverter.ToUInt32(l_fixedBytes.ToArray(), 0);
            
            return l_compressedValue.ToString("X6");
        }

        /// <summary>
        /// Encodes the floating value to a string of four ASCII characters.
        /// </summary>
        /// <param name="value">The value to encode.</param>
        /// <returns>A string of the encoded bytes as ASCII characters.</returns>
        public static string EncodeToFloat21ASCII(float value)
        {
            uint l_compressedValue = EncodeToFloat21(value);
            // All four bytes of the encoded value become characters, least significant first on a
            // little-endian host; Encoding.ASCII turns bytes above 127 into '?'.
            return Encoding.ASCII.GetString(BitConverter.GetBytes(l_compressedValue)); 
        }

        /// <summary>
        /// Decode three bytes starting at index into a float.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static float DecodeFloat(List<byte> data, int index)
        {
            // Three 7-bit characters supply the 21 bits of one compressed float.
            UInt32 l_compressedValue = DecodeValue(data, index, 3);
            return CompressedTo32bitFloat(l_compressedValue);
        }

        public static float CompressedTo32bitFloat(UInt32 compressedValue)
        {
            // Bits 14–19 hold the biased exponent and bit 20 the sign; bits 0–13 are the mantissa
            // kept below.
            UInt32 l_exponent = (compressedValue >> 14) & 0x3F;
            UInt32 l_sign = (compressedValue) & 0x100000;

            compressedValue = compressedValue & 0x3FFF;

            float l_mantissa = (float)compressedValue;

            // Exponent 0 gives mantissa × 2^-30/16384 with no implicit leading 1, and 0x3F gives
            // float.MaxValue. Otherwise the result is (1 + mantissa/16384) × 2^(exponent-31); for
            // example, exponent 32 and mantissa 4096 give 1.25 × 2 = 2.5.
            if (l_exponent == 0)
            {
                //unnormalize data
                l_mantissa *= ((float)Math.Pow(2, -30) / 16384);
            }
            else if (l_exponent == 0x3F)
            {
                //overflow to float max
                l_mantissa = float.MaxValue;
            }
            else
            {
                //normalize data
                l_mantissa = (1 + (l_mantissa/16384.0f)) * ((float)Math.Pow(2, ((float)l_exponent - 31)));
            }

            // The sign is applied last, so a stored negative zero decodes to -0.0f.
            return (l_sign == 0) ? l_mantissa : -l_mantissa;
        }

        /// <summary>
        /// Characters are read from last to first, so the first character supplies the lowest 7
        /// bits; for example, bytes '1','0','0' decode to 1. Bytes 48–111 map to 0–63 and bytes
        /// 176–239 to 64–127. Reading past the end of the list throws ArgumentOutOfRangeException,
        /// which DecompressBytes catches.
        /// </summary>
        private static UInt32 DecodeValue(List<byte> arBytes, int index, int count)
        {
            UInt32 l_value = 0;
            for (int i = index + (count - 1); i >= index; i--)
            {
                //Make room for the next 7 bits.
                l_value <<= 7;

                //characters below 'p' are offset from '0', the others from 176 - 64.
                if (arBytes[i] < 112)
                {
                    l_value |= (byte)(arBytes[i] - 48);
                }
                else
                {
                    l_value |= (byte)(arBytes[i] - 176 + 64);
                }
            }
            return l_value;
        }

        /// <summary>
        /// Decipher from Ascii bytes into data and event blocks.
        /// </summary>
        /// <param name="bytes"></param>
        private bool DecompressBytes(List<byte> bytes)
        {
            //create dummy blocks
            DeltaDataBlock l_currentDataBlock = new DeltaDataBlock(new DataBlockHeader());
            // These starting blocks are never added to the result lists, so values that appear
            // before any header are decoded and then discarded; they also supply the prefix
            // characters compared below.
            DeltaEventBlock l_currentEventBlock = new DeltaEventBlock(new EventBlockHeader());

            // Chooses how plain characters are decoded: set by a data header, cleared by an event
            // header, and false before any header.
            bool l_blnIsData = false;

            for (int i = 0; i < bytes.Count; i++)
            {
                //check to see if we start a data header
                if (bytes[i] == l_currentDataBlock.Header.CommandPrefix[0])
                {
                    l_currentDataBlock = new DeltaDataBlock(new DataBlockHeader());//start a new header
                    l_blnIsData = true;
                    // Returns the index of the line terminator (or Count), so the loop's increment
                    // moves past it. The new block becomes current even if its header fails to
                    // parse, but it is only stored on success.
                    i = RetrieveDataHeader(bytes, m_dataBlocks, l_currentDataBlock, i);
                }

                //check to see if we are getting a footer
                if (i < bytes.Count)
                {
                    // A footer prefix applies to the most recent data block, even when an event
                    // header came after it.
                    if (bytes[i] == l_currentDataBlock.Footer.CommandPrefix[0])
                    {
                        i = RetrieveDataFooter(bytes, l_currentDataBlock, i);
                    }
                    

                    //check to see if we have a event header
                    if (i < bytes.Count)
                    {
                        if (bytes[i] == l_currentEventBlock.Header.CommandPrefix[0])
                        {
                            l_currentEventBlock = new DeltaEventBlock(new EventBlockHeader());
                            l_blnIsData = false;
                            i = RetrieveEventHeader(bytes, m_eventBlocks, l_currentEventBlock, i);
                        }
                        else if (i < bytes.Count && bytes[i] != 13 && bytes[i] != 10)
                        {
                            try
                            {
                                //data, event
                                if (l_blnIsData)
                                {
                                    float l_data = DecodeFloat(bytes, i);
                                    l_currentDataBlock.Values.Add(l_data);
                                    // Together with the loop increment, this advances past the
                                    // three characters just consumed.
                                    i += 2;
                                }
                                else
                                {
                                    // Four characters give 28 bits: bit 27 is the event flag, bits
                                    // 7–23 are whole seconds, and bits 0–6 are hundredths (0–127,
                                    // divided by 100). For example, 5 seconds and 25 hundredths
                                    // give a 5.25 s stamp.
                                    UInt32 l_data = DecodeValue(bytes, i, 4);
                                    UInt32 l_eventFlag = (l_data & 0x8000000) >> 27;
                                    UInt32 l_decimal = (l_data & 0x7F);
                                    float l_fractional = (float)l_decimal/100.0f;

                                    float l_time = (float) ((l_data & 0xFFFF80) >> 7) + l_fractional;

                                    EventStamp l_event = new EventStamp(TimeSpan.FromSeconds(l_time), (int)l_eventFlag);
                                    l_currentEventBlock.EventStamps.Add(l_event);

                                    i += 3;
                                }
                            }
                            catch (ArgumentOutOfRangeException)
                            {
                                // A value cut short by the end of the data is reported and
                                // skipped, and scanning resumes at the next byte.
                                if (AddErrorMessage != null)
                                {
                                    AddErrorMessage(Resources.String_FileIsCorrupted, new EventArgs());
                                }
                            }
                        }
                    }
                }
            }

            // The file counts as valid when at least one header parsed, even if some values were
            // lost.
            return m_eventBlocks.Count > 0 || m_dataBlocks.Count > 0;
        }

        private static int RetrieveEventHeader(List<byte> bytes, List<DeltaEventBlock> blocks, DeltaEventBlock eventBlock, int index)
        {
            // Header text runs from after the prefix to the next CR or LF and is rewrapped with a
            // leading "\"=" and a trailing comma for the header's parser. Only parameter-count
            // failures are reported; other failures drop the block without a message.
            index++;//skip the prefix
            string l_headerText = BytesToString(bytes, ref index, new char[]{'\r', '\n'});

            CommandFormatErrorReport error;
            if (eventBlock.Header.Parse("\"=" + l_headerText + ",", out error))
            {
                blocks.Add(eventBlock);
            }
            else if (error is ParameterCountErrorReport)
            {
                if (AddErrorMessage != null)
                {
                    AddErrorMessage(error.ReportText, new EventArgs());
                }
            }

            return index;
        }

        private static int RetrieveDataFooter(List<byte> bytes, DeltaDataBlock dataBlock, int index)
        {
            index++;//skip the prefix
            string l_footerText = BytesToString(bytes, ref index, new char[] { '\r', '\n' });
            // A footer that fails to parse throws, which stops DecompressBytes and the DeltaFile
            // constructor; ReadLogDataFile turns this into an InvalidFormatErrorReport.
            if (!dataBlock.Footer.Parse("*=" + l_footerText + ","))
            {
                throw new Exception("Corrupt file footer, failed to parse!");
            }

            return index;
        }

        /// <summary>
        /// Appends bytes as characters from index up to, but not including, the first termination
        /// character or the end of the list, leaving index on the terminator. Each byte maps to the
        /// char with the same code.
        /// </summary>
        public static string BytesToString(List<byte> bytes, ref int index, char[] terminationChars)
        {
            //get the text out
            string l_text = string.Empty;

            while(index < bytes.Count && !terminationChars.Contains(Convert.ToChar(bytes[index])))
            {
                l_text += Convert.ToChar(bytes[index]);
                index++;
            }

            return l_text;
        }

        public static string BytesToString(List<byte> bytes)
        {
            int l_index = 0;
            // With no termination characters, the whole list is converted.
            return BytesToString(bytes, ref l_index, new char[]{});
        }

        private static int RetrieveDataHeader(List<byte> bytes, List<DeltaDataBlock> blocks, DeltaDataBlock dataBlock, int index)
        {
            index++;//skip the prefix
            string l_headerText = BytesToString(bytes, ref index, new char[] { '\r', '\n' });

            CommandFormatErrorReport error;
           // This first parse only serves to report a time-interval error; the block is kept only
           // if the second parse below succeeds.
           dataBlock.Header.Parse("!=" + l_headerText, out error);

           if (error != null && error is HeaderTimeIntervalErrorReport && AddErrorMessage != null)
           {
               AddErrorMessage(error.ReportText, new EventArgs());
           }

           if(dataBlock.Header.Parse("!="+l_headerText, out error))
           {
               blocks.Add(dataBlock);
           }

           return index;
            
        }      
    }
}
