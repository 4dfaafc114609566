using System.Collections.Generic;
using System.Linq;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// The analogue channels of a logger, one descriptor character per channel ("P" for the internal pressure
    /// channel, else the capability flags).
    /// </summary>
    public class FieldAnalogChanDescCollection : Field<string>
    {
        private readonly List<FieldAnalogChannelDescriptor> m_Channels = new List<FieldAnalogChannelDescriptor>();

        /// <summary>
        /// Gets the descriptors of the channels.
        /// </summary>
        public List<FieldAnalogChannelDescriptor> Channels
        {
            get { return m_Channels; }
        }

        protected override string OnToString()
        {
            return string.Concat(m_Channels.Select(p => p.ToString()));
        }

        protected override bool OnParse(string strField)
        {
            // Each character is parsed as one channel into a new list, so a bad character returns
            // false with the old channels kept. Empty text clears all channels.
            List<FieldAnalogChannelDescriptor> channels = new List<FieldAnalogChannelDescriptor>();
            foreach (char c in strField)
            {
                FieldAnalogChannelDescriptor channel = new FieldAnalogChannelDescriptor();
                if (!channel.Parse(c.ToString()))
                {
                    return false;
                }
                // Accepted so the new descriptors report no changes.
                channel.AcceptChanges();
                channels.Add(channel);
            }
            m_Channels.Clear();
            m_Channels.AddRange(channels);
            // Channels are replaced first, so ValueChanged handlers see the new list. When the
            // text equals the current Value no event fires, although the descriptors are still
            // rebuilt.
            Value = strField;
            return true;
        }
    }
}
