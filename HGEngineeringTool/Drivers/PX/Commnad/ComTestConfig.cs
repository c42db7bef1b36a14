/*
 * Reads or writes a flag: the parameterless constructor reads address 0x1800, and the bool
 * constructor writes address 0x2800. On the wire the flag is a 16-bit word, 1 for on and 0 for
 * off. SetData decodes read replies, and DummyResponse exchanges the flag with ComObject.Instance.
 */
using System;
using Solriro.Drivers;
using ConetCommon.Utilities.Helpers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
  /// <summary>
  /// 試験モードの起動：0x1800
  /// </summary>
    public class ComTestConfig : CommandBase
    {
        /// <summary>
        /// 試験モード
        /// </summary>
        public bool IsEnabled { get; private set; }

        /// <summary>
        /// 試験モード起動状態の要求
        /// </summary>
        public ComTestConfig()
        {
            FirstWordNo =  0x1800;
            CodeType = CommandCodeTypes.RD;
            ReceiveParameterSize = 2;
        }

        /// <summary>
        /// 試験モード
        /// </summary>
        /// <param name="isEnabled"></param>
        public ComTestConfig(bool isEnabled)
        {
            FirstWordNo = 0x2800;
            IsEnabled = isEnabled;
            CodeType = CommandCodeTypes.WD;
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
                // Only a word equal to exactly 1 reads as enabled. A value of 2, or any other
                // value, reads as disabled.
                IsEnabled = BitConverter.ToInt16(data, 8) == 1;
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
                // Built by hand as low byte then high byte, so the word is 1 or 0 regardless of
                // host byte order.
                buffer[0x08] = IsEnabled ? (byte)0x01 : (byte)0x00;
                buffer[0x09] = 0x00;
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
            if (CodeType == CommandCodeTypes.RD)
            {
                // Here any nonzero stored value counts as enabled, whereas SetData accepts only
                // exactly 1.
                IsEnabled = ComObject.Instance.GetPXTestMode(serialNo)!= 0;
            }
            else
            {
                // Writes store 1 or 0 in ComObject.Instance, the same values GetData sends.
                Int16 value = (Int16)((IsEnabled) ? 0x0001 : 0x0000);
                ComObject.Instance.SetPXTestMode(serialNo, value);
            }
        }
    }
}
