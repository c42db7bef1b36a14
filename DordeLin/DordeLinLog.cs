using ConetCommon.Logs;
using System.Diagnostics;

namespace DordeLin
{
    /// <summary>
    /// Info, warning and error go through [Conditional("DEBUG")], so in builds without DEBUG the
    /// compiler drops each call site, including evaluation of its argument. Only PrintCritical
    /// survives in every build.
    /// </summary>
    static class DordeLinLog
    {
        /// <summary>
        /// Ausgabe von Debugmeldungen
        /// </summary>
        [Conditional("DEBUG")]
        public static void PrintInfo(object msg)
        {
            // The message is passed on as object, so the log decides how it is turned into text.
            ConetLog.Print(LogLevels.Info, LogTypes.Database, msg);
        }

        /// <summary>
        /// Ausgabe von Warnungen
        /// </summary>
        [Conditional("DEBUG")]
        public static void PrintWarning(object msg)
        {
            ConetLog.Print(LogLevels.Warning, LogTypes.Database, msg);
        }

        /// <summary>
        /// Ausgabe von Fehlern
        /// </summary>
        [Conditional("DEBUG")]
        public static void PrintError(object msg)
        {
            ConetLog.Print(LogLevels.Error, LogTypes.Database, msg);
        }

        /// <summary>
        /// Ausgabe von Fehlern - Release auch
        /// </summary>
        public static void PrintCritical(object msg)
        {
            // Not conditional, so this call and its argument expression always run, even in
            // release builds.
            ConetLog.Print(LogLevels.Critical, LogTypes.Database, msg);
        }

        /// <summary>
        /// Zeitmessung von Funktionen starten
        /// </summary>
        [Conditional("DEBUG")]
        public static void CounterStart(string name)
        {
        }

        /// <summary>
        ///  Zeitmessung von Funktionen stoppen
        /// </summary>
        [Conditional("DEBUG")]
        public static void CounterStop(string name)
        {
        }
    }
}
