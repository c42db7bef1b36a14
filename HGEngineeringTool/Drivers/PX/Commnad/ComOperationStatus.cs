/*
 * Reads the 16-bit status word at address 0 and splits it into two properties. A code that names
 * an OperationState member becomes OperationStatus, with OperationErrorCode 0. Any other code
 * becomes OperationState.Abnormal, and the raw code is kept in OperationErrorCode. SetData applies
 * this rule to reply byte 8, and DummyResponse applies it to the code ComObject.Instance returns
 * for the serial number.
 */
using System;
using Solriro.Drivers;
using ConetCommon.Utilities.Helpers;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// 0x0000：動作状態・エラーコードレジスタ
    /// </summary>
    public class ComOperationStatus : CommandBase
    {
        /// <summary>
        /// 動作状態:定義
        /// </summary>
        public OperationState OperationStatus { get; private set; }

        /// <summary>
        /// 動作状態-故障ロック:定義
        /// </summary>
        public ushort OperationErrorCode { get; private set; }

        /// <summary>
        /// 動作状態を要求するコンストラクタ
        /// </summary>
        public ComOperationStatus()
        {
            FirstWordNo = 0;
            CodeType = CommandCodeTypes.RD;
            ReceiveParameterSize = 2;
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
                // The unsigned word at reply bytes 8 and 9, in machine byte order.
                ushort code = BitConverter.ToUInt16(data, 8);
                // The code is passed as int, so OperationState must have int as its underlying
                // type; otherwise Enum.IsDefined throws ArgumentException.
                if (Enum.IsDefined(typeof(OperationState), (int)code))
                {
                    OperationStatus = (OperationState)Enum.ToObject(typeof(OperationState), code);
                    OperationErrorCode = 0x0000;
                }
                else
                {
                    // Example: an undefined code 0x1234 sets status Abnormal and
                    // OperationErrorCode 0x1234.
                    OperationStatus = OperationState.Abnormal;
                    OperationErrorCode = code;
                }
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
            // Applies the same split as SetData to the value held in ComObject.Instance, which is
            // fetched a second time for the cast.
            ushort code = ComObject.Instance.GetPXOperationStatus(serialNo);
            if( Enum.IsDefined(typeof(OperationState), (int)code))
            {
                OperationStatus = (OperationState)ComObject.Instance.GetPXOperationStatus(serialNo);
                OperationErrorCode = 0;
            }
            else
            {
                OperationStatus = OperationState.Abnormal;
                OperationErrorCode = code;
            }

        }


    }
}
