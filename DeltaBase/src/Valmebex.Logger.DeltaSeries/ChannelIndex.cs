namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// A logger channel, named on the wire by its letter (A, B, C, D, E, F, I, J...).
    /// </summary>
    public class ChannelIndex
    {
        private readonly string m_Letter;

        private ChannelIndex(string letter)
        {
            m_Letter = letter;
        }

        /// <summary>
        /// Gets the channel named by a letter.
        /// </summary>
        public static ChannelIndex FromString(string letter)
        {
            // Trimming and upper-casing makes " a" and "A" name the same channel. A null letter
            // throws here. Two instances for one letter are separate objects, so compare them by
            // ToString().
            return new ChannelIndex(letter.Trim().ToUpperInvariant());
        }

        /// <summary>
        /// Gets the channel's letter.
        /// </summary>
        public override string ToString()
        {
            return m_Letter;
        }
    }
}
