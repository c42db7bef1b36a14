/*
 * Snapshot for undo and redo on the PX controller setting screen, nested in PXController. It
 * records which zone, area and point were selected, together with the settings at that moment.
 */
namespace HGEngineeringTool.Model
{
    public partial class PXController
    {
        /// <summary>
        /// 設定画面のアンドゥ・リドゥ用の状態（選択位置と設定のコピー）
        /// </summary>
        public class SettingTabPageSettings
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="selectedZoneIndex">選択中のゾーン</param>
            /// <param name="selectedAreaIndex">選択中のエリア</param>
            /// <param name="selectedPointItem">選択中の頂点</param>
            /// <param name="displaySettings">設定（コピーして保持する）</param>
            public SettingTabPageSettings(int selectedZoneIndex, int selectedAreaIndex, PXPoint selectedPointItem, PXControllerSetting displaySettings)
            {
                // The indices are stored as given, with no range check against the settings.
                this.SelectedZoneIndex = selectedZoneIndex;
                this.SelectedAreaIndex = selectedAreaIndex;
                this.SelectedPointItem = selectedPointItem;
                // The snapshot keeps the object returned by DeepCopy, not the instance passed in.
                // The selected point is kept as the same reference. A null displaySettings throws
                // here.
                this.DisplaySettings = displaySettings.DeepCopy();
            }

            /// <summary>
            /// 選択中のゾーン
            /// </summary>
            public int SelectedZoneIndex { get; }

            /// <summary>
            /// 選択中のエリア
            /// </summary>
            public int SelectedAreaIndex { get; }

            /// <summary>
            /// 選択中の頂点
            /// </summary>
            public PXPoint SelectedPointItem { get; }

            /// <summary>
            /// 設定
            /// </summary>
            public PXControllerSetting DisplaySettings { get; }
        }
    }
}
