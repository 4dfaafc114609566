using System.Configuration;

namespace Valmebex.Utilities
{
    /// <summary>
    /// The GARVOVAN edition of the program (pressures in PSI): chosen by the setting Edition=GARVOVAN.
    /// </summary>
    public static class GARVOVANUtilities
    {
        public static bool IsGARVOVANVersion()
        {
            // Case-sensitive. A missing setting gives null, so this is false.
            return ConfigurationManager.AppSettings["Edition"] == "GARVOVAN";
        }
    }
}
