/*
 * Reads the serial number as raw bytes from holding registers starting at 305, keeping the first 8
 * of the reply's data bytes. The simulated reply supplies the ASCII bytes of a fixed
 * eight-character string.
 */
using Solriro.Drivers;
using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComSerialNumber : CommandBase
    {
        public byte[] SerialNumber { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComSerialNumber()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 305;
            RegisterCount = 16;
        }

        public override bool SetData(byte[] data)
        {
            var receiveData = new byte[8];
            // The bytes are formatted as hex and parsed back two digits at a time, so SerialNumber
            // ends up equal to data[3] through data[10]. For example, 12-34 becomes 1234 and then
            // 0x12, 0x34.
            var serialNoHexString = BitConverter.ToString(data, 3, 16).Replace("-", String.Empty);
            for (int i = 0; i < 8; i++)
            {
                receiveData[i] = Convert.ToByte(serialNoHexString.Substring(i * 2, 2), 16);
            }
            SerialNumber = receiveData;
            return true;
        }

        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        public override void DummyResponse(string serialNo)
        {
            SerialNumber = ASCIIEncoding.ASCII.GetBytes("12345678"); //　テスト用にダミーを入れました。
        }
    }
}
