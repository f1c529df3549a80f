using System;
using System.IO;

namespace Ixtelin.Synapse3.Logging
{
    /// <summary>
    /// Writes the application's log file under the user's local application data folder.
    /// </summary>
    public static class RzLogger
    {
        private static readonly string logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixtelin", "Synapse3", "Logs");

        /// <summary>
        /// Appends the message, time-stamped, as a line of the log file.
        /// </summary>
        public static void WriteLogs(string message)
        {
            Directory.CreateDirectory(logFolder);
            File.AppendAllText(Path.Combine(logFolder, "Synapse3.log"), string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
        }
    }
}
