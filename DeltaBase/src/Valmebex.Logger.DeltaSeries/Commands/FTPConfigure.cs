/*
 * Command "FTPC" holding the server address, user name and password fields in that order, marked
 * non-volatile. The password uses priority OnlyWhenChanged.
 */
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class FTPConfigure : DeltaCommand
	{
		public FTPConfigure( string strSendPrefix, string strReceivePrefix) :
			base("FTPC", strSendPrefix, strReceivePrefix)
		{
			Fields.Add(new Fields.FieldString());
			Fields.Add(new Fields.FieldString());
			Fields.Add(new Fields.FieldPassword());
			Password.Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.OnlyWhenChanged;
			IsVolatile = false;
		}

		public Fields.FieldString FTPServerUrl
		{
			get { return (Fields.FieldString)Fields[0]; }
		}

		public Fields.FieldString Username
		{
			get { return (Fields.FieldString)Fields[1]; }
		}

		public Fields.FieldPassword Password
		{
			get { return (Fields.FieldPassword)Fields[2]; }
		}

		protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
		{
			// After every parse the password value is cleared to null, so a value read back is
			// never kept.
			bool retval = base.OnParse(strCommand, out error);

			//reset this field. This is just a reset field, not a query
			Password.Value = null;

			// The base result is returned unchanged; clearing the password does not affect
			// success.
			return retval;
		}
	}
}
