using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    [ExcludeFromCodeCoverage]
    public class ControlOutputDataFile : FileRead
    {
        #region Properties
        /// <summary>
        /// The event data from the file
        /// </summary>
        public IEnumerable<ControlOutputEvent> Data { get; set; }
        /// <summary>
        /// The sitename of the logger used to download the file
        /// </summary>
        public string SiteName { get; set; }
        /// <summary>
        /// The control output index
        /// </summary>
        public int Index { get; set; }
        #endregion

        #region Private Fields
        /// <summary>
        /// Regular expression to use to match data
        /// </summary>
        private Regex m_DataRegex;
        /// <summary>
        /// Regular expression to use to match the file path and extract the timestamp and index 
        /// </summary>
        private Regex m_FilePathRegex;
        #endregion
        #region Constructors
        /// <summary>
        /// Instantiate a ControlOutputDataFile instance
        /// </summary>
        /// <param name="filePath">The file path to the CO data file</param>
        public ControlOutputDataFile(string filePath)
            : base(filePath)
        {
            // A data line matches as hh:mm:ss, a comma, then a one- or two-character code. Lines
            // that don't match are skipped.
            m_DataRegex = new Regex(@"(?<timestamp>\d\d:\d\d:\d\d),(?<description>\w\w?)", RegexOptions.IgnoreCase);
            // The path needs a single-digit folder, a four-digit year folder and a two-digit month
            // folder. The file is named index-day plus two more digits: ...\2\YYYY\MM\3-DDnn.txt
            // gives Index 3.
            m_FilePathRegex = new Regex(@"\\\d\\(?<year>\d{4})\\(?<month>\d{2})\\(?<index>\d)-(?<day>\d{2})\d{2}.txt", RegexOptions.IgnoreCase);
        }
        #endregion

        #region Protected Methods
        protected override bool HasChanged()
        {
            bool bChanged = false;

            if (!base.HasChanged())
                return bChanged;

            return true;
        }
        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            // ParseData reads Lines filled by the base parse, so it runs only after that succeeds.
            if (base.OnParse(strCommand, out error))
            {
                ParseData();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Index is set whenever the index group parses, even if the date then fails. Returns false
        /// when the path doesn't match or the date is invalid.
        /// </summary>
        private bool ParseFilePath(out DateTime timestamp)
        {
            timestamp = DateTime.Now;

            var m = m_FilePathRegex.Match(FilePath.Value);
            int index = 0;

            if(int.TryParse(m.Groups["index"].Value, out index))
            {
                Index = index;
            }

            return m.Success && DateTime.TryParseExact(m.Groups["year"] + m.Groups["month"].Value + m.Groups["day"].Value, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out timestamp);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Parse a downloaded CO data file from a logger
        /// </summary>
        public void ParseData()
        {
            var output = new List<ControlOutputEvent>();

            var date = DateTime.Now;

            // Without a date from the path, no events are built and Data keeps its previous value
            // (null on a new instance).
            if (!ParseFilePath(out date))
            {
                return;
            }

            foreach (var line in Lines)
            {
                var m = m_DataRegex.Match(line);
                if (m.Success)
                {
                    TimeSpan time;
                    if (TimeSpan.TryParse(m.Groups["timestamp"].Value, out time))
                    {
                        // The date from the path is at midnight, so adding the time of day gives
                        // the event time. For example, 14:30:05 gives that date at 14:30:05.
                        output.Add(new ControlOutputEvent
                        {
                            Sitename = SiteName,
                            Timestamp = date.Add(time),
                            Description = m.Groups["description"].Value,
                        });
                    }
                }
            }
            Data = output;
        }

        #endregion
    }
}
