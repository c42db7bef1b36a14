/*
 * Runs a custom WPF window title bar. It shows an icon and title, minimize/maximize/restore/close
 * buttons, a replacement system menu, and a strip of quick-access buttons picked from the
 * host-supplied MenuItems collection. GetCustomMenuItems turns the MenuItem entries of MenuItems
 * into fresh copies. From those copies, SetCustomMenu, ResetSpeedButtonState and
 * ExecuteSwitchSelectedCommand build both the checklist in CustomMenuItems and the quick-access
 * buttons, while SpeedButtonState holds, in display order, the checklist index of each chosen
 * button. ReSetSpeedMenuTitleElementSize runs from MeasureOverride and after every rebuild, and
 * splits the chosen buttons between the visible strip (SpeedButtonMenu) and an overflow list
 * (HiddenButtonMenu) by available width. Dragging a strip button reorders the strip and
 * SpeedButtonState together, and the Loaded handler ties caption buttons, system menu and border
 * to the owner window's state and hooks the main window's messages.
 */
namespace SolveRex
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using SolriroCommon.Utilities.PInvoke;
    using SolveRex.CustomControls;
    using SolveRex.Utilities.Adorners;

    /// <summary>
    /// SpeedMenuTitle.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedMenuTitle : UserControl
    {
        /// <summary>
        /// 标题栏图标
        /// </summary>
        public static readonly DependencyProperty TitleBarIconProperty
            = DependencyProperty.Register(
                "TitleBarIcon",
                typeof(BitmapImage),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(null));

        /// <summary>
        /// 自定义菜单项
        /// </summary>
        public static readonly DependencyProperty MenuItemsProperty
            = DependencyProperty.Register(
                "MenuItems",
                typeof(ObservableCollection<Control>),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(
                    null,
                    OnMenuItemsChanged));

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register(
                "Title",
                typeof(string),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// 窗体按钮的显示与隐藏
        /// </summary>
        public static readonly DependencyProperty CaptionButtonVisibilityProperty
            = DependencyProperty.Register(
                "CaptionButtonVisibility",
                typeof(ButtonVisibility),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(ButtonVisibility.AllButton, CaptionButtonVisibilityPropertyChanged));

        /// <summary>
        /// 加速按钮状态
        /// </summary>
        public static readonly DependencyProperty SpeedButtonStateProperty
            = DependencyProperty.Register(
                "SpeedButtonState",
                typeof(ObservableCollection<int>),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(
                    null,
                    OnSpeedButtonStateChanged));

        /// <summary>
        /// 是否显示快速访问工具栏
        /// </summary>
        public static readonly DependencyProperty QuickAccessToolBarEnabledProperty
            = DependencyProperty.Register(
                "QuickAccessToolBarEnabled",
                typeof(bool),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(true));

        /// <summary>
        /// 自定义菜单项
        /// </summary>
        private static readonly DependencyProperty CustomMenuItemsItemsProperty
            = DependencyProperty.Register(
                "CustomMenuItems",
                typeof(ObservableCollection<CustomMenuItem>),
                typeof(SpeedMenuTitle),
                new PropertyMetadata(null));

        /// <summary>
        /// 标题控件（由于在加载前需要调用StateChanged中的方法，而方法需要访问该控件，
        /// 所以使用静态对象。性能有所妥协）
        /// </summary>
        private static SpeedMenuTitle thisSpeedMenuTitle;

        /// <summary>
        /// 窗体按钮
        /// </summary>
        private readonly double menuButtonWidth = 32;
        /// <summary>
        /// Fixed width counted for the custom-menu toggle. Together with menuButtonWidth it forms
        /// the fixed part of the button panel, 32 + 18 = 50, in ReSetSpeedMenuTitleElementSize.
        /// </summary>
        private readonly double customButtonWidth = 18;

        /// <summary>
        /// 标题控件长度
        /// </summary>
        private readonly double titleTextBlockMinWidth = 60;

        /// <summary>
        /// 窗体最大化时控件边框宽度
        /// </summary>
        private readonly Thickness fullScreenThickness;

        /// <summary>
        /// 在菜单鼠标按下时的横坐标
        /// </summary>
        private double dragStartPointX;

        /// <summary>
        /// 菜单按钮是否已经被移动过
        /// </summary>
        private bool isSpeedMenuItemMoved;

        /// <summary>
        /// 被移动菜单的幻影
        /// </summary>
        private DragAdorner dragGhost;

        /// <summary>
        /// 菜单按钮长度
        /// </summary>
        private double speedButtonWidth = 32;

        /// <summary>
        /// 主窗体边框值
        /// </summary>
        private Thickness? ownerThickness;

        /// <summary>
        /// 移动的距离
        /// </summary>
        private double dragDistance;

        /// <summary>
        /// 显示的菜单按钮
        /// </summary>
        private MenuItem onSpeedButtonControl;

        /// <summary>
        /// 按钮类型
        /// </summary>
        private enum ButtonType
        {
            /// <summary>
            /// 关闭按钮
            /// </summary>
            Close = 0x01,

            /// <summary>
            /// 最大化按钮
            /// </summary>
            Maximum = 0x02,

            /// <summary>
            /// 最小化按钮
            /// </summary>
            Minimum = 0x04,
        }

        /// <summary>
        /// 显示按钮的类型
        /// </summary>
        public enum ButtonVisibility
        {
            /// <summary>
            /// 仅显示关闭按钮
            /// </summary>
            CloseButtonOnly = (int)ButtonType.Close,

            /// <summary>
            /// 显示所有按钮
            /// </summary>
            AllButton = (int)(ButtonType.Close | ButtonType.Maximum | ButtonType.Minimum),
        }
        
        /// <summary>
        /// 初始化 <see cref="SpeedMenuTitle"/> 类的新实例
        /// </summary>
        public SpeedMenuTitle()
        {
            this.InitializeComponent();
            // The command must exist before MenuItems is assigned below, because that assignment
            // runs OnMenuItemsChanged and SetCustomMenu, which hands this command to every
            // CustomMenuItem and may execute it.
            this.SwitchSelectedCommand = new DelegateCommand(this.ExecuteSwitchSelectedCommand);
            // Static handlers reach the control only through this field, so they act on the most
            // recently constructed SpeedMenuTitle.
            thisSpeedMenuTitle = this;
            // SpeedButtonState is set while MenuItems is still null, so OnSpeedButtonStateChanged
            // only subscribes to the new collection and skips the rebuild; the rebuild follows
            // when MenuItems is assigned on the next line.
            this.SpeedButtonState = new ObservableCollection<int>();
            this.MenuItems = new ObservableCollection<Control>();
            // Border given to the owner window while it is maximized; SetWindowBorderThickness
            // switches between this and the thickness captured below.
            this.fullScreenThickness = new Thickness(8);
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // Deferred to Loaded priority so the control already sits inside its window when
                // the original border is read. Until this runs, ownerThickness has no value and
                // SetWindowBorderThickness does nothing.
                this.Dispatcher.BeginInvoke(
                     new Action(() =>
                     {
                         this.ownerThickness = Window.GetWindow(this).BorderThickness;
                     }),
                     System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Gets or sets 菜单项 
        /// </summary>
        public ObservableCollection<Control> MenuItems
        {
            get { return (ObservableCollection<Control>)this.GetValue(MenuItemsProperty); }
            set { this.SetValue(MenuItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets 菜单选中项 
        /// </summary>
        public ObservableCollection<CustomMenuItem> CustomMenuItems
        {
            get { return (ObservableCollection<CustomMenuItem>)this.GetValue(CustomMenuItemsItemsProperty); }
            // Within this class only SetCustomMenu and ResetSpeedButtonState assign this, each
            // time with a newly built collection, so readers should go through the property
            // instead of keeping an instance.
            private set { this.SetValue(CustomMenuItemsItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets 标题 
        /// </summary>
        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets 窗体按钮的显示与隐藏 
        /// </summary>
        public ButtonVisibility CaptionButtonVisibility
        {
            get { return (ButtonVisibility)this.GetValue(CaptionButtonVisibilityProperty); }
            set { this.SetValue(CaptionButtonVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets 按钮选中状态序列
        /// </summary>
        public ObservableCollection<int> SpeedButtonState
        {
            get { return (ObservableCollection<int>)this.GetValue(SpeedButtonStateProperty); }
            // Assigning a collection runs OnSpeedButtonStateChanged, which subscribes to it and,
            // once MenuItems is set, rebuilds the checklist and the strip from the new indices
            // through ResetSpeedButtonState.
            set { this.SetValue(SpeedButtonStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets 标题图标
        /// </summary>
        public BitmapImage TitleBarIcon
        {
            get { return (BitmapImage)this.GetValue(TitleBarIconProperty); }
            set { this.SetValue(TitleBarIconProperty, value); }
        }

        /// <summary>
        /// Gets or sets 是否显示快速访问工具栏
        /// </summary>
        public bool QuickAccessToolBarEnabled
        {
            get { return (bool)this.GetValue(QuickAccessToolBarEnabledProperty); }
            set { this.SetValue(QuickAccessToolBarEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets 切换选中项命令
        /// </summary>
        private DelegateCommand SwitchSelectedCommand { get; set; }

        /// <summary>
        /// 度量控件
        /// </summary>
        /// <param name="availableSize">父控件大小</param>
        /// <returns>当前控件大小</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Buttons are redistributed for the offered size before the size is reported, so the
            // strip and the overflow follow every layout pass.
            this.ReSetSpeedMenuTitleElementSize(availableSize);
            // Reports at least the caption-button panel width, which
            // ReSetSpeedMenuTitleElementSize has just set to 35 or 110; an offered width of 20
            // with all caption buttons gives 110. Height is the control's own Height, not a
            // measured value.
            return new Size
            {
                Width = availableSize.Width < this.WindowButonPanel.Width ? this.WindowButonPanel.Width : availableSize.Width,
                Height = this.Height
            };
        }

        /// <summary>
        /// 菜单项集合发生改变事件处理
        /// </summary>
        /// <param name="d">发生该事件控件</param>
        /// <param name="e">事件参数</param>
        private static void OnMenuItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as SpeedMenuTitle;
            if (s != null && s.MenuItems != null)
            {
                // Removing before adding leaves this control with at most one subscription on the
                // collection. A null assignment skips both steps and the rebuild.
                s.MenuItems.CollectionChanged -= s.MenuItemsCollectionChanged;
                s.MenuItems.CollectionChanged += s.MenuItemsCollectionChanged;
                s.SetCustomMenu();
            }
        }

        /// <summary>
        /// 菜单按钮集合发生改变事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // MenuButton's drop-down shows the host's controls directly, and each change to them
            // also rebuilds the checklist and the quick-access strip.
            this.MenuButton.ContextMenu.ItemsSource = this.MenuItems;
            this.SetCustomMenu();
        }

        /// <summary>
        /// 加速按钮菜单状态改变事件处理
        /// </summary>
        /// <param name="d">发生该事件控件</param>
        /// <param name="e">事件参数</param>
        private static void OnSpeedButtonStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as SpeedMenuTitle;
            if (s != null)
            {
                // Same remove-then-add pattern as OnMenuItemsChanged, so one collection never ends
                // up with two handlers from this control.
                s.SpeedButtonState.CollectionChanged -= s.SpeedButtonState_CollectionChanged;
                s.SpeedButtonState.CollectionChanged += s.SpeedButtonState_CollectionChanged;
            }

            // During construction MenuItems is still null when SpeedButtonState is first set, so
            // no rebuild happens at that point.
            if (s != null && s.MenuItems != null && s.SpeedButtonState != null)
            {
                s.ResetSpeedButtonState();
            }
        }

        /// <summary>
        /// 加速按钮集合发生变化处理
        /// </summary>
        /// <param name="sender">时间发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedButtonState_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every Add, Remove or Move on SpeedButtonState arrives here. SpeedMenuItem_MouseMove
            // moves entries while the left button is held, so those moves are skipped and the
            // strip is not rebuilt under the pointer; other changes rebuild through
            // ResetSpeedButtonState.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                this.ResetSpeedButtonState();
            }
        }

        /// <summary>
        /// 自定义菜单按钮集合发生变化处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private static void CustomMenuItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Acts on the instance stored in thisSpeedMenuTitle and does nothing until one has
            // been constructed.
            if (thisSpeedMenuTitle != null)
            {
                thisSpeedMenuTitle.SetCustomMenu();
            }
        }

        /// <summary>
        /// 窗体按钮的显示与隐藏状态改变处理
        /// </summary>
        /// <param name="d">发生该事件控件</param>
        /// <param name="e">事件参数</param>
        private static void CaptionButtonVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = d as SpeedMenuTitle;
            // Changes made before loading are not lost, because SpeedMenuTitle_Loaded applies the
            // visibility itself.
            if (s != null && s.IsLoaded && !DesignerProperties.GetIsInDesignMode(s))
            {
                s.SetCaptionButtonVisibility();
            }
        }

        /// <summary>
        /// 菜单按钮右键菜单关闭事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuButtonContextMenuClosed(object sender, RoutedEventArgs e)
        {
            // Keeps the toggle's checked look in step with its drop-down once the menu closes,
            // however it was closed.
            this.MenuButton.IsChecked = false;
        }

        /// <summary>
        /// 自定义菜单按钮右键菜单关闭事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void CustomButtonContextMenuClosed(object sender, RoutedEventArgs e)
        {
            this.CustomButton.IsChecked = false;
        }

        /// <summary>
        /// 加速按钮右键菜单关闭事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedButtonContextMenuClosed(object sender, RoutedEventArgs e)
        {
            // onSpeedButtonControl is the strip button whose sub-menu
            // SpeedMenuItem_MouseLeftButtonUp opened, so only that button is unchecked; clearing
            // it prevents a later close from touching it again.
            if (this.onSpeedButtonControl != null)
            {
                this.onSpeedButtonControl.IsChecked = false;
                this.onSpeedButtonControl = null;
            }
        }

        /// <summary>
        /// 加速按钮Checked状态改变事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedButtonCheckedChange(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                // A strip button without sub-items has no drop-down to show, so a check is undone
                // at once; only buttons with sub-items keep a checked look while their menu is
                // open.
                if (item.Items.Count <= 0 && item.IsChecked)
                {
                    item.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 隐藏自定义菜单按钮右键菜单关闭事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void HiddenCustomButtonContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            // If the pointer is no longer over HiddenCustomButton when its menu closes, the
            // overflow toggle HiddenButton is unchecked too.
            var point = Mouse.GetPosition(this.HiddenCustomButton);
            if (VisualTreeHelper.HitTest(this.HiddenCustomButton, point) == null)
            {
                this.HiddenButton.IsChecked = false;
            }

            this.HiddenCustomButton.IsChecked = false;
            // OpenContextMenu(ToggleButton) raises StaysOpen only while opening a menu; resetting
            // it lets the overflow popup close again on outside clicks.
            this.HiddenButtonPopup.StaysOpen = false;
        }

        /// <summary>
        /// 打开自定义菜单按钮右键菜单事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void OpenContextMenu(object sender, MouseButtonEventArgs e)
        {
            // Pairs with SkipChecked, which captured the mouse at press time. The toggle changes
            // only if the release still holds capture and the pointer is over the button, so
            // pressing and sliding off cancels.
            var mouseButton = sender as ToggleButton;

            var point = System.Windows.Input.Mouse.GetPosition(e.Source as FrameworkElement);
            var result = System.Windows.Media.VisualTreeHelper.HitTest(mouseButton, point);
            if (mouseButton.IsMouseCaptured && result != null)
            {
                mouseButton.ReleaseMouseCapture();

                // If the button is unchecked, its menu is opened under it and the button checked;
                // otherwise the open menu is closed.
                if (mouseButton != null && mouseButton.IsChecked == false)
                {
                    this.OpenContextMenu(mouseButton);
                    mouseButton.IsChecked = true;
                }
                else
                {
                    mouseButton.ContextMenu.IsOpen = false;
                }

                // Handling the event on both paths keeps ToggleButton's own click from flipping
                // IsChecked, leaving that state to this method.
                e.Handled = true;
                return;
            }
            
            mouseButton.ReleaseMouseCapture();
            e.Handled = true;
        }

        /// <summary>
        /// 放子不可用
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void UnOpenContextMenu(object sender, MouseButtonEventArgs e)
        {
            // Only swallows the mouse event so it travels no further; nothing else changes.
            e.Handled = true;
        }

        /// <summary>
        /// 菜单按钮下拉列表鼠标点击的时候，鼠标捕获和Checked状态
        /// 这里主要应对关于菜单控件的Checked状态
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SkipChecked(object sender, MouseButtonEventArgs e)
        {
            (sender as ToggleButton).CaptureMouse();
            // Capture makes the matching release reach this button even after the pointer leaves
            // it. Handling the press stops ToggleButton from toggling by itself, so
            // OpenContextMenu(object, MouseButtonEventArgs) decides the checked state on release.
            e.Handled = true;
        }

        /// <summary>
        /// 打开按钮的右键菜单
        /// </summary>
        /// <param name="button">右键菜单所在的按钮</param>
        private void OpenContextMenu(ToggleButton button)
        {
            // Offsets are zeroed and the menu opened first so its real placement can be measured.
            // The offsets computed afterwards align its left edge with the button and put its top
            // on the button's bottom edge.
            button.ContextMenu.HorizontalOffset = 0;
            button.ContextMenu.VerticalOffset = 0;
            button.ContextMenu.Visibility = Visibility.Visible;
            // StaysOpen is held true only while the menu opens, so opening a menu from inside the
            // overflow popup does not close that popup.
            this.HiddenButtonPopup.StaysOpen = true;
            button.ContextMenu.IsOpen = true;
            this.HiddenButtonPopup.StaysOpen = false;

            Point ownPoint = button.TranslatePoint(new Point(), this.ButtonPanel);
            Point point = button.ContextMenu.TranslatePoint(new Point(), this.ButtonPanel);

            // Example: a button at (100, 0) in ButtonPanel, 32 high, with the menu first placed at
            // (90, 40) gives HorizontalOffset 100 − 90 = 10 and VerticalOffset 32 − (40 − 0) = −8.
            // This shifts the menu 10 right and 8 up.
            button.ContextMenu.HorizontalOffset = ownPoint.X - point.X;
            button.ContextMenu.VerticalOffset = button.ActualHeight - ((point.Y - ownPoint.Y));
        }

        /// <summary>
        /// 标题控件加载事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedMenuTitle_Loaded(object sender, RoutedEventArgs e)
        {
            // Outside the designer the system menu, caption buttons and border are synced to the
            // owner window now, and again on each state change through MainWindow_StateChanged.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                this.SetCustomSystemMenu();
                this.SetCaptionButtonVisibility();
                this.SetWindowBorderThickness();
                Window.GetWindow(this).StateChanged += this.MainWindow_StateChanged;
            }

            // The message hook is attached to the application's main window, which is looked up
            // separately from the owner window used above.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(Application.Current.MainWindow).Handle);
            source.AddHook(this.WndProc);
        }

        /// <summary>
        /// 标题栏右键和Alt+空格打开系统菜单处理
        /// </summary>
        /// <param name="hwnd">主窗体句柄</param>
        /// <param name="msg">消息</param>
        /// <param name="wParam">消息附加参数</param>
        /// <param name="lParam">消息附加参数</param>
        /// <param name="handled">是否被处理过</param>
        /// <returns>返回值</returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WmNcrbuttonup = 0x00A5;
            const int WmNcrbuttondown = 0x00A4;
            const int WmSyscommand = 0x0112;
            // A nonclient right-button press or release with hit-test value 2 in wParam opens the
            // WPF SystemMenuContextMenu instead. Marking it handled stops further processing of
            // that message.
            if ((msg == WmNcrbuttondown || msg == WmNcrbuttonup) && wParam.ToInt32() == 2)
            {
                this.SystemMenuContextMenu.IsOpen = true;
                handled = true;
            }

            // A system command with wParam 0xF100 and lParam 32 opens MenuButton's drop-down
            // instead and is marked handled.
            if (msg == WmSyscommand && wParam.ToInt32() == 0xF100 && lParam.ToInt32() == 32)
            {
                this.MenuButton.IsChecked = true;
                this.OpenContextMenu(this.MenuButton);
                handled = true;
            }

            // Zero is returned for every message; whether a message is processed further depends
            // only on handled, which stays false for all others.
            return IntPtr.Zero;
        }

        /// <summary>
        /// 主窗体状态改变事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // Same three steps as on load, so the system menu, the maximize/restore pair and the
            // border follow every minimize, maximize or restore.
            this.SetCustomSystemMenu();
            this.SetCaptionButtonVisibility();
            this.SetWindowBorderThickness();
        }

        /// <summary>
        /// 最小化按钮点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MinimumWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 最大化按钮点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MaximumWindowButton_Click(object sender, RoutedEventArgs e)
        {
            // The resulting StateChanged runs MainWindow_StateChanged, which, when the maximize
            // bit is set, swaps the maximize button for restore and applies the maximized border.
            Window.GetWindow(this).WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 还原窗体按钮点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void ResizeWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Normal;
        }

        /// <summary>
        /// 关闭窗体按钮点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        /// <summary>
        /// Speed菜单鼠标点击移动处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedMenuItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Stays null when the pointer did not move horizontally, and then no neighbour is
            // swapped.
            FlowDirection? direction = null;
            // Runs only while the left button is held and SpeedMenuItem_MouseLeftButtonDown has
            // created the ghost.
            if (e.LeftButton == MouseButtonState.Pressed && this.dragGhost != null)
            {
                // Positions below are taken relative to the active window, the same reference
                // SpeedMenuItem_MouseLeftButtonDown used for dragStartPointX.
                var owin =
                Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
                
                var p = new Point();
                var mousePoint = e.GetPosition(owin);
                p = this.dragGhost.Position;
                // changeX is the movement since the previous event, because the baseline moves to
                // the current pointer. Going from 200 to 212 gives changeX 12 and a new baseline
                // of 212.
                var changeX = mousePoint.X - this.dragStartPointX;
                this.dragStartPointX = mousePoint.X;

                // dragDistance is the dragged item's intended left edge inside SpeedButtonMenu,
                // clamped to [0, menu width − ghost width]. A menu of 160 and ghost of 32 turn 140
                // into 128 and −5 into 0, and the clamped value carries into the next event.
                this.dragDistance += changeX;
                double realityChange = this.dragDistance;
                if (realityChange + this.dragGhost.ActualWidth > this.SpeedButtonMenu.ActualWidth)
                {
                    realityChange = this.SpeedButtonMenu.ActualWidth - this.dragGhost.ActualWidth;
                    this.dragDistance = realityChange;
                }
                else if (realityChange < 0)
                {
                    realityChange = 0;
                    this.dragDistance = realityChange;
                }

                // 右移
                if (changeX > 0)
                {
                    direction = FlowDirection.LeftToRight;
                    // At the right edge the clamp leaves realityChange + ghost width equal to the
                    // menu width. changeX then becomes 0, so the else branch below snaps the ghost
                    // instead of moving it.
                    if (realityChange + this.dragGhost.ActualWidth >= this.SpeedButtonMenu.ActualWidth)
                    {
                        changeX = this.SpeedButtonMenu.ActualWidth - (realityChange + this.dragGhost.ActualWidth);
                    }
                }
                else if (changeX < 0)
                { // 左移
                    direction = FlowDirection.RightToLeft;
                    if (realityChange > Math.Abs(changeX + p.X))
                    {
                        changeX = -realityChange;
                    }
                }

                /************目标项与滑动项交换位置*************/

                var changeItem = sender as MenuItem;
                if (changeItem != null)
                {
                    // Every assignment to SpeedButtonMenu.ItemsSource in this class uses an
                    // ObservableCollection<MenuItem>, which this cast relies on.
                    var speedMenuItems = this.SpeedButtonMenu.ItemsSource as ObservableCollection<MenuItem>;

                    var index = speedMenuItems.IndexOf(changeItem);

                    var border = Window.GetWindow(this).BorderThickness;

                    if (changeX != 0)
                    {
                        // The ghost centre moves by changeX and is held within the strip. For a
                        // strip whose left is at 100 in the window (border subtracted), 160 wide,
                        // with a 32-wide ghost, X stays within [116, 244].
                        p.X += changeX;
                        // Any movement marks the press as a drag, so
                        // SpeedMenuItem_MouseLeftButtonUp will not open the button's drop-down on
                        // release.
                        this.isSpeedMenuItemMoved = true;

                        if (p.X < (this.dragGhost.ActualWidth / 2) + (this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), owin).X - border.Left))
                        {
                            p.X = (this.dragGhost.ActualWidth / 2) + (this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), owin).X - border.Left);
                        }
                        else if (p.X > this.SpeedButtonMenu.ActualWidth + (this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), owin).X) - (this.dragGhost.ActualWidth / 2) - border.Left)
                        {
                            p.X = this.SpeedButtonMenu.ActualWidth + (this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), owin).X) - (this.dragGhost.ActualWidth / 2) - border.Left;
                        }
                    }
                    else
                    {
                        // With changeX at 0 the ghost centre is placed from the clamped distance.
                        // Moving right gives strip left + realityChange + half the ghost; moving
                        // left gives strip left − realityChange + half the ghost.
                        if (direction == FlowDirection.RightToLeft)
                        {
                            p.X = (-realityChange + this.dragGhost.ActualWidth / 2) + (this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive)).X - border.Left);
                        }
                        else if (direction == FlowDirection.LeftToRight)
                        {
                            p.X = (realityChange + this.dragGhost.ActualWidth / 2) + (this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive)).X - border.Left);
                        }

                        this.isSpeedMenuItemMoved = true;
                    }

                    this.dragGhost.Position = p;

                    MenuItem lastItem = null;

                    // The ghost's left edge in this control's coordinates: the strip's left plus
                    // the clamped distance.
                    var menuButtonPanelWidth = realityChange + this.SpeedButtonMenu.TranslatePoint(new Point(0, 0), this).X;
                    if (direction.HasValue)
                    {
                        switch (direction.Value)
                        {
                            case FlowDirection.RightToLeft:
                                // Swaps leftward while the left neighbour's left edge plus half
                                // the dragged width reaches the ghost's left edge. With the
                                // neighbour at 20 and a 32-wide item, a ghost edge of 40 stops (36
                                // < 40) and an edge of 30 swaps; looping lets one fast move pass
                                // several buttons.
                                while (true)
                                {
                                    // 如果下标等于0时，表示控件MenuItem是Label中第一个控件元素
                                    if (index <= 0)
                                    {
                                        // The first item has no left neighbour; returning ends the
                                        // whole handler, since nothing follows the switch.
                                        return;
                                    }

                                    lastItem = speedMenuItems[index - 1];

                                    if (lastItem.TranslatePoint(new Point(), this).X + changeItem.ActualWidth / 2 >= menuButtonPanelWidth)
                                    {
                                        // The storyboard resource is looked up by the direction's
                                        // name ("RightToLeft" here, "LeftToRight" below) and
                                        // cloned, so each neighbour animates with its own target.
                                        var boardinAnimation = ((Storyboard)this.FindResource(direction.ToString())).Clone();

                                        Storyboard.SetTarget(boardinAnimation, lastItem);
                                        boardinAnimation.Begin();

                                        speedMenuItems.Move(index, index - 1);
                                        // SpeedButtonState is moved with the same indices so it
                                        // keeps matching strip order. Its CollectionChanged
                                        // handler skips the rebuild because the left button is
                                        // down.
                                        this.SpeedButtonState.Move(index, index - 1);

                                        // After the move the dragged item sits one slot to the
                                        // left, so its index is read again for the next
                                        // comparison.
                                        index = speedMenuItems.IndexOf(changeItem);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                break;
                            case FlowDirection.LeftToRight:
                                // Mirror of the leftward case using the ghost's right edge (left
                                // edge + ghost width). The right neighbour is passed once its left
                                // edge plus half the dragged width is at or before that edge.
                                while (true)
                                {
                                    // 如果下标等于最后一个越界表示是MenuItem集合中最后一个元素
                                    if (speedMenuItems.Count <= index + 1)
                                    {
                                        // The last item has no right neighbour, which ends the
                                        // handler.
                                        return;
                                    }

                                    lastItem = speedMenuItems[index + 1];
                                    if (lastItem.TranslatePoint(new Point(), this).X + changeItem.ActualWidth / 2 <= menuButtonPanelWidth + this.dragGhost.ActualWidth)
                                    {
                                        var boardinAnimation = ((Storyboard)this.FindResource(direction.ToString())).Clone();

                                        Storyboard.SetTarget(boardinAnimation, lastItem);
                                        boardinAnimation.Begin();

                                        speedMenuItems.Move(index, index + 1);
                                        this.SpeedButtonState.Move(index, index + 1);

                                        index = speedMenuItems.IndexOf(changeItem);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 菜单项鼠标按下事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedMenuItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var senderElement = sender as UIElement;
            // Capture routes later moves and the release to this item even off its bounds. These
            // handlers are added with handledEventsToo, so they run even if the MenuItem already
            // handled the press.
            senderElement.CaptureMouse();
            // Starts dragDistance at the item's left offset inside the strip, the value
            // SpeedMenuItem_MouseMove accumulates and clamps.
            this.dragDistance = senderElement.TranslatePoint(new Point(0, 0), this.SpeedButtonMenu).X;
            this.dragStartPointX = e.GetPosition(
                Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive)
                )
                .X;
            
            var itemToMove = sender as MenuItem;
            
            // At most one ghost exists per press. The real item stays in its slot with Opacity 0
            // while the ghost, added to the adorner layer found for this control, follows the
            // pointer.
            if (this.dragGhost == null && itemToMove != null)
            {
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                this.SpeedButtonMenu.AllowDrop = true;

                this.dragGhost = new DragAdorner(itemToMove, 1, 1, false);

                var position = new Point();

                var borderLeft = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive).BorderThickness.Left;
                // Ghost position in active-window coordinates minus the window border, the same
                // frame used to clamp it in SpeedMenuItem_MouseMove. Its Y lies half the control
                // height below the item's top.
                position.X = itemToMove.TranslatePoint(new Point(), Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive)).X - borderLeft + 16;
                position.Y = itemToMove.TranslatePoint(new Point(), Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive)).Y + this.Height / 2 - Window.GetWindow(this).BorderThickness.Top;

                this.dragGhost.Position = position;

                adornerLayer.Add(this.dragGhost);

                itemToMove.Opacity = 0;
            }
        }

        /// <summary>
        /// 菜单项鼠标释放事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void SpeedMenuItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // NaN clears the drag baseline; the next press sets a new one.
            this.dragStartPointX = double.NaN;
            var item = sender as MenuItem;
            // Removing the ghost and restoring opacity ends the drag visually; the item itself was
            // already moved during the drag.
            if (this.dragGhost != null && item != null)
            {
                item.Opacity = 1;

                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                adornerLayer.Remove(this.dragGhost);

                this.dragGhost = null;
            }

            (sender as UIElement).ReleaseMouseCapture();

            // A press that became a drag is handled, so it neither opens a drop-down nor reaches
            // the item's click. The flag is then reset for the next press.
            if (this.isSpeedMenuItemMoved)
            {
                e.Handled = true;
                this.isSpeedMenuItemMoved = false;
            }

            var button = e.OriginalSource as MenuItem;

            // Only a release whose original source is a MenuItem goes further; anything else is
            // handled and ignored.
            if (button == null)
            {
                e.Handled = true;
                return;
            }

            // A plain click on a button with sub-items opens its own context menu under it, placed
            // as in OpenContextMenu(ToggleButton), and checks the button. It also records the
            // button so SpeedButtonContextMenuClosed can uncheck it later.
            if (!e.Handled && button.Items.Count > 0)
            {
                button.ContextMenu.HorizontalOffset = 0;
                button.ContextMenu.VerticalOffset = 0;
                button.ContextMenu.Visibility = Visibility.Visible;
                button.ContextMenu.IsOpen = true;
                button.IsChecked = true;

                Point ownPoint = button.TranslatePoint(new Point(), this.ButtonPanel);
                Point point = button.ContextMenu.TranslatePoint(new Point(), this.ButtonPanel);

                button.ContextMenu.HorizontalOffset = ownPoint.X - point.X;
                button.ContextMenu.VerticalOffset = button.ActualHeight - ((point.Y - ownPoint.Y));

                this.onSpeedButtonControl = button;

                e.Handled = true;
            }
            else
            {
                // Buttons without sub-items, or releases already handled, only lose the check; the
                // event is not marked handled here.
                button.IsChecked = false;
            }
        }

        /// <summary>
        /// 隐藏菜单键鼠标左键单击按下事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void HiddenButtonItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as UIElement).CaptureMouse();
        }

        /// <summary>
        /// 隐藏菜单键鼠标左键单击释放事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void HiddenButtonItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as UIElement).ReleaseMouseCapture();
            // A release on something other than a MenuItem is handled so no click follows.
            if (!(e.OriginalSource is MenuItem))
            {
                e.Handled = true;
            }

            var point = System.Windows.Input.Mouse.GetPosition(e.Source as MenuItem);
            var result = System.Windows.Media.VisualTreeHelper.HitTest(e.Source as MenuItem, point);

            // The click is also suppressed when the pointer has left the item or capture cannot be
            // taken; capture is taken only as a test and released right after.
            if (!(e.Source as MenuItem).CaptureMouse() || result == null)
            {
                e.Handled = true;
            }

            (e.Source as MenuItem).ReleaseMouseCapture();
        }

        /// <summary>
        /// 右键菜单中还原菜单点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuRestore_Click(object sender, RoutedEventArgs e)
        {
            // The command goes through the window's own message handling, so Windows performs the
            // standard action, and the resulting StateChanged refreshes this control.
            const uint WmSyscommand = 0x0112;

            // 0xF120 = RESTORE
            SolriroNativeMethods.SendMessage(new WindowInteropHelper(Window.GetWindow(this)).Handle, WmSyscommand, new IntPtr(0xF120), IntPtr.Zero);
        }

        /// <summary>
        /// 右键菜单中移动菜单点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuMove_Click(object sender, RoutedEventArgs e)
        {
            const uint WmSyscommand = 0x0112;

            // 0xF010 = Move
            SolriroNativeMethods.SendMessage(new WindowInteropHelper(Window.GetWindow(this)).Handle, WmSyscommand, new IntPtr(0xF010), IntPtr.Zero);
        }

        /// <summary>
        /// 右键菜单中的尺寸菜单点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuSize_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the other system-menu handlers; only the command value differs, and
            // each handler declares the message constant locally.
            const uint WmSyscommand = 0x0112;

            // 0xF000 = SIZE
            SolriroNativeMethods.SendMessage(new WindowInteropHelper(Window.GetWindow(this)).Handle, WmSyscommand, new IntPtr(0xF000), IntPtr.Zero);
        }

        /// <summary>
        /// 右键菜单中的最小化菜单点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuMini_Click(object sender, RoutedEventArgs e)
        {
            const uint WmSyscommand = 0x0112;

            // 0xF020 = MINIMISED
            SolriroNativeMethods.SendMessage(new WindowInteropHelper(Window.GetWindow(this)).Handle, WmSyscommand, new IntPtr(0xF020), IntPtr.Zero);
        }

        /// <summary>
        /// 右键菜单中最大化菜单点击时间处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuMax_Click(object sender, RoutedEventArgs e)
        {
            const uint WmSyscommand = 0x0112;

            // 0xF030 = MAXIMISED
            SolriroNativeMethods.SendMessage(new WindowInteropHelper(Window.GetWindow(this)).Handle, WmSyscommand, new IntPtr(0xF030), IntPtr.Zero);
        }

        /// <summary>
        /// 右键菜单中关闭菜单点击事件处理
        /// </summary>
        /// <param name="sender">事件发送方</param>
        /// <param name="e">事件参数</param>
        private void MenuClose_Click(object sender, RoutedEventArgs e)
        {
            const uint WmSyscommand = 0x0112;

            // 0xF060 = CLOSE
            SolriroNativeMethods.SendMessage(new WindowInteropHelper(Window.GetWindow(this)).Handle, WmSyscommand, new IntPtr(0xF060), IntPtr.Zero);
        }

        /// <summary>
        /// 设置自定义菜单列表
        /// </summary>
        private void SetCustomMenu()
        {            
            // 对菜单项集合做保护处理
            var menuItems = this.GetCustomMenuItems();

            if (menuItems == null)
            {
                return;
            }

            // Starts a fresh checklist. Every entry is created unselected, and selection is
            // restored further down from SpeedButtonState.
            this.CustomMenuItems = new ObservableCollection<CustomMenuItem>();

            foreach (var item in menuItems)
            {
                this.CustomMenuItems.Add(new CustomMenuItem(item, false, this.SwitchSelectedCommand));

                 // A copy that was checked in the host's MenuItems counts as a request to show it.
                 // ExecuteSwitchSelectedCommand toggles the matching entry and adds the button to
                 // the strip or overflow and to SpeedButtonState.
                 if (item.IsChecked)
                {
                    this.SwitchSelectedCommand.Execute(item);
                }
            }

            // The host's check marks are then cleared, so the next rebuild copies IsChecked as
            // false and does not toggle the same items again.
            foreach (var item in this.MenuItems)
            {
                if (item is MenuItem && (item as MenuItem).IsChecked)
                {
                    (item as MenuItem).IsChecked = false;
                }
            }

            // 加速按钮为了控制滑动消息而放到项集合中,初始化重要控件          
            var speedMenuItems = new ObservableCollection<MenuItem>();
            // The current strip followed by the overflow list is the display order
            // SpeedButtonState also follows, so both counts are needed to walk every chosen
            // button.
            var speedMenuButtonPanelItems = this.SpeedButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
            var hiddenMenuButtonPanelItems = this.HiddenButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
            int speedMenuButtonPanelItemsCount = 0;
            int hiddenMenuButtonPanelItemsCount = 0;
            if (speedMenuButtonPanelItems != null)
            {
                 speedMenuButtonPanelItemsCount = speedMenuButtonPanelItems.Count;
            }

            if (hiddenMenuButtonPanelItems != null)
            {
                hiddenMenuButtonPanelItemsCount = hiddenMenuButtonPanelItems.Count;
            }           

            int MenuButtonPanelItemsCount = speedMenuButtonPanelItemsCount + hiddenMenuButtonPanelItemsCount;

            if (MenuButtonPanelItemsCount > 0)
            {
                var buttonIndex = new ObservableCollection<int>();

                for (int index = 0; index < MenuButtonPanelItemsCount; index++)
                {
                    MenuItem oldItem;
                    if (index < speedMenuButtonPanelItems.Count)
                    {
                        oldItem = speedMenuButtonPanelItems[index];
                    }
                    else
                    {
                        oldItem = hiddenMenuButtonPanelItems[index - speedMenuButtonPanelItemsCount];
                    }

                    // Buttons are matched to checklist entries by Header cast to string. A
                    // non-string header makes the cast throw, and with duplicate headers the first
                    // entry wins.
                    var newItem = this.CustomMenuItems.FirstOrDefault(i => (string)i.Header == (string)oldItem.Header);

                    if (newItem != null)
                    {
                        var ruleIndex = this.CustomMenuItems.IndexOf(newItem);
                        // SpeedButtonState is rebuilt as indices into the new checklist, and
                        // buttons whose header is gone are dropped. Example: strip [B, A],
                        // overflow [C] and new MenuItems A, B, D give [1, 0].
                        buttonIndex.Add(ruleIndex);
                    }
                }

                // This assignment runs OnSpeedButtonStateChanged and thus ResetSpeedButtonState,
                // which replaces CustomMenuItems and the strip. The loop below therefore reads the
                // checklist that call produced.
                this.SpeedButtonState = buttonIndex;
            }
            
            // When there were no earlier buttons, the existing SpeedButtonState, for instance
            // indices a host filled in, is used as it is.
            if (this.SpeedButtonState != null)
            {
                foreach (var buttonIndex in this.SpeedButtonState)
                {
                    // Indices beyond the checklist are skipped here and left in the collection,
                    // unlike in ResetSpeedButtonState, which removes them.
                    if (buttonIndex < this.CustomMenuItems.Count)
                    {
                        this.CustomMenuItems[buttonIndex].IsSelected = true;

                        var customItem = this.CustomMenuItems[buttonIndex];

                        // 取出自定义菜单最复杂的菜单项，做加速菜单用
                        var newItem = menuItems.FirstOrDefault(i => (string)i.Header == (string)customItem.Header);

                        if (newItem != null)
                        {
                            // Each strip button gets its own context menu borrowing Resources and
                            // Style from the "SpeedMenuContextStyle" resource, which must be a
                            // ContextMenu.
                            newItem.ContextMenu = new ContextMenu()
                            {
                                Resources = ((ContextMenu)this.Resources["SpeedMenuContextStyle"]).Resources,
                                Style = ((ContextMenu)this.Resources["SpeedMenuContextStyle"]).Style
                            };

                            newItem.IsChecked = false;
                            var tempControl = new ObservableCollection<Control>();

                            // Sub-items are read through ItemsSource, which must be an
                            // ObservableCollection<Control>. MenuItem children are rebuilt with
                            // only Header and Command, Separators are replaced, and other controls
                            // are passed along unchanged.
                            if (newItem.Items.Count > 0)
                            {
                                // 因为之前的菜单已经给定了菜单Parent据需要做一份拷贝这样才可以做成菜单的子项
                                foreach (var ctrl in new ObservableCollection<Control>(
                                    (ObservableCollection<Control>)newItem.ItemsSource))
                                {
                                    if (ctrl is MenuItem)
                                    {
                                        var newMenuItem = new MenuItem()
                                        {
                                            Header = (ctrl as MenuItem).Header,
                                            Command = (ctrl as MenuItem).Command
                                        };

                                        tempControl.Add(newMenuItem);
                                    }
                                    else if (ctrl is Separator)
                                    {
                                        tempControl.Add(new Separator());
                                    }
                                    else
                                    {
                                        tempControl.Add(ctrl);
                                    }
                                }
                            }

                            newItem.ContextMenu.ItemsSource = tempControl;

                            speedMenuItems.Add(newItem);

                            // Strip buttons get the drag handlers; handledEventsToo makes them
                            // fire even when the MenuItem marks the press handled.
                            newItem.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown), true);
                            newItem.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp), true);
                            newItem.ContextMenu.Closed += this.SpeedButtonContextMenuClosed;
                            newItem.Checked += this.SpeedButtonCheckedChange;
                        }
                    }
                }
            }

            // All chosen buttons start on the strip with an empty overflow, and the resize step
            // then moves whatever does not fit.
            this.SpeedButtonMenu.ItemsSource = speedMenuItems;
            this.HiddenButtonMenu.ItemsSource = null;
            this.CustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
            this.ReSetSpeedMenuTitleElementSize(new Size(this.Width, this.Height));
        }

        /// <summary>
        /// 重置加速菜单按钮
        /// </summary>
        private void ResetSpeedButtonState()
        {
            // 对菜单项集合做保护处理
            var menuItems = this.GetCustomMenuItems();

            if (menuItems == null)
            {
                return;
            }

            // Unlike SetCustomMenu, this takes SpeedButtonState as given and ignores check marks
            // on the host's items.
            this.CustomMenuItems = new ObservableCollection<CustomMenuItem>();

            foreach (var item in menuItems)
            {
                this.CustomMenuItems.Add(new CustomMenuItem(item, false, this.SwitchSelectedCommand));
            }

            var speedMenuItems = new ObservableCollection<MenuItem>();

            if (this.SpeedButtonState != null)
            {
                for (int index = 0; index < this.SpeedButtonState.Count; index++)
                {
                    var buttonIndex = this.SpeedButtonState[index];

                    // Example: a checklist of 3 entries and state [0, 5, 2] yields buttons for 0
                    // and 2, and 5 is removed from the state.
                    if (buttonIndex < this.CustomMenuItems.Count)
                    {
                         this.CustomMenuItems[buttonIndex].IsSelected = true;

                        var customItem = this.CustomMenuItems[buttonIndex];

                        // 取出自定义菜单最复杂的菜单项，做加速菜单用
                        var newItem = menuItems.FirstOrDefault(aItem => (string)aItem.Header == (string)customItem.Header);

                        if (newItem != null)
                        {
                            newItem.ContextMenu = new ContextMenu()
                            {
                                Resources = ((ContextMenu)this.Resources["SpeedMenuContextStyle"]).Resources,
                                Style = ((ContextMenu)this.Resources["SpeedMenuContextStyle"]).Style
                            };

                            newItem.IsChecked = false;
                            var tempControl = new ObservableCollection<Control>();

                            if (newItem.Items.Count > 0)
                            {
                                // 因为之前的菜单已经给定了菜单Parent据需要做一份拷贝这样才可以做成菜单的子项
                                foreach (var ctrl in new ObservableCollection<Control>(
                                    (ObservableCollection<Control>)newItem.ItemsSource))
                                {
                                    if (ctrl is MenuItem)
                                    {
                                        var newMenuItem = new MenuItem()
                                        {
                                            Header = (ctrl as MenuItem).Header,
                                            Command = (ctrl as MenuItem).Command
                                        };

                                        tempControl.Add(newMenuItem);
                                    }
                                    else if (ctrl is Separator)
                                    {
                                        tempControl.Add(new Separator());
                                    }
                                    else
                                    {
                                        tempControl.Add(ctrl);
                                    }
                                }
                            }

                            newItem.ContextMenu.ItemsSource = tempControl;

                            speedMenuItems.Add(newItem);

                            newItem.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown), true);
                            newItem.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp), true);
                            newItem.ContextMenu.Closed += this.SpeedButtonContextMenuClosed;
                            newItem.Checked += this.SpeedButtonCheckedChange;
                            // Only DelegateCommand commands are asked to re-raise
                            // CanExecuteChanged; other command types are left alone.
                            if (newItem.Command is DelegateCommand)
                            {
                                (newItem.Command as DelegateCommand).RaiseCanExecuteChanged();
                            }
                        }
                    }
                    else
                    {
                        // Removing raises CollectionChanged, which can run ResetSpeedButtonState
                        // again through SpeedButtonState_CollectionChanged when the left button is
                        // up. The index steps back so the entry that slid into this slot is
                        // checked next.
                        this.SpeedButtonState.Remove(this.SpeedButtonState[index]);
                        index--;
                    }
                }
            }

            this.SpeedButtonMenu.ItemsSource = speedMenuItems;
            this.HiddenButtonMenu.ItemsSource = null;
            this.CustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
            this.ReSetSpeedMenuTitleElementSize(new Size(this.Width, this.Height));
        }

        /// <summary>
        /// 获取子菜单最复杂的一个菜单项
        /// </summary>
        /// <returns>菜单最复杂的菜单项</returns>
        private ObservableCollection<MenuItem> GetCustomMenuItems()
        {
            // Returns new copies of the MenuItem entries only, in MenuItems order; separators and
            // other controls are skipped. Checklist and SpeedButtonState indices therefore count
            // MenuItem entries only: MenuItems [A, Separator, B] gives [A, B], with B at index 1.
            var tempMenuItems = new ObservableCollection<MenuItem>();
            foreach (var item in this.MenuItems)
            {
                if (item is MenuItem)
                {
                    var menuItem = item as MenuItem;
                    var tempItem = new MenuItem();
                    tempItem.Header = menuItem.Header;
                    tempItem.Icon = menuItem.Icon;
                    tempItem.Command = menuItem.Command;
                    tempItem.CommandParameter = menuItem.CommandParameter;
                    if (tempItem.Command != null)
                    {
                        // Removing first leaves a single subscription per command, however many
                        // copies are made.
                        tempItem.Command.CanExecuteChanged -= this.Command_CanExecuteChanged;
                        tempItem.Command.CanExecuteChanged += this.Command_CanExecuteChanged;
                    }

                    // A missing command, or one that cannot run, makes its copy non-checkable.
                    // Command_CanExecuteChanged keeps this in step later.
                    if (menuItem.Command != null && menuItem.Command.CanExecute(menuItem.CommandParameter))
                    {
                        tempItem.IsCheckable = true;
                    }
                    else
                    {
                        tempItem.IsCheckable = false;
                    }

                    // The check mark is carried over so SetCustomMenu can read it as a request.
                    tempItem.IsChecked = menuItem.IsChecked;
                    // The copy shares the source's ItemsSource; SetCustomMenu,
                    // ResetSpeedButtonState and ExecuteSwitchSelectedCommand build separate child
                    // items from it for strip buttons.
                    tempItem.ItemsSource = menuItem.ItemsSource;
                    tempMenuItems.Add(tempItem);
                }
            }

            return tempMenuItems;
        }

        /// <summary>
        /// 执行自定义菜单命令
        /// </summary>
        /// <param name="obj">自定义菜单中的菜单项</param>
        private void ExecuteSwitchSelectedCommand(object obj)
        {
            // The parameter is a MenuItem whose Header names the entry; anything else is ignored.
            var menuItem = obj as MenuItem;
            if (menuItem == null)
            {
                return;
            }
            
            bool open = true;
            // Closes whichever checklist drop-down is open, on CustomButton or in the overflow,
            // before the change is applied.
            if (this.CustomButton.IsChecked == open)
            {
                this.CustomButton.ContextMenu.Visibility = Visibility.Hidden;
                this.CustomButton.ContextMenu.IsOpen = false;
                this.CustomButton.IsChecked = false;
            }
            else if (this.HiddenCustomButton.IsChecked == open)
            {
               this.HiddenCustomButton.IsChecked = false;
               this.HiddenButton.IsChecked = false;
               this.HiddenCustomButton.ContextMenu.Visibility = Visibility.Hidden;
               this.HiddenCustomButton.ContextMenu.IsOpen = false;
            }

            // An unknown header changes nothing.
            var item = this.CustomMenuItems.FirstOrDefault(i => (string)i.Header == (string)menuItem.Header);
            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
                var speedMenuItems = this.SpeedButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
                var hiddenMenuItems = this.HiddenButtonMenu.ItemsSource as ObservableCollection<MenuItem>;

                // 对菜单项集合做保护处理
                if (speedMenuItems == null)
                {
                    speedMenuItems = new ObservableCollection<MenuItem>();
                }

                if (hiddenMenuItems == null)
                {
                    hiddenMenuItems = new ObservableCollection<MenuItem>();
                }

                // Fresh copies are taken, so the button added below is a new object, not the
                // checklist's own.
                var items = this.GetCustomMenuItems();
                if (item.IsSelected == true)
                {
                    var newItem = items.FirstOrDefault(i => (string)i.Header == (string)item.Header);

                    // If the overflow toggle is hidden, the new button goes on the strip with its
                    // own context menu and drag handlers. Otherwise it is appended to the overflow
                    // list with the overflow click handlers and no context menu.
                    if (this.HiddenButton.Visibility == Visibility.Collapsed)
                    {
                        newItem.ContextMenu = new ContextMenu()
                        {
                            Resources = ((ContextMenu)this.Resources["SpeedMenuContextStyle"]).Resources,
                            Style = ((ContextMenu)this.Resources["SpeedMenuContextStyle"]).Style
                        };

                        newItem.IsChecked = false;
                        var tempControl = new ObservableCollection<Control>();

                        if (newItem.Items.Count > 0)
                        {
                            // 因为之前的菜单已经给定了菜单Parent据需要做一份拷贝这样才可以做成菜单的子项
                            foreach (var ctrl in new ObservableCollection<Control>(
                                (ObservableCollection<Control>)newItem.ItemsSource))
                            {
                                if (ctrl is MenuItem)
                                {
                                    var menuItem2 = new MenuItem()
                                    {
                                        Header = (ctrl as MenuItem).Header,
                                        Command = (ctrl as MenuItem).Command
                                    };

                                    tempControl.Add(menuItem2);
                                }
                                else if (ctrl is Separator)
                                {
                                    tempControl.Add(new Separator());
                                }
                                else
                                {
                                    tempControl.Add(ctrl);
                                }
                            }
                        }

                        newItem.ContextMenu.ItemsSource = tempControl;

                        speedMenuItems.Add(newItem);

                        newItem.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown), true);
                        newItem.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp), true);
                        newItem.ContextMenu.Closed += this.SpeedButtonContextMenuClosed;
                        newItem.Checked += this.SpeedButtonCheckedChange;
                    }
                    else
                    {
                        hiddenMenuItems.Add(newItem);
                        newItem.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.HiddenButtonItem_MouseLeftButtonDown), true);
                        newItem.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.HiddenButtonItem_MouseLeftButtonUp), true);
                        newItem.Checked += this.SpeedButtonCheckedChange;
                    }

                    // The copies follow the same GetCustomMenuItems order as the checklist, so
                    // this is the checklist index. Appending it keeps SpeedButtonState in
                    // strip-then-overflow order.
                    var index = items.IndexOf(newItem);
                    // This Add raises CollectionChanged, so unless the left button is down
                    // ResetSpeedButtonState runs here. The ItemsSource assignments at the end of
                    // this method then replace the collections it set.
                    this.SpeedButtonState.Add(index);
                }
                else
                {
                    // 先查找菜单按钮响应对应的按钮类型是加速按钮还是隐藏按钮
                    var speedItem = speedMenuItems.FirstOrDefault(i => (string)i.Header == (string)item.Header);
                    var hiddenItem = hiddenMenuItems.FirstOrDefault(i => (string)i.Header == (string)item.Header);
                    int realIndex;
                    if (speedItem != null)
                    {
                        realIndex = speedMenuItems.IndexOf(speedItem);
                        speedMenuItems.Remove(speedItem);
                        this.SpeedButtonState.Remove(this.SpeedButtonState[realIndex]);
                    }
                    else if (hiddenItem != null)
                    {
                        // Overflow entries follow the strip in SpeedButtonState: with 3 strip
                        // buttons, the overflow button at position 1 is state index 4.
                        realIndex = speedMenuItems.Count();
                        realIndex += hiddenMenuItems.IndexOf(hiddenItem);
                        hiddenMenuItems.Remove(hiddenItem);
                        this.SpeedButtonState.Remove(this.SpeedButtonState[realIndex]);
                    }
                }

                if (menuItem.Command is DelegateCommand)
                {
                    (menuItem.Command as DelegateCommand).RaiseCanExecuteChanged();
                }

                // The edited lists become the sources again, and the resize step may move the new
                // button to the overflow.
                this.SpeedButtonMenu.ItemsSource = speedMenuItems;
                this.HiddenButtonMenu.ItemsSource = hiddenMenuItems;
                this.ReSetSpeedMenuTitleElementSize(new Size(this.Width, this.Height));
            }
        }

        /// <summary>
        /// 监听命令CanExecuteChanged事件
        /// </summary>
        /// <param name="sender">事件接受方</param>
        /// <param name="e">事件参数</param>
        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            // Refreshes each displayed button from its host MenuItem whenever a watched command
            // changes its CanExecute state. The strip is searched first, then the overflow.
            var speedItems = this.SpeedButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
            if (speedItems == null)
            {
                speedItems = new ObservableCollection<MenuItem>();
            }

            var hiddenItems = this.HiddenButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
            if (hiddenItems == null)
            {
                hiddenItems = new ObservableCollection<MenuItem>();
            }

            foreach (var ctrl in this.MenuItems)
            {
                if (ctrl is MenuItem)
                {
                    var item = ctrl as MenuItem;
                    var newItem = speedItems.FirstOrDefault(i => (string)i.Header == (string)item.Header);
                    if (newItem != null)
                    {
                        // A runnable command is copied onto the button and makes it checkable.
                        // Otherwise the button loses its command and parameter, so it has no
                        // command to run.
                        if (item.Command != null && item.Command.CanExecute(item.CommandParameter))
                        {
                            newItem.Command = item.Command;
                            newItem.CommandParameter = item.CommandParameter;
                            newItem.Command.CanExecuteChanged -= this.Command_CanExecuteChanged;
                            newItem.Command.CanExecuteChanged += this.Command_CanExecuteChanged;

                            newItem.IsCheckable = true;
                        }
                        else
                        {
                            newItem.Command = null;
                            newItem.CommandParameter = null;
                            newItem.IsCheckable = false;
                        }
                    }
                    else
                    {
                        newItem = hiddenItems.FirstOrDefault(i => (string)i.Header == (string)item.Header);
                        if (newItem != null)
                        {
                            if (item.Command != null && item.Command.CanExecute(item.CommandParameter))
                            {
                                newItem.Command = item.Command;
                                newItem.CommandParameter = item.CommandParameter;
                                newItem.Command.CanExecuteChanged -= this.Command_CanExecuteChanged;
                                newItem.Command.CanExecuteChanged += this.Command_CanExecuteChanged;

                                newItem.IsCheckable = true;
                            }
                            else
                            {
                                newItem.Command = null;
                                newItem.CommandParameter = null;
                                newItem.IsCheckable = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 从新设定加速菜单按钮和菜单按钮的位置
        /// </summary>
        /// <param name="availableSize">父容器的大小</param>
        private void ReSetSpeedMenuTitleElementSize(Size availableSize)
        {
            // Strip buttons are square: their width follows the control's Height.
            this.speedButtonWidth = this.Height;

            double titleBarButtonSize;
            // Width reserved for the caption buttons: 35 with only the close button, 110
            // otherwise. It is stored on WindowButonPanel at the end.
            if (this.CaptionButtonVisibility == ButtonVisibility.CloseButtonOnly)
            {
                titleBarButtonSize = 35;
            }
            else
            {
                titleBarButtonSize = 110;
            }

            double speedTitileTextMaxSize = availableSize.Width - titleBarButtonSize;
            // The fixed part of the button panel, 32 + 18 = 50.
            double speedButtonPanelMaxSize = this.menuButtonWidth + this.customButtonWidth;

            if (this.MenuItems.Count > 0)
            {
                // With menu items present, 60 more are kept for the title; a width of 800 with all
                // caption buttons gives 800 − 110 − 60 = 630.
                speedTitileTextMaxSize = availableSize.Width - titleBarButtonSize - this.titleTextBlockMinWidth;
 
                // 将控制按钮定入标题栏
                if (speedTitileTextMaxSize > speedButtonPanelMaxSize)
                {
                    // How many strip buttons fit beside the fixed part: (630 − 50) / 32 = 18.125
                    // for a 32-high control.
                    double maxSpeedButtonCount = (speedTitileTextMaxSize - speedButtonPanelMaxSize) / this.speedButtonWidth;

                    var customMenuItems = this.GetCustomMenuItems();

                    var speedMenuButtonPanelItems = this.SpeedButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
                    if (speedMenuButtonPanelItems == null)
                    {
                        speedMenuButtonPanelItems = new ObservableCollection<MenuItem>();
                    }

                    var hiddenMenuButtonPanelItems = this.HiddenButtonMenu.ItemsSource as ObservableCollection<MenuItem>;
                    if (hiddenMenuButtonPanelItems == null)
                    {
                        hiddenMenuButtonPanelItems = new ObservableCollection<MenuItem>();
                    }

                    // Overflow buttons are promoted from the front until the strip reaches the
                    // rounded count. Math.Round rounds halves to even, so 2.5 gives 2 and 3.5
                    // gives 4.
                    if (Math.Round(maxSpeedButtonCount, 0) > speedMenuButtonPanelItems.Count)
                    {
                        while (Math.Round(maxSpeedButtonCount, 0) - speedMenuButtonPanelItems.Count > 0)
                        {
                            // 如果隐藏菜单按钮没有东西了，就不需要转化了
                            if (hiddenMenuButtonPanelItems.Count <= 0)
                            {
                                break;
                            }

                            // 如果有东西就转化最头的菜单按钮，成为加速按钮
                            var hiddenButtonFristItem = hiddenMenuButtonPanelItems[0];
                            // The strip receives a fresh copy matched by header, and that copy
                            // gets the drag handlers.
                            var newItem = customMenuItems.FirstOrDefault(i => (string)i.Header == (string)hiddenButtonFristItem.Header);
                            hiddenMenuButtonPanelItems.Remove(hiddenButtonFristItem);
                            speedMenuButtonPanelItems.Add(newItem);

                            // 重新刷新菜单控件的响应事件
                            newItem.RemoveHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.HiddenButtonItem_MouseLeftButtonDown));
                            newItem.RemoveHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.HiddenButtonItem_MouseLeftButtonUp));
                            newItem.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown), true);
                            newItem.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp), true);

                            newItem.Checked -= this.SpeedButtonCheckedChange;
                            newItem.Checked += this.SpeedButtonCheckedChange;
                        }
                    }

                    // 重新计算控件的大小
                    double speedButtonPanelSize = speedButtonPanelMaxSize + (speedMenuButtonPanelItems.Count * this.speedButtonWidth);

                    speedTitileTextMaxSize = availableSize.Width - titleBarButtonSize - speedButtonPanelSize;

                    // Demotes strip buttons from the end while the title would get less than 60.
                    // Width 400 with 8 buttons gives a 306 panel and room −16; three demotions
                    // bring the panel to 210 and the room to 80, and the loop stops.
                    while (speedTitileTextMaxSize < this.titleTextBlockMinWidth)
                    {
                        // Once anything may overflow, the overflow toggle replaces CustomButton
                        // and the checklist moves to HiddenCustomButton.
                        if (this.HiddenButton.Visibility == Visibility.Collapsed)
                        {
                            this.HiddenButton.Visibility = Visibility.Visible;
                            this.CustomButton.Visibility = Visibility.Collapsed;
                            this.CustomButton.ContextMenu.ItemsSource = null;
                            this.HiddenCustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
                        }

                        if (speedMenuButtonPanelItems.Count <= 0)
                        {
                            break;
                        }

                        // 从后向前转移按钮
                        var speedMenuLastItem = speedMenuButtonPanelItems[speedMenuButtonPanelItems.Count - 1];
                        var newItem = customMenuItems.FirstOrDefault(i => (string)i.Header == (string)speedMenuLastItem.Header);
                        speedMenuButtonPanelItems.Remove(speedMenuLastItem);
                        // Inserting at the front keeps demoted buttons in their display order,
                        // ahead of earlier overflow entries.
                        hiddenMenuButtonPanelItems.Insert(0, newItem);

                       // 重新刷新菜单控件的响应事件
                        newItem.RemoveHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown));
                        newItem.RemoveHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp));
                        newItem.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.HiddenButtonItem_MouseLeftButtonDown), true);
                        newItem.AddHandler(PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.HiddenButtonItem_MouseLeftButtonUp), true);

                        newItem.Checked -= this.SpeedButtonCheckedChange;
                        newItem.Checked += this.SpeedButtonCheckedChange;
                        speedButtonPanelSize = speedButtonPanelSize - this.speedButtonWidth;
                        speedTitileTextMaxSize = availableSize.Width - titleBarButtonSize - speedButtonPanelSize;
                    }

                    // The final lists decide which toggle shows. The overflow toggle appears only
                    // while the overflow has entries, and the checklist is attached to whichever
                    // toggle is visible.
                    if (hiddenMenuButtonPanelItems.Count == 0)
                    {
                        this.HiddenButton.Visibility = Visibility.Collapsed;
                        this.CustomButton.Visibility = Visibility.Visible;
                        this.HiddenCustomButton.ContextMenu.ItemsSource = null;
                        this.CustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
                    }
                    else
                    {
                        this.HiddenButton.Visibility = Visibility.Visible;
                        this.CustomButton.Visibility = Visibility.Collapsed;
                        this.CustomButton.ContextMenu.ItemsSource = null;
                        this.HiddenCustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
                    }

                    this.SpeedButtonMenu.ItemsSource = speedMenuButtonPanelItems;
                    this.HiddenButtonMenu.ItemsSource = hiddenMenuButtonPanelItems;

                    // 初始化按钮宽
                    this.ButtonPanel.Width = speedButtonPanelSize;

                    // 初始化菜单按钮的容器
                    this.ButtonPanel.Visibility = Visibility.Visible;

                    speedTitileTextMaxSize = availableSize.Width - titleBarButtonSize - speedButtonPanelSize;
                }
                else
                {
                    // Not even the 50-wide fixed part fits, so the whole button panel is hidden
                    // and the title gets the room.
                    this.ButtonPanel.Visibility = Visibility.Collapsed;
                    speedTitileTextMaxSize = availableSize.Width - titleBarButtonSize;
                }

                var speedButtonStateItems = this.SpeedButtonMenu.ItemsSource as ObservableCollection<MenuItem>;

                if (speedButtonStateItems == null)
                {
                    speedButtonStateItems = new ObservableCollection<MenuItem>();
                }

                // Measures the title's natural width in its current font; the brush does not
                // affect the width.
                FormattedText formattedText = new FormattedText(
                    this.TitleTextBlock.Text,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(
                      this.TitleTextBlock.FontFamily, this.TitleTextBlock.FontStyle, this.TitleTextBlock.FontWeight, this.TitleTextBlock.FontStretch),
                    this.TitleTextBlock.FontSize,
                    Brushes.Green);

                // 按钮控件刚刚好定入标题栏没有任何空隙
                // 处理居中情况
                if (availableSize.Width / 2 - formattedText.Width / 2 - (speedButtonStateItems.Count * this.speedButtonWidth + speedButtonPanelMaxSize) > 0)
                {
                    this.TitleTextBlock.Width = double.NaN;
                    this.TitleTextBlock.Margin = new Thickness((availableSize.Width / 2 - formattedText.Width / 2 - (speedButtonStateItems.Count * this.speedButtonWidth + speedButtonPanelMaxSize)), 0, 0, 0);
                    this.TitleTextBlock.Visibility = Visibility.Visible;
                }
                else if (speedTitileTextMaxSize > this.titleTextBlockMinWidth)
                {
                    this.TitleTextBlock.Width = speedTitileTextMaxSize;
                    this.TitleTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    this.TitleTextBlock.Visibility = Visibility.Visible;
                }
                else if (speedTitileTextMaxSize > 0)
                {
                    // With room between 0 and 60, a visible panel leaves the title at 60; without
                    // the panel the title takes what is left.
                    if (this.ButtonPanel.Visibility == Visibility.Visible)
                    {
                        this.TitleTextBlock.Width = this.titleTextBlockMinWidth;
                        this.TitleTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                    else
                    {
                        this.TitleTextBlock.Width = speedTitileTextMaxSize;
                        this.TitleTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
                else
                {
                    this.TitleTextBlock.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Without menu items only the fixed 50 competes with the title. Width 200 with all
                // caption buttons gives room 90 and rest 40, so the panel hides and the title
                // takes 90; width 300 gives rest 140, a 50-wide panel and a 140 title.
                var spandTextSize = speedTitileTextMaxSize - speedButtonPanelMaxSize;
                if (spandTextSize < this.titleTextBlockMinWidth && spandTextSize > 0)
                {
                    this.TitleTextBlock.Width = speedTitileTextMaxSize;
                    this.ButtonPanel.Visibility = Visibility.Collapsed;
                    this.TitleTextBlock.Visibility = Visibility.Visible;
                }
                else if (spandTextSize > this.titleTextBlockMinWidth)
                {
                    this.HiddenCustomButton.ContextMenu.ItemsSource = null;
                    this.CustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
                    this.HiddenButton.Visibility = Visibility.Collapsed;
                    this.CustomButton.Visibility = Visibility.Visible;
                    this.TitleTextBlock.Width = spandTextSize;

                    this.ButtonPanel.Width = speedButtonPanelMaxSize;
                    this.ButtonPanel.Visibility = Visibility.Visible;
                    this.TitleTextBlock.Visibility = Visibility.Visible;
                }
                else if (speedTitileTextMaxSize > 0)
                {
                    this.TitleTextBlock.Width = speedTitileTextMaxSize;
                    this.TitleTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    this.TitleTextBlock.Visibility = Visibility.Collapsed;
                }
            }

            // MeasureOverride reads this width as the control's minimum width.
            this.WindowButonPanel.Width = titleBarButtonSize;
        }

        /// <summary>
        /// 设置主窗体边框值
        /// </summary>
        private void SetWindowBorderThickness()
        {
            // Nothing happens until the constructor's deferred call has stored the window's
            // original border. After that, maximizing applies fullScreenThickness and any other
            // state restores the original.
            if (this.ownerThickness.HasValue)
            {
                if (Window.GetWindow(this).WindowState == WindowState.Maximized)
                {
                    Window.GetWindow(this).BorderThickness = this.fullScreenThickness;
                }
                else
                {
                    Window.GetWindow(this).BorderThickness = this.ownerThickness.Value;
                }
            }
        }

        /// <summary>
        /// 关闭窗体窗体按钮的显示于隐藏状态处理
        /// </summary>
        private void SetCaptionButtonVisibility()
        {
            // ButtonVisibility values are tested as bit flags from ButtonType. CloseButtonOnly is
            // 1 and AllButton is 1 | 2 | 4 = 7, so both declared values show the close button.
            if ((this.speedMenuTitle.CaptionButtonVisibility &
                SpeedMenuTitle.ButtonVisibility.CloseButtonOnly) ==
                SpeedMenuTitle.ButtonVisibility.CloseButtonOnly)
            {
                this.speedMenuTitle.CloseWindowButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.speedMenuTitle.CloseWindowButton.Visibility = Visibility.Collapsed;
            }

            // With the maximize bit set, maximize and restore alternate by window state.
            // CloseButtonOnly & 2 is 0, so both stay collapsed for that value.
            if ((this.speedMenuTitle.CaptionButtonVisibility &
                (ButtonVisibility)ButtonType.Maximum) == (ButtonVisibility)ButtonType.Maximum)
            {
                if (Window.GetWindow(this).WindowState == WindowState.Maximized)
                {
                    this.MaximumWindowButton.Visibility = Visibility.Collapsed;
                    this.ResizeWindowButton.Visibility = Visibility.Visible;
                }
                else
                {
                    this.MaximumWindowButton.Visibility = Visibility.Visible;
                    this.ResizeWindowButton.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.speedMenuTitle.MaximumWindowButton.Visibility = Visibility.Collapsed;
                this.speedMenuTitle.ResizeWindowButton.Visibility = Visibility.Collapsed;
            }

            // The minimize button follows the 4 bit.
            if ((this.speedMenuTitle.CaptionButtonVisibility &
                (ButtonVisibility)ButtonType.Minimum) == (ButtonVisibility)ButtonType.Minimum)
            {
                this.speedMenuTitle.MinimamWindowButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.speedMenuTitle.MinimamWindowButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置自定义菜单显示内容值
        /// </summary>
        private void SetCustomSystemMenu()
        {
            // Enables the replacement system menu's entries to match the window state; a minimized
            // window leaves them as they were.
            switch (Window.GetWindow(this).WindowState)
            {
                case WindowState.Normal:
                    this.menuRestore.IsEnabled = false;
                    this.menuMove.IsEnabled = true;
                    this.menuSize.IsEnabled = true;
                    this.menuMini.IsEnabled = true;
                    this.menuMax.IsEnabled = true;
                    this.menuClose.IsEnabled = true;
                    break;
                // When maximized, move, size and maximize are disabled and restore is enabled.
                case WindowState.Maximized:
                    this.menuRestore.IsEnabled = true;
                    this.menuMove.IsEnabled = false;
                    this.menuSize.IsEnabled = false;
                    this.menuMini.IsEnabled = true;
                    this.menuMax.IsEnabled = false;
                    this.menuClose.IsEnabled = true;
                    break;
                case WindowState.Minimized:
                    break;
            }
        }
    }
}
