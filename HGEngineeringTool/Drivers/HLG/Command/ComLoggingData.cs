/*
 * Reads one block of 40 log records, three registers each, which is why 120 registers are
 * requested from address 1646. SetData fills every slot of Datas from a reply. DummyResponse fills
 * them from the simulated data held by ComObject.
 */
using Conet.Utilities.ExtensionMethods;
using ConetUtilityCS;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// 履歴データ通信クラス
    /// </summary>
    public class ComLoggingData : CommandBase
    {
        /// <summary>
        /// 1回呼び出しで取得できる個数
        /// </summary>
        public const byte LoggingDataCountNum = 40;

        /// <summary>
        /// 履歴データ
        /// </summary>
        public LoggingData[] Datas { get; private set; } = new LoggingData[LoggingDataCountNum];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ComLoggingData()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 1646;
            RegisterCount = 120;
        }
        /// <summary>
        /// 受信パラメータ格納
        /// </summary>
        /// <param name="data">受信したバイト配列</param>
        /// <returns>OK: true, NG: false</returns>
        public override bool SetData( byte[] data )
        {
            // Record i starts at 3 + 6i, so i = 1 starts at 9. It holds an address byte, a flag
            // byte, then a 32-bit value whose second register is the high word: with dk =
            // data[index+k], value = d4<<24 | d5<<16 | d2<<8 | d3. For example, 00 2A 00 01 at
            // +2..+5 gives 0x0001002A = 65578.
            for ( int i = 0; i < LoggingDataCountNum; i++ )
            {
                int index = 2 + i * 2 * 3 + 1;
                byte flag = data[index + 1];
                byte address = data[index];
                byte[] bytes = new byte[4];
                bytes[0] = data[index + 4];
                bytes[1] = data[index + 5];
                bytes[2] = data[index + 2];
                bytes[3] = data[index + 3];
                if ( BitConverter.IsLittleEndian )
                {
                    Array.Reverse( bytes );
                }
                Datas[i] = new LoggingData( flag, address, BitConverter.ToInt32( bytes, 0 ) );
            }

            return true;
        }

        public override void DummyResponse(string serialNo)
        {
            // Each row supplies flag, address and value in the constructor's parameter order, and
            // at least 40 rows are needed.
            var dummy = Solriro.Drivers.ComObject.Instance.GetHLG2LoggingData(serialNo);
            for ( int i = 0; i < LoggingDataCountNum; i++ )
            {
                Datas[i] = new LoggingData( (byte)dummy[i][0], (byte)dummy[i][1], dummy[i][2] );
            }
        }
    }
}
