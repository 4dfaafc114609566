/*
 * Defines two logger commands: MKDIR, which holds one directory path string, and FWR, which holds
 * a file path followed by a lines string.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class MakeDirectory : DeltaCommand
    {
        public FieldString DirectoryPath
        {
            get { return (FieldString)Fields[0]; }
            // Assigning replaces the field object at slot 0, not just its value.
            set { Fields[0] = value; }
        }

        public MakeDirectory(String strSendPrefix, String strReceivePrefix)
            : base("MKDIR", strSendPrefix, strReceivePrefix)
        {
            Fields.Add(new FieldString());
        }
    }

    public class FileWrite : DeltaCommand
    {
        public FieldString FilePath
        {
            get { return (FieldString)Fields[0]; }
            set { Fields[0] = value; }
        }

        public FieldString Lines
        {
            get { return (FieldString)Fields[1]; }
            set { Fields[1] = value; }
        }

        public FileWrite(String strSendPrefix, String strReceivePrefix, String strFilePath)
            : base("FWR", strSendPrefix, strReceivePrefix)
        {
            Fields.Add(new FieldString(strFilePath));
            Fields.Add(new FieldString());

            // Only the path field is raised to Always priority; Lines keeps the priority a new
            // FieldString starts with.
            FilePath.Priority = FieldPriority.Always;
        }
    }
}
