/*
 * Declares the command send formats, the file-path contract for file-system commands and the three
 * profile kinds; none of them has behaviour.
 */
namespace Valmebex.Logger.DeltaSeries.Commands
{
    public enum CommandFormat
    {
        ForceAll = 0,
        Normal = 1,
        ChangesOnly = 2,
        Query = 3       
    }

    public interface IFileSystemCommand
    {
        string FilePath { get; }
    }

    public enum ProfileType
    {
        AlarmProfile,
        HighEnvelopeProfile,
        LowEnvelopeProfile
    }
}
