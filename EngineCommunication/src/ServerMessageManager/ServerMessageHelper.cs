using System.Diagnostics;

namespace ServerMessageManager
{
    /// <summary>
    /// Sends a message of a component to the engine's log (the trace listeners).
    /// </summary>
    public static class ServerMessageHelper
    {
        public static void SendInformationToEngineLogger(object sender, string message, ServerEngineLogger.LogLevels level)
        {
            Trace.WriteLine(string.Format("[{0}] {1}: {2}", level, sender?.GetType().Name, message));
        }
    }

    public static class ServerEngineLogger
    {
        public enum LogLevels
        {
            LogERROR,
            LogDEBUG
        }
    }
}
