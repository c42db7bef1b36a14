/*
 * Exposes a HGUnit, an observable collection of HGControllerProductItem entries and two
 * DelegateCommand values as dependency properties, so a parent view can bind them into this user
 * control. The constructor loads the markup and points mainGrid's DataContext at the control, so
 * bindings inside the grid read these properties.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using HGEngineeringTool.Model;
using SolveRex;
using HGEngineeringTool.ViewModel.Items;

namespace HGEngineeringTool.UserControls.ControllerConfiguration
{
    /// <summary>
    /// Interaction logic for ControllerConfiguration.xaml
    /// </summary>
    public partial class ControllerConfiguration : UserControl
    {
        /// <summary>
        /// All four registrations use this owner type and a null default, so each getter returns
        /// null until a parent sets or binds a value. Bindings match the registered name string,
        /// not the wrapper property.
        /// </summary>
        public static readonly DependencyProperty HgUnitProperty = DependencyProperty.Register("HgUnit", typeof(HGUnit), typeof(ControllerConfiguration), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ConfigurationsProperty = DependencyProperty.Register("Configurations", typeof(ObservableCollection<HGControllerProductItem>), typeof(ControllerConfiguration), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty DropItemCommandProperty = DependencyProperty.Register("DropItemCommand", typeof(DelegateCommand), typeof(ControllerConfiguration), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty DeleteItemCommandProperty = DependencyProperty.Register("DeleteItemCommand", typeof (DelegateCommand), typeof (ControllerConfiguration), new FrameworkPropertyMetadata(null));

        public HGUnit HgUnit
        {
            get { return (HGUnit) GetValue(HgUnitProperty); }
            set { SetValue(HgUnitProperty, value); }
        }

        public ObservableCollection<HGControllerProductItem> Configurations
        {
            get
            {
                return (ObservableCollection<HGControllerProductItem>) GetValue(ConfigurationsProperty);
            }
            set
            {
                SetValue(ConfigurationsProperty, value);
            }
        }

        public DelegateCommand DropItemCommand
        {
            get { return (DelegateCommand) GetValue(DropItemCommandProperty); }
            set { SetValue(DropItemCommandProperty, value); }
        }

        public DelegateCommand DeleteItemCommand
        {
            get { return (DelegateCommand)GetValue(DeleteItemCommandProperty); }
            set { SetValue(DeleteItemCommandProperty, value); }
        }

        public ControllerConfiguration()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns mainGrid. Putting the context on
            // mainGrid instead of on the control leaves the control's own DataContext inherited,
            // so a parent's bindings to HgUnit or Configurations still resolve against the
            // parent's data.
            mainGrid.DataContext = this;
        }
    }
}
