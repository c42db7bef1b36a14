/*
 * Describes one notification entry from the database. Because it is a struct, it is copied on
 * assignment, so editing a copy leaves the stored entry unchanged.
 */
using System;
using System.Runtime.Serialization;
using Solriro.Types;

namespace Solriro.Models
{
    /// <summary>
    /// 製品のエラー・警告ビット1つ分の通知情報(データベースの通知一覧の1件)
    /// </summary>
    [Serializable]
    [DataContract]
    public struct Notification
    {
        [DataMember] public string DisplayCode { get; set; }
        [DataMember] public string Title { get; set; }
        /// <summary>本文。行は '\n' で区切られます。</summary>
        [DataMember] public string Content { get; set; }
        [DataMember] public ConetEnums.DeviceNotifyTypes Type { get; set; }
    }
}
