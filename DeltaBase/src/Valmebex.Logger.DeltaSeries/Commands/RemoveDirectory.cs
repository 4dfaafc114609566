/*
 * Describes the RMDIR command, which has two positional fields: a directory path and the
 * RemoveChildren flag. The short constructor sends an empty path with the flag cleared.
 */
using Valmebex.Logger.DeltaSeries.Fields;


namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class RemoveDirectory : DeltaCommand
    {
        public FieldString Directory
        {
            get
            {
                return Fields[0] as FieldString;
            }
        }

        public FieldFlag RemoveChildren
        {
            get
            {
                return Fields[1] as FieldFlag;
            }
        }



        public RemoveDirectory(string sendPrefix, string receivePrefix) : this(sendPrefix, receivePrefix, "", false)
        { 
        }

        public RemoveDirectory(string sendPrefix, string receivePrefix, string directory, bool removeChildren)
            : base("RMDIR", sendPrefix, receivePrefix)
        {
            // This order fixes the indices that the Directory and RemoveChildren properties read.
            this.Fields.Add(new FieldString(directory));
            this.Fields.Add(new FieldFlag(removeChildren));
        }
    }
}
