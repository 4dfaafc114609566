using System.Linq;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// For Signal Command Only
    /// The status / result of the signal
    /// </summary>
    public enum SignalStatus
    {
        /// <summary>
        /// Each value is the letter's character code, so casting a status char gives the matching
        /// member. Unlisted letters still cast without error.
        /// </summary>
        Waiting = 'W',
        Running = 'R',
        Finished = 'F',                     // No error
        Aborted = 'A',                      // Aborted from unit
        NoService = 'N',                    // No service (strength) 
        Error = 'E',                        // Error...
        ModemFailedToRegister = 'M',
    }
}

namespace Valmebex.Logger.DeltaSeries
{
    public interface ISignalResult
    {
        bool IsRegistered { get; }

        int SignalValue { get; }
    }
}
