
namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Checked in FieldBase.CanChange; ParseOnly allows changes only while FieldBase.Parse is
    /// running.
    /// </summary>
    public enum FieldLockStatus
    {
        /// <summary>
        /// The field can be be changed by user or command parse
        /// </summary>
        Unlocked = 0x01,

        /// <summary>
        /// The field can only be changed by a command parse
        /// </summary>
        ParseOnly = 0x02,

        /// <summary>
        /// The field can not be changed
        /// </summary>
        Frozen = 0x04
    }
}
