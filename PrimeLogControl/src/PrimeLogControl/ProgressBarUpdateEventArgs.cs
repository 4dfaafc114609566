/*
 * Event data pairing a progress type with a progress string; the constructor sets both and the
 * properties only read them.
 */
using System;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Summary description for ProgressBarUpdateEventArgs.
	/// </summary>
	public class ProgressBarUpdateEventArgs:System.EventArgs
	{
		private enProgressType m_enProgressType;
		private string m_strProgString = "";

    public enProgressType ProgressType
    {
      get{return m_enProgressType;}
    }

    public string ProgressValue
    {
      get{return m_strProgString;}
    }

		/// <summary>
		/// The string is stored as given, so null replaces the empty default.
		/// </summary>
		public ProgressBarUpdateEventArgs(enProgressType a_enProgressType, string a_strProgString)
		{
			m_enProgressType = a_enProgressType;
			m_strProgString = a_strProgString;
		}
	}
}
