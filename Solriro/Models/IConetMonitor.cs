/*
 * Declares a monitoring contract whose reads return bool success or a LoggingStatus, plus a set of
 * IoT flag levels.
 */
using System.Web;

namespace Solriro.Models
{
    public interface IMonitor
    {
        bool ReadTreeValue();
        bool ReadIoIndicator();
        LoggingStatus ReadLoggingValue();
        void ClearLoggingValue();
    }
    public enum LoggingStatus
    {
        Continue = 0,
        Stop = 1,
        DataMax = 2,
        Error = 3,
        /// <summary>
        /// Alias members share values here and in IoTFlagTypes, e.g. BufferFull equals DataMax and
        /// Warning equals Attention.
        /// </summary>
        GetComplete = Continue,
        BufferFull = DataMax
    }
    public enum IoTFlagTypes
    {
        Normal,
        Notification,
        Attention,
        Error,
        Unsupported,
        None = Normal,
        Information = Notification,
        Warning = Attention,
        NotTarget = Unsupported
    }
}
