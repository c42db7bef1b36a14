/*
 * A text box that drops typed characters other than digits.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolveRex.CustomControls
{
	/// <summary>
	/// 数値だけを入力できるテキストボックス
	/// </summary>
	public class NumericBox : TextBox
	{
		/// <summary>
		/// 数字以外の入力は受け付けない
		/// </summary>
		protected override void OnPreviewTextInput(TextCompositionEventArgs e)
		{
			// Setting Handled before the base call stops the text from being entered. char.IsDigit
			// also accepts other Unicode decimal digits.
			e.Handled = !e.Text.All(char.IsDigit);
			base.OnPreviewTextInput(e);
		}
	}
}
