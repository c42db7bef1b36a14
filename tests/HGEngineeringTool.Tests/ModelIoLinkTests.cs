using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Utilities.BitExtractors;
using System.IO;
using System.Linq;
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
            System.EventHandler<PollingEventArgs> handler = (s, e) => { Interlocked.Increment(ref fast); running = e.Running; };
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
                Thread.Sleep(300);
                var stopped = fast;
                Thread.Sleep(600);
                Assert.Equal(stopped, fast);
            }
            finally
            {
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

            var iodd = manager.Iodds.Single(x => x.Key == "310-1234-V1.1");
            var menu = iodd.CurrentDescription.BuildMenuRole(UserRole.Operator).Single();
            var mode = new IOLinkAbstractModelBaseWrapper(menu.Childs()[0]);
            var setpoint = new IOLinkAbstractModelBaseWrapper(menu.Childs()[1].Childs()[0]);
            Assert.Equal("Mode", mode.Name);
            Assert.Equal("On", mode.FormattedValue);
            Assert.Equal("65", setpoint.Index);
            Assert.Equal("250", setpoint.Value);
            Assert.Equal("rw", setpoint.Rights);

            manager.Delete(iodd.Key);
            Assert.Equal(IODDManager.RegisterStates.NotRegisterd, manager.GetRegisterStates(path));
        }

        [Fact]
        public void SignedFieldAcrossBytesKeepsNeighbours()
        {
            // 4-bit field at bit 6 spans bytes 0 and 1.
            var extractor = new BitExtractorInteger8(4, 6, new byte[] { 0x3F, 0xFE });
            extractor.SetValue(-3);
            Assert.Equal((sbyte)-3, extractor.GetValue<sbyte>());
            Assert.Equal(0x7F, extractor.Data[0]);
            Assert.Equal(0xFE, extractor.Data[1] & 0xFE);
        }
    }
}
