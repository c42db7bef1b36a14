using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ConetCommon.Logs
{
    /// <summary>
    /// ログ出力. Each line goes to the trace/debug output and is appended to
    /// &lt;exe folder&gt;\Log\yyyyMMdd.log. Writes from several threads are serialized by one lock.
    /// </summary>
    public static class ConetLog
    {
        private static readonly object LockObject = new object();

        private static readonly string LogDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

        /// <summary>
        /// ログを出力する
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="type">ログ種別</param>
        /// <param name="msg">メッセージ (string, Exception ... written through ToString)</param>
        public static void Print(LogLevels level, LogTypes type, object msg)
        {
            var line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} [{1}] [{2}] [{3}] {4}",
                DateTime.Now, Thread.CurrentThread.ManagedThreadId, level, type, msg);
            Trace.WriteLine(line);

            lock (LockObject)
            {
                try
                {
                    Directory.CreateDirectory(LogDirectory);
                    File.AppendAllText(Path.Combine(LogDirectory, DateTime.Now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    // The log must never stop the caller; the line has already gone to the trace output.
                    Trace.WriteLine("ConetLog: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// 条件が成立しない場合にログを出力する
        /// </summary>
        /// <param name="condition">想定する条件</param>
        /// <param name="type">ログ種別</param>
        /// <param name="msg">メッセージ</param>
        public static void Assert(bool condition, LogTypes type, string msg)
        {
            if (!condition)
            {
                Print(LogLevels.Error, type, "Assert: " + msg);
            }
        }
    }
}
