using Microsoft.VisualBasic.Logging;
using Profile.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Profile
{
    /// <summary>
    /// This class provides Trace Logging Capabilities.
    /// </summary>
    internal class TraceLog : IDisposable
    {
        #region Private Attributes

        /// <summary>
        /// Separates a setting's name from its value in a configureInit.txt line.
        /// </summary>
        internal const string ParamsSeparator = "~";

        /// <summary>
        /// Field to store the singleton instance of this class.
        /// </summary>
        private static TraceLog instance;

        /// <summary>
        /// Field to store the trace source that will write Trace logs to log files.
        /// </summary>
        private TraceSource traceSource;

        /// <summary>
        /// Field to store the File Trace listener that will write logs to the user's application data folder.
        /// </summary>
        private FileLogTraceListener fileListener;

        #endregion

        #region Internal Properties

        /// <summary>
        /// Gets the singleton instance of this class.
        /// </summary>
        public static TraceLog Instance
        {
            // Lazily creates the shared logger on first access. The null check and assignment are
            // not synchronized, so two threads racing on the first call can each construct an
            // instance, and only the last one stored is kept.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The field stays null after Dispose, so the next access builds a fresh logger
                // with a new listener.
                if (instance == null)
                {
                    instance = new TraceLog();
                }

                return instance;
            }
        }

        #endregion

        #region .ctor

        /// <summary>
        /// Prevents a default instance of the <see cref="TraceLog"/> class from being created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TraceLog()
        {
            // Any exception thrown while configuring the source or listener is swallowed. The
            // object is still returned, and fileListener may then be null; the trace calls then
            // write nothing.
            try
            {
                // This sets the global Trace flag for every trace listener in the process, not
                // only this logger's.
                Trace.AutoFlush = true;

                // Create the trace source named after the application location
                traceSource = new System.Diagnostics.TraceSource(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                // initialize the file listener pointing to a file named MPCLog in the local application data folder,
                // starting a new log file every day
                fileListener = new FileLogTraceListener();
                fileListener.Location = LogFileLocation.Custom;
                fileListener.CustomLocation =
                    System.IO.Path.Combine(
                        System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData),
                        "MetaShield Protection Center Logs");
                fileListener.LogFileCreationSchedule = LogFileCreationScheduleOption.Daily;
                fileListener.BaseFileName = "MPCLog";

                // add the listener to the trace source
                traceSource.Listeners.Add(fileListener);
                traceSource.Switch.Level = SourceLevels.Verbose;
            }
            catch (Exception)
            {
                // in case of failure to initialize logging, just complete instantiate the object
            }
        }
        #endregion

        #region Internal and Private Methods - (Methods that can be used by other classes in this assembly)
        /// <summary>
        /// Trace informational message
        /// </summary>
        /// <param name="message">The string to be used as a message to be written in the trace log.</param>
        /// <param name="formatValues">The string format values.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TraceInformation(string message, params object[] formatValues)
        {
            // The format string and its values go through string.Format, so a literal brace in the
            // message that has no matching argument throws FormatException before anything is
            // logged.
            TraceInformation(string.Format(message, formatValues));
        }

        /// <summary>
        /// Trace informational message
        /// </summary>
        /// <param name="message">The string to be used as a message to be written in the trace log.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TraceInformation(string message)
        {
            // The user setting is read on every call, so turning logging on or off takes effect
            // right away without recreating the listener. The write goes straight to the file
            // listener and skips the trace source, so the source's switch level does not filter
            // it.
            if (Settings.Default.WriteLogFileCheckBox && fileListener != null)
            {
                fileListener.WriteLine(string.Format("Information: {0}-{1} {2}",
                    DateTime.Now.Date.ToShortDateString(),
                    DateTime.Now.ToLongTimeString(),
                    message));

                fileListener.Flush();
            }
        }

        /// <summary>
        /// Trace Error message
        /// </summary>
        /// <param name="message">The string to be used as a message to be written in the trace log.</param>
        /// <param name="formatValues">The string format values.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TraceError(string message, params object[] formatValues)
        {
            // Uses the same formatting rule as TraceInformation: unmatched braces or too few
            // values throw before the enabled check runs.
            TraceError(string.Format(message, formatValues));
        }

        /// <summary>
        /// Trace Error message
        /// </summary>
        /// <param name="message">The string to be used as a message to be written in the trace log.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TraceError(string message)
        {
            // Error lines take the same path as information lines, written directly and flushed
            // immediately so they reach disk even if the process dies soon after.
            if (Settings.Default.WriteLogFileCheckBox && fileListener != null)
            {
                fileListener.WriteLine(string.Format("Error: {0}-{1} {2}",
                    DateTime.Now.Date.ToShortDateString(),
                    DateTime.Now.ToLongTimeString(),
                    message));

                fileListener.Flush();
            }
        }

        /// <summary>
        /// Trace warning message
        /// </summary>
        /// <param name="message">The string to be used as a message to be written in the trace log.</param>
        /// <param name="formatValues">The string format values.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TraceWarning(string message, params object[] formatValues)
        {
            // Uses the same formatting rule as the other overloads. A null values array is passed
            // to string.Format as it stands.
            TraceWarning(string.Format(message, formatValues));
        }

        /// <summary>
        /// Trace warning message
        /// </summary>
        /// <param name="message">The string to be used as a message to be written in the trace log.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void TraceWarning(string message)
        {
            // The prefix is the only difference between the three levels. Each line is written as
            // "Warning: <short date>-<long time> <message>" using the current culture's formats.
            if (Settings.Default.WriteLogFileCheckBox && fileListener != null)
            {
                fileListener.WriteLine(string.Format("Warning: {0}-{1} {2}",
                    DateTime.Now.Date.ToShortDateString(),
                    DateTime.Now.ToLongTimeString(),
                    message));

                fileListener.Flush();
            }
        }
        #endregion

        #region IDispose Implementation
        /// <summary>
        /// Performs cleanup for this object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Clearing the static field makes the next Instance access create a new logger. The
            // listener is closed, which releases its log file.
            instance = null;
            // After this, trace calls made on this same object write nothing.
            fileListener?.Close();
            fileListener = null;
        }
        #endregion
    }
}
