/*
 * Requests four holding registers from address 288 and turns four bytes of the reply into a
 * firmware version string. DummyResponse supplies a fixed version without touching the device.
 */
using ConetUtilityCS;
using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// ファームバージョン通信クラス
    /// </summary>
    public class ComFirmwareVersion : CommandBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComFirmwareVersion()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 288;
            RegisterCount = 4;
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Copies the four bytes starting at index 4 and decodes them as ASCII, one character per
        /// byte, so the result is four characters long. BlockCopy throws if the reply is shorter
        /// than 8 bytes.
        /// </summary>
        public override bool SetData(byte[] data)
        {
            byte[] versionByte = new byte[4];
            System.Buffer.BlockCopy(data, 4, versionByte, 0, versionByte.Length);
            Version = Encoding.ASCII.GetString(versionByte);
            return true;
        }

        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        public override void DummyResponse()
        {
            Version = "1.0.0.0";
        }
    }
}
