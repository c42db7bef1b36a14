/*
 * Provides the routed commands a numeric keypad popup works with: digit input, delete, backspace,
 * all clear, negate, cancel, close, and left and right moves. Each static property creates its
 * command on first access and returns that same instance afterwards. Routed command bindings match
 * commands by instance, so every handler and source that reads the same property refers to one
 * command.
 */
using System.Windows.Input;

namespace SolveRex.NumericKeypadPop.Commands
{
	public class NumericKeypadCommands
	{
		/// <summary>
		/// Backing fields start as null and each is filled once by its property getter.
		/// </summary>
		private static RoutedCommand inputDigitCommand;
		private static RoutedCommand deleteCommand;
		private static RoutedCommand backspaceCommand;
		private static RoutedCommand allClearCommand;
		private static RoutedCommand negateCommand;
		private static RoutedCommand cancelCommand;
		private static RoutedCommand closeCommand;
		private static RoutedCommand leftCommand;
		private static RoutedCommand rightCommand;

		/// <summary>
		///  数字入力
		/// </summary>
		public static RoutedCommand InputDigitCommand
		{
			get
			{
				// Only the first read creates the instance, so the object identity used for
				// binding matches stays stable.
				if (inputDigitCommand == null)
				{
					// Created with no name and no input gestures, so this class attaches no
					// keyboard shortcut to any command.
					inputDigitCommand = new RoutedCommand();
				}
				return inputDigitCommand;
			}
		}

		/// <summary>
		/// Delete
		/// </summary>
		public static RoutedCommand DeleteCommand
		{
			get
			{
				if (deleteCommand == null)
				{
					deleteCommand = new RoutedCommand();
				}
				return deleteCommand;
			}
		}

		/// <summary>
		/// BackSpace
		/// </summary>
		public static RoutedCommand BackSpaceCommand
		{
			get
			{
				if (backspaceCommand == null)
				{
					backspaceCommand = new RoutedCommand();
				}
				return backspaceCommand;
			}
		}

		/// <summary>
		/// All Clear
		/// </summary>
		public static RoutedCommand AllClearCommand
		{
			get
			{
				if (allClearCommand == null)
				{
					allClearCommand = new RoutedCommand();
				}
				return allClearCommand;
			}
		}

		/// <summary>
		/// Negate
		/// </summary>
		public static RoutedCommand NegateCommand
		{
			get
			{
				if (negateCommand == null)
				{
					negateCommand = new RoutedCommand();
				}
				return negateCommand;
			}
		}

		/// <summary>
		/// 入力取消
		/// </summary>
		public static RoutedCommand CancelCommand
		{
			get
			{
				if (cancelCommand == null)
				{
					cancelCommand = new RoutedCommand();
				}
				return cancelCommand;
			}
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public static RoutedCommand CloseCommand
		{
			get
			{
				if (closeCommand == null)
				{
					closeCommand = new RoutedCommand();
				}
				return closeCommand;
			}
		}

		/// <summary>
		/// 左移動
		/// </summary>
		public static RoutedCommand LeftCommand
		{
			get
			{
				if (leftCommand == null)
				{
					leftCommand = new RoutedCommand();
				}
				return leftCommand;
			}
		}

		/// <summary>
		/// 右移動
		/// </summary>
		public static RoutedCommand RightCommand
		{
			get
			{
				if (rightCommand == null)
				{
					rightCommand = new RoutedCommand();
				}
				return rightCommand;
			}
		}
	}
}
