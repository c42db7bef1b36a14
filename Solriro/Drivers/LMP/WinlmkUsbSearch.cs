/*
 * Queries the FTDI D2XX library through FTD2XX_NET. DllInstalled is true only when both the
 * library version and the driver version can be read. GetDevices reads the device count and fills
 * a 256-slot info array, but nothing is added to the list it returns. GetCodeOf maps a description
 * and serial to a numeric code.
 */
using Solriro.Models;
using FTD2XX_NET;
using System;
using System.Collections.Generic;

namespace Solriro.Drivers.LMP
{
    class WinlmkUsbSearch
    {
        public bool DllInstalled
        {
            get
            {
                FTDI ftdi = new FTDI();
                uint num = 0;
                FTDI.FT_STATUS fT_STATUS = ftdi.GetLibraryVersion(ref num);
                // A status of 0 is FT_OK, so any other status makes the property false.
                if (fT_STATUS != 0)
                {
                    return false;
                }
                fT_STATUS = ftdi.GetDriverVersion(ref num);
                if (fT_STATUS != 0)
                {
                    return false;
                }

                return true;
            }
        }

        public IList<Device> GetDevices()
        {
            List<Device> devices = new List<Device>();
            FTDI ftdi = new FTDI();
            string text = string.Empty;
            string text2 = string.Empty;
            uint num = 0;
            FTDI.FT_STATUS fT_STATUS;
            // When the count query fails, the empty list is returned before GetDeviceList is
            // called.
            if ((fT_STATUS = ftdi.GetNumberOfDevices(ref num)) != 0)
            {
                return devices;
            }
            FTDI.FT_DEVICE_INFO_NODE[] array = new FTDI.FT_DEVICE_INFO_NODE[256];
            ftdi.GetDeviceList(array);

            return devices;
        }

        private ushort GetCodeOf(string description, string serial)
        {
            // IndexOf must return 0, so the description has to begin with this text. If the text
            // appears later or not at all, the code is 0.
            if (description.IndexOf("LASER MARKER", 0) != 0)
            {
                return 0;
            }
            // Substring(4, 1) reads the fifth character; for serial "1234F…" that is "F", which
            // gives 48. A serial shorter than five characters throws ArgumentOutOfRangeException.
            switch (serial.Substring(4, 1))
            {
                case "F":
                case "J":
                    return 48;
                case "8":
                case "C":
                    return 49;
                case "G":
                    return 50;
                case "9":
                    return 51;
                case "A":
                    return 52;
                case "B":
                    return 53;
                case "D":
                    return 54;
                default:
                    return 0;
            }
        }

    }

}
