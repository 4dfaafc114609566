using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Network test command.
    /// This is usefull to check latency and ping times between systems.
    /// </summary>
    public class NetworkTest : DeltaCommand
    {
        /// <summary>
        /// Gets the field that contains the total delay for the last transaction
        /// </summary>
        public FieldInt16 Delay { get { return (FieldInt16)this.Fields[0]; } }

       /// <summary>
        /// Initializes an instance of the Network test command class to use for network tests.
        /// </summary>
        public NetworkTest(string strSendPrefix = "#", string strReceivePrefix = "d")
            : base("NWTST", strSendPrefix, strReceivePrefix)
        {
            // Delay reads this as the only field, at index 0. The send and receive prefixes
            // default to "#" and "d" but can be overridden by callers.
            this.Fields.Add(new FieldInt16());
        }

    }
}
