/*
 * Holds one IO-Link port's configuration as a data contract. It covers port mode and detail, data
 * storage and validation/backup type, IODD version, vendor and device identity, input and output
 * process data sizes, synchronisation and function ID. The two list properties expose every value
 * of their enums for selection and carry no DataMember, so they are never serialized.
 */
using ConetCommon.Logs;
using Solriro.Drivers.EZSocket;
using SolveRex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using TEConcept.IOLink.IODD.Types;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// IO-Linkポート設定クラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class IOLinkPortSetting
    {
        #region プロパティ

        /// <summary>
        /// ポートモードリスト
        /// </summary>
        public List<PortModes> PortModes
        {
            get
            {
                // A new list is built on each read. Enum.GetValues orders the values by their
                // underlying numbers, so the list follows the enum values rather than their
                // declaration order.
                return Enum.GetValues(typeof(PortModes)).Cast<PortModes>().ToList();
            }
        }

        /// <summary>
        /// ポートモード
        /// </summary>
        [DataMember]
        public PortModes PortMode { get; set; }

        /// <summary>
        /// ポート詳細モード ※ポートモードがIO-Linkの時のみ有効
        /// </summary>
        [DataMember]
        public PortModeDetails PortModeDetail { get; set; }

        /// <summary>
        /// ポートモード IOLinkが選択されたときのみ有効
        /// </summary>
        public List<ValidationAndBackupTypes> ValidBackupModes { get { return Enum.GetValues(typeof(ValidationAndBackupTypes)).Cast<ValidationAndBackupTypes>().ToList(); } }

        /// <summary>
        /// ポートモード IOLinkが選択されたときのみ有効
        /// </summary>
        [DataMember]
        public DataStorageTypes DataStorageType { get; set; }

        /// <summary>
        /// パラメータの検証とバックアップ　
        /// </summary>
        [DataMember]
        public ValidationAndBackupTypes ValidationAndBackupType { get; set; }


        /// <summary>
        /// ポートIODD識別子
        /// </summary>
        [DataMember]
        public IODDVersion IODDVersion
        { get; set; }

        /// <summary>
        /// ポートベンダＩＤ（ポートの横線の意味は、存在しないポートを意味する。）
        /// </summary>
        [DataMember]
        public UInt16 VendorId
        { get; set; }

        /// <summary>
        /// ポートベンダ名（ポートの横線の意味は、登録なしを意味する。）
        /// </summary>
        [DataMember]
        public string VendorName
        {
            get; set;
        }


        /// <summary>
        /// ポートデバイスＩＤ
        /// </summary>
        [DataMember]
        public UInt32 DeviceId
        { get; set; }


        /// <summary>
        /// ポートデバイス名-名称（ポートの横線の意味は、登録なしを意味する。）
        /// </summary>
        [DataMember]
        public string ProductName
        {
            get;
            set;
        }

        /// <summary>
        /// 入力バイト数　Default = 32
        /// </summary>
        [DataMember]
        public int PdSizeIn
        { get; set; } = 32;


        /// <summary>
        /// 出力バイト数　Default = 32
        /// </summary>
        [DataMember]
        public int PdSizeOut
        { get; set; } = 32;


        /// <summary>
        /// 同期
        /// </summary>
        [DataMember]
        public byte Synchronisation
        {
            get; set;
        }

        /// <summary>
        /// Function Id
        /// </summary>
        [DataMember]
        public UInt16 FunctionID
        { get; set; }
        #endregion
    }
}
