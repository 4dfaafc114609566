/*
 * Defines the ROAM command with one flag field, using the prefixes "#" and "d" unless others are
 * given.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class RoamingMode : DeltaCommand
	{
		#region Private Members

		private const string ROAM_COMMAND = "ROAM";

		#endregion

		#region Public Propeties

		public FieldFlag RoumingModeFlag
		{
			get { return (FieldFlag)base.Fields[0]; }
		}

		#endregion
		
		#region Constructor

		public RoamingMode()
			: this("#", "d")
		{ }

		public RoamingMode(string strSendPrefix, string strReceivePrefix)
			: base(ROAM_COMMAND, strSendPrefix, strReceivePrefix)
		{
			// This flag is the only field, and RoumingModeFlag reads it at index 0.
			base.Fields.Add(new FieldFlag() { Priority = FieldPriority.AlwaysNeverQuery });
		}

		#endregion
	}
}
