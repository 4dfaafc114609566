/*
 * Command "SFP" with one integer field, exposed as Progress, that starts at 0 with priority
 * Always.
 */
using DalleRex.CommonLib;
using System;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	/// <summary>
	/// Reads the progress the of the current script.
	/// </summary>
	public class ScriptFileProgress : DeltaCommand
	{
		public Fields.FieldInt32 Progress
		{
			get
			{
				return (Fields.FieldInt32)Fields[0];
			}
		}

		public ScriptFileProgress(string sendPrefix, string receivePrefix)
			: base("SFP", sendPrefix, receivePrefix)
		{
			Fields.Add(new Fields.FieldInt32(0) { Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.Always });
		}
	}
}
