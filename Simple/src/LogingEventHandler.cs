/*
 * Delegate type for handlers that take one LogInfo and return nothing.
 */
namespace Simple
{
    public delegate void LogingEventHandler(LogInfo info);
}
