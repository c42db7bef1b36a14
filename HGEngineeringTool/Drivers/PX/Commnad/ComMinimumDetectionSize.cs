/*
 * Reads or writes one signed 16-bit value per zone set and area, and the constructor used decides
 * the direction. The read address is 0x11C0 and the write address 0x21C0, each offset by zoneSetNo
 * * 3 + areaNo, so ten sets of three areas cover 30 consecutive words. SetData decodes the reply
 * only for reads and GetData fills the value only for writes. DummyResponse reads from or stores
 * to ComObject.Instance under the given serial number.
 */
using System;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{

    /// <summary>
    /// 0x11C0〜0x11DD：検知する最小遮光範囲
    /// 0x21C0〜0x21DD:検知最小領域
    /// </summary>
    public class ComMinimumDetectionSize : CommandBase
    {

        /// <summary>
        /// 保護ゾーンセット番号：0〜9
        /// </summary>
        short zoneSetNo;

        /// <summary>
        /// 分割エリア番号:0〜2
        /// </summary>
        short areaNo;

        /// <summary>
        ///検知する最小遮光範囲： 3〜999
        /// </summary>
        public short MinimumDetectionSize { get; private set; }

        /// <summary>
        /// 検知最小領域の取得用のコンストラクタ
        /// </summary>
        /// <param name="zoneSetNo">ゾーンセット番号（0-9）</param>
        /// <param name="areaNo">ゾーン番号（0-2）</param>
        public ComMinimumDetectionSize(short zoneSetNo,short areaNo)
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            CodeType = CommandCodeTypes.RD;
            // Example: zone set 2, area 1 gives 0x11C0 + 7 = 0x11C7, and set 9, area 2 gives
            // 0x11DD. Arguments are not range-checked, so values outside 0–9 and 0–2 address other
            // words.
            FirstWordNo = (short)(0x11C0 + zoneSetNo * 3 + areaNo);
            ReceiveParameterSize = 2;
        }

        /// <summary>
        /// 検知最小領域の設定用のコンストラクタ
        /// </summary>
        /// <param name="zoneSetNo">ゾーンセット番号（0-9）</param>
        /// <param name="areaNo">ゾーン番号（0-2）</param>
        public ComMinimumDetectionSize(short zoneSetNo, short areaNo, short value)
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            MinimumDetectionSize = value;
            CodeType = CommandCodeTypes.WD;
            FirstWordNo = (short)(0x21C0 + zoneSetNo * 3 + areaNo);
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
                // The value is the signed word at reply bytes 8 and 9, read in machine byte order.
                MinimumDetectionSize = BitConverter.ToInt16(data, 8);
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
                // Write only: the value fills bytes 8 and 9, so the CRC lands at 10 and 11.
                buffer[0x08] = BitConverter.GetBytes(MinimumDetectionSize)[0];
                buffer[0x09] = BitConverter.GetBytes(MinimumDetectionSize)[1];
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
            // The read branch overwrites MinimumDetectionSize with the stored value. The write
            // branch stores the value given to the constructor.
            if (CodeType == CommandCodeTypes.RD)
            {
                MinimumDetectionSize = ComObject.Instance.GetPXMinimumDetectionSize(serialNo, zoneSetNo, areaNo);
            }
            else if (CodeType == CommandCodeTypes.WD)
            {
                ComObject.Instance.SetPXMinimumDetectionSize(serialNo, zoneSetNo, areaNo, MinimumDetectionSize);
            }
         
        }

    }
}
