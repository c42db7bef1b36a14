/*
 * Implements a toolbar control with three MenuItem collections: MenuItems fill the menu button's
 * drop-down, CustomItems fill the custom button's drop-down as CustomMenuItem wrappers, and
 * SpeedButtonItems are shown in SpeedButtonMenu. Choosing a wrapper runs SwitchSelectedCommand,
 * which adds or removes the matching item in SpeedButtonItems. Any change to CustomItems or
 * SpeedButtonItems rebuilds the wrappers, so their selected state follows SpeedButtonItems. Items
 * are matched by Header text throughout. Speed items can be reordered by dragging: mouse-down
 * shows a DragAdorner ghost and hides the item, mouse-move slides the ghost and swaps the item
 * with a neighbor, and mouse-up removes the ghost.
 */
namespace SolveRex {
    using SolveRex.Utilities.Adorners;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for SpeedMenuBar.xaml
    /// </summary>
    public partial class SpeedMenuBar : UserControl {
        /// <summary>
        /// Its change callback sets the collection as the menu button's ContextMenu source, so that
        /// ContextMenu must exist in the XAML before any value is set.
        /// </summary>
        public static readonly DependencyProperty MenuItemsProperty =
            DependencyProperty.Register("MenuItems",
                                        typeof(ObservableCollection<MenuItem>),
                                        typeof(SpeedMenuBar),
                                        new PropertyMetadata(null, OnMenuItemsChanged)
                                        );

        /// <summary>
        /// Its change callback builds the wrapper list shown by the custom button's ContextMenu,
        /// which must also exist in the XAML.
        /// </summary>
        public static readonly DependencyProperty CustomItemsProperty =
            DependencyProperty.Register("CustomItems",
                                        typeof(ObservableCollection<MenuItem>),
                                        typeof(SpeedMenuBar),
                                        new PropertyMetadata(null, OnCustomItemsChange)
                                        );

        /// <summary>
        /// Its change callback subscribes to the collection so that both the wrapper list and the
        /// drag handlers follow additions and moves.
        /// </summary>
        public static readonly DependencyProperty SpeedButtonItemsProperty =
            DependencyProperty.Register("SpeedButtonItems",
                                        typeof(ObservableCollection<MenuItem>),
                                        typeof(SpeedMenuBar),
                                        new PropertyMetadata(null, OnSpeedButonItemsChange)
                                        );


        /// <summary>
        /// Private and written only by SetCustomMenu, which replaces the whole collection on every
        /// rebuild instead of editing it.
        /// </summary>
        private static readonly DependencyProperty CustomMenuItemsItemsProperty =
            DependencyProperty.Register("CustomMenuItems",
                                        typeof(ObservableCollection<CustomMenuItem>),
                                        typeof(SpeedMenuBar),
                                        new PropertyMetadata(null)
                                        );

        /// <summary>
        /// InitializeComponent runs first because the change callbacks read MenuButton and
        /// CustomButton. The command is created before the collections because SetCustomMenu passes
        /// it into each wrapper. Setting CustomItems while SpeedButtonItems is still null builds
        /// every wrapper unselected. Setting SpeedButtonItems then rebuilds the list once more.
        /// </summary>
        public SpeedMenuBar() {
            this.InitializeComponent();
            this.SwitchSelectedCommand = new(this.ExecuteSwitchSelectedCommand);

            this.MenuItems = new ObservableCollection<MenuItem>();
            this.CustomItems = new ObservableCollection<MenuItem>();
            this.SpeedButtonItems = new ObservableCollection<MenuItem>();
        }

        public ObservableCollection<MenuItem> MenuItems {
            get => (ObservableCollection<MenuItem>)this.GetValue(MenuItemsProperty);
            set => this.SetValue(MenuItemsProperty, value);
        }

        public ObservableCollection<MenuItem> CustomItems {
            get => (ObservableCollection<MenuItem>)this.GetValue(CustomItemsProperty);
            set => this.SetValue(CustomItemsProperty, value);
        }

