/*
 * Models the "FWS" command with two string fields: the target file path and the text to write. The
 * path is set to Always priority, and Lines starts empty.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class FileWriteString : DeltaCommand
    {
        #region Properties
        public FieldString FilePath
        { get { return (FieldString)this.Fields[0]; } set { this.Fields[0] = value; } }
        public FieldString Lines
        { get { return (FieldString)this.Fields[1]; } set { this.Fields[1] = value; } }
        #endregion

        public FileWriteString(string strSendPrefix, string strReceivePrefix, string strFilePath)
            : base("FWS", strSendPrefix, strReceivePrefix)
        {
            this.Fields.Add(new FieldString(strFilePath));
            this.Fields.Add(new FieldString());
            this.FilePath.Priority = FieldPriority.Always;
        }
    }
}
