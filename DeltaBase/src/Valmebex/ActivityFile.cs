using System;
using System.Configuration;
using System.IO;

namespace Valmebex
{
    /// <summary>
    /// The kind of an activity log entry.
    /// </summary>
    public enum enActivityMessage
    {
        AT_INFO,
        AT_OUTGOING,
        AT_INCOMING,
        AT_CONNECTED,
        AT_ERROR
    }

    /// <summary>
    /// The activity log: one line per call made to or from a logger. The file is the setting ActivityLogFile,
    /// else Activity.log in the user's local application data folder under Valmebex.
    /// </summary>
    public class ActivityFile
    {
        private static readonly ActivityFile m_Instance = new ActivityFile();
        private readonly object m_Lock = new object();

        public static ActivityFile Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// The path of the log file.
        /// </summary>
        private string FileName
        {
            get
            {
                // Read on every call, so a changed setting applies to the next entry. A relative
                // setting resolves against the current directory.
                return ConfigurationManager.AppSettings["ActivityLogFile"]
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valmebex", "Activity.log");
            }
        }

        /// <summary>
        /// Appends an entry: time, kind, site, phone number and message, separated by tabs.
        /// </summary>
        public void SaveLog(string siteName, string phoneNumber, string message, enActivityMessage type)
        {
            lock (m_Lock)
            {
                // The full path gives a directory even for a bare file name. CreateDirectory does
                // nothing when the directory exists.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName)));
                // Local time to the second. A null argument writes an empty field. The lock orders
                // writes within this process only.
                File.AppendAllText(FileName, string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}\t{4}{5}",
                    DateTime.Now, type, siteName, phoneNumber, message, Environment.NewLine));
            }
        }
    }
}
