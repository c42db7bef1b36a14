/*
 * Polls the PX view-data update flag at address 0x0004 with a 2-byte reply and exposes it as a
 * bool. DummyResponse reads the flag from ComObject instead of the device.
 */
using ConetCommon.Utilities.Helpers;
using System;
using System.Threading;
using ConetUtilityCS;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// View更新フラグ通信クラス
    /// </summary>
    public class ComViewDataUpdateFlag : CommandBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComViewDataUpdateFlag()
        {
            //コードタイプ
            CodeType = CommandCodeTypes.RD;
            //先頭アドレス
            FirstWordNo = 0x0004;
            //受信パラメータサイズ
            ReceiveParameterSize = 0x02;
        }
        /// <summary>
        /// 更新フラグ(0: 更新しない, 1: 更新する)
        /// </summary>
        public bool IsViewDataUpdate { get; set; }

        /// <summary>
        /// 受信パラメータ格納
        /// </summary>
        /// <param name="data">受信したバイト配列</param>
        /// <returns>OK: true, NG: false</returns>
        public override bool SetData( byte[] data )
        {
            // The 16-bit value at index 8 is true for any nonzero value, not only 1. Because only
            // zero versus nonzero matters, byte order has no effect here.
            IsViewDataUpdate = ( BitConverter.ToInt16( data, 0x08 ) == 0 ) ? false : true;
            return true;
        }
        /// <summary>
        /// 送信パラメータ取得
        /// </summary>
        /// <returns>送信パラメータデータ群</returns>
        public override byte[] GetData()
        {
            // The request carries no parameters, only the CRC.
            var buf = CreateCommandBuffer();
            //CRC
            var crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC( buf, 0, buf.Length - 2, 0xFFFF );
            buf[8 + ParameterSize] = crc[0];
            buf[8 + ParameterSize + 1] = crc[1];
            return buf;
        }

        public override void DummyResponse(string serialNo)
        {
            // Uses the same zero-versus-nonzero rule, then pauses 20 ms before returning.
            IsViewDataUpdate = ( Solriro.Drivers.ComObject.Instance.GetPXViewDataUpdateFlag( serialNo ) == 0 ) ? false : true;
            Thread.Sleep( 20 );
        }
    }
}
