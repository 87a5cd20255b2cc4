/*
 * Writes warning, information and error entries to the local Application event log under the
 * SysCompare source, through one shared EventLog instance held in a static field.
 */
using System.Diagnostics;

namespace SysCompare
{
    static class EventAlerter
    {
        private static EventLog eventLog = new EventLog("Application", ".", "SysCompare");
        internal static void CreateWarning(string alertDescription, int eventID)
        {
            try
            {
                // Any exception from the write is swallowed, so a failed log entry never reaches
                // the caller; the two methods below do the same.
                eventLog.WriteEntry(alertDescription, EventLogEntryType.Warning, eventID);
            }
            catch
            { }
        }

        internal static void CreateInformational(string alertDescription, int eventID)
        {
            try
            {
                eventLog.WriteEntry(alertDescription, EventLogEntryType.Information, eventID);
            }
            catch
            { }
        }

        internal static void CreateError(string alertDescription, int eventID)
        {
            try
            {
                eventLog.WriteEntry(alertDescription, EventLogEntryType.Error, eventID);
            }
            catch
            { }
        }
    }
}
