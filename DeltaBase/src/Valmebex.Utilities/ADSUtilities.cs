using System.Configuration;

namespace Valmebex.Utilities
{
    /// <summary>
    /// The ADS edition of the program (PSI sensor tables): chosen by the setting Edition=ADS.
    /// </summary>
    public static class ADSUtilities
    {
        public static bool IsADSVersion()
        {
            // Case-sensitive. A missing setting is null and gives false. ADS and GARVOVAN read the
            // same key, so at most one is true.
            return ConfigurationManager.AppSettings["Edition"] == "ADS";
        }
    }
}
