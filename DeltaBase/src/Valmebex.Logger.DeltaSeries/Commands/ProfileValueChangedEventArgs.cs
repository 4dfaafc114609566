using System;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Data of the ProfileValueChanged event: which value of the profile changed, and to what.
    /// </summary>
    public class ProfileValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both properties are set only by the constructor and cannot change afterwards.
        /// </summary>
        public int Index { get; private set; }

        public double Value { get; private set; }

        public ProfileValueChangedEventArgs(int index, double value)
        {
            Index = index;
            Value = value;
        }
    }
}
