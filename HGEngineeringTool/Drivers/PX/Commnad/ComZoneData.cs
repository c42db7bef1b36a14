/*
 * Addresses one zone area of the PX. Zone set 0-3 and area 0-2 map to address 0x1100 + set*3 +
 * area for reads and 0x2100 + set*3 + area for writes, both with a 0x462-byte parameter area. The
 * write form places the R value of each PXPoint into the frame built by GetData, followed by a
 * CRC.
 */
using Conet.Utilities.ExtensionMethods;
using ConetCommon.Utilities.Helpers;
using HGEngineeringTool.Model;
using System;
using System.Collections.Generic;
using ConetUtilityCS;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    /// <summary>
    /// ゾーンデータ通信クラス
    /// </summary>
    public class ComZoneData : CommandBase
    {
        /// <summary>
        /// ゾーンセットNo(0-3)
        /// </summary>
        private readonly short zoneSetNo;
        /// <summary>
        /// エリアNo(0-2)
        /// </summary>
        private readonly short areaNo;

        /// <summary>
        /// コンストラクタ(読み取り用)
        /// </summary>
        /// <param name="zoneSetNo">ゾーンセットNo(0-3)</param>
        /// <param name="areaNo">エリアNo(0-2)</param>
        public ComZoneData( short zoneSetNo, short areaNo )
        {
            this.zoneSetNo = zoneSetNo;
            this.areaNo = areaNo;
            //コードタイプ
            CodeType = CommandCodeTypes.RD;
            //先頭アドレス
            FirstWordNo = (short)( 0x1100 + zoneSetNo * 3 + areaNo );
            //受信バイト数
            ReceiveParameterSize = 0x462;
        }
        /// <summary>
        /// コンストラクタ(書き込み用)
        /// </summary>
        /// <param name="zoneSetNo">ゾーンセットNo(0-3)</param>
        /// <param name="areaNo">エリアNo(0-2)</param>
        /// <param name="value">ゾーンポイント情報</param>
        public ComZoneData( short zoneSetNo, short areaNo, List<PXPoint> value )
        {
            DataPoints = value;
            //コードタイプ
            CodeType = CommandCodeTypes.WD;
            //先頭アドレス
            FirstWordNo = (short)( 0x2100 + zoneSetNo * 3 + areaNo );
            //送信バイト数
            ParameterSize = 0x462;
        }
        /// <summary>
        /// ゾーンポイント情報
        /// </summary>
        public List<PXPoint> DataPoints { get; private set; }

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
                    // Point i's R is cast to Int16 and written at 8 + 2i in machine byte order
                    // (low byte first on little-endian hosts). Bytes for indices past the end of
                    // the list are not written here.
                    for ( int index = 0; index < DataPoints.Count; index++ )
                    {
                        buf[8 + index * 2] = BitConverter.GetBytes( (Int16)DataPoints[index].R )[0];
                        buf[8 + index * 2 + 1] = BitConverter.GetBytes( (Int16)DataPoints[index].R )[1];
                    }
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
        }
    }
}
