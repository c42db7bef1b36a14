/*
 * Reads or writes the PX special zone set setting as a single ZoneSetTypes value. The read form
 * uses address 0x1002 and the write form uses 0x2002 with a 2-byte parameter. DummyResponse keeps
 * the value in ComObject instead of the device.
 */
using ConetCommon.Utilities.Helpers;
using ConetUtilityCS;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// ゾーンセット設定通信クラス
    /// </summary>
    public class ComZoneSet : CommandBase
    {
        /// <summary>
        /// コンストラクタ(読み取り用)
        /// </summary>
        public ComZoneSet()
        {
            //先頭アドレス
            FirstWordNo = 0x1002;
            //コードタイプ
            CodeType = CommandCodeTypes.RD;
            //受信バイト数
            ReceiveParameterSize = 0x02;
        }
        /// <summary>
        /// コンストラクタ(書き込み用)
        /// </summary>
        /// <param name="type">特殊ゾーンセット設定</param>
        public ComZoneSet( ZoneSetTypes type )
        {
            //先頭アドレス
            FirstWordNo = 0x2002;
            //コードタイプ
            CodeType = CommandCodeTypes.WD;
            //特殊ゾーンセット設定
            ZoneSetType = type;
            //送信バイト数
            ParameterSize = 0x02;
        }
        /// <summary>
        /// 特殊ゾーンセット設定
        /// </summary>
        public ZoneSetTypes ZoneSetType { get; private set; }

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
                    // Only byte 8 is cast to the enum and byte 9 is ignored, so values above 255
                    // cannot come back through this path.
                    ZoneSetType = (ZoneSetTypes)data[8];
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
                case CommandCodeTypes.WD:
                    // The enum value is written to byte 8, truncated to a byte, and byte 9 is
                    // zero.
                    buf[8] = (byte)ZoneSetType;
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
            switch ( CodeType )
            {
                case CommandCodeTypes.RD:
                    ZoneSetType = (ZoneSetTypes)Solriro.Drivers.ComObject.Instance.GetPXZoneSetType(serialNo);
                    break;
                default:
                    // The enum is handed to ComObject as a short, and simulated reads cast it
                    // back.
                    short type = (short)ZoneSetType;
                    Solriro.Drivers.ComObject.Instance.SetPXZoneSetType(serialNo, type);
                    break;
            }
        }
    }
}
