/*
 * Sends commands over Modbus TCP on one connection that opens on first use and stays open between
 * calls. Each request is the command's TCP header followed by the bytes from GetData. The reply is
 * taken with a single Read into a 256-byte buffer, checked against its length field, stripped of
 * its 6-byte header and passed to SetData. Failures set command.Result, and the general exception
 * path closes the connection so the next call reconnects. Close, Dispose and the finalizer share
 * the isOpen and disposed flags, so repeated closing does nothing.
 */
using ConetUtilityCS;
using HGEngineeringTool.Drivers.HLG.Command;
using System;
using System.Linq;
using System.Net.Sockets;
using ConetCommon.Logs;
using ConetCommon.Models;
using ConetCommon.Utilities.Helpers;
using Solriro.Models;
using Solriro.Drivers;

namespace HGEngineeringTool.Drivers.HLG
{
    public class HLGModbusTcpComm : IDisposable, IHLGComm
    {
        /// <summary>
        /// Ethernet情報
        /// </summary>
        private readonly EthernetOptions ethernetOptions;
        /// <summary>
        /// Tcpクライアント
        /// </summary>
        private TcpClient client;
        /// <summary>
        /// TCP通信ストリーム
        /// </summary>
        private NetworkStream stream;
        /// <summary>
        /// Disposed Flag
        /// </summary>
        private bool disposed;
        /// <summary>
        /// クライアントストリームをオープンしているかどうかのフラグ
        /// </summary>
        private bool isOpen;
        /// <summary>
        /// 受信バッファ
        /// </summary>
        private readonly byte[] resultBytes = new byte[256];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ethernetOptions">Ethernet情報</param>
        public HLGModbusTcpComm( EthernetOptions ethernetOptions )
        {
            this.ethernetOptions = ethernetOptions;
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~HLGModbusTcpComm()
        {
            // Dispose(false) only marks the instance disposed, so the connection is shut by the
            // Close call before it.
            Close();
            Dispose( false );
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
                //ストリームがオープンされていなければクライアントとストリームをオープン
                if ( !isOpen )
                {
                    // The connection is made to the configured host and Port1 number with a 3000
                    // ms receive timeout. isOpen is set only after the stream is obtained, so a
                    // failed connect leaves it false and the next call tries again.
                    client = new TcpClient( ethernetOptions.IpAddress, (int)ethernetOptions.Port1.Number ) { ReceiveTimeout = 3000 };
                    stream = client.GetStream();
                    isOpen = true;
                }

                //ヘッダー部分を生成
                var bufHeader = command.CreateModbusTcpHeader();
                //コマンド部分を生成
                var bufCommand = command.GetData();
                //バイト配列を結合
                var send = new byte[bufHeader.Length + bufCommand.Length];
                Buffer.BlockCopy( bufHeader, 0, send, 0, bufHeader.Length );
                Buffer.BlockCopy( bufCommand, 0, send, bufHeader.Length, bufCommand.Length );

                //送信
                stream.Write( send, 0, send.Length );
                //受信
                int dataSize = stream.Read( resultBytes, 0, resultBytes.Length );
                //受信バッファの未入力領域を削除
                var result = new byte[dataSize];
                Buffer.BlockCopy( resultBytes, 0, result, 0, dataSize );

                //受信データ長のデータ長部分を見て異常がないか確認
                if ( GetDataLength( result ) != result.Length - 6 )
                {
                    command.Result = CommandBase.CommandResultTypes.DataLengthError;
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "データ長の異常発生" );
                    return false;
                }

                //受信したデータよりヘッダー部分を削除
                byte[] buf = new byte[result.Length - 6];
                Buffer.BlockCopy( result, 6, buf, 0, buf.Length );

                //例外レスポンスを受信した場合
                if ( buf[1] == ( bufCommand[1] + 128 ) )
                {
                    //例外コードの確認
                    switch ( buf[2] )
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
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "例外レスポンス: " + command.Result.ToString() );
                    return false;
                }

                // SetData receives the frame without the header and without a trailing CRC, so
                // byte offsets match the RTU layout.
                if ( !command.SetData( buf ) )
                {
                    command.Result = CommandBase.CommandResultTypes.ErrorResponse;
                    ConetLog.Print( LogLevels.Error, LogTypes.Debag, "SetDataで想定外の受信バイトが発生" );
                    return false;
                }
                command.Result = CommandBase.CommandResultTypes.OkResponse;
                return true;
            }
            catch ( System.TimeoutException timeoutExcpt )
            {
                // Unlike the general handler, this path does not call Close, so the connection
                // stays marked open.
                ConetLog.Print( LogLevels.Error, LogTypes.Debag, "通信タイムアウト: " + timeoutExcpt.ToString() );
                command.Result = CommandBase.CommandResultTypes.Timeout;
                return false;
            }
            catch ( System.Exception cEx )
            {
                ConetLog.Print( LogLevels.Error, LogTypes.Debag, "通信エラー: " + cEx.ToString() );
                command.Result = CommandBase.CommandResultTypes.Exception;
                Close();
                return false;
            }
        }

        /// <summary>
        /// Reads bytes 4 and 5 as a big-endian 16-bit length, so 0x00 0x05 gives 5. The input must
        /// be at least 6 bytes long.
        /// </summary>
        public int GetDataLength( byte[] res )
        {
            //Big-endianをLittle-endianに変換
            byte[] length = new byte[2];
            length[0] = res[4];
            length[1] = res[5];
            if ( System.BitConverter.IsLittleEndian )
            {
                Array.Reverse( length );
            }
            //受信データ長
            return System.BitConverter.ToInt16( length, 0 );
        }
        /// <summary>
        /// ストリームとTCPクライアントを閉じる
        /// </summary>
        public void Close()
        {
            if ( isOpen )
            {
                // isOpen is cleared before closing, so a second call while closed does nothing.
                isOpen = false;
                stream.Close();
                client.Close();
            }
        }
        /// <summary>
        /// インスタンス破棄
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            // Suppressing finalization stops the finalizer from running Close again after an
            // explicit Dispose.
            GC.SuppressFinalize( this );
        }
        /// <summary>
        /// インスタンス破棄
        /// </summary>
        /// <param name="disposing">管理、管理外リソース解放フラグ</param>
        public virtual void Dispose( bool disposing )
        {
            //すでに値が入っていたらなにもしない
            if ( disposed )
            {
                return;
            }
            //管理, 管理外リソースを解放する
            if ( disposing )
            {
                Close();
            }
            //解放が終わっていることを伝える
            disposed = true;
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
    }
}
