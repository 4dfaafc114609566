/*
 * Holds values in the logger's 21-bit float format, and a profile field that carries such a value
 * or none. On construction, Float21 passes each value through the 21-bit encoder and back, so it
 * holds only numbers the format can represent. Implicit conversions let it stand in for a float.
 * FieldNullableFloat21 writes and reads the value as six hex characters or as three characters of
 * seven bits each, with the all-ones 21-bit code meaning no value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Additions;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A value in the logger's 21-bit float format (sign bit 20, 6-bit exponent, 14-bit mantissa).
    /// </summary>
    public struct Float21 : IConvertible
    {
        private readonly float m_Value;

        public Float21(float value)
        {
            // Rounding through EncodeToFloat21 and CompressedTo32bitFloat means two floats that
            // encode to the same code become equal Float21 values.
            m_Value = DeltaFile.CompressedTo32bitFloat(DeltaFile.EncodeToFloat21(value));
        }

        public static implicit operator float(Float21 value)
        {
            return value.m_Value;
        }

        public static implicit operator Float21(float value)
        {
            return new Float21(value);
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }

        #region IConvertible
        /// <summary>
        /// Every IConvertible member except ToSingle and GetTypeCode forwards to the float boxed by
        /// this property.
        /// </summary>
        private IConvertible Float { get { return m_Value; } }
        public TypeCode GetTypeCode() { return TypeCode.Single; }
        public bool ToBoolean(IFormatProvider provider) { return Float.ToBoolean(provider); }
        public byte ToByte(IFormatProvider provider) { return Float.ToByte(provider); }
        public char ToChar(IFormatProvider provider) { return Float.ToChar(provider); }
        public DateTime ToDateTime(IFormatProvider provider) { return Float.ToDateTime(provider); }
        public decimal ToDecimal(IFormatProvider provider) { return Float.ToDecimal(provider); }
        public double ToDouble(IFormatProvider provider) { return Float.ToDouble(provider); }
        public short ToInt16(IFormatProvider provider) { return Float.ToInt16(provider); }
        public int ToInt32(IFormatProvider provider) { return Float.ToInt32(provider); }
        public long ToInt64(IFormatProvider provider) { return Float.ToInt64(provider); }
        public sbyte ToSByte(IFormatProvider provider) { return Float.ToSByte(provider); }
        public float ToSingle(IFormatProvider provider) { return m_Value; }
        public string ToString(IFormatProvider provider) { return Float.ToString(provider); }
        public object ToType(Type conversionType, IFormatProvider provider) { return Float.ToType(conversionType, provider); }
        public ushort ToUInt16(IFormatProvider provider) { return Float.ToUInt16(provider); }
        public uint ToUInt32(IFormatProvider provider) { return Float.ToUInt32(provider); }
        public ulong ToUInt64(IFormatProvider provider) { return Float.ToUInt64(provider); }
        #endregion
    }

    /// <summary>
    /// An optional Float21 value of a profile: six hex characters or three 7-bit characters.
    /// A value not set is sent with all its bits set.
    /// </summary>
    public class FieldNullableFloat21 : Field<Float21?>
    {
        private const uint NULL_VALUE = 0x1FFFFF;
        private const string NULL_HEX = "FFFFFF";
        private readonly Float21DataType m_DataType;

        public FieldNullableFloat21(Float21DataType dataType)
        {
            m_DataType = dataType;
        }

        protected override string OnToString()
        {
            if (m_DataType == Float21DataType.HexCharacters)
            {
                return Value.HasValue ? DeltaFile.EncodeToFloat21Hex(Value.Value) : NULL_HEX;
            }
            // In character form the 21-bit code is cut into three 7-bit groups, least significant
            // first. Groups 0 to 63 become characters 48 to 111, and groups 64 to 127 become
            // characters 176 to 239. For example, code 5 gives "500", and the empty value 0x1FFFFF
            // gives three characters numbered 239.
            uint code = Value.HasValue ? DeltaFile.EncodeToFloat21(Value.Value) : NULL_VALUE;
            char[] chars = new char[3];
            for (int i = 0; i < 3; i++)
            {
                uint bits = (code >> (7 * i)) & 0x7F;
                chars[i] = (char)(bits < 64 ? bits + 48 : bits + 112);
            }
            return new string(chars);
        }

        protected override bool OnParse(string strField)
        {
            if (m_DataType == Float21DataType.HexCharacters)
            {
                uint hex;
                if (strField.Length != 6 || !uint.TryParse(strField, System.Globalization.NumberStyles.HexNumber, null, out hex))
                {
                    return false;
                }
                // This is checked after the hex test, so "ffffff" in lower case also means no
                // value; any other text is decoded by ProfileValueEncoding, taking its first
                // value.
                if (strField.ToUpperInvariant() == NULL_HEX)
                {
                    Value = null;
                    return true;
                }
                Value = ProfileValueEncoding.DecodeValues(strField)[0];
                return true;
            }
            // Only characters the writer can produce pass this test: 48 to 111 and 176 to 239.
            if (strField.Length != 3 || strField.Any(c => c < 48 || c > 239 || (c > 111 && c < 176)))
            {
                return false;
            }
            List<byte> bytes = strField.Select(c => (byte)c).ToList();
            uint code = 0;
            // The groups are read back from the last character, which holds the most significant
            // bits, shifting seven bits per step.
            for (int i = 2; i >= 0; i--)
            {
                code = (code << 7) | (uint)(bytes[i] < 112 ? bytes[i] - 48 : bytes[i] - 112);
            }
            Value = code == NULL_VALUE ? (Float21?)null : DeltaFile.CompressedTo32bitFloat(code);
            return true;
        }
    }
}
