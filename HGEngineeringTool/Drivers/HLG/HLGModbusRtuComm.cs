/*
 * Sends command frames over a serial Modbus RTU link and hands the replies back to the command
 * objects. Serial connectors live in a static dictionary keyed by port name, so every instance on
 * the same port shares one connector. SendCommand opens that connector on demand, and Close shuts
 * it and removes it when it is open. SendCommand stamps the unit id, appends a CRC, reads the
 * reply in two parts, checks for exception replies and CRC, then passes the whole frame to
 * SetData. Each outcome is recorded in command.Result as well as in the bool return.
 */
using ConetUtilityCS;
using HGEngineeringTool.Drivers.HLG.Command;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ConetCommon.Logs;
using ConetCommon.Models;
using ConetCommon.Utilities.Helpers;
using Solriro.Models;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.HLG
{
    public class HLGModbusRtuComm : IHLGComm
    {
        //CDC通信のタイムアウト(ms)
        private const uint CdcTimeout = 3000;
        //CDC通信失敗時のリトライ回数
        private const uint CdcRetryCount = 3;

        /// <summary>
        /// シリアル情報
        /// </summary>
        private readonly SerialOptions serialOptions;

        /// <summary>
        /// ユニットID
        /// </summary>
        private readonly byte unitId;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="serialOptions">シリアル情報</param>
        public HLGModbusRtuComm( SerialOptions serialOptions )
        {
            this.serialOptions = serialOptions;
            // This byte replaces the first byte of every outgoing frame.
            unitId = (byte)this.serialOptions.DeviceAddress;
        }

        /// <summary>
        /// Only an open connector is closed and removed. One that is present but already closed
        /// stays in the dictionary, and the next SendCommand reopens it.
        /// </summary>
        public void Close()
        {
            lock( this )
            {
                if ( ports.ContainsKey( serialOptions.Port ) )
                {
                    if ( ports[serialOptions.Port].IsOpen )
                    {
                        ports[serialOptions.Port].Close();
                        ports.Remove( serialOptions.Port );
                    }
                }
            }
        }

        /// <summary>
        /// 送信したコマンドに対して返信を取得する
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <returns>OK: true, NG: false</returns>
        public bool SendCommand( CommandBase command )
        {
            try
            {
                //CDCインスタンス生成
                if ( !ports.ContainsKey( serialOptions.Port ) )
                {
                    // Created once per port name and reused by later calls and by other instances
                    // on that port.
                    ports.Add( serialOptions.Port, new CdcConnector( CdcRetryCount, 8, CdcTimeout ) );
                }
                //接続されていなければシリアルポートを開く
                if ( !ports[serialOptions.Port].IsOpen )
                {
                    if ( !ports[serialOptions.Port].Open( serialOptions.Port, serialOptions.Baundrate, serialOptions.DataBit, serialOptions.ParityBit, serialOptions.StopBit ) )
                    {
                        return false;
                    }
                    // After every fresh open the call waits 2 seconds before writing. Each reopen
                    // after a timeout or an exception pays this delay again.
                    System.Threading.Thread.Sleep(2000);
                }
                //コマンド生成
                var command1 = command.GetData();
                // Overwriting byte 0 lets the same command object address whichever device this
                // instance was built for.
                command1[0] = unitId;

                //CRC計算
                byte[] crc1 = CRCHelper.GetCRCModbus( command1, 0, command1.Length, 0xFFFF );
                var transmit = command1.Concat( crc1).ToArray();
                //送信
                ports[serialOptions.Port].Write( transmit );
                //受信
                var received1 = ports[serialOptions.Port].Read( 3 );
                // A null read counts as a timeout. The connector is closed but stays in the
                // dictionary, so the next call reopens it.
                if ( received1 == null )
                {
                    ports[serialOptions.Port].ComPurge();
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "通信タイムアウトが発生" );
                    command.Result = CommandBase.CommandResultTypes.Timeout;
                    ports[serialOptions.Port].Close();
                    return false;
                }

                //例外レスポンスを受信した場合
                if ( received1[1] == ( transmit[1] + 128 ) )
                {
                    //例外コードの確認
                    switch ( received1[2] )
                    {
                        case 1:
                            command.Result = CommandBase.CommandResultTypes.FunctionCodeError;
                            break;
                        case 2:
                            command.Result = CommandBase.CommandResultTypes.DataAddressError;
                            break;
                        case 3:
                            command.Result = CommandBase.CommandResultTypes.DataValueError;
                            break;
                        case 4:
                            command.Result = CommandBase.CommandResultTypes.CommandNotPossible;
                            break;
                        default:
                            command.Result = CommandBase.CommandResultTypes.ErrorResponse;
                            break;
                    }
                    ports[serialOptions.Port].ComPurge();
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "例外レスポンス: " + command.Result.ToString() );
                    return false;
                }

                // For a one-register read the byte count is 2, so 4 more bytes are read (2 data
                // bytes and 2 CRC bytes), 7 in total.
                var received2 = ports[serialOptions.Port].Read( GetResponseSize( received1 ) );
                if ( received2 == null )
                {
                    ports[serialOptions.Port].ComPurge();
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "通信タイムアウトが発生" );
                    command.Result = CommandBase.CommandResultTypes.Timeout;
                    ports[serialOptions.Port].Close();
                    return false;
                }

                //受信データと2-3バイトとを結合する
                byte[] received = new byte[received1.Length + received2.Length];
                System.Buffer.BlockCopy( received1, 0, received, 0, received1.Length );
                System.Buffer.BlockCopy( received2, 0, received, received1.Length, received2.Length );


                // CRCチェック
                var crc2 = CRCHelper.GetCRCModbus( received, 0, ( (ushort)( received.Length - 2 ) ), 0xFFFF );
                if ( ( received[received.Length - 2] != crc2[0] ) || ( received[received.Length - 1] != crc2[1] ) )
                {
                    ports[serialOptions.Port].ComPurge();
                    command.Result = CommandBase.CommandResultTypes.CRCError;
                    return false;
                }

                // SetData receives the full frame, including unit, function, byte count and CRC,
                // so offsets in command classes such as data[3] count from the unit byte.
                if ( !command.SetData( received ) )
                {
                    ports[serialOptions.Port].ComPurge();
                    command.Result = CommandBase.CommandResultTypes.ErrorResponse;
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "SetDataで想定外の受信バイトが発生" );
                    return false;
                }
                command.Result = CommandBase.CommandResultTypes.OkResponse;
                return true;
            }
            catch ( System.Exception excpt )
            {
                ConetLog.Print( LogLevels.Error, LogTypes.Debag, "通信エラー: " + excpt.ToString() );
                command.Result = CommandBase.CommandResultTypes.Exception;
                ports[serialOptions.Port].Close();
                return false;
            }
        }

        /// <summary>
        /// コンソールに通信内容を出力する
        /// </summary>
        /// <param name="communication">送受信電文</param>
        [System.Diagnostics.Conditional( "DEBUG" )]
        private static void ConsoleWriteLine( byte[] communication )
        {
            //送受信内容をコンソールに表示
            System.Console.WriteLine( System.Text.Encoding.ASCII.GetString( communication ) );
        }

        //受信データのバイト数
        private uint GetResponseSize( byte[] res )
        {
            switch ( res[1] )
            {
                //Coil検出状態Bitデータ, Input Contact Bitデータ
                case 0x01:
                case 0x02:
                    return ( (uint)res[2] + 2 );
                //入力レジスタデータ, レジスタデータ読み込み
                case 0x03:
                case 0x04:
                    return ( (uint)res[2] + 2 );
                //Coil出力制御要求, レジスタデータ書き込み
                case 0x06:
                case 0x10:
                    return ( 5 );
                default:
                    return ( 0 );
            }
        }
        //通信に使用するシリアルポート
        private static Dictionary<string, Solriro.Drivers.CdcConnector> ports = new Dictionary<string, Solriro.Drivers.CdcConnector>();
    }
}
