/*
 * Reads the error state starting at holding register 290 and exposes it as ErrorCode. The request
 * asks for two registers, but SetData decodes only the first one as an unsigned 16-bit value. In
 * simulation the value comes from ComObject.Instance for the given serial number.
 */
using Solriro.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComError : CommandBase
    {
        private static Dictionary<string, Int32> mockErrors = new Dictionary<string, int>();
        /// <summary>
        /// エラー状態
        /// </summary>
        public Int32 ErrorCode { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComError()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 290;
            RegisterCount = 2;
        }

        public override bool SetData(byte[] data)
        {
            var receiveData = new byte[2];
            receiveData[0] = data[3];
            receiveData[1] = data[4];

            if (BitConverter.IsLittleEndian)
                Array.Reverse(receiveData);
            // Because the register is read unsigned, 0xFFFF becomes 65535, not -1.
            ErrorCode = BitConverter.ToUInt16(receiveData, 0);
            return true;
        }

        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        public override void DummyResponse(string serialNo)
        {
            ErrorCode = ComObject.Instance.GetHLG2ErrorState(serialNo);
        }
    }
}
