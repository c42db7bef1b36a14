/*
 * Base for device items that carry product data, a label, a serial number and an optional live
 * Device. The Product constructor assigns a fresh Id. The Device constructor records the device
 * and looks its product ID up in ConetManager's ProductInfo table. CatalogToProductInfo maps a
 * catalog model name to a product ID through a fixed table and fills ProductInfo, Label and
 * SerialNo. UI-bound work such as loading the device image goes to the WPF dispatcher and is
 * skipped when no WPF Application exists.
 */
using Solriro;
using Solriro.Models;
using ConetCommon.Logs;
using SolveRex;
using SolveRex.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Media;

namespace HGEngineeringTool.Model
{
    /// <summary>
    /// Conet機器基底クラス
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public abstract class ConetDevice : ViewModelBase
    {
        #region プロパティ

        /// <summary>
        /// 機器のファーム版数
        /// </summary>
        [DataMember]
        public string Version { get; set; } = "-";

        /// <summary>
        /// Conet機器ラベル
        /// </summary>
        [DataMember(Name = "ConetLabel")]
        public string Label { get; protected set; } = string.Empty;

        /// <summary>
        /// シリアル番号
        /// </summary>
        [DataMember(Name = "ConetSerialNo")]
        public string SerialNo { get; protected set; } = "-";

        /// <summary>
        /// 機器産品情報
        /// </summary>
        [DataMember]
        public Product ProductInfo { get; protected set; }

        /// <summary>
        /// 機器本体情報
        /// </summary>
        public Device DeviceInfo { get; protected set; }

        /// <summary>
        /// 機器がオンラインであればTrue
        /// </summary>
        public bool IsOnline
        {
            get
            {
                // DeviceInfo is set by the Device constructor, or by an online unit for its
                // controllers, so only items built from a live device are online.
                return DeviceInfo != null;
            }
        }

        /// <summary>
        /// 一意なID
        /// </summary>
        public string Id { get; protected set; }

        /// <summary>
        /// 機器画像
        /// </summary>
        public ImageSource DeviceImage { get; protected set; }
        #endregion

        /// <summary>
        /// 機器画像をUIスレッドで読み込む（WPFのアプリケーションが無い、画面の無いときは画像を持たない）
        /// </summary>
        protected void LoadDeviceImage()
        {
            // ProductInfo may be null, and a null thumbnail is then passed to GetDeviceImage.
            // Without an Application the image stays null.
            InvokeOnUiThread(() =>
            {
                DeviceImage = Managers.AppManager.Instance.GetDeviceImage(ProductInfo?.Thumbnail);
            });
        }

        /// <summary>
        /// UIスレッドで実行する（WPFのアプリケーションが無い、画面の無いときは実行しない）
        /// </summary>
        protected void InvokeOnUiThread(Action action)
        {
            if (System.Windows.Application.Current != null)
            {
                InvokeOnDispatcher(action);
            }
        }

        private static void InvokeOnDispatcher(Action action)
        {
            // Dispatcher.Invoke is synchronous: the caller waits until the action has run on the
            // UI thread, and a call already on that thread runs the action directly.
            System.Windows.Application.Current.Dispatcher.Invoke(action);
        }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="product">機器情報</param>
        public ConetDevice(Product product)
        {
            // Only this constructor assigns Id; the Device and parameterless constructors leave it
            // null.
            ProductInfo = product;
            Id = GetUniqueId();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="device">機器情報</param>
        public ConetDevice(Device device)
        {
            DeviceInfo = device;
            // An unknown product ID is logged and leaves ProductInfo null while DeviceInfo stays
            // set, so the item still reports IsOnline with no product data.
            if (!ConetManager.Instance.ProductInfo.TryGetValue(device.DeviceId.ProductId, out Product product))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.Normal, "対応していない機器です。");
                return;
            }
            ProductInfo = product;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConetDevice()
        {
        }

        #endregion コンストラクタ

        #region メソッド
        /// <summary>
        /// カタログを読み込み、機器情報に格納する
        /// </summary>
        /// <param name="catalog">カタログ</param>
        /// <param name="label">機器ラベル</param>
        /// <param name="serialNo">シリアル番号</param>
        public void CatalogToProductInfo(HGCatalog catalog, string label, string serialNo = "-")
        {
            var dictIdentificationData = new Dictionary<string, int>{
                { "SC-HG1-485", 131840 }
                , { "SC-HG1-USB" , 131584}
                , { "HG-TC101", 204800 }
                , { "HG-TC101-P" , 204801}
                , { "HG-TC111", 204802 }
                , { "HG-TC111-P" , 204803}
                , { "HG-TC113" , 204804}

            };
            // A model name missing from the table leaves productId at 0, which still goes through
            // the lookup below.
            int productId = 0;

            if (dictIdentificationData.ContainsKey(catalog.ModelName))
            {
                productId = dictIdentificationData[catalog.ModelName];
            }

            // When the product ID is not known, the method logs and returns before Label and
            // SerialNo are touched.
            if (!ConetManager.Instance.ProductInfo.ContainsKey(productId))
            {
                ConetLog.Print(LogLevels.Error, LogTypes.Normal, "対応していない機器です。");
                return;
            }

            ProductInfo = ConetManager.Instance.ProductInfo[productId];
            Label = label;
            SerialNo = serialNo;
        }

        /// <summary>
        /// 一意なIDを生成する
        /// </summary>
        /// <returns>GUIDを16進数表記にした文字列</returns>
        protected string GetUniqueId()
        {
            // ToByteArray gives 16 bytes, so the result is always 32 lowercase hex characters with
            // no dashes. The byte order follows ToByteArray, which differs from Guid.ToString in
            // the first three groups.
            Guid guid = Guid.NewGuid();
            //16進数形式の文字列に変換する
            StringBuilder sb = new StringBuilder();
            foreach (byte b in guid.ToByteArray())
            {
                sb.AppendFormat("{0:x2}", b); //「{0:x2}」は「整数を小文字の16進数の2桁表記に変換する」
            }
            return sb.ToString();
        }
        #endregion
    }
}
