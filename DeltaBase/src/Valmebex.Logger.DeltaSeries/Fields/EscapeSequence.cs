using System.Text;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Escapes the characters that carry meaning in a command line ('$', ',', '=', CR, LF) inside a text field.
    /// '$' is the escape character: "$0" is the empty string, "$" followed by two hex digits is that character.
    /// </summary>
    public static class EscapeSequence
    {
        /// <summary>
        /// Each of these is written as '$' and two upper-case hex digits: ',' becomes "$2C", CR
        /// "$0D". '$' is in the list, so a literal '$' survives the round trip.
        /// </summary>
        private const string ESCAPED_CHARACTERS = "$,=\r\n";

        /// <summary>
        /// Replaces each protocol character of the text by its escape sequence.
        /// </summary>
        public static string AddEscapedCharacters(string text)
        {
            StringBuilder result = new StringBuilder();
            // Empty text gives an empty result, not "$0"; null throws.
            foreach (char c in text)
            {
                if (ESCAPED_CHARACTERS.IndexOf(c) >= 0)
                {
                    result.AppendFormat("${0:X2}", (int)c);
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Replaces each escape sequence of the text by the character it stands for.
        /// </summary>
        public static string RemoveEscapedCharacters(string text)
        {
            // Only the whole text "$0" means empty. Inside longer text "$0" is decoded only when
            // another hex digit follows.
            if (text == "$0")
            {
                return string.Empty;
            }
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int code;
                // A '$' needs two more characters that parse as hex. Otherwise it is copied as is.
                if (text[i] == '$' && i + 2 < text.Length
                    && int.TryParse(text.Substring(i + 1, 2), System.Globalization.NumberStyles.HexNumber, null, out code))
                {
                    result.Append((char)code);
                    i += 2;
                }
                else
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }
    }
}
