/*
 * Setting enums: a service switch, automatic or manual sync, conflict winner and screen
 * resolution.
 */
namespace RemoteCalendar
{
    public enum CommerServiceSwitch
    {
        Off = 0,
        On = 1
    };

    public enum AotuManulSync
    {
        AutomaticSync = 0,
        ManualSync = 1
    };

    public enum ConflictHandle
    {
        /// <summary>
        /// Zero matches SyncAlgorithm.Default_ClientOverRemote and lets the Outlook side win.
        /// </summary>
        Local2Remote = 0,
        Remote2Local = 1
    };

    public enum UIResolution
    {
        Undefine = 0,
        R240_320,
        R320_240,
        R320_320,
        R480_640,
        R640_480,
        R800_480,
        R480_800
    };
}
