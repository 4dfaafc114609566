using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command for getting / setting the location on P790 / P320C units
    /// </summary>
    public class Name : DeltaCommand
    {
        /// <summary>
        /// The location
        /// </summary>
        public FieldString SiteName
        {
            // With "as", a field of another type at index 0 yields null instead of throwing.
            get { return Fields[0] as FieldString; }
        }

        /// <summary>
        /// Initialise the Name Command
        /// </summary>
        /// <param name="strSendPrefix"></param>
        /// <param name="strReceivePrefix"></param>
        public Name(string strSendPrefix, string strReceivePrefix)
            :base("NAME", strSendPrefix, strReceivePrefix)
        {
            // SiteName relies on this being the only field and the first one.
            Fields.Add(new FieldString());
        }
    }
}
