/*
 * Reads or writes a flag carried as a 16-bit word. The parameterless constructor reads address
 * 0x1006, and the short constructor writes address 0x2006. Any nonzero word reads as true, and
 * writes send exactly 1 or 0. DummyResponse applies the same mapping against ComObject.Instance.
 */
using System;
using ConetCommon.Utilities.Helpers;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// 0x1006:確立走査状態
    /// </summary>
    public class ComTeachingStatus : CommandBase
    {
        /// <summary>
        ///確立走査状態
        /// </summary>
        public bool IsTeacing { get; private set; }

        /// <summary>
        /// 確立走査状態を読み出すためのコンストラクタ
        /// </summary>
        public ComTeachingStatus()
        {
            CodeType = CommandCodeTypes.RD;
            FirstWordNo = 0x1006;
            ReceiveParameterSize = 2;
        }

        /// <summary>
        /// 確立走査状態を書き込むためのコンストラクタ
        /// </summary>
        /// <param name="value">0:未学習　1-:学習状態</param>
        public ComTeachingStatus(short value)
        {
            CodeType = CommandCodeTypes.WD;
            FirstWordNo = 0x2006;
            // The input is reduced to a bool, so 5 and 1 are both sent as 1.
            IsTeacing = (value == 0) ? false : true;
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
                // Any nonzero reply word, for example 2 or -1, sets IsTeacing to true.
                IsTeacing = (BitConverter.ToInt16(data, 8)== 0) ? false:true;
            }
            return true;
        }

        /// <summary>
        /// 送信コマンドの取得
        /// </summary>
        /// <returns>送信コマンド配列</returns>
        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();
            if (CodeType == CommandCodeTypes.WD)
            {
                // Only 1 or 0 is ever sent, low byte first on little-endian hosts.
                short value = (IsTeacing) ? (short)1 : (short)0;
                buffer[0x08] = BitConverter.GetBytes(value)[0];
                buffer[0x09] = BitConverter.GetBytes(value)[1];

            }

            byte[] crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);

            // CRC設定
            buffer[8+ ParameterSize] = crc[0];
            buffer[8+ ParameterSize + 1] = crc[1];

            return buffer;
        }

        /// <summary>
        /// 仮値の作成
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public override void DummyResponse(string serialNo)
        {
            if (CodeType == CommandCodeTypes.RD)
            {
                // Reads map the stored value with the same zero/nonzero rule, and writes store 1
                // or 0.
                IsTeacing = (ComObject.Instance.GetPXTeachingStatus(serialNo) == 0) ? false:true;
            }
            else
            {
                short value = (IsTeacing) ? (short)1 : (short)0;
                ComObject.Instance.SetPXTeachingStatus(serialNo, value);
            }
        }
    }
}
