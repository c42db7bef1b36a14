using System.Windows.Controls.Primitives;

namespace SolveRex.CustomControls
{
	/// <summary>
	/// 画面で使うポップアップ（Popupのメンバのみ使用）
	/// </summary>
	public class CustomPopup : Popup
	{
	}
}
