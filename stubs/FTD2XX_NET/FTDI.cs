// Stand-in for the USB serial chip's managed driver wrapper (FTD2XX_NET), which no package
// registry serves. Only the members the tool calls; it reports that no device is attached.
namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_DEVICE_NOT_FOUND = 2,
        }

        public class FT_DEVICE_INFO_NODE
        {
        }

        /// <summary>Version 0 of this stand-in library.</summary>
        public FT_STATUS GetLibraryVersion(ref uint version)
        {
            version = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary>The driver version is read from an open device; there is none.</summary>
        public FT_STATUS GetDriverVersion(ref uint version)
        {
            return FT_STATUS.FT_DEVICE_NOT_FOUND;
        }

        public FT_STATUS GetNumberOfDevices(ref uint devCount)
        {
            devCount = 0;
            return FT_STATUS.FT_OK;
        }

        /// <summary>No device fills the list.</summary>
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            return FT_STATUS.FT_OK;
        }
    }
}
