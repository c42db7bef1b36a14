/*
 * Checks two shared helpers: the Modbus CRC of a read frame, and the project-file round trip
 * through FileHelper. In the round trip, a saved HLGControllerSetting must read back equal.
 * Expecting a newer tool version must give VersionOld3 with the data still read. A hand-edited
 * value must fail the hash check and leave nothing read. The temporary file is deleted in finally
 * even when an assertion fails.
 */
using System;
using System.IO;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model;
using Xunit;

namespace HGEngineeringTool.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ModbusCrcOfReadFrameIsLowByteFirst()
        {
            var frame = new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x0A };

            // The CRC runs over the whole frame (offset 0, length 6), and the expected array fixes
            // the order of the two result bytes.
            Assert.Equal(new byte[] { 0xC5, 0xCD }, CRCHelper.GetCRCModbus(frame, 0, frame.Length));
        }

        [Fact]
        public void ProjectFileRoundTripChecksVersionAndHash()
        {
            var path = Path.GetTempFileName();
            var version = new Version("1.1.0.0");
            // Two non-default values give the equality check something to tell apart; 1234.5 is
            // also the text the edit below searches for.
            var setting = new HLGControllerSetting(HLG2RangeTypes.Range30) { Span = 1234.5, ThresholdA = 2.5 };
            try
            {
                Assert.True(FileHelper.Serialize(setting, path, FileHelper.SerializeFormat.Indent, version, "1.0.0.0"));
                Assert.Equal(version, FileHelper.GetXmlFileVersion(path));

                object read = null;
                Assert.Equal(FileHelper.DeserializeErrors.Success,
                    FileHelper.Deserialize<HLGControllerSetting>(path, ref read, FileHelper.SerializeFormat.Indent, version));
                Assert.True(EqualsHelper.ValueEquals(setting, (HLGControllerSetting)read));

                // A file from an older tool reads with a question, not as a failure.
                read = null;
                Assert.Equal(FileHelper.DeserializeErrors.VersionOld3,
                    FileHelper.Deserialize<HLGControllerSetting>(path, ref read, FileHelper.SerializeFormat.Indent, new Version("1.2.0.0")));
                Assert.NotNull(read);

                // A value changed outside the tool breaks the hash and the file is not read.
                File.WriteAllText(path, File.ReadAllText(path).Replace(">1234.5<", ">9999<"));
                Assert.Equal(FileHelper.CheckXmlFileHashResultType.Fail, FileHelper.CheckXmlFileHash(path));
                // Reset so that the Null check below shows that the failed read left it unset.
                read = null;
                Assert.Equal(FileHelper.DeserializeErrors.DataNotFound,
                    FileHelper.Deserialize<HLGControllerSetting>(path, ref read, FileHelper.SerializeFormat.Indent, version));
                Assert.Null(read);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
