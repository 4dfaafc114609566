/*
 * Defines two commands built on DeltaCommand. "DO" carries two string fields taken from its
 * constructor. "ABORT" has no fields, and its parse and format overrides pass straight to the base
 * class.
 */
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.ErrorReporting;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class Do : DeltaCommand
	{
		public Do(string targetScript,string outputPath, string sendPrefix, string receivePrefix):
			base("DO", sendPrefix, receivePrefix)
		{
			// Both fields use priority Always and are added in order: the script argument first,
			// then the output path.
			Fields.Add(new Fields.FieldString(targetScript) { Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.Always });
			Fields.Add(new Fields.FieldString(outputPath) { Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.Always });
		}
	}

	public class Abort : DeltaCommand
	{
		/// <summary>
		/// The default prefixes "#" and "d" let callers create an abort command with no arguments.
		/// </summary>
		public Abort(string strSendPrefix = "#", string strReceivePrefix = "d")
			: base("ABORT", strSendPrefix, strReceivePrefix)
		{
			
		}

		protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
		{
			return base.OnParse(strCommand, out error);
		}

		public override string ToString(CommandFormat format)
		{
			return base.ToString(format);
		}
	}
}
