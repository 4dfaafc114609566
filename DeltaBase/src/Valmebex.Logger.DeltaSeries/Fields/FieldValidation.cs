using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Delegate to hook up validation to a command field
    /// </summary>
    /// <param name="sender">The field generating the call back</param>
    /// <param name="args">Contains proposed new value</param>
    /// <returns>True if proposed new value is acceptable</returns>
    public delegate bool FieldValidationCallback(object sender, FieldValidationArgs args);
}
