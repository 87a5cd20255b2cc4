/*
 * Enumerations for the edition, the log level, the kinds of directory object, the directory name
 * formats and the severity of a scan error; the two [Flags] types use distinct bits, so their
 * values can be combined.
 */
using System;

namespace SysCompare
{
    internal enum SoftwareEdition
    {
        Lite,
        Pro,
        Error
    }

    internal enum LogLevel
    {
        Debug,
        Event
    }

    [Flags]
    internal enum DirectoryObjects
    {
        Computers = 1,
        Users = 2,
        Groups = 4
    }

    [Flags]
    internal enum DirectorySelectionFormats
    {
        None = 0x0,
        WinNT = 0x2,
        Ldap = 0x4,
        GlobalCatalog = 0x8,
        SIDString = 0x10
    }

    enum SeverityLevel
    {
        StopScan,
        NotifyOnly,
        ProcessControlOnly,
        SkippedScan
    }
}
