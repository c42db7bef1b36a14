/*
 * Checks the shipped Default.db, opened from System/Cache beside the test assembly. It must hold
 * the HLG2 RS485 product row and the notification entries that the controllers look up. It also
 * checks that an HL-G2 offset written through ComOffSetValue's dummy path is kept apart per serial
 * number.
 */
using System;
using System.IO;
using DordeLin;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model.Managers;
using Solriro.Types;
using Xunit;

namespace HGEngineeringTool.Tests
{
    public class DordeLinTests
    {
        [Fact]
        public void ShippedDatabaseHoldsHlg2ProductAndItsNotifications()
        {
            // The same folder AppManager opens: System/Cache beside the assembly.
            var database = new Database(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Cache"));
            database.Open("Default.db");

            // Products are indexed by product id, and the row's own Key must repeat that id.
            var product = database.GetProducts()[AppManager.Hlg2Rs485ProductId];
            Assert.Equal(AppManager.Hlg2Rs485ProductId, product.Key);
            Assert.Equal("HLG2 (RS485)", product.Name);
            Assert.Equal("_System/ProductImg/_dummy.png", product.Thumbnail);

            // HLGController looks notifications up by product key and error bit mask.
            var notification = database.GetNotifications()[product.Key][0x0004];
            Assert.Equal("E03", notification.DisplayCode);
            Assert.Equal(ConetEnums.DeviceNotifyTypes.Error, notification.Type);
        }

        [Fact]
        public void ShippedDatabaseHoldsPxErrorNotifications()
        {
            // Each test opens its own Database, so neither depends on the state the other leaves.
            var database = new Database(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Cache"));
            database.Open("Default.db");

            // PXController looks notifications up by product key and the whole error code.
            var notification = database.GetNotifications()[AppManager.Px300UsbProductId][0x0105];
            // The whole code 0x0105 displays as E105, with the same Error type that the HLG2
            // bit-mask entry carries.
            Assert.Equal("E105", notification.DisplayCode);
            Assert.Equal(ConetEnums.DeviceNotifyTypes.Error, notification.Type);
        }

        [Fact]
        public void Hlg2OffsetWrittenThroughDummyPathReadsBackPerSerial()
        {
            // Only the write under SN1 happens; the reads then show whether a value leaks to a
            // serial that was never written.
            new ComOffSetValue(-1234).DummyResponse("DORDELIN-SN1");

            var read = new ComOffSetValue();
            read.DummyResponse("DORDELIN-SN1");
            var other = new ComOffSetValue();
            other.DummyResponse("DORDELIN-SN2");

            // The written -1234 returns under its own serial, while the other serial still reads
            // the default 0.
            Assert.Equal(-1234, read.OffSetValue);
            Assert.Equal(0, other.OffSetValue);
        }
    }
}
