/*
 * Requests PX view data from address 0x0005 with a variable-length reply and decodes it into an
 * array of 5-byte records. Device replies and simulated data both go through CreateViewData,
 * differing only in where the records start.
 */
using ConetCommon.Utilities.Helpers;
using System;
using System.Linq;
using ConetUtilityCS;
using HGEngineeringTool.Model;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// View通信クラス
    /// </summary>
    public class ComViewData : CommandBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComViewData()
        {
            //コードタイプ
            CodeType = CommandCodeTypes.RD;
            //先頭アドレス
            FirstWordNo = 0x0005;
            //可変長受信パラメータ
            IsVariableReceiveParameterSize = true;
        }
        /// <summary>
        /// X軸, Y軸, Status
        /// </summary>
        public PXViewData[] ViewData { get; private set; }

        /// <summary>
        /// 受信パラメータ格納
        /// </summary>
        /// <param name="data">受信したバイト配列</param>
        /// <returns>OK: true, NG: false</returns>
        public override bool SetData( byte[] data )
        {
            // In a device reply the records begin at byte 8.
            CreateViewData( data, 0x08 );
            return true;
        }
        /// <summary>
        /// 送信パラメータ取得
        /// </summary>
        /// <returns>送信パラメータデータ群</returns>
        public override byte[] GetData()
        {
            // The read request carries no parameters, only the CRC stored after the parameter
            // area.
            var buf = CreateCommandBuffer();
            //CRC
            var crc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC( buf, 0, buf.Length - 2, 0xFFFF );
            buf[8 + ParameterSize] = crc[0];
            buf[8 + ParameterSize + 1] = crc[1];
            return buf;
        }

        public override void DummyResponse(string serialNo)
        {
            byte[] data = Solriro.Drivers.ComObject.Instance.GetPXViewData( serialNo );
            byte[] crc = new byte[2];
            // The simulated bytes have no 8-byte header. Two zero bytes are appended so that the
            // length rule, which discounts two trailing CRC bytes, works with a start index of 0.
            var result = Enumerable.Concat( data, crc ).ToArray();
            CreateViewData( result, 0 );
        }

        /// <summary>
        /// The bytes after startIndex, excluding the last two, must be a multiple of 5. For
        /// example, 8 + 15 + 2 = 25 bytes gives 3 records. Any other length leaves ViewData
        /// unchanged. Each record holds x and y as 16-bit values in machine byte order (low byte
        /// first on little-endian hosts), then a status byte. The constructor receives status, y
        /// and x in that order.
        /// </summary>
        private void CreateViewData( byte[] data, int startIndex )
        {
            if ( (data.Length - startIndex - 2) % 5 == 0 )
            {
                int cnt = ( data.Length - startIndex - 2 ) / 5;
                ViewData = new PXViewData[cnt];
                for ( int i = 0; i < cnt; i++ )
                {
                    int index = startIndex + i * 5;
                    short x = BitConverter.ToInt16( new byte[] { data[index], data[index + 1] }, 0 );
                    short y = BitConverter.ToInt16( new byte[] { data[index + 2], data[index + 3] }, 0 );
                    byte status = data[index + 4];
                    ViewData[i] = new PXViewData( status, y, x );
                }
            }
        }
    }
}
