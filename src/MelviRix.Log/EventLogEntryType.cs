/*
 * Severity that LogWriter stamps on each line: error or information.
 */
namespace MelviRix.Log
{
    public enum EventLogEntryType
    {
        Error,
        Information,
    }
}
