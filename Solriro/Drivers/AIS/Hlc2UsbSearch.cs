/*
 * GetDevices creates an Hlc2Dll, calls GetCount, discards the count and returns a new list with
 * nothing added.
 */
using Solriro.Models;
using System.Collections.Generic;

namespace Solriro.Drivers.AIS {
    class Hlc2UsbSearch {
        public IList<Device> GetDevices() {
            List<Device> devices = new List<Device>();
            Hlc2Dll h = new Hlc2Dll();
            h.GetCount(out _);

            return devices;
        }
    }
}
