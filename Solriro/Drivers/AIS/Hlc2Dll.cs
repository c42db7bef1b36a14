// Stand-in for the AIS USB driver library (HLC2 DLL), which no package registry serves.
// It reports that no device is attached.
namespace Solriro.Drivers.AIS {
    class Hlc2Dll {
        /// <summary>
        /// Returns 0 (success) with a device count of 0.
        /// </summary>
        public int GetCount(out int count) {
            count = 0;
            return 0;
        }
    }
}
