/*
 * Runs a UDP broadcast link for Conet and WD commands. Callers queue outgoing commands, and one
 * background thread sends them to the broadcast endpoint. The same thread sorts each recognised
 * received datagram into a per-command receive queue. The constructor creates every receive queue
 * before Start; after that the dictionaries are only read, and only their per-key lock objects
 * guard the queues. Start binds the socket and launches CommThread, and callers then poll
 * GetRecvQueueCount and DeqeueRecvQueue with the command code they expect a reply for. Stop aborts
 * the thread and closes the socket.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Solriro.Types;        // for enums
using ConetCommon.Logs;

namespace Solriro.Drivers.Conet
{
    // Conet通信をするクラス
    class ConetComm
    {
        UdpClient client;                               // UDOクライアント
        Thread thread;
        Queue<BroadcastCommand> sendQueue = new Queue<BroadcastCommand>();
        /// <summary>
        /// Receive queues keyed by the UInt16 from GetQueueAccessKey. The set of keys is fixed by
        /// the constructor, so a code not registered there throws KeyNotFoundException in every
        /// queue method.
        /// </summary>
        Dictionary<ushort, Queue<BroadcastCommand>> recvQueues = new Dictionary<ushort, Queue<BroadcastCommand>>();
        /// <summary>
        /// One lock object per key, so traffic on one command's queue never waits on another
        /// command's queue.
        /// </summary>
        Dictionary<ushort, object> recvQueueLockObjects = new Dictionary<ushort, object>();

        /// <summary>
        /// Built once per instance from BroadcastAddress, so changing BroadcastAddress later only
        /// affects instances created afterwards. Port 9090 is the destination of every send.
        /// </summary>
        IPEndPoint remoteEp = new IPEndPoint(BroadcastAddress, 9090);

        /// <summary>
        /// The address the commands are sent to; the limited broadcast address unless set.
        /// </summary>
        public static IPAddress BroadcastAddress { get; set; } = IPAddress.Broadcast;

        public ConetComm()
        {
            // Every command code that CommThread can recognise needs a queue here. CreateRecvQueue
            // uses Dictionary.Add, so registering the same key twice throws ArgumentException.
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.WdCommandCode.WdSearchCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.WdCommandCode.WdIpSettingCommand));
            
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetSearchCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetSimpleSearchCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetRegisterWriteCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetRegisterReadCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileGetListCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileDownloadCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileUploadCommand));
            CreateRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileDeleteCommand));
        }

        public bool Start(string localIp)
        {
            IPAddress local;
            
            if ( IPAddress.TryParse(localIp, out local) == false )
            {
                ConetLog.Print(LogLevels.Error, LogTypes.None, "IP Addressが有効ではありません。[IP Address]:" + localIp);
                return false;
            }

            if ((IPAddress.IsLoopback(local) == true) || (local.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.None, "IP Addressが\"ローカルホスト\"、または\"IPv4\"ありません。[IP Address]:" + local);
                return false;
            }

            try
            {
                // Port 0 lets the system choose a free local port, while the given address fixes
                // which local address the socket is bound to.
                client = new UdpClient(new IPEndPoint(local, 0));
                if ((client == null) || (client.Client == null))
                {
                    ConetLog.Print(LogLevels.Error, LogTypes.None, "UdpClientがnull、またはUdpClient.clientがnullのため、クライアントを正しく生成されませんでした。");
                    return false;
                }
                // Without EnableBroadcast, sending to the broadcast address fails with a socket
                // error.
                client.Client.EnableBroadcast = true;
                // IsBackground keeps this thread from holding the process open if Stop is never
                // called.
                thread = new Thread(CommThread) { IsBackground = true };
                thread.Start();
            }
            catch(Exception e)
            {
                ConetLog.Print(LogLevels.Error, LogTypes.None, "UdpClient生成中にExceptionが発生しました。\n" + e.Message);
                return false;
            }

            return true;
        }

        public void Stop()
        {
            if (thread != null)
            {
                // The thread is aborted and cleared before the client is closed. CommThread's
                // catch leaves the loop once it sees both fields null.
                thread.Abort();
                thread = null;
            }

            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        /// <summary>
        /// The send queue is locked here, because CommThread dequeues on another thread.
        /// </summary>
        public void EnqueueSendCommand(BroadcastCommand c)
        {
            lock (sendQueue)
            {
                sendQueue.Enqueue(c);
            }
        }

        public BroadcastCommand DeqeueRecvQueue(ConetEnums.ConetCommandCode code)
        {
            // Queue.Dequeue throws InvalidOperationException on an empty queue, so callers check
            // GetRecvQueueCount first.
            return DeqeueRecvQueue(GetQueueAccessKey(code));
        }

        public BroadcastCommand DeqeueRecvQueue(ConetEnums.WdCommandCode code)
        {
            return DeqeueRecvQueue(GetQueueAccessKey(code));
        }

        public int GetRecvQueueCount(ConetEnums.ConetCommandCode code)
        {
            return GetRecvQueueCount(GetQueueAccessKey(code));
        }

        public int GetRecvQueueCount(ConetEnums.WdCommandCode code)
        {
            return GetRecvQueueCount(GetQueueAccessKey(code));
        }

        public void ClearRecvQueue(ConetEnums.ConetCommandCode code)
        {
            ClearRecvQueue(GetQueueAccessKey(code));
        }

        public void ClearRecvQueue(ConetEnums.WdCommandCode code)
        {
            ClearRecvQueue(GetQueueAccessKey(code));
        }

        void CreateRecvQueue(UInt16 key)
        {
            recvQueues.Add(key, new Queue<BroadcastCommand>());
            recvQueueLockObjects.Add(key, new object());
        }

        BroadcastCommand DeqeueRecvQueue(UInt16 key)
        {
            lock (recvQueueLockObjects[key])
            {
                return recvQueues[key].Dequeue();
            }
        }

        int GetRecvQueueCount(UInt16 key)
        {
            lock (recvQueueLockObjects[key])
            {
                return recvQueues[key].Count;
            }
        }

        void ClearRecvQueue(UInt16 key)
        {
            lock (recvQueueLockObjects[key])
            {
                recvQueues[key].Clear();
            }
        }

        void EnqueueRecvQueue(UInt16 key, BroadcastCommand c)
        {
            lock (recvQueueLockObjects[key])
            {
                recvQueues[key].Enqueue(c);
            }
        }

        UInt16 GetQueueAccessKey(ConetEnums.ConetCommandCode code)
        {
            // Conet keys put 0x30 in the high byte and the code in the low byte. For example, a
            // code with byte value 5 gives 0x3005.
            return (UInt16)(0x3000 | (byte)code);
        }

        UInt16 GetQueueAccessKey(ConetEnums.WdCommandCode code)
        {
            // WD keys put the code in the high byte and zero in the low byte. For example, byte
            // value 5 gives 0x0500, which differs from the Conet key 0x3005.
            return (UInt16)((byte)code << 8);
        }

        void Broadcast(byte[] command)
        {
            try
            {
                // Any send failure is caught and logged as a warning, so that command is dropped
                // rather than stopping CommThread.
                client.Send(command, command.Length, remoteEp);
            }
            catch
            {
                ConetLog.Print(LogLevels.Warning, LogTypes.None, "IPv6機器は未対応");
            }
        }

        void CommThread()
        {
            while (true)
            {       // ここは毎回ロックするのではなくシンプルに
                try
                {

                    // The 1 ms sleep keeps the polling loop from spinning when nothing arrives.
                    // Each pass handles at most one received datagram and at most one queued
                    // command.
                    Thread.Sleep(1);

                    if (client.Available > 0)
                    {
                        // This local shadows the remoteEp field, so Receive records the sender
                        // here and the broadcast destination stays unchanged.
                        IPEndPoint remoteEp = null;
                        byte[] recvedBytes = client.Receive(ref remoteEp);
                        // Stamped right after Receive returns and before parsing, then handed into
                        // the command object.
                        DateTime timeStamp = DateTime.Now;

                        // The tests run in this order and the first match wins; a datagram that
                        // matches none of them is dropped.
                        if (WdSearchCommand.ValidResponse(recvedBytes))
                        {
                            // This enqueue takes the same per-queue lock that DeqeueRecvQueue
                            // takes.
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.WdCommandCode.WdSearchCommand), new WdSearchCommand(recvedBytes, timeStamp));
                        }
                        else if (WdIpSettingCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.WdCommandCode.WdIpSettingCommand), new WdIpSettingCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetSearchCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetSearchCommand), new ConetSearchCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetSimpleSearchCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetSimpleSearchCommand), new ConetSimpleSearchCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetRegisterWriteCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetRegisterWriteCommand), new ConetRegisterWriteCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetRegisterReadCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetRegisterReadCommand), new ConetRegisterReadCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetFileGetListCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileGetListCommand), new ConetFileGetListCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetFileDownloadCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileDownloadCommand), new ConetFileDownloadCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetFileUploadCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileUploadCommand), new ConetFileUploadCommand(recvedBytes, timeStamp));
                        }
                        else if (ConetFileDeleteCommand.ValidResponse(recvedBytes))
                        {
                            EnqueueRecvQueue(GetQueueAccessKey(ConetEnums.ConetCommandCode.ConetFileDeleteCommand), new ConetFileDeleteCommand(recvedBytes, timeStamp));
                        }

                    }

                    // The command is taken under the lock but sent after the lock is released, so
                    // EnqueueSendCommand is not held up by the socket.
                    BroadcastCommand cmd = null;
                    lock (sendQueue)
                    {
                        if (sendQueue.Count != 0)
                        {
                            cmd = sendQueue.Dequeue();
                        }
                    }
                    if (cmd != null)
                    {
                        Broadcast(cmd.GetBytes());
                    }


                }
                catch (Exception e)
                {
                    // After Stop has cleared both fields, the next client access throws, for
                    // example client.Available on a null client, and this ends the loop. Any other
                    // exception is logged and the loop continues.
                    if ((thread == null) && (client == null))
                    {
                        ConetLog.Print(LogLevels.Error, LogTypes.None, "スレッドが終了しているのでループ関数を抜けます。");
                        break;
                    }
                    ConetLog.Print(LogLevels.Error, LogTypes.None, e.Message);
                }
            }
        }
    }
}
