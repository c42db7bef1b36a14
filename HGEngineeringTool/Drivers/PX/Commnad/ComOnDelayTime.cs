/*
 * Reads or writes the ON delay of one zone set and area as a signed 16-bit word. The two-argument
 * constructor makes a read at 0x1160 + zoneSetNo * 3 + areaNo, and the three-argument one makes a
 * write at 0x2160 plus the same offset. GetData fills the value and CRC, and SetData decodes byte
 * 8 of a read reply. DummyResponse exchanges the value with ComObject.Instance.
 */
using System;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    ///  0x1160~0x117D:遅延ON時間
    ///0x2160~0x217D:ON遅延時間
    /// </summary>
    public class ComOnDelayTime : CommandBase
    {
        /// <summary>
        /// Remembered so DummyResponse can key ComObject.Instance by the same set and area.
        /// </summary>
        private short zoneSetNo;
        private short areaNo;

        public short OnDelayTime { get; private set; }

        public ComOnDelayTime(short zoneSetNo,short areaNo)
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            CodeType = CommandCodeTypes.RD;
            // Set 1, area 2 gives 0x1160 + 5 = 0x1165. With sets 0–9 and areas 0–2, the read range
            // ends at 0x117D.
            FirstWordNo = (short)(0x1160 +zoneSetNo * 3 + areaNo);
            ReceiveParameterSize = 2;

        }

        public ComOnDelayTime(short zoneSetNo, short areaNo,short value)
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            OnDelayTime = value;
            CodeType = CommandCodeTypes.WD;
            // ParameterSize is 2 for the one word sent. The read constructor does not set it and
            // declares a 2-byte reply instead.
            FirstWordNo = (short)(0x2160 + zoneSetNo * 3 + areaNo);
            ParameterSize = 2;

        }


        /// <summary>
        /// コマンドの結果データの変更
        /// </summary>
        /// <param name="data">結果コマンド配列</param>
        /// <returns></returns>
        public override bool SetData(byte[] data)
        {

            if (CodeType == CommandCodeTypes.RD)
            {
                // Decodes the signed word at reply bytes 8 and 9 in machine byte order.
                OnDelayTime = BitConverter.ToInt16(data, 8);
            }

            return true;
        }

        /// <summary>
        /// コマンドデータの取得
        /// </summary>
        /// <returns>送信コマンド配列</returns>
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();

            if (CodeType == CommandCodeTypes.WD)
            {
                // Write only: the value fills bytes 8 and 9, then the CRC follows at 10 and 11.
                buffer[0x08] = BitConverter.GetBytes(OnDelayTime)[0];
                buffer[0x09] = BitConverter.GetBytes(OnDelayTime)[1];
            }

            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8 + ParameterSize] = crc[0];
            buffer[8 + ParameterSize + 1] = crc[1];

            return buffer;
        }

        /// <summary>
        /// 仮値の作成
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public override void DummyResponse(string serialNo)
        {
            // Reads replace OnDelayTime with the stored value. Writes store the value passed to
            // the constructor.
            if (CodeType == CommandCodeTypes.RD)
            {
                OnDelayTime = ComObject.Instance.GetPXOnDelayTime(serialNo, zoneSetNo, areaNo);
            }
            else if (CodeType == CommandCodeTypes.WD)
            {
                ComObject.Instance.SetPXOnDelayTime(serialNo, zoneSetNo, areaNo, OnDelayTime);
            }


        }
    }
}
