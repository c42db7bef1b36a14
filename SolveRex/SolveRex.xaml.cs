/*
 * Provides WPF helpers that start animations, run commands from buttons and menus, and show a
 * modal message dialog. AnimationManager looks up a storyboard in the application resources by
 * key, clones it, sets its target and starts it. DelegateCommand wraps delegates as an ICommand
 * and drops repeat calls to the same instance until the dispatcher has handled its pending input.
 * MessageDialog builds DelegateCommands for its buttons, covers its owner window and keeps the
 * owner's position, size and state in step with its own. It then blocks in ShowDialog and returns
 * the result of whichever button closed it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SolveRex
{
    #region AnimationManager
    /// <summary>
    /// アニメーション指定クラス
    /// </summary>
    public static class AnimationManager
    {
        #region Enum,Field,Property
        /// <summary>
        /// Do maps each member except None to a resource key: most keys are the member name
        /// followed by "Animation", but the two Reset members use their own name as the key.
        /// </summary>
        public enum AnimationTypes
        {
            None,                       // アニメーションなし
            FadeIn,                     // フェードイン
            FadeOut,                    // フェードアウト
            FadeInOut,                  // フェードイン→フェードアウト
            SplitIn,                    // ２分割開く
            SplitOut,                   // ２分割閉まる
            YAxisRotate,                // Ｙ軸回転
            FadeInSizeStay,             // フェードイン（サイズ保持）
            FadeOutSizeStay,            // フェードアウト（サイズ保持）
            ResetForFadeInAnimation,    // フェードインアニメーションのリセット
            SlideIn,                    // スライドイン
            SlideOut,                   // スライドアウト
            ResetForSlideOutAnimation   // スライドアウトアニメーションのリセット
        }
        #endregion

        #region Method
        /// <summary>
        /// ストーリーボードに沿って、UIエレメントにアニメーションをかける。
        /// </summary>
        /// <param name="target">対象のUIエレメント</param>
        /// <param name="onAnimationCompleted">ストーリーボードのCompletedイベントに引っ掛ける</param>
        /// <param name="type">アニメーションの種類</param>
        /// <returns>Beginした後のストーリーボード</returns>
        public static Storyboard Do(UIElement target, EventHandler onAnimationCompleted, AnimationTypes type)
        {
            // FindResource throws if the key is missing, and the cast fails if the resource is not
            // a Storyboard. The clone gives each call its own storyboard, so the Completed handler
            // and target set later are not added to the shared resource.
            switch (type)
            {
                case AnimationTypes.FadeIn:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("FadeInAnimation")).Clone());

                case AnimationTypes.FadeOut:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("FadeOutAnimation")).Clone());

                case AnimationTypes.FadeInOut:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("FadeInOutAnimation")).Clone());

                case AnimationTypes.SplitIn:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("SplitInAnimation")).Clone());

                case AnimationTypes.SplitOut:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("SplitOutAnimation")).Clone());

                case AnimationTypes.YAxisRotate:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("YAxisRotateAnimation")).Clone());

                case AnimationTypes.FadeInSizeStay:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("FadeInSizeStayAnimation")).Clone());

                case AnimationTypes.FadeOutSizeStay:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("FadeOutSizeStayAnimation")).Clone());

                case AnimationTypes.ResetForFadeInAnimation:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("ResetForFadeInAnimation")).Clone());

                case AnimationTypes.SlideIn:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("SlideInAnimation")).Clone());

                case AnimationTypes.SlideOut:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("SlideOutAnimation")).Clone());

                case AnimationTypes.ResetForSlideOutAnimation:
                    return DoAnimation(target, onAnimationCompleted, ((Storyboard)Application.Current.FindResource("ResetForSlideOutAnimation")).Clone());

                // This branch is taken for None and for any value without a case, so callers must
                // allow for a null return.
                default:
                    ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.ERROR, ConetCommon.Logs.LogTypes.WORK, "未実装のアニメーションが指定されました。");
                    return null;
            }
        }

        /// <summary>
        /// ストーリーボードに沿って、UIエレメントにアニメーションをかける。（移動データ必須）
        /// </summary>
        /// <param name="target">対象のUIエレメント</param>
        /// <param name="onAnimationCompleted">ストーリーボードのCompletedイベントに引っ掛ける</param>
        /// <param name="type">アニメーションの種類</param>
        /// <param name="move">アニメーション基準座標</param>
        /// <returns>Beginした後のストーリーボード</returns>
        public static Storyboard DoMovement(UIElement target, EventHandler onAnimationCompleted, AnimationTypes type, double move)
        {
            Storyboard storyboard;

            // Only the three slide types use move, as the From value of the storyboard's first
            // child. For example, SlideIn with move 300 starts at 300 and runs to whatever To
            // value the resource defines.
            switch (type)
            {
                case AnimationTypes.SlideIn:
                    storyboard = ((Storyboard)Application.Current.FindResource("SlideInAnimation")).Clone();
                    // Children[0] needs the storyboard to have at least one child. If the first
                    // child is not a DoubleAnimation, move is ignored and the resource's own From
                    // is kept.
                    if (storyboard.Children[0] is DoubleAnimation)
                    {
                        ((DoubleAnimation)storyboard.Children[0]).From = move;
                    }
                    return DoAnimation(target, onAnimationCompleted, storyboard);

                case AnimationTypes.SlideOut:
                    storyboard = ((Storyboard)Application.Current.FindResource("SlideOutAnimation")).Clone();
                    if (storyboard.Children[0] is DoubleAnimation)
                    {
                        ((DoubleAnimation)storyboard.Children[0]).From = move;
                    }
                    return DoAnimation(target, onAnimationCompleted, storyboard);

                case AnimationTypes.ResetForSlideOutAnimation:
                    storyboard = ((Storyboard)Application.Current.FindResource("ResetForSlideOutAnimation")).Clone();
                    if (storyboard.Children[0] is DoubleAnimation)
                    {
                        ((DoubleAnimation)storyboard.Children[0]).From = move;
                    }
                    return DoAnimation(target, onAnimationCompleted, storyboard);

                // For any other type, move is ignored and the call behaves exactly like Do,
                // including its null return for None.
                default:
                    return Do(target, onAnimationCompleted, type);
            }
        }

        /// <summary>
        /// UIエレメントにストーリーボードを適用して、Beginする。
        /// </summary>
        /// <param name="target">対象のUIエレメント</param>
        /// <param name="onAnimationCompleted">ストーリーボードのCompletedイベントに引っ掛ける</param>
        /// <param name="storyboard">アニメーションさせるストーリーボード</param>
        /// <returns>Beginした後のストーリーボード</returns>
        private static Storyboard DoAnimation(UIElement target, EventHandler onAnimationCompleted, Storyboard storyboard)
        {
            // The handler is attached before Begin so that a very short storyboard cannot finish
            // before anyone is listening.
            if (onAnimationCompleted != null)
            {
                storyboard.Completed += onAnimationCompleted;
            }
            // The target is set on the storyboard itself, so every child animation that does not
            // name its own target animates this element.
            Storyboard.SetTarget(storyboard, target);
            storyboard.Begin();

            return storyboard;
        }
        #endregion
    }
    #endregion

    #region DelegateCommand
    /// <summary>
    /// ICommandを実装したUI要素に結びつけるコマンドのクラスです。
    /// </summary>
    public class DelegateCommand : System.Windows.Input.ICommand
    {
        #region Constructor
        /// <summary>
        /// If isExclusion is not given, it defaults to true, so repeated calls are suppressed.
        /// </summary>
        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecuteAction)
            : this(executeAction, canExecuteAction, true)
        {
        }

        /// <summary>
        /// Every other constructor ends up here, so IsEnabled always starts as true.
        /// </summary>
        public DelegateCommand(Action<object> executeAction, Func<object, bool> canExecuteAction, bool isExclusion)
        {
            // 実行処理
            this.executeAction = executeAction;
            // 実行可能かどうか
            this.canExecuteAction = canExecuteAction;
            // 有効かどうか
            IsEnabled = true;
            // 排他処理が行われるかどうか
            IsExclusion = isExclusion;
        }

        public DelegateCommand(Action<object> executeAction)
        : this(executeAction, param => { return true; }, true)
        {
        }

        public DelegateCommand(Action<object> executeAction, bool isExclusion)
        : this(executeAction, param => { return true; }, isExclusion)
        {
        }

        /// <summary>
        /// The overloads that take parameterless delegates wrap them, and the command parameter is
        /// discarded.
        /// </summary>
        public DelegateCommand(Action executeAction, Func<bool> canExecuteAction)
            : this(param => { executeAction(); }, param => { return canExecuteAction(); }, true)
        {
        }

        public DelegateCommand(Action executeAction, Func<bool> canExecuteAction, bool isExclusion)
            : this(param => { executeAction(); }, param => { return canExecuteAction(); }, isExclusion)
        {
        }

        public DelegateCommand(Action executeAction)
        : this(param => { executeAction(); }, param => { return true; }, true)
        {
        }

        public DelegateCommand(Action executeAction, bool isExclusion)
        : this(param => { executeAction(); }, param => { return true; }, isExclusion)
        {
        }
        #endregion

        #region Field
        private readonly Action<object> executeAction;      // 実行処理

        private readonly Func<object, bool> canExecuteAction;   // 実行可能かどうか

        /// <summary>
        /// Set by Execute and cleared by a dispatcher callback. It belongs to this instance only,
        /// so it blocks repeat calls to the same command and not calls to other commands.
        /// </summary>
        private bool isProcessing;          // 排他処理用

        /// <summary>
        /// 実行可能かどうかが変化したときに発生します。
        /// </summary>
        public event EventHandler CanExecuteChanged;
        #endregion

        #region Property
        /// <summary>
        /// 有効かどうか
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 排他処理が行われるかどうか
        /// </summary>
        public bool IsExclusion { get; private set; }
        #endregion

        #region Method
        /// <summary>
        /// コマンドの実行を試みます。
        /// </summary>
        /// <param name="parameter">コマンドのパラメータとして使用されるデータです。コマンドが参照型データを渡す必要がない場合は null。</param>
        public bool CanExecute(object parameter)
        {
            // The object-based constructors accept a null canExecuteAction, and this check treats
            // that case as always executable.
            if (this.canExecuteAction == null)
                return true;

            return canExecuteAction(parameter);
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="parameter">コマンドのパラメータとして使用されるデータです。コマンドが参照型データを渡す必要がない場合は null。</param>
        public void Execute(object parameter)
        {
            // IsEnabled is not checked by CanExecute, so a disabled command can still look enabled
            // to bound controls while every call to it is dropped here.
            if (!IsEnabled)
            {
                ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.INFO, ConetCommon.Logs.LogTypes.WORK, "1つのコマンドのDelegateCommand.Execute()呼び出しが、コマンド無効状態のため破棄されました。");
                return;
            }

            // With exclusion on, a call made while the flag is still set is logged and discarded
            // instead of being queued.
            if (IsExclusion && isProcessing)
            {
                ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.INFO, ConetCommon.Logs.LogTypes.WORK, "1つのコマンドのDelegateCommand.Execute()呼び出しが、別のコマンドが実行中のため破棄されました。");
                return;
            }

            // The flag is set even when IsExclusion is false; it then has no effect, but the reset
            // is still scheduled.
            if (!isProcessing)
            {
                isProcessing = true;

                // The reset is queued at Background priority, which is lower than Input. This
                // means that clicks already waiting in the queue are handled and discarded before
                // the flag clears. The flag also stays set until executeAction has returned,
                // because the reset cannot run while this synchronous call is still on the UI
                // thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { isProcessing = false; }), System.Windows.Threading.DispatcherPriority.Background);
            }

            if (this.executeAction != null)
            {
                this.executeAction(parameter);
            }
        }

        /// <summary>
        /// 実行可能かどうかの状態が変更されたときに発生します。
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Nothing hooks CommandManager.RequerySuggested, so bound controls re-check CanExecute
            // only when code calls this method after the state that canExecuteAction reads has
            // changed.
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }
        #endregion
    }
    #endregion

    #region CustomMenuItem
    /// <summary>
    /// カスタマイズしたメニューアイテム
    /// </summary>
    public class CustomMenuItem : MenuItem
    {
        #region Constructor
        /// <summary>
        /// The new item copies the header and icon from an existing menu item instead of wrapping
        /// that item.
        /// </summary>
        public CustomMenuItem(MenuItem menuItem, bool isSelected, DelegateCommand clickCommand)
        {
            Header = menuItem.Header;
            Icon = menuItem.Icon;
            Command = clickCommand;
            // The click command receives the source MenuItem as its parameter, not this copy, so
            // the handler can tell which original entry was chosen.
            CommandParameter = menuItem;
            IsSelected = isSelected;
            HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
        }
        #endregion

        #region Field

        #endregion

        #region Property
        /// <summary>
        /// 選択の有無関連付けプロパティ
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(CustomMenuItem));

        /// <summary>
        /// 選択の有無プロパティ
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        #endregion

        #region Method

        #endregion
    }
    #endregion

    #region MessageDialog
    /// <summary>
    /// MessageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageDialog : Window
    {
        #region Constructor
        /// <summary>
        /// コンストラクタ(1つの親ウィンドウ)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="owner"></param>
        public MessageDialog(MessageTypes type, Window owner)
        {
            // InitializeComponent must run first, because the button fields used in the switch
            // below are created by it.
            InitializeComponent();

            // The owner must not be null: it is used straight away to copy its state, size and
            // limits, so the dialog can cover the owner window exactly.
            Owner = owner;

            WindowState = Owner.WindowState;
            Width = Owner.RenderSize.Width;
            Height = Owner.RenderSize.Height;
            MinWidth = Owner.MinWidth;
            MinHeight = Owner.MinHeight;
            MaxWidth = Owner.MaxWidth;
            MaxHeight = Owner.MaxHeight;

            // Top and Left are copied only on Loaded, where the owner's size is also read again.
            Loaded += MessageDialog_Loaded;

            // ボタンの表示状態
            switch (type)
            {
                // With None, no command is created. Result then stays MessageBoxResult.None, and
                // the window closes only when code calls Close.
                case MessageTypes.None:
                    YesCommand = null;
                    NoCommand = null;
                    OkCommand = null;
                    CancelCommand = null;
                    break;
                case MessageTypes.OK:
                    YesCommand = null;
                    NoCommand = null;
                    OkCommand = new DelegateCommand(ExecuteOkCommand);
                    CancelCommand = null;
                    OKButton.Focus();
                    break;
                case MessageTypes.YesNo:
                    YesCommand = new DelegateCommand(ExecuteYesCommand);
                    NoCommand = new DelegateCommand(ExecuteNoCommand);
                    OkCommand = null;
                    CancelCommand = null;
                    YesButton.Focus();
                    break;
                case MessageTypes.OkCancel:
                    YesCommand = null;
                    NoCommand = null;
                    // OK on a confirmation answers Yes: every caller goes ahead only on MessageBoxResult.Yes.
                    OkCommand = new DelegateCommand(ExecuteYesCommand);
                    CancelCommand = new DelegateCommand(ExecuteCancelCommand);
                    OKButton.Focus();
                    break;
                case MessageTypes.YesNoCancel:
                    YesCommand = new DelegateCommand(ExecuteYesCommand);
                    NoCommand = new DelegateCommand(ExecuteNoCommand);
                    OkCommand = null;
                    CancelCommand = new DelegateCommand(ExecuteCancelCommand);
                    YesButton.Focus();
                    break;
            }
        }
        #endregion

        #region Field
        /// <summary>
        /// Holds MessageBoxResult.None, the enum's default, until a button command sets it.
        /// </summary>
        private MessageBoxResult result;

        /// <summary>
        /// Set only by the Close method declared below. OnClosing cancels any close that does not
        /// first set this flag.
        /// </summary>
        private bool close;
        #endregion

        #region Property
        public MessageBoxResult Result
        {
            get { return result; }
            protected set { result = value; }
        }

        /// <summary>
        /// A type leaves this property null if it does not use the matching button, so a button
        /// bound to it has no command.
        /// </summary>
        public DelegateCommand YesCommand
        {
            get { return (DelegateCommand)GetValue(YesCommandProperty); }
            set { SetValue(YesCommandProperty, value); }
        }

        public DelegateCommand NoCommand
        {
            get { return (DelegateCommand)GetValue(NoCommandProperty); }
            set { SetValue(NoCommandProperty, value); }
        }

        public DelegateCommand OkCommand
        {
            get { return (DelegateCommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        public DelegateCommand CancelCommand
        {
            get { return (DelegateCommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }
        #endregion

        #region Method
        /// <summary>
        /// メッセージダイアログを表示します
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static MessageBoxResult ShowDialog(MessageTypes type, string message, Window owner)
        {
            // The nested initializer sets Text on the dialog's element named message. ShowDialog
            // blocks until a button command closes the window, and only then is Result read.
            var messageDialog = new MessageDialog(type, owner) { message = { Text = message } };
            messageDialog.ShowDialog();
            return messageDialog.Result;
        }

        /// <summary>
        /// メッセージダイアログを表示する(ボタンテキストを変更する)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static MessageBoxResult ShowDialogEx(MessageTypes type, string message, Window owner, string[] buttonContents)
        {
            var messageDialog = new MessageDialog(type, owner);
            messageDialog.message.Text = message;

            // Captions are changed only when the array has at least as many entries as the type
            // has buttons. For example, YesNo with {"Save"} changes nothing, and YesNoCancel with
            // {"Save", "", "Back"} renames Yes and Cancel but keeps No. A null array throws for
            // every type except None.
            switch (type)
            {
                case MessageTypes.OK:
                    // Empty strings keep the caption set in the markup. A null entry is not
                    // skipped and sets Content to null.
                    if ((buttonContents.Length >= 1) && (buttonContents[0] != string.Empty)) messageDialog.OKButton.Content = buttonContents[0];
                    break;
                case MessageTypes.YesNo:
                    if (buttonContents.Length >= 2)
                    {
                        if (buttonContents[0] != string.Empty) messageDialog.YesButton.Content = buttonContents[0];
                        if (buttonContents[1] != string.Empty) messageDialog.NoButton.Content = buttonContents[1];
                    }
                    break;
                case MessageTypes.OkCancel:
                    if (buttonContents.Length >= 2)
                    {
                        if (buttonContents[0] != string.Empty) messageDialog.OKButton.Content = buttonContents[0];
                        if (buttonContents[1] != string.Empty) messageDialog.CancelButton.Content = buttonContents[1];
                    }
                    break;
                case MessageTypes.YesNoCancel:
                    if (buttonContents.Length >= 3)
                    {
                        if (buttonContents[0] != string.Empty) messageDialog.YesButton.Content = buttonContents[0];
                        if (buttonContents[1] != string.Empty) messageDialog.NoButton.Content = buttonContents[1];
                        if (buttonContents[2] != string.Empty) messageDialog.CancelButton.Content = buttonContents[2];
                    }
                    break;
                case MessageTypes.None:
                    break;
            }
            messageDialog.ShowDialog();
            return messageDialog.Result;
        }

        /// <summary>
        /// MessageDialogを閉じる
        /// </summary>
        public new void Close()
        {
            // Close hides Window.Close and does not override it. A call through a plain Window
            // reference does not set the flag, so OnClosing cancels that close.
            close = true;

            base.Close();
        }

        /// <summary>
        /// クローズ処理(×ボタンではCloseを実行しない)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The title-bar close button, Alt+F4 and base Close calls are all cancelled here, so a
            // button command is the only path a user has to close the dialog.
            if (!close)
            {
                e.Cancel = true;

                return;
            }
            base.OnClosing(e);
        }

        #region イベント処理
        /// <summary>
        /// Top and Left are set here and not in the constructor. The size is copied again so the
        /// dialog matches the owner's final rendered size.
        /// </summary>
        private void MessageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            Top = Owner.Top;
            Left = Owner.Left;
            Width = Owner.RenderSize.Width;
            Height = Owner.RenderSize.Height;
        }

        private void MessageDialog_LocationChanged(object sender, EventArgs e)
        {
            // The IsLoaded check stops placement that happens before loading from moving the
            // owner. After loading, dragging the dialog moves the owner with it.
            if (IsLoaded)
            {
                Owner.Top = Top;
                Owner.Left = Left;
            }
        }

        private void MessageDialog_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The size is not copied back while the owner is maximized, because that would change
            // the owner's size while it fills the screen.
            if (Owner.WindowState != WindowState.Maximized)
            {
                Owner.Width = Width;
                Owner.Height = Height;
            }
        }

        private void MessageDialog_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The whole window surface works as a drag handle. The left button is always down in
            // this event, which DragMove requires.
            DragMove();
        }

        private void MessageDialog_StateChanged(object sender, EventArgs e)
        {
            // Minimizing, maximizing or restoring the dialog does the same to the owner.
            Owner.WindowState = WindowState;
        }

        /// <summary>
        /// This handler is also wired to the OK button of OkCancel, so in that layout OK returns
        /// Yes.
        /// </summary>
        private void ExecuteYesCommand()
        {
            Result = MessageBoxResult.Yes;
            Close();
        }

        private void ExecuteNoCommand()
        {
            Result = MessageBoxResult.No;
            Close();
        }

        private void ExecuteOkCommand()
        {
            Result = MessageBoxResult.OK;
            Close();
        }

        private void ExecuteCancelCommand()
        {
            Result = MessageBoxResult.Cancel;
            Close();
        }
        #endregion
        #endregion

        #region Id
        /// <summary>
        /// メッセージダイアログの種類
        /// </summary>
        public enum MessageTypes
        {
            /// <summary>
            /// The first five members choose the button layout in the constructor and in
            /// ShowDialogEx. The aliases below reuse those same values.
            /// </summary>
            None,
            OK,
            YesNo,
            OkCancel,
            YesNoCancel,
            // 画面側で使う名前（同じボタン構成の種類と同じ値）
            Ok = OK,
            Error = OK,
            Warning = OK,
            Information = OK,
            Yes = OK,
            Question = YesNo,
            OKCancel = OkCancel,
            OkNg = OkCancel
        }

        /// <summary>
        /// YESコマンド関連付けプロパティ
        /// </summary>
        public static readonly DependencyProperty YesCommandProperty = DependencyProperty.Register("YesCommand", typeof(DelegateCommand), typeof(MessageDialog));

        /// <summary>
        /// NOコマンド関連付けプロパティ
        /// </summary>
        public static readonly DependencyProperty NoCommandProperty = DependencyProperty.Register("NoCommand", typeof(DelegateCommand), typeof(MessageDialog));

        /// <summary>
        /// OKコマンド関連付けプロパティ
        /// </summary>
        public static readonly DependencyProperty OkCommandProperty = DependencyProperty.Register("OkCommand", typeof(DelegateCommand), typeof(MessageDialog));

        /// <summary>
        /// CANCELコマンド関連付けプロパティ
        /// </summary>
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(DelegateCommand), typeof(MessageDialog));
        #endregion
    }
    #endregion
}
