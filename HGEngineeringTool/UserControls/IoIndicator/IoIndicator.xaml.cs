/*
 * Provides a display control whose state is held entirely in dependency properties. Each of four
 * outputs and four inputs has an on flag, a force flag and a visibility. There is also a preset
 * flag with its own visibility, a flag for enabling forcing, a few cable brushes and texts, and on
 * and off command slots for each output. The class adds no logic of its own: a parent sets or
 * binds these values, and the markup loaded by InitializeComponent reads them back through
 * mainGrid, whose DataContext the constructor points at the control itself.
 */
using SolveRex;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace HGEngineeringTool.UserControls.IoIndicator
{
    /// <summary>
    /// Interaction logic for IoIndicator.xaml
    /// </summary>
    public partial class IoIndicator : UserControl
    {
        /// <summary>
        /// The four output flags share one pattern: a bool registered on this owner type with
        /// default false, so every output reads as off until a parent sets or binds it. The string
        /// passed to Register is what bindings match, so it must stay equal to the wrapper name
        /// below.
        /// </summary>
        public static readonly DependencyProperty IsOutput1Property = DependencyProperty.Register("IsOutput1", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsOutput2Property = DependencyProperty.Register("IsOutput2", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsOutput3Property = DependencyProperty.Register("IsOutput3", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsOutput4Property = DependencyProperty.Register("IsOutput4", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Input flags follow the same pattern and also start false; nothing in this class links an
        /// input flag to the output flag with the same number.
        /// </summary>
        public static readonly DependencyProperty IsInput1Property = DependencyProperty.Register("IsInput1", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsInput2Property = DependencyProperty.Register("IsInput2", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsInput3Property = DependencyProperty.Register("IsInput3", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsInput4Property = DependencyProperty.Register("IsInput4", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Force flags for outputs default to false; the class only stores them, and any effect
        /// they have comes from whatever binds to them.
        /// </summary>
        public static readonly DependencyProperty IsForceOutput1Property = DependencyProperty.Register("IsForceOutput1", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsForceOutput2Property = DependencyProperty.Register("IsForceOutput2", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsForceOutput3Property = DependencyProperty.Register("IsForceOutput3", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsForceOutput4Property = DependencyProperty.Register("IsForceOutput4", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Force flags for inputs mirror the output ones, one per input number from 1 to 4, all
        /// starting false.
        /// </summary>
        public static readonly DependencyProperty IsForceInput1Property = DependencyProperty.Register("IsForceInput1", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsForceInput2Property = DependencyProperty.Register("IsForceInput2", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsForceInput3Property = DependencyProperty.Register("IsForceInput3", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));
        public static readonly DependencyProperty IsForceInput4Property = DependencyProperty.Register("IsForceInput4", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// IsPreset starts false and is independent of PresetVisibility, so a preset can be flagged
        /// while hidden or shown while unflagged.
        /// </summary>
        public static readonly DependencyProperty IsPresetProperty = DependencyProperty.Register("IsPreset", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Defaults to false, so the control holds this flag off until a parent sets it; the class
        /// itself never reads it.
        /// </summary>
        public static readonly DependencyProperty IsForceInputOutputEnabledProperty = DependencyProperty.Register("IsForceInputOutputEnabled", typeof(bool), typeof(IoIndicator), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Every output visibility property defaults to Visible, so each output appears unless a
        /// parent sets Hidden or Collapsed for its number.
        /// </summary>
        public static readonly DependencyProperty Output1VisibilityProperty = DependencyProperty.Register("Output1Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty Output2VisibilityProperty = DependencyProperty.Register("Output2Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty Output3VisibilityProperty = DependencyProperty.Register("Output3Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty Output4VisibilityProperty = DependencyProperty.Register("Output4Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Input visibilities default to Visible as well; hiding an input through these leaves its
        /// IsInput and IsForceInput values untouched.
        /// </summary>
        public static readonly DependencyProperty Input1VisibilityProperty = DependencyProperty.Register("Input1Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty Input2VisibilityProperty = DependencyProperty.Register("Input2Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty Input3VisibilityProperty = DependencyProperty.Register("Input3Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty Input4VisibilityProperty = DependencyProperty.Register("Input4Visibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Cable brushes come in pairs only for output 1, output 3 and input 1. Each defaults to
        /// null, so their getters return null until a parent supplies a Brush.
        /// </summary>
        public static readonly DependencyProperty Output1CableColor1Property = DependencyProperty.Register("Output1CableColor1", typeof (Brush), typeof (IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Output1CableColor2Property = DependencyProperty.Register("Output1CableColor2", typeof (Brush), typeof (IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Output3CableColor1Property = DependencyProperty.Register("Output3CableColor1", typeof(Brush), typeof(IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Output3CableColor2Property = DependencyProperty.Register("Output3CableColor2", typeof(Brush), typeof(IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Input1CableColor1Property = DependencyProperty.Register("Input1CableColor1", typeof (Brush), typeof (IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Input1CableColor2Property = DependencyProperty.Register("Input1CableColor2", typeof (Brush), typeof (IoIndicator), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Text for output 1 defaults to null; its input counterpart, Input1TextProperty, is
        /// registered near the end of the class.
        /// </summary>
        public static readonly DependencyProperty Output1TextProperty = DependencyProperty.Register("Output1Text", typeof (string), typeof (IoIndicator), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// PresetVisibility defaults to Visible, matching the per-channel visibility properties.
        /// </summary>
        public static readonly DependencyProperty PresetVisibilityProperty = DependencyProperty.Register("PresetVisibility", typeof(Visibility), typeof(IoIndicator), new FrameworkPropertyMetadata(Visibility.Visible));

        #region COMMNAD

        /// <summary>
        /// Command slots for forcing outputs on, one per output number. All default to null, so no
        /// command is attached until a parent binds one.
        /// </summary>
        public static readonly DependencyProperty ForceOutput1OnCommandProperty = DependencyProperty.Register("ForceOutput1OnCommand", typeof (DelegateCommand), typeof (IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ForceOutput2OnCommandProperty = DependencyProperty.Register("ForceOutput2OnCommand", typeof (DelegateCommand), typeof (IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ForceOutput3OnCommandProperty = DependencyProperty.Register("ForceOutput3OnCommand", typeof (DelegateCommand), typeof (IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ForceOutput4OnCommandProperty = DependencyProperty.Register("ForceOutput4OnCommand", typeof (DelegateCommand), typeof (IoIndicator), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The matching off commands are also null by default. The on and off slots for a number
        /// are set independently, so one can be present without the other.
        /// </summary>
        public static readonly DependencyProperty ForceOutput1OffCommandProperty = DependencyProperty.Register("ForceOutput1OffCommand", typeof(DelegateCommand), typeof(IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ForceOutput2OffCommandProperty = DependencyProperty.Register("ForceOutput2OffCommand", typeof(DelegateCommand), typeof(IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ForceOutput3OffCommandProperty = DependencyProperty.Register("ForceOutput3OffCommand", typeof(DelegateCommand), typeof(IoIndicator), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ForceOutput4OffCommandProperty = DependencyProperty.Register("ForceOutput4OffCommand", typeof(DelegateCommand), typeof(IoIndicator), new FrameworkPropertyMetadata(null));

        #endregion

        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue with its own key. WPF bindings and
        /// XAML attribute values go straight to the dependency property by its registered name and
        /// skip these accessors, so code added inside a getter or setter would not run for bound
        /// values. The unbox to bool cannot meet null here because the metadata default is false.
        /// </summary>
        public bool IsOutput1
        {
            get { return (bool)GetValue(IsOutput1Property); }
            set { SetValue(IsOutput1Property, value); }
        }

        public bool IsOutput2
        {
            get { return (bool) GetValue(IsOutput2Property); }
            set { SetValue(IsOutput2Property, value); }
        }

        public bool IsOutput3
        {
            get { return (bool) GetValue(IsOutput3Property); }
            set { SetValue(IsOutput3Property, value); }
        }

        public bool IsOutput4
        {
            get { return (bool)GetValue(IsOutput4Property); }
            set { SetValue(IsOutput4Property, value); }
        }

        public bool IsInput1
        {
            get { return (bool)GetValue(IsInput1Property); }
            set { SetValue(IsInput1Property, value); }
        }

        public bool IsInput2
        {
            get { return (bool)GetValue(IsInput2Property); }
            set { SetValue(IsInput2Property, value); }
        }

        public bool IsInput3
        {
            get { return (bool)GetValue(IsInput3Property); }
            set { SetValue(IsInput3Property, value); }
        }

        public bool IsInput4
        {
            get { return (bool)GetValue(IsInput4Property); }
            set { SetValue(IsInput4Property, value); }
        }

        /// <summary>
        /// The force wrappers pair with IsForceOutput1Property through IsForceInput4Property. Keep
        /// each getter and setter on the same key, since a mismatched key would read one channel
        /// and write another.
        /// </summary>
        public bool IsForceOutput1
        {
            get { return (bool)GetValue(IsForceOutput1Property); }
            set { SetValue(IsForceOutput1Property, value); }
        }

        public bool IsForceOutput2
        {
            get { return (bool)GetValue(IsForceOutput2Property); }
            set { SetValue(IsForceOutput2Property, value); }
        }

        public bool IsForceOutput3
        {
            get { return (bool)GetValue(IsForceOutput3Property); }
            set { SetValue(IsForceOutput3Property, value); }
        }

        public bool IsForceOutput4
        {
            get { return (bool)GetValue(IsForceOutput4Property); }
            set { SetValue(IsForceOutput4Property, value); }
        }

        public bool IsForceInput1
        {
            get { return (bool)GetValue(IsForceInput1Property); }
            set { SetValue(IsForceInput1Property, value); }
        }

        public bool IsForceInput2
        {
            get { return (bool)GetValue(IsForceInput2Property); }
            set { SetValue(IsForceInput2Property, value); }
        }

        public bool IsForceInput3
        {
            get { return (bool)GetValue(IsForceInput3Property); }
            set { SetValue(IsForceInput3Property, value); }
        }

        public bool IsForceInput4
        {
            get { return (bool)GetValue(IsForceInput4Property); }
            set { SetValue(IsForceInput4Property, value); }
        }

        public bool IsPreset
        {
            get { return (bool)GetValue(IsPresetProperty); }
            set { SetValue(IsPresetProperty, value); }
        }

        /// <summary>
        /// The cast to Visibility is safe for the same reason as the bool casts: the registered
        /// default is Visible, never null.
        /// </summary>
        public Visibility Output1Visibility
        {
            get { return (Visibility)GetValue(Output1VisibilityProperty); }
            set { SetValue(Output1VisibilityProperty, value); }
        }

        public Visibility Output2Visibility
        {
            get { return (Visibility)GetValue(Output2VisibilityProperty); }
            set { SetValue(Output2VisibilityProperty, value); }
        }

        public Visibility Output3Visibility
        {
            get { return (Visibility)GetValue(Output3VisibilityProperty); }
            set { SetValue(Output3VisibilityProperty, value); }
        }

        public Visibility Output4Visibility
        {
            get { return (Visibility)GetValue(Output4VisibilityProperty); }
            set { SetValue(Output4VisibilityProperty, value); }
        }

        public Visibility Input1Visibility
        {
            get { return (Visibility)GetValue(Input1VisibilityProperty); }
            set { SetValue(Input1VisibilityProperty, value); }
        }

        public Visibility Input2Visibility
        {
            get { return (Visibility)GetValue(Input2VisibilityProperty); }
            set { SetValue(Input2VisibilityProperty, value); }
        }

        public Visibility Input3Visibility
        {
            get { return (Visibility)GetValue(Input3VisibilityProperty); }
            set { SetValue(Input3VisibilityProperty, value); }
        }

        public Visibility Input4Visibility
        {
            get { return (Visibility)GetValue(Input4VisibilityProperty); }
            set { SetValue(Input4VisibilityProperty, value); }
        }

        /// <summary>
        /// Brush wrappers return null until set, because the registered default is null. A caller
        /// reading them before a parent assigns a brush must allow for that.
        /// </summary>
        public Brush Output1CableColor1
        {
            get { return (Brush) GetValue(Output1CableColor1Property); }
            set { SetValue(Output1CableColor1Property, value); }
        }

        public Brush Output1CableColor2
        {
            get { return (Brush)GetValue(Output1CableColor2Property); }
            set { SetValue(Output1CableColor2Property, value); }
        }

        public Brush Output3CableColor1
        {
            get { return (Brush)GetValue(Output3CableColor1Property); }
            set { SetValue(Output3CableColor1Property, value); }
        }

        public Brush Output3CableColor2
        {
            get { return (Brush)GetValue(Output3CableColor2Property); }
            set { SetValue(Output3CableColor2Property, value); }
        }

        public Brush Input1CableColor1
        {
            get { return (Brush) GetValue(Input1CableColor1Property); }
            set { SetValue(Input1CableColor1Property, value); }
        }

        public Brush Input1CableColor2
        {
            get { return (Brush)GetValue(Input1CableColor2Property); }
            set { SetValue(Input1CableColor2Property, value); }
        }

        /// <summary>
        /// Output1Text returns null until a parent sets it, because the registered default is null.
        /// </summary>
        public string Output1Text
        {
            get { return (string) GetValue(Output1TextProperty); }
            set { SetValue(Output1TextProperty, value); }
        }

        /// <summary>
        /// This accessor uses Input1TextProperty, which is declared further down. Static field
        /// initializers run in textual order when the type is first used, before any instance
        /// exists, so the key is already registered by the time this getter or setter can run.
        /// </summary>
        public string Input1Text
        {
            get { return (string)GetValue(Input1TextProperty); }
            set { SetValue(Input1TextProperty, value); }
        }

        /// <summary>
        /// Reading or writing PresetVisibility leaves IsPreset untouched; the two are separate
        /// dependency properties.
        /// </summary>
        public Visibility PresetVisibility
        {
            get { return (Visibility)GetValue(PresetVisibilityProperty); }
            set { SetValue(PresetVisibilityProperty, value); }
        }

        /// <summary>
        /// IsForceInputOutputEnabled is a plain stored flag; setting it does not change any force
        /// flag or command in this class.
        /// </summary>
        public bool IsForceInputOutputEnabled
        {
            get { return (bool)GetValue(IsForceInputOutputEnabledProperty); }
            set { SetValue(IsForceInputOutputEnabledProperty, value); }
        }

        /// <summary>
        /// Command wrappers hand back whatever DelegateCommand a parent bound, or null when none
        /// was set.
        /// </summary>
        public DelegateCommand ForceOutput1OnCommand
        {
            get { return (DelegateCommand) GetValue(ForceOutput1OnCommandProperty); }
            set { SetValue(ForceOutput1OnCommandProperty, value); }
        }

        public DelegateCommand ForceOutput2OnCommand
        {
            get { return (DelegateCommand) GetValue(ForceOutput2OnCommandProperty); }
            set { SetValue(ForceOutput2OnCommandProperty, value); }
        }

        public DelegateCommand ForceOutput3OnCommand
        {
            get { return (DelegateCommand) GetValue(ForceOutput3OnCommandProperty); }
            set { SetValue(ForceOutput3OnCommandProperty, value); }
        }

        public DelegateCommand ForceOutput4OnCommand
        {
            get { return (DelegateCommand) GetValue(ForceOutput4OnCommandProperty); }
            set { SetValue(ForceOutput4OnCommandProperty, value); }
        }

        /// <summary>
        /// The off-command wrappers use the ForceOutputNOffCommandProperty keys; swapping them with
        /// the on keys would invert what a bound control triggers.
        /// </summary>
        public DelegateCommand ForceOutput1OffCommand
        {
            get { return (DelegateCommand)GetValue(ForceOutput1OffCommandProperty); }
            set { SetValue(ForceOutput1OffCommandProperty, value); }
        }

        public DelegateCommand ForceOutput2OffCommand
        {
            get { return (DelegateCommand)GetValue(ForceOutput2OffCommandProperty); }
            set { SetValue(ForceOutput2OffCommandProperty, value); }
        }

        public DelegateCommand ForceOutput3OffCommand
        {
            get { return (DelegateCommand)GetValue(ForceOutput3OffCommandProperty); }
            set { SetValue(ForceOutput3OffCommandProperty, value); }
        }

        public DelegateCommand ForceOutput4OffCommand
        {
            get { return (DelegateCommand)GetValue(ForceOutput4OffCommandProperty); }
            set { SetValue(ForceOutput4OffCommandProperty, value); }
        }

        /// <summary>
        /// This is registered after the accessors that use it. DependencyProperty.Register throws
        /// if the same name is registered twice for one owner type, so moving or copying this line
        /// must not duplicate the name Input1Text.
        /// </summary>
        public static readonly DependencyProperty Input1TextProperty = DependencyProperty.Register("Input1Text", typeof (string), typeof (IoIndicator), new FrameworkPropertyMetadata(null));

        public IoIndicator()
        {
            InitializeComponent();
            // InitializeComponent builds the element tree and assigns mainGrid, so this assignment
            // must follow it. Setting the context on mainGrid rather than on the control keeps the
            // control's own DataContext inherited from its parent. Outside bindings to these
            // properties then still resolve against the parent's data, while bindings inside the
            // grid read the control's properties.
            mainGrid.DataContext = this;
        }
    }
}
