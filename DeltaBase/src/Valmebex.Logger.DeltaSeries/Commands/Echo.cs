using System.Diagnostics.CodeAnalysis;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The class for the Echo command
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Echo : DeltaCommand
    {
        /// <summary>
        /// Reference to the IsEchoOn Field
        /// </summary>
        public FieldFlag IsEchoOn
        {
            get { return (FieldFlag)Fields[0]; }
        }

        /// <summary>
        /// Echo Constructor
        /// </summary>
        /// <param name="strSendPrefix">The command prefix (normally #)</param>
        /// <param name="strReceivePrefix">The response prefix (normally d)</param>
        public Echo(
					string strSendPrefix,
					string strReceivePrefix
					) : base("ECHO", strSendPrefix, strReceivePrefix)
        {
            // This is the only field. IsEchoOn reads it as Fields[0] and casts it to FieldFlag, so
            // another type or an earlier field breaks that accessor.
            Fields.Add(new FieldFlag());
        }
    }
}
