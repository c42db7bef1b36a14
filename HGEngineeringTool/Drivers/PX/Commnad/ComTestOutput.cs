/*
 * Reads or writes the PX test output state packed into one parameter byte: bits 0-3 are outputs
 * 1-4 and bit 7 is the enable flag. The read form addresses 0x1801 with RD and the write form
 * addresses 0x2801 with WD and a 2-byte parameter. GetData packs the flags and appends a CRC, and
 * SetData unpacks a read reply with the same masks. DummyResponse exchanges Outputs with ComObject
 * instead of the device.
 */
using Conet.Utilities.ExtensionMethods;
using ConetUtilityCS;
using HGEngineeringTool.Drivers.PX.Commnad;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// テスト出力 通信クラス
    /// </summary>
    public class ComTestOutput : CommandBase
    {
        /// <summary>
        /// 出力1マスク
        /// </summary>
        private readonly byte output1Mask = 0x01;
        /// <summary>
        /// 出力2マスク
        /// </summary>
        private readonly byte output2Mask = 0x02;
        /// <summary>
        /// 出力3マスク
        /// </summary>
        private readonly byte output3Mask = 0x04;
        /// <summary>
        /// 出力4マスク
        /// </summary>
        private readonly byte output4Mask = 0x08;
         
        /// <summary>
        /// 機能有効マスク
        /// </summary>
        private readonly byte isEnabledMask = 0x80;

        /// <summary>
        /// 出力 フラグ (0: OFF, 1: ON)
        /// </summary>
        public bool[] Outputs { get; set; } = new bool[4];

        /// <summary>
        /// コンストラクタ(読み取り用)
        /// </summary>
        public ComTestOutput()
        {
            //先頭アドレス
            FirstWordNo = 0x1801;
            //コードタイプ
            CodeType = CommandCodeTypes.RD;
            //受信バイト数
            ReceiveParameterSize = 0x02;
        }
        /// <summary>
        /// コンストラクタ(書き込み用)
        /// </summary>
        public ComTestOutput( bool[] outputs, bool isEnabled )
        {
            // A count under four is logged; the write path indexes Outputs[3].
            if ( outputs.Length < 4 )
            {
                ConetCommon.Logs.ConetLog.Assert( true, ConetCommon.Logs.LogTypes.Debag, $"テスト出力の出力点数が間違っています Cnt:{outputs.Length}" );
            }
            //先頭アドレス
            FirstWordNo = 0x2801;
            //コードタイプ
            CodeType = CommandCodeTypes.WD;
            //送信バイト数
            ParameterSize = 0x02;
            //出力情報
            Outputs = outputs;
            IsEnabled = isEnabled;
        }
        /// <summary>
        /// 機能有効フラグ
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 受信パラメータ格納
        /// </summary>
        /// <param name="data">受信したバイト配列</param>
        /// <returns>OK: true, NG: false</returns>
        public override bool SetData( byte[] data )
        {
            switch ( CodeType )
            {
                case CommandCodeTypes.RD:
                    // The flags come from parameter byte 8 and bits 4-6 are ignored. For example,
                    // 0x85 means outputs 1 and 3 are on and the function is enabled. The values
                    // are written into the existing Outputs array.
                    Outputs[0] = ( data[8] & output1Mask ) != 0;
                    Outputs[1] = ( data[8] & output2Mask ) != 0;
                    Outputs[2] = ( data[8] & output3Mask ) != 0;
                    Outputs[3] = ( data[8] & output4Mask ) != 0;
                    IsEnabled = ( data[8] & isEnabledMask ) != 0;
                    break;
            }
            return true;
        }
        /// <summary>
        /// 送信パラメータ取得
        /// </summary>
        /// <returns>送信パラメータデータ群</returns>
        public override byte[] GetData()
        {
            var buf = CreateCommandBuffer();
            switch ( CodeType )
            {
                // Only the write form carries parameters.
                case CommandCodeTypes.WD:
                    // Outputs {on, off, on, off} with IsEnabled set gives 0x01 | 0x04 | 0x80 =
                    // 0x85.
                    byte data = 0;
                    data |= ( Outputs[0] ) ? output1Mask : (byte)0;
                    data |= ( Outputs[1] ) ? output2Mask : (byte)0;
                    data |= ( Outputs[2] ) ? output3Mask : (byte)0;
                    data |= ( Outputs[3] ) ? output4Mask : (byte)0;
                    data |= ( IsEnabled ) ? isEnabledMask : (byte)0;
                    //出力情報
                    buf[8] = data;
                    // The second parameter byte carries nothing and is zero.
                    buf[9] = 0x00;
                    break;
            }
            //CRC
            var crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC( buf, 0, buf.Length - 2, 0xFFFF );
            buf[8 + ParameterSize] = crc[0];
            buf[8 + ParameterSize + 1] = crc[1];
            return buf;
        }

        public override void DummyResponse(string serialNo)
        {
            // A simulated read replaces Outputs with the array from ComObject. Any other code type
            // pushes the current Outputs into it.
            if ( CodeType == CommandCodeTypes.RD )
            {
                Outputs = Solriro.Drivers.ComObject.Instance.GetPXOutput( serialNo );
                return;
            }
            Solriro.Drivers.ComObject.Instance.SetPXOutput( serialNo, Outputs );
        }
    }
}
