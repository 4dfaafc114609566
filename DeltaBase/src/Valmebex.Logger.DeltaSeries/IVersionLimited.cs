using Valmebex.Logger.DeltaSeries.Firmware;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Interface to indicate that a class (or fex commands) holds it's own set of
    /// uniqueversion rules for a command / field
    /// </summary>
    public interface IVersionLimited
    {
        /// <summary>
        /// Returns the version rules that apply to this command or field.
        /// </summary>
        VersionInformation VersionInformation { get; }
    }
}
