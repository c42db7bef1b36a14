/*
 * Declares device maintenance actions, from label writes and info reads to initialize and restart,
 * each returning a bool.
 */
using System.Web;

namespace Solriro.Models
{
    public interface IMaintenance
    {
        bool WriteLabel(string label);
        bool ReadErrorAndAlarm();
        bool ReadInfo();
        bool ReadIoTFlg();
        bool ReadMaintenanceInfo();
        bool Initialize();
        bool Restart();
    }
}
