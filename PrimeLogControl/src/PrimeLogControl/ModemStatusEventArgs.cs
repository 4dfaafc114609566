/*
 * Event data pairing a site name with a phone number; the constructor sets both and the properties
 * only read them.
 */
using System;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Summary description for ModemStatusEventArgs.
	/// </summary>
	public class ModemStatusEventArgs:System.EventArgs
	{
		private string m_strSiteName = "";
		private string m_strPhoneNumber = "";

    public string SiteName
    {
      get{return m_strSiteName;}
    }

    public string PhoneNumber
    {
      get{return m_strPhoneNumber;}
    }

		/// <summary>
		/// Arguments are stored as given, so a null stays null.
		/// </summary>
		public ModemStatusEventArgs(string a_strSiteName, string a_strPhoneNumber)
		{
			m_strSiteName = a_strSiteName;
      m_strPhoneNumber = a_strPhoneNumber;
		}
	}
}
