
/*
 * Names the attribute bits a logger file entry can carry; each value apart from Unknown is a
 * distinct single bit.
 */
namespace Valmebex.Logger.DeltaSeries.Enumerations
{
    public enum DeltaFileAttribute
    {
        Unknown = 0x00,
        Read_Only = 0x01,
        Hidden = 0x02,
        System = 0x04,
        Volume_Label = 0x08,
        Directory = 0x10,
        Archive = 0x20
    }
}
