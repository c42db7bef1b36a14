/*
 * These tests exercise the IO-Link parts of the tool. The polling manager's fast event is counted
 * while its enable flag is switched, and an IODD description kept beside this source file is
 * registered and read back as menu parameters. Two devices built from that description are copied
 * and pasted, and signed bit fields are written across byte boundaries. The managers are shared
 * singletons, so the tests detach their handler and delete the IODD they registered.
 */
using CommonUI.UserControls.PropertyGrid;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Utilities.BitExtractors;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Threading;
using TEConcept.IOLink.IODD;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// IO-Link model (IODD registration and parameters), polling manager and bit extractors.
    /// IOLinkDevice and the tree items use WPF types, so they are not built here.
    /// </summary>
    public class ModelIoLinkTests
    {
        /// <summary>
        /// CallerFilePath supplies this source file's path at compile time, so the sample XML is
        /// looked up next to the source rather than in the output folder.
        /// </summary>
        private static string SamplePath([CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "ModelIoLinkTests.iodd.xml");
        }

        [Fact]
        public void PollingRaisesEventsOnlyWhileEnabled()
        {
            var polling = PollingManager.Instance;
            int fast = 0;
            bool running = false;
            // Interlocked keeps increments from being lost if the event fires on another thread;
            // running keeps the flag from the latest event.
            System.EventHandler<PollingEventArgs> handler = (s, e) => { Interlocked.Increment(ref fast); running = e.Running; };
            // Polling is switched off before subscribing, so the first wait proves nothing is
            // raised while disabled.
            polling.IsEnabled = false;
            polling.EventFast += handler;
            try
            {
                Thread.Sleep(600);
                Assert.Equal(0, fast);

                polling.IsEnabled = true;
                Thread.Sleep(600);
                Assert.True(fast > 0);
                Assert.True(running);

                polling.IsEnabled = false;
                // The short wait lets a tick already under way finish before the count is sampled;
                // the longer wait after it must add nothing.
                Thread.Sleep(300);
                var stopped = fast;
                Thread.Sleep(600);
                Assert.Equal(stopped, fast);
            }
            finally
            {
                // Removing the handler in finally stops the singleton calling into this test after
                // it ends.
                polling.EventFast -= handler;
            }
        }

        [Fact]
        public void IoddFileIsRegisteredAndGivesParameters()
        {
            var manager = IODDManager.Instance;
            var path = SamplePath();
            Assert.True(manager.RegistIODD(path));
            Assert.Equal(IODDManager.RegisterStates.Registered, manager.GetRegisterStates(path));

            // Single fails if registration produced no entry or several for the sample's key.
            var iodd = manager.Iodds.Single(x => x.Key == "310-1234-V1.1");
            // The operator menu must have one root: child 0 is the Mode variable, and child 1 is a
            // group whose first child is the setpoint.
            var menu = iodd.CurrentDescription.BuildMenuRole(UserRole.Operator).Single();
            var mode = new IOLinkAbstractModelBaseWrapper(menu.Childs()[0]);
            var setpoint = new IOLinkAbstractModelBaseWrapper(menu.Childs()[1].Childs()[0]);
            Assert.Equal("Mode", mode.Name);
            Assert.Equal("On", mode.FormattedValue);
            Assert.Equal("65", setpoint.Index);
            Assert.Equal("250", setpoint.Value);
            Assert.Equal("rw", setpoint.Rights);

            // Deleting by key must return the path's state to NotRegisterd.
            manager.Delete(iodd.Key);
            Assert.Equal(IODDManager.RegisterStates.NotRegisterd, manager.GetRegisterStates(path));
        }

        /// <summary>
        /// Copy then paste of an IO-Link device copies its parameter values into the target.
        /// (IOLinkDevice's constructors JIT Dispatcher.Invoke, which Mono lacks, so the two devices
        /// are made without them and take their parameters from the IODD as the program does.)
        /// </summary>
        [Fact]
        public void PastedIoLinkParametersGoFromSourceToTarget()
        {
            var manager = IODDManager.Instance;
            Assert.True(manager.RegistIODD(SamplePath()));
            var iodd = manager.Iodds.Single(x => x.Key == "310-1234-V1.1");
            Func<IOLinkDevice> device = () =>
            {
                var d = new IOLinkDevice(iodd, new Solriro.Models.Product { Key = 16703488, Name = "IO-Link Device", Thumbnail = "none.png" }, "SMP-1", 1);
                // RebuildParameters fills Parameters from the IODD, which the setpoint accessor
                // relies on.
                d.RebuildParameters();
                return d;
            };
            Func<IOLinkDevice, PropertyGridItemBase> setpoint = d => d.Parameters.Single().Children[1].Children[0];
            var source = device();
            var target = device();
            // Only the source is set to 500, so 500 in the target after Paste shows the value was
            // copied, and the source check shows Paste left it alone.
            setpoint(source).DisplayValue = 500;
            try
            {
                Assert.True(source.Paste(target));

                Assert.Equal("500", setpoint(target).DisplayValue.ToString());
                Assert.Equal("500", setpoint(source).DisplayValue.ToString());
            }
            finally
            {
                // The IODD is deleted even when an assert fails, so later tests start without it.
                manager.Delete(iodd.Key);
            }
        }

        [Fact]
        public void SignedFieldAcrossBytesKeepsNeighbours()
        {
            // 4-bit field at bit 6 spans bytes 0 and 1.
            var extractor = new BitExtractorInteger8(4, 6, new byte[] { 0x3F, 0xFE });
            // -3 is 1101 in four bits. The asserts check the neighbours: 0x7F still holds the 0x3F
            // low bits of byte 0, and byte 1 keeps its upper seven bits.
            extractor.SetValue(-3);
            Assert.Equal((sbyte)-3, extractor.GetValue<sbyte>());
            Assert.Equal(0x7F, extractor.Data[0]);
            Assert.Equal(0xFE, extractor.Data[1] & 0xFE);

            // A 12-bit field at bit 6 spans three bytes, a 32-bit field at bit 3 five.
            var int16 = new BitExtractorInteger16(12, 6, new byte[] { 0x3F, 0x00, 0xFC });
            int16.SetValue(-1000);
            Assert.Equal((short)-1000, int16.GetValue<short>());
            // Only the bits outside the field are masked and compared, because the field's own
            // bits change.
            Assert.Equal(0x3F, int16.Data[0] & 0x3F);
            Assert.Equal(0xFC, int16.Data[2] & 0xFC);
            // The 32-bit extractor gets no buffer, and int.MinValue + 5 checks that the sign bit
            // survives a field spanning five bytes.
            var int32 = new BitExtractorInteger32(32, 3);
            int32.SetValue(int.MinValue + 5);
            Assert.Equal(int.MinValue + 5, int32.GetValue<int>());
        }
    }
}
