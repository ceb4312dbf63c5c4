/*
 * Shared enums for timeouts, log actions, log types and response status.
 */
namespace obleRex
{
    internal enum TimeoutEnum
    {
        t1800 = 30 * 60,
        t60 = 60,
        t45 = 45, t30 = 30, t10 = 10, t15 = 15, t8 = 8, t6 = 6, t5 = 5
    }

    public enum eLogAct
    {
        INIT,
        DISPOSE,
        CONNECTION,
    }

    public enum eLogType
    {
        MSG,
        RES,
        REQ,
    }

    /// <summary>
    /// No member is 0, so a default eResStatus value matches neither ERR nor OK.
    /// </summary>
    public enum eResStatus
    { ERR = -1, OK = 1 }

}