        public ObservableCollection<MenuItem> SpeedButtonItems {
            get => (ObservableCollection<MenuItem>)this.GetValue(SpeedButtonItemsProperty);
            // The handlers are attached here only when the value goes through this accessor. A
            // value applied through SetValue, such as by a binding, skips this loop. Items added
            // later are handled by SpeedButtonItemsCollectionChanged.
            set {
                this.SetValue(SpeedButtonItemsProperty, value);

                foreach (var item in this.SpeedButtonItems) {
                    // Registered with handledEventsToo set to true so the drag handlers still run
                    // after another handler has marked the event handled.
                    item.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown), true);
                    item.AddHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp), true);
                }
            }
        }

        public ObservableCollection<CustomMenuItem> CustomMenuItems {
            get => (ObservableCollection<CustomMenuItem>)this.GetValue(CustomMenuItemsItemsProperty);
            private set => this.SetValue(CustomMenuItemsItemsProperty, value);
        }

        private DelegateCommand SwitchSelectedCommand { get; set; }

        /// <summary>
        /// Removing the handler before adding it keeps a collection that is assigned twice from
        /// getting two subscriptions.
        /// </summary>
        private static void OnMenuItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is SpeedMenuBar speedMenuBar && speedMenuBar.MenuItems is not null) {
                speedMenuBar.MenuItems.CollectionChanged -= speedMenuBar.MenuItemsCollectionChanged;
                speedMenuBar.MenuItems.CollectionChanged += speedMenuBar.MenuItemsCollectionChanged;

                speedMenuBar.MenuButton.ContextMenu.ItemsSource = speedMenuBar.MenuItems;
            }
        }

        /// <summary>
        /// Reassigns the same collection on every change, which makes the ContextMenu read the
        /// items again.
        /// </summary>
        private void MenuItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            this.MenuButton.ContextMenu.ItemsSource = this.MenuItems;
        }

        private static void OnCustomItemsChange(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is SpeedMenuBar speedMenuBar && speedMenuBar.CustomItems is not null) {
                speedMenuBar.CustomItems.CollectionChanged -= speedMenuBar.CustomMenuItemsCollectionChanged;
                speedMenuBar.CustomItems.CollectionChanged += speedMenuBar.CustomMenuItemsCollectionChanged;

                speedMenuBar.SetCustomMenu();
            }
        }

        /// <summary>
        /// Both handlers go on the same collection. One rebuilds the custom wrappers so their
        /// selected flags follow the speed items. The other wires drag handling onto newly added
        /// items.
        /// </summary>
        private static void OnSpeedButonItemsChange(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is SpeedMenuBar speedMenuBar && speedMenuBar.SpeedButtonItems is not null) {
                speedMenuBar.SpeedButtonItems.CollectionChanged -= speedMenuBar.CustomMenuItemsCollectionChanged;
                speedMenuBar.SpeedButtonItems.CollectionChanged += speedMenuBar.CustomMenuItemsCollectionChanged;
                speedMenuBar.SpeedButtonItems.CollectionChanged -= speedMenuBar.SpeedButtonItemsCollectionChanged;
                speedMenuBar.SpeedButtonItems.CollectionChanged += speedMenuBar.SpeedButtonItemsCollectionChanged;

                speedMenuBar.SetCustomMenu();
            }
        }

        private void CustomMenuItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            this.SetCustomMenu();
        }

        /// <summary>
        /// ObservableCollection.Move also reports the moved item in NewItems, so this runs after
        /// each swap made while dragging. Removing the handlers first keeps each item at one
        /// handler per event. Removals carry no NewItems and return early.
        /// </summary>
        private void SpeedButtonItemsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            if (e.NewItems is null) {
                return;
            }

            foreach (var item in e.NewItems.OfType<MenuItem>()) {
                // RemoveHandler matches a delegate by target and method, so a new delegate
                // instance still removes the one added before.
                item.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown));
                item.RemoveHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp));
                item.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonDown), true);
                item.AddHandler(UIElement.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(this.SpeedMenuItem_MouseLeftButtonUp), true);
            }
        }

        private void MenuButtonContextMenuClosed(object sender, RoutedEventArgs e) {
            this.MenuButton.IsChecked = false;
        }

        private void CustomButtonContextMenuClosed(object sender, RoutedEventArgs e) {
            this.CustomButton.IsChecked = false;
        }

        /// <summary>
        /// Toggles the drop-down by hand: an unchecked button opens its menu and becomes checked. A
        /// checked button only closes the menu, and the Closed handler then clears IsChecked.
        /// Marking the event handled stops further routing, so IsChecked is changed only here and
        /// in those handlers.
        /// </summary>
        private void OpenContextMenu(object sender, MouseButtonEventArgs e) {
            if (sender is ToggleButton button) {
                if (button.IsChecked == false) {
                    this.OpenContextMenu(button);
                    button.IsChecked = true;
                }
                else {
                    button.ContextMenu.IsOpen = false;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Swallows the mouse event so that no later handler acts on it.
        /// </summary>
        private void UnOpenContextMenu(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
        }

        private void SkipChecked(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Offsets are reset and the menu is opened before measuring, so the measured point is the
        /// menu's base placement and not one already shifted by an earlier call. Example: button at
        /// (100, 10) with height 30, menu opened at (100, 45): HorizontalOffset = 0, VerticalOffset
        /// = 30 - 35 = -5, which moves the menu top to 40, the button's bottom edge.
        /// </summary>
        private void OpenContextMenu(ToggleButton button) {
            button.ContextMenu.HorizontalOffset = 0;
            button.ContextMenu.VerticalOffset = 0;
            button.ContextMenu.IsOpen = true;
            Point pt = button.TranslatePoint(new Point(0, 0), this.ButtonPanel);
            Point menuPt = button.ContextMenu.TranslatePoint(new Point(0, 0), this.ButtonPanel);
            button.ContextMenu.HorizontalOffset = pt.X - menuPt.X;
            button.ContextMenu.VerticalOffset = button.ActualHeight - (menuPt.Y - pt.Y);
        }

        /// <summary>
        /// Builds a new wrapper for every CustomItems entry. A wrapper is selected when some speed
        /// item has the same Header text. Headers are cast to string, so each must be a string or
        /// null. With no CustomItems nothing is rebuilt, and the old wrappers stay in place.
        /// </summary>
        private void SetCustomMenu() {
            if (this.CustomItems == null) {
                return;
            }

            this.CustomMenuItems = new ObservableCollection<CustomMenuItem>();

            if (this.SpeedButtonItems is not null) {
                foreach (var item in this.CustomItems) {
                    var isSelected = this.SpeedButtonItems.Any(i => (string)i.Header == (string)item.Header);

                    this.CustomMenuItems.Add(new CustomMenuItem(item, isSelected, this.SwitchSelectedCommand));
                }
            }
            else {
                foreach (var item in this.CustomItems) {
                    this.CustomMenuItems.Add(new CustomMenuItem(item, false, this.SwitchSelectedCommand));
                }
            }

            this.CustomButton.ContextMenu.ItemsSource = this.CustomMenuItems;
        }

        /// <summary>
        /// Flips the wrapper whose Header matches the clicked item, then adds the matching
        /// CustomItems entry to SpeedButtonItems or removes the matching speed item from it. That
        /// change raises CollectionChanged, which runs SetCustomMenu and replaces CustomMenuItems
        /// with fresh wrappers whose flags are computed again from SpeedButtonItems.
        /// </summary>
        private void ExecuteSwitchSelectedCommand(object obj) {
            if (obj is not MenuItem menuItem) {
                return;
            }

            var customMenuItem = this.CustomMenuItems.FirstOrDefault(i => (string)i.Header == (string)menuItem.Header);
            if (customMenuItem != null) {
                customMenuItem.IsSelected = !customMenuItem.IsSelected;
                if (customMenuItem.IsSelected) {
                    var item = this.CustomItems.FirstOrDefault(i => (string)i.Header == (string)customMenuItem.Header);
                    this.SpeedButtonItems.Add(item);
                }
                else {
                    var item = this.SpeedButtonItems.FirstOrDefault(i => (string)i.Header == (string)customMenuItem.Header);
                    this.SpeedButtonItems.Remove(item);
                }

                this.SpeedButtonMenu.ItemsSource = this.SpeedButtonItems;
            }
        }

        /// <summary>
        /// Mouse X relative to the active window at the last drag event. It is NaN between drags.
        /// </summary>
        private double dragStartPointX;
        /// <summary>
        /// Set when the ghost actually moves, and cleared at mouse-up after the release is marked
        /// handled.
        /// </summary>
        private bool isSpeedMenuItemMoved;
        /// <summary>
        /// Not null only while a drag is in progress, so the mouse handlers use it as the drag
        /// flag.
        /// </summary>
        private DragAdorner dragGhost;

        /// <summary>
        /// Runs only while the left button is held and a ghost exists. Each call moves the ghost by
        /// the X change since the previous call, clamped to SpeedButtonMenu's width, then swaps the
        /// dragged item with its neighbor once the ghost passes the neighbor's midpoint.
        /// </summary>
        private void SpeedMenuItem_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed && this.dragGhost != null) {
                var direction = FlowDirection.LeftToRight;

                var ghostPosition = new Point();
                var mousePosition = e.GetPosition(Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive));

                ghostPosition = this.dragGhost.Position;

                var distance = mousePosition.X - this.dragStartPointX;
                this.dragStartPointX = mousePosition.X;

                var dragGhostLeftPoint = this.dragGhost.TranslatePoint(new Point(), this.SpeedButtonMenu);
                // Despite its name, this is the X of the ghost's left edge inside SpeedButtonMenu.
                var dragGhostRight = dragGhostLeftPoint.X;

                if (distance > 0) {
                    direction = FlowDirection.LeftToRight;

                    // Clamps at the right edge. Example: menu width 300, ghost left 250 and width
                    // 60 give a right edge of 310, so distance becomes -10 and the ghost is pulled
                    // back inside.
                    if (dragGhostRight + this.dragGhost.ActualWidth >= this.SpeedButtonMenu.ActualWidth) {
                        distance = this.SpeedButtonMenu.ActualWidth - (dragGhostRight + this.dragGhost.ActualWidth);
                    }
                }
                else {
                    direction = FlowDirection.RightToLeft;

                    // Clamps at the left edge. Example: ghost left 5 and distance -12 give a
                    // distance of -5, so the ghost stops at 0.
                    if (dragGhostRight < Math.Abs(distance)) {
                        distance = -dragGhostRight;
                    }
                }

                if (distance != 0) {
                    ghostPosition.X += distance;
                    isSpeedMenuItemMoved = true;
                }
                else {
                    // A move clamped to zero neither marks a drag nor tests for a swap.
                    return;
                }

                this.dragGhost.Position = ghostPosition;

                if (sender is MenuItem draggedItem) {
                    var draggedIndex = this.SpeedButtonItems.IndexOf(draggedItem);
                    MenuItem nearItem = null;


                    var thisDragGhostLeftPoint = this.dragGhost.TranslatePoint(new Point(), this);
                    var dragGhostLeft = thisDragGhostLeftPoint.X;

                    switch (direction) {
                        case FlowDirection.RightToLeft:
                            // The first item has no left neighbor, and an index of -1 also stops
                            // here.
                            if (draggedIndex <= 0) {
                                return;
                            }
                            nearItem = this.SpeedButtonItems[draggedIndex - 1];

                            var nearItemLeftPoint = nearItem.TranslatePoint(new Point(), this);
                            // Swaps once the ghost's left edge reaches the neighbor's left edge
                            // plus half the dragged item's width. Example: neighbor at 40 and item
                            // width 60 give a threshold of 70, so a ghost left edge of 68 swaps.
                            if (nearItemLeftPoint.X + draggedItem.ActualWidth / 2 >= dragGhostLeft) {
                                // The storyboard resource is looked up by the direction's name. It
                                // is cloned so the target is set on a separate copy and not on the
                                // shared resource.
                                Storyboard sb = ((Storyboard)this.FindResource(direction.ToString())).Clone();

                                Storyboard.SetTarget(sb, nearItem);
                                sb.Begin();

                                this.SpeedButtonItems.Move(draggedIndex, draggedIndex - 1);
                            }
                            break;

                        case FlowDirection.LeftToRight:
                            if (this.SpeedButtonItems.Count <= draggedIndex + 1) {
                                return;
                            }

                            nearItem = this.SpeedButtonItems[draggedIndex + 1];

                            var nearItemRightPoint = nearItem.TranslatePoint(new Point(), this);
                            // Mirrors the left case with the ghost's right edge. Example: neighbor
                            // at 160 and item width 60 give 190; a ghost at 140 with width 60
                            // reaches 200, so the items swap.
                            if (nearItemRightPoint.X + draggedItem.ActualWidth / 2 <= dragGhostLeft + this.dragGhost.ActualWidth) {
                                Storyboard sb = ((Storyboard)this.FindResource(direction.ToString())).Clone();

                                Storyboard.SetTarget(sb, nearItem);
                                sb.Begin();

                                this.SpeedButtonItems.Move(draggedIndex, draggedIndex + 1);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Captures the mouse so move and release events keep reaching this item while the pointer
        /// leaves it. A ghost is made only if none exists, so a second press during a drag reuses
        /// the current one.
        /// </summary>
        private void SpeedMenuItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            (sender as UIElement).CaptureMouse();

            this.dragStartPointX = e.GetPosition(Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive)).X;

            if (sender is not MenuItem draggedItem) {
                return;
            }

            if (this.dragGhost is null) {
                var adornerLayer = AdornerLayer.GetAdornerLayer(this);

                this.SpeedButtonMenu.AllowDrop = true;

                this.dragGhost = new DragAdorner(draggedItem, 1, 1, false);

                var startPoint = new Point();
                var position = draggedItem.TranslatePoint(new Point(), this);
                startPoint.X = position.X + 16;
                startPoint.Y = this.Height / 2;

                this.dragGhost.Position = startPoint;
                adornerLayer.Add(this.dragGhost);
                // The item is hidden, not removed, so its slot in the panel stays reserved while
                // the ghost stands in for it.
                draggedItem.Opacity = 0;
            }
        }

        /// <summary>
        /// Clears the start X, removes the ghost and shows the item again, then releases capture.
        /// After a real move the release is marked handled, so handlers that skip handled events do
        /// not also treat the drag as a click on the item.
        /// </summary>
        private void SpeedMenuItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            this.dragStartPointX = double.NaN;

            if (sender is MenuItem draggedItem && this.dragGhost is not null) {
                draggedItem.Opacity = 1;
                AdornerLayer.GetAdornerLayer(this).Remove(this.dragGhost);
                this.dragGhost = null;
            }

            (sender as UIElement).ReleaseMouseCapture();

            if (this.isSpeedMenuItemMoved) {
                e.Handled = true;
                this.isSpeedMenuItemMoved = false;
            }
        }

    }
}
