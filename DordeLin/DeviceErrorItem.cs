using Solriro.Models;
using Solriro.Types;
using System.Collections.Generic;

namespace DordeLin
{
    /// <summary>
    /// お知らせ一覧に表示するエラー・警告の1項目
    /// </summary>
    public class DeviceErrorItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="error">機器のエラー</param>
        /// <param name="displayCode">表示コード</param>
        /// <param name="title">タイトル</param>
        /// <param name="contents">内容（行ごと、無い場合は null）</param>
        public DeviceErrorItem(DeviceError error, string displayCode, string title, List<string> contents)
        {
            DisplayCode = displayCode;
            Title = title;
            Contents = contents;
            Type = error.Type;
        }

        /// <summary>
        /// 表示コード
        /// </summary>
        public string DisplayCode { get; }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// 内容
        /// </summary>
        public List<string> Contents { get; }

        /// <summary>
        /// 種別（エラー / 警告）
        /// </summary>
        public ConetEnums.DeviceNotifyTypes Type { get; }
    }
}
