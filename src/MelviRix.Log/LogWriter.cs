using System;
using System.Diagnostics;

namespace MelviRix.Log
{
    /// <summary>
    /// Writes the library's log lines: timestamped lines to standard error, debug lines through
    /// System.Diagnostics.Debug.
    /// </summary>
    public class LogWriter
    {
        public static LogWriter Instance { get; } = new LogWriter();

        public void WriteToLog(EventLogEntryType type, string message)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}", DateTime.Now, type, message);
        }

        public void WriteToLog(Exception ex)
        {
            WriteToLog(EventLogEntryType.Error, ex.ToString());
        }

        public void WriteDebugLog(EventLogEntryType type, string message)
        {
            Debug.WriteLine(string.Format("[{0}] {1}", type, message));
        }
    }
}
