/*
 * Converts floats to and from a packed hex string. Encoding appends the text that
 * DeltaFile.EncodeToFloat21Hex gives for each value. Decoding reads six hex characters at a time
 * as three bytes, adds a zero top byte, and passes the 32-bit integer to
 * DeltaFile.CompressedTo32bitFloat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class ProfileValueEncoding
    {
        public static string EncodeValues(IEnumerable<float> values)
        {
            StringBuilder r_String = new StringBuilder();
            foreach (var m_Value in values)
            {
                r_String.Append(DeltaFile.EncodeToFloat21Hex(m_Value));
            }
            return r_String.ToString();
        }
        public static string EncodeValue(float value)
        {
            return DeltaFile.EncodeToFloat21Hex(value);
        }
        public static float[] DecodeValues(string characters)
        {
            List<float> values = new List<float>();
            // Only whole six-character groups are read, so any shorter tail is dropped: 14
            // characters give two values and the last two characters are ignored. A non-hex pair
            // makes byte.Parse throw.
            for (int i = 0; i + 5 < characters.Length; i += 6)
            {
                List<byte> returnBytes = new List<byte>() 
                { 
                     byte.Parse(characters.Substring(i, 2), System.Globalization.NumberStyles.HexNumber),
                    byte.Parse(characters.Substring(i+2, 2), System.Globalization.NumberStyles.HexNumber),
                    byte.Parse(characters.Substring(i+4, 2), System.Globalization.NumberStyles.HexNumber),
                    0
                };
                // BitConverter uses the machine's byte order, so on a little-endian machine the
                // first hex pair becomes the lowest byte and the zero pad becomes the highest.
                UInt32 intVal = BitConverter.ToUInt32(returnBytes.ToArray(), 0);
                values.Add(DeltaFile.CompressedTo32bitFloat(intVal));
            }
            return values.ToArray();
        }
    }

}
