/*
 * Wraps one parsed IO-Link device description so it can be stored with data-contract
 * serialization, along with its per-language variants, image folder name and file name. Key joins
 * vendor id, device id and document version with hyphens. Key is built both by the constructor and
 * by the after-deserialization hook, because Key is not a data member and is never read from the
 * stream. GetKnownTypes gives the serializer every serializable type from TEConcept.IOLink.dll,
 * which is loaded from beside the executing assembly, plus RegexOptions.
 */
#region Usings

using ConetCommon.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

#endregion

namespace HGEngineeringTool.Model.Classes
{
    /// <summary>
    /// IODD情報
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [KnownType("GetKnownTypes")]
    public class IODDInfo
    {
        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="description">IODD情報</param>
        public IODDInfo(TEConcept.IOLink.IODD.Types.IOLinkDeviceDescription_t description)
        {
            this.CurrentDescription = description;
            // Example: vendor id 310, device id 1234 and document version 1.0 give the key
            // 310-1234-1.0. CurrentDescription, its DeviceIdentity and its DocumentInfo must all
            // be non-null, or this line throws.
            this.Key = string.Format("{0}-{1}-{2}", CurrentDescription.DeviceIdentity.VendorId, CurrentDescription.DeviceIdentity.DeviceId, CurrentDescription.DocumentInfo.Version);
        }
        #endregion

        #region Internal Propertys
        /// <summary>
        /// 各言語の記述内容を取得、もしくは設定します
        /// </summary>
        [DataMember]
        public Dictionary<string, TEConcept.IOLink.IODD.Types.IOLinkDeviceDescription_t> EachLanguageDescriptions
        {
            // The dictionary starts empty, and only this class can replace it. Callers can still
            // add entries through the getter, because it returns the live dictionary.
            get;
            private set;
        } = new Dictionary<string, TEConcept.IOLink.IODD.Types.IOLinkDeviceDescription_t>();

        /// <summary>
        /// キーを取得、もしくは設定します
        /// </summary>
        public string Key
        {
            get;
            private set;
        }
        #endregion

        #region Public Propertys

        /// <summary>
        /// 現在の記述内容を取得、もしくは設定します
        /// </summary>
        [DataMember]
        public TEConcept.IOLink.IODD.Types.IOLinkDeviceDescription_t CurrentDescription
        {
            get;
            set;
        }

        /// <summary>
        /// 画像ファイルフォルダ名を取得、もしくは設定します
        /// </summary>
        [DataMember]
        public string ImageFileDirectoryName
        {
            get;
            set;
        }

        /// <summary>
        /// ファイル名を取得、もしくは設定します
        /// </summary>
        [DataMember]
        public string FileName
        {
            get;
            set;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// シリアライズ用のKnownTypes
        /// </summary>
        /// <returns>既知の型のリスト</returns>
        private static Type[] GetKnownTypes()
        {
            // The DLL is loaded by absolute path from the executing assembly's folder. If the file
            // is missing there, LoadFile throws and the known-type lookup fails.
            var iolinkAssembly = Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "TEConcept.IOLink.dll"));

            var types = new List<Type>();
            foreach (var type in iolinkAssembly.GetTypes())
            {
                // シリアライズ可能なものは全て既知型リストに追加する
                if (type.IsSerializable)
                {
                    types.Add(type);
                }
            }

            // RegexOptions含めておく
            types.Add(typeof(RegexOptions));

            return types.ToArray();
        }

        /// <summary>
        /// デシリアライズ完了後イベント
        /// </summary>
        /// <param name="context">シリアライズコンテキスト</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // This runs after all data members, including CurrentDescription, have been restored.
            // That is why Key can be rebuilt here in the same way as in the constructor.
            this.Key = string.Format("{0}-{1}-{2}", CurrentDescription.DeviceIdentity.VendorId, CurrentDescription.DeviceIdentity.DeviceId, CurrentDescription.DocumentInfo.Version);
        }
        #endregion
    }
}
