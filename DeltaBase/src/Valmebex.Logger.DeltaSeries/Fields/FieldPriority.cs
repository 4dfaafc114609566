using System.ComponentModel;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// This attribute does not change default(FieldPriority). It is Normal only because Normal is
    /// zero.
    /// </summary>
    [DefaultValue(FieldPriority.Normal)]
    public enum FieldPriority
    {
        /// <summary>
        /// Signifies that the field is read write and should always be sent if a
        /// command containing it is sent. This is done in order to protect agianst the loss of
        /// DeltaSeries.Commands.DeltaCommand.Query datagrams    
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Signifies that the field is read write and should never be queryed
        /// </summary>
        AlwaysNeverQuery = 1,

        /// <summary>
        /// Where the command is sent normal, the field's values are added to the command even if
        /// the command priority is ChangedOnly and the field value has not changed
        /// </summary>
        Always = 2,

        /// <summary>
        /// Signifies that the field is read write and should only be sent with a command
        /// of DeltaSeries.Commands.DeltaCommand.Normal or DeltaSeries.Commands.DeltaCommand.Query priority if its value has changed
        /// </summary>
        OnlyWhenChanged = 3,

        /// <summary>
        /// Signifies that the field is read only and will never be sent to a logger
        /// </summary>
        ReadOnly = 4
    };
}
