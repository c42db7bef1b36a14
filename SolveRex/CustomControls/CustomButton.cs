using System.Windows.Controls;

namespace SolveRex.CustomControls
{
	/// <summary>
	/// 画面で使うボタン（Buttonのメンバのみ使用）
	/// </summary>
	public class CustomButton : Button
	{
	}
}
