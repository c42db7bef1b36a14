/*
 * Declares one response type per broadcast command, each pairing a command group byte with a
 * command code. The constructor passes BroadcastResponseCommand the group, the request code, the
 * raw response bytes and the time they arrived. The static ValidResponse passes the same group
 * with the matching _Res code. So a frame is checked against the reply code, while the object
 * records the request code. WD IP setting uses group 0x88; all the others use
 * ConetCommandCode.Common.
 */
using System;
using Solriro.Types;

namespace Solriro.Drivers.Conet
{
    /// <summary>
    /// WD IP設定の応答
    /// </summary>
    class WdIpSettingCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// Records the request code Ip, while ValidResponse below checks for IpRes.
        /// </summary>
        public WdIpSettingCommand(byte[] response, DateTime timeStamp)
            : base(0x88, (byte)ConetEnums.WdCommandCode.Ip, response, timeStamp) { }

        /// <summary>
        /// Takes only the raw frame, so it can run before any command object is built.
        /// </summary>
        public static bool ValidResponse(byte[] response)
        {
            return ValidResponse(response, 0x88, (byte)ConetEnums.WdCommandCode.IpRes);
        }
    }

    /// <summary>
    /// Conet検索の応答
    /// </summary>
    class ConetSearchCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// Same pattern under the Common group: the request code Search is recorded and Search_Res
        /// is checked.
        /// </summary>
        public ConetSearchCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.Search, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            // Search and SimpleSearch share the Common group, so the reply code passed here is
            // what separates their checks.
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.Search_Res);
        }
    }

    /// <summary>
    /// Conet簡易検索の応答
    /// </summary>
    class ConetSimpleSearchCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// Records SimpleSearch as the request code under Common.
        /// </summary>
        public ConetSimpleSearchCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.SimpleSearch, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            // Differs from the full search only in the reply code it passes, SimpleSearch_Res.
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.SimpleSearch_Res);
        }
    }

    /// <summary>
    /// レジスター書込みの応答
    /// </summary>
    class ConetRegisterWriteCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// Register write reply: RegWrite is recorded and RegWrite_Res is checked.
        /// </summary>
        public ConetRegisterWriteCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.RegWrite, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.RegWrite_Res);
        }
    }

    /// <summary>
    /// レジスター読出しの応答
    /// </summary>
    class ConetRegisterReadCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// Register read reply: RegRead is recorded and RegRead_Res is checked.
        /// </summary>
        public ConetRegisterReadCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.RegRead, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.RegRead_Res);
        }
    }

    /// <summary>
    /// ファイル一覧取得の応答
    /// </summary>
    class ConetFileGetListCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// File list reply: FileGetList is recorded and FileGetList_Res is checked.
        /// </summary>
        public ConetFileGetListCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileGetList, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileGetList_Res);
        }
    }

    /// <summary>
    /// ファイルダウンロードの応答
    /// </summary>
    class ConetFileDownloadCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// File download reply: FileDownload is recorded and FileDownload_Res is checked.
        /// </summary>
        public ConetFileDownloadCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileDownload, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileDownload_Res);
        }
    }

    /// <summary>
    /// ファイルアップロードの応答
    /// </summary>
    class ConetFileUploadCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// File upload reply: FileUpload is recorded and FileUpload_Res is checked.
        /// </summary>
        public ConetFileUploadCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileUpload, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileUpload_Res);
        }
    }

    /// <summary>
    /// ファイル削除の応答
    /// </summary>
    class ConetFileDeleteCommand : BroadcastResponseCommand
    {
        /// <summary>
        /// File delete reply: FileDelete is recorded and FileDelete_Res is checked.
        /// </summary>
        public ConetFileDeleteCommand(byte[] response, DateTime timeStamp)
            : base((byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileDelete, response, timeStamp) { }

        public static bool ValidResponse(byte[] response)
        {
            // The group and reply code passed here must match the constructor's group and request
            // code, as in every class above.
            return ValidResponse(response, (byte)ConetEnums.ConetCommandCode.Common, (byte)ConetEnums.ConetCommandCode.FileDelete_Res);
        }
    }
}
