namespace HGEngineeringTool.Properties {
    
    
    /// <summary>
    ///  ローカライズ文字列などを検索する、型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///  このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("HGEngineeringTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  すべてについて、現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///  AxisAdjustmentDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AxisAdjustmentDialogTitle {
            get {
                return ResourceManager.GetString("AxisAdjustmentDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  BankDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BankDialogTitle {
            get {
                return ResourceManager.GetString("BankDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  BootMenuRadioButtonOnlineSelect に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BootMenuRadioButtonOnlineSelect {
            get {
                return ResourceManager.GetString("BootMenuRadioButtonOnlineSelect", resourceCulture);
            }
        }

        /// <summary>
        ///  CalibrationDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CalibrationDialogTitle {
            get {
                return ResourceManager.GetString("CalibrationDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  ConfigurationDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ConfigurationDialogTitle {
            get {
                return ResourceManager.GetString("ConfigurationDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerForcedOutputModeOffChangedFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerForcedOutputModeOffChangedFailure {
            get {
                return ResourceManager.GetString("ControllerForcedOutputModeOffChangedFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerForcedOutputModeOnChangedFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerForcedOutputModeOnChangedFailure {
            get {
                return ResourceManager.GetString("ControllerForcedOutputModeOnChangedFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerForcedOutputOffCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerForcedOutputOffCheck {
            get {
                return ResourceManager.GetString("ControllerForcedOutputOffCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerForcedOutputOnCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerForcedOutputOnCheck {
            get {
                return ResourceManager.GetString("ControllerForcedOutputOnCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerInitializeButtonTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerInitializeButtonTitle {
            get {
                return ResourceManager.GetString("ControllerInitializeButtonTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerOperatingTimeTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerOperatingTimeTitle {
            get {
                return ResourceManager.GetString("ControllerOperatingTimeTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusAlarm に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusAlarm {
            get {
                return ResourceManager.GetString("ControllerStatusAlarm", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusError {
            get {
                return ResourceManager.GetString("ControllerStatusError", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusGo に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusGo {
            get {
                return ResourceManager.GetString("ControllerStatusGo", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusHigh に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusHigh {
            get {
                return ResourceManager.GetString("ControllerStatusHigh", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusLow に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusLow {
            get {
                return ResourceManager.GetString("ControllerStatusLow", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusOff に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusOff {
            get {
                return ResourceManager.GetString("ControllerStatusOff", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusOverMinus に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusOverMinus {
            get {
                return ResourceManager.GetString("ControllerStatusOverMinus", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerStatusOverPlus に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerStatusOverPlus {
            get {
                return ResourceManager.GetString("ControllerStatusOverPlus", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerZoneSwitchingFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerZoneSwitchingFailure {
            get {
                return ResourceManager.GetString("ControllerZoneSwitchingFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerZoneSwitchingModeEndFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerZoneSwitchingModeEndFailure {
            get {
                return ResourceManager.GetString("ControllerZoneSwitchingModeEndFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerZoneSwitchingModeStartFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerZoneSwitchingModeStartFailure {
            get {
                return ResourceManager.GetString("ControllerZoneSwitchingModeStartFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerZoneSwitchingOffCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerZoneSwitchingOffCheck {
            get {
                return ResourceManager.GetString("ControllerZoneSwitchingOffCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  ControllerZoneSwitchingOnCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ControllerZoneSwitchingOnCheck {
            get {
                return ResourceManager.GetString("ControllerZoneSwitchingOnCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  DefultSaveFileName に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string DefultSaveFileName {
            get {
                return ResourceManager.GetString("DefultSaveFileName", resourceCulture);
            }
        }

        /// <summary>
        ///  ErrorPopupExternalOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorPopupExternalOutput {
            get {
                return ResourceManager.GetString("ErrorPopupExternalOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  ErrorPopupIsMeasuredValueReverse に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorPopupIsMeasuredValueReverse {
            get {
                return ResourceManager.GetString("ErrorPopupIsMeasuredValueReverse", resourceCulture);
            }
        }

        /// <summary>
        ///  ErrorPopupIsReverseInsertionCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorPopupIsReverseInsertionCheck {
            get {
                return ResourceManager.GetString("ErrorPopupIsReverseInsertionCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  ErrorPopupOperationMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorPopupOperationMode {
            get {
                return ResourceManager.GetString("ErrorPopupOperationMode", resourceCulture);
            }
        }

        /// <summary>
        ///  ErrorPopupTabCancel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorPopupTabCancel {
            get {
                return ResourceManager.GetString("ErrorPopupTabCancel", resourceCulture);
            }
        }

        /// <summary>
        ///  ErrorPopupThreshold に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorPopupThreshold {
            get {
                return ResourceManager.GetString("ErrorPopupThreshold", resourceCulture);
            }
        }

        /// <summary>
        ///  EthernetIpChangeDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string EthernetIpChangeDialogTitle {
            get {
                return ResourceManager.GetString("EthernetIpChangeDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  FileSaveOverwriteProhibition に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileSaveOverwriteProhibition {
            get {
                return ResourceManager.GetString("FileSaveOverwriteProhibition", resourceCulture);
            }
        }

        /// <summary>
        ///  FileSaveReadOnly に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileSaveReadOnly {
            get {
                return ResourceManager.GetString("FileSaveReadOnly", resourceCulture);
            }
        }

        /// <summary>
        ///  GoOnlineDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GoOnlineDialogTitle {
            get {
                return ResourceManager.GetString("GoOnlineDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  HLG2ControllerInfomationTabPageTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HLG2ControllerInfomationTabPageTitle {
            get {
                return ResourceManager.GetString("HLG2ControllerInfomationTabPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  HgtComUnitInfomationTabPageTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HgtComUnitInfomationTabPageTitle {
            get {
                return ResourceManager.GetString("HgtComUnitInfomationTabPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  HgtControllerInfomationTabPageTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string HgtControllerInfomationTabPageTitle {
            get {
                return ResourceManager.GetString("HgtControllerInfomationTabPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateCaution に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateCaution {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateCaution", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateDisconnect に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateDisconnect {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateDisconnect", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateError {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateError", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateEvent に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateEvent {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateEvent", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateNormal に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateNormal {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateNormal", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateNotification に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateNotification {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateNotification", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceDisplayStateWarning に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceDisplayStateWarning {
            get {
                return ResourceManager.GetString("IOLinkDeviceDisplayStateWarning", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoBitrate に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoBitrate {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoBitrate", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoDescription に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoDescription {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoDescription", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoDeviceId に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoDeviceId {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoDeviceId", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoIODDDate に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoIODDDate {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoIODDDate", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoIODDFile に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoIODDFile {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoIODDFile", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoIODDVersion に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoIODDVersion {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoIODDVersion", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoMinCycleTime に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoMinCycleTime {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoMinCycleTime", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoPort に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoPort {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoPort", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoVendor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoVendor {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoVendor", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkDeviceInfoVendorId に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkDeviceInfoVendorId {
            get {
                return ResourceManager.GetString("IOLinkDeviceInfoVendorId", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkIODDImportDeleteCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkIODDImportDeleteCheck {
            get {
                return ResourceManager.GetString("IOLinkIODDImportDeleteCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkIODDImportFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkIODDImportFailure {
            get {
                return ResourceManager.GetString("IOLinkIODDImportFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkIODDImportSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkIODDImportSuccess {
            get {
                return ResourceManager.GetString("IOLinkIODDImportSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkIODDOlderAvailable に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkIODDOlderAvailable {
            get {
                return ResourceManager.GetString("IOLinkIODDOlderAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkIODDOlderNewerAvailable に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkIODDOlderNewerAvailable {
            get {
                return ResourceManager.GetString("IOLinkIODDOlderNewerAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///  IOLinkIODDOlderRegistered に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string IOLinkIODDOlderRegistered {
            get {
                return ResourceManager.GetString("IOLinkIODDOlderRegistered", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAGVFront に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAGVFront {
            get {
                return ResourceManager.GetString("LabelAGVFront", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAGVFrontToLiDAR に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAGVFrontToLiDAR {
            get {
                return ResourceManager.GetString("LabelAGVFrontToLiDAR", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAGVSide に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAGVSide {
            get {
                return ResourceManager.GetString("LabelAGVSide", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAGVSideToLiDAR に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAGVSideToLiDAR {
            get {
                return ResourceManager.GetString("LabelAGVSideToLiDAR", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAGVSize に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAGVSize {
            get {
                return ResourceManager.GetString("LabelAGVSize", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAdd に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAdd {
            get {
                return ResourceManager.GetString("LabelAdd", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAdjustment に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAdjustment {
            get {
                return ResourceManager.GetString("LabelAdjustment", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAdopt に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAdopt {
            get {
                return ResourceManager.GetString("LabelAdopt", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAlarmDeferredTimes に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAlarmDeferredTimes {
            get {
                return ResourceManager.GetString("LabelAlarmDeferredTimes", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAlarmDelay に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAlarmDelay {
            get {
                return ResourceManager.GetString("LabelAlarmDelay", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAlarmDelayCount に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAlarmDelayCount {
            get {
                return ResourceManager.GetString("LabelAlarmDelayCount", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAlarmOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAlarmOutput {
            get {
                return ResourceManager.GetString("LabelAlarmOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAlarmSelection に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAlarmSelection {
            get {
                return ResourceManager.GetString("LabelAlarmSelection", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAll に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAll {
            get {
                return ResourceManager.GetString("LabelAll", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAllowance に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAllowance {
            get {
                return ResourceManager.GetString("LabelAllowance", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAnalogOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAnalogOutput {
            get {
                return ResourceManager.GetString("LabelAnalogOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAnalogScaling に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAnalogScaling {
            get {
                return ResourceManager.GetString("LabelAnalogScaling", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAnalogScalingHigh に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAnalogScalingHigh {
            get {
                return ResourceManager.GetString("LabelAnalogScalingHigh", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAnalogScalingLow に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAnalogScalingLow {
            get {
                return ResourceManager.GetString("LabelAnalogScalingLow", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelArea1 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelArea1 {
            get {
                return ResourceManager.GetString("LabelArea1", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelArea2 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelArea2 {
            get {
                return ResourceManager.GetString("LabelArea2", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelArea3 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelArea3 {
            get {
                return ResourceManager.GetString("LabelArea3", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAreaEnabled に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAreaEnabled {
            get {
                return ResourceManager.GetString("LabelAreaEnabled", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAuto に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAuto {
            get {
                return ResourceManager.GetString("LabelAuto", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelAutoKeyLock に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelAutoKeyLock {
            get {
                return ResourceManager.GetString("LabelAutoKeyLock", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelBackup に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelBackup {
            get {
                return ResourceManager.GetString("LabelBackup", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelBank に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelBank {
            get {
                return ResourceManager.GetString("LabelBank", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelBatchInput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelBatchInput {
            get {
                return ResourceManager.GetString("LabelBatchInput", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelBaudrate に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelBaudrate {
            get {
                return ResourceManager.GetString("LabelBaudrate", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCalculation に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCalculation {
            get {
                return ResourceManager.GetString("LabelCalculation", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCalculationOn に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCalculationOn {
            get {
                return ResourceManager.GetString("LabelCalculationOn", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCalibration に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCalibration {
            get {
                return ResourceManager.GetString("LabelCalibration", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCalibrationValue1 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCalibrationValue1 {
            get {
                return ResourceManager.GetString("LabelCalibrationValue1", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCalibrationValue2 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCalibrationValue2 {
            get {
                return ResourceManager.GetString("LabelCalibrationValue2", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCancel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCancel {
            get {
                return ResourceManager.GetString("LabelCancel", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelClose に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelClose {
            get {
                return ResourceManager.GetString("LabelClose", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelConnectionCountCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelConnectionCountCheck {
            get {
                return ResourceManager.GetString("LabelConnectionCountCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelContinuousSwitching に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelContinuousSwitching {
            get {
                return ResourceManager.GetString("LabelContinuousSwitching", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCreateMaster に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCreateMaster {
            get {
                return ResourceManager.GetString("LabelCreateMaster", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelCurrentPassword に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelCurrentPassword {
            get {
                return ResourceManager.GetString("LabelCurrentPassword", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDataBit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDataBit {
            get {
                return ResourceManager.GetString("LabelDataBit", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDecisionFilter に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDecisionFilter {
            get {
                return ResourceManager.GetString("LabelDecisionFilter", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDecisionLevel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDecisionLevel {
            get {
                return ResourceManager.GetString("LabelDecisionLevel", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDefaultGateway に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDefaultGateway {
            get {
                return ResourceManager.GetString("LabelDefaultGateway", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDelay に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDelay {
            get {
                return ResourceManager.GetString("LabelDelay", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDelayTimer に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDelayTimer {
            get {
                return ResourceManager.GetString("LabelDelayTimer", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDelete に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDelete {
            get {
                return ResourceManager.GetString("LabelDelete", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDetailedSetting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDetailedSetting {
            get {
                return ResourceManager.GetString("LabelDetailedSetting", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDigits に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDigits {
            get {
                return ResourceManager.GetString("LabelDigits", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDirtyCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDirtyCheck {
            get {
                return ResourceManager.GetString("LabelDirtyCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDirtyCheckValue に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDirtyCheckValue {
            get {
                return ResourceManager.GetString("LabelDirtyCheckValue", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDisplayLuminance に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDisplayLuminance {
            get {
                return ResourceManager.GetString("LabelDisplayLuminance", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelDisplayOffTime に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelDisplayOffTime {
            get {
                return ResourceManager.GetString("LabelDisplayOffTime", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelEcoMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelEcoMode {
            get {
                return ResourceManager.GetString("LabelEcoMode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelEdge1 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelEdge1 {
            get {
                return ResourceManager.GetString("LabelEdge1", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelEdge2 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelEdge2 {
            get {
                return ResourceManager.GetString("LabelEdge2", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelErrorLog に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelErrorLog {
            get {
                return ResourceManager.GetString("LabelErrorLog", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelErrorOutputMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelErrorOutputMode {
            get {
                return ResourceManager.GetString("LabelErrorOutputMode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelEthernet に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelEthernet {
            get {
                return ResourceManager.GetString("LabelEthernet", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelExternalInput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelExternalInput {
            get {
                return ResourceManager.GetString("LabelExternalInput", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelExternalInputPresetMemory に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelExternalInputPresetMemory {
            get {
                return ResourceManager.GetString("LabelExternalInputPresetMemory", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelExternalInputReferenceWaveMemory に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelExternalInputReferenceWaveMemory {
            get {
                return ResourceManager.GetString("LabelExternalInputReferenceWaveMemory", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelExternalOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelExternalOutput {
            get {
                return ResourceManager.GetString("LabelExternalOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelFavorites に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelFavorites {
            get {
                return ResourceManager.GetString("LabelFavorites", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelForcedOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelForcedOutput {
            get {
                return ResourceManager.GetString("LabelForcedOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelGateway に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelGateway {
            get {
                return ResourceManager.GetString("LabelGateway", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHigh に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHigh {
            get {
                return ResourceManager.GetString("LabelHigh", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHighBottom に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHighBottom {
            get {
                return ResourceManager.GetString("LabelHighBottom", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHistory に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHistory {
            get {
                return ResourceManager.GetString("LabelHistory", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHold に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHold {
            get {
                return ResourceManager.GetString("LabelHold", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHoldTrigger に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHoldTrigger {
            get {
                return ResourceManager.GetString("LabelHoldTrigger", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHysteresis に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHysteresis {
            get {
                return ResourceManager.GetString("LabelHysteresis", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelHysteresisEnabled に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelHysteresisEnabled {
            get {
                return ResourceManager.GetString("LabelHysteresisEnabled", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelIPAddress に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelIPAddress {
            get {
                return ResourceManager.GetString("LabelIPAddress", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelImage に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelImage {
            get {
                return ResourceManager.GetString("LabelImage", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelInformation に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelInformation {
            get {
                return ResourceManager.GetString("LabelInformation", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelInitializationCode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelInitializationCode {
            get {
                return ResourceManager.GetString("LabelInitializationCode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelInitialize に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelInitialize {
            get {
                return ResourceManager.GetString("LabelInitialize", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelInsert に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelInsert {
            get {
                return ResourceManager.GetString("LabelInsert", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelInterferenceProtection に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelInterferenceProtection {
            get {
                return ResourceManager.GetString("LabelInterferenceProtection", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelInterval に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelInterval {
            get {
                return ResourceManager.GetString("LabelInterval", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelLabel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelLabel {
            get {
                return ResourceManager.GetString("LabelLabel", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelLaserStop に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelLaserStop {
            get {
                return ResourceManager.GetString("LabelLaserStop", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelLogData に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelLogData {
            get {
                return ResourceManager.GetString("LabelLogData", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelLow に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelLow {
            get {
                return ResourceManager.GetString("LabelLow", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelLowBottom に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelLowBottom {
            get {
                return ResourceManager.GetString("LabelLowBottom", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMaintenance に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMaintenance {
            get {
                return ResourceManager.GetString("LabelMaintenance", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMake に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMake {
            get {
                return ResourceManager.GetString("LabelMake", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMask に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMask {
            get {
                return ResourceManager.GetString("LabelMask", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMeasureCycle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMeasureCycle {
            get {
                return ResourceManager.GetString("LabelMeasureCycle", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMeasureDirection に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMeasureDirection {
            get {
                return ResourceManager.GetString("LabelMeasureDirection", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMeasureMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMeasureMode {
            get {
                return ResourceManager.GetString("LabelMeasureMode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMinimumSize に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMinimumSize {
            get {
                return ResourceManager.GetString("LabelMinimumSize", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelModified に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelModified {
            get {
                return ResourceManager.GetString("LabelModified", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMonitor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMonitor {
            get {
                return ResourceManager.GetString("LabelMonitor", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMotorCycle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMotorCycle {
            get {
                return ResourceManager.GetString("LabelMotorCycle", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMountAngle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMountAngle {
            get {
                return ResourceManager.GetString("LabelMountAngle", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelMultipleControllers に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelMultipleControllers {
            get {
                return ResourceManager.GetString("LabelMultipleControllers", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelName に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelName {
            get {
                return ResourceManager.GetString("LabelName", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelNewPassword に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelNewPassword {
            get {
                return ResourceManager.GetString("LabelNewPassword", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelNo に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelNo {
            get {
                return ResourceManager.GetString("LabelNo", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOK {
            get {
                return ResourceManager.GetString("LabelOK", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOff に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOff {
            get {
                return ResourceManager.GetString("LabelOff", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOffDelay に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOffDelay {
            get {
                return ResourceManager.GetString("LabelOffDelay", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOnDelay に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOnDelay {
            get {
                return ResourceManager.GetString("LabelOnDelay", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOutputMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOutputMode {
            get {
                return ResourceManager.GetString("LabelOutputMode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOutputZone に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOutputZone {
            get {
                return ResourceManager.GetString("LabelOutputZone", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelOval に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelOval {
            get {
                return ResourceManager.GetString("LabelOval", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPanelDisplay に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPanelDisplay {
            get {
                return ResourceManager.GetString("LabelPanelDisplay", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelParity に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelParity {
            get {
                return ResourceManager.GetString("LabelParity", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPause に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPause {
            get {
                return ResourceManager.GetString("LabelPause", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPlay に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPlay {
            get {
                return ResourceManager.GetString("LabelPlay", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPolygon に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPolygon {
            get {
                return ResourceManager.GetString("LabelPolygon", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPort に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPort {
            get {
                return ResourceManager.GetString("LabelPort", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPreset に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPreset {
            get {
                return ResourceManager.GetString("LabelPreset", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPresetData に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPresetData {
            get {
                return ResourceManager.GetString("LabelPresetData", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelPresetValue に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelPresetValue {
            get {
                return ResourceManager.GetString("LabelPresetValue", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelProcessDataOutHex に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelProcessDataOutHex {
            get {
                return ResourceManager.GetString("LabelProcessDataOutHex", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelProtocol に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelProtocol {
            get {
                return ResourceManager.GetString("LabelProtocol", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelRead に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelRead {
            get {
                return ResourceManager.GetString("LabelRead", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelReadIODD に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelReadIODD {
            get {
                return ResourceManager.GetString("LabelReadIODD", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelReceive に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelReceive {
            get {
                return ResourceManager.GetString("LabelReceive", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelRecordStartupCount に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelRecordStartupCount {
            get {
                return ResourceManager.GetString("LabelRecordStartupCount", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelRedo に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelRedo {
            get {
                return ResourceManager.GetString("LabelRedo", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelRequestCode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelRequestCode {
            get {
                return ResourceManager.GetString("LabelRequestCode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelReset に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelReset {
            get {
                return ResourceManager.GetString("LabelReset", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelResponseSpeed に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelResponseSpeed {
            get {
                return ResourceManager.GetString("LabelResponseSpeed", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelRestart に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelRestart {
            get {
                return ResourceManager.GetString("LabelRestart", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelReverse に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelReverse {
            get {
                return ResourceManager.GetString("LabelReverse", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelReverseInsertionCheck に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelReverseInsertionCheck {
            get {
                return ResourceManager.GetString("LabelReverseInsertionCheck", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelReverseMeasuredValue に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelReverseMeasuredValue {
            get {
                return ResourceManager.GetString("LabelReverseMeasuredValue", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelSave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelSave {
            get {
                return ResourceManager.GetString("LabelSave", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelSaveUserZone に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelSaveUserZone {
            get {
                return ResourceManager.GetString("LabelSaveUserZone", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelScaling に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelScaling {
            get {
                return ResourceManager.GetString("LabelScaling", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelSend に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelSend {
            get {
                return ResourceManager.GetString("LabelSend", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelSensitivityAdjustment に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelSensitivityAdjustment {
            get {
                return ResourceManager.GetString("LabelSensitivityAdjustment", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelShutterLevel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelShutterLevel {
            get {
                return ResourceManager.GetString("LabelShutterLevel", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelSpan に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelSpan {
            get {
                return ResourceManager.GetString("LabelSpan", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelStart に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelStart {
            get {
                return ResourceManager.GetString("LabelStart", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelState に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelState {
            get {
                return ResourceManager.GetString("LabelState", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelStop に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelStop {
            get {
                return ResourceManager.GetString("LabelStop", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelStopBit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelStopBit {
            get {
                return ResourceManager.GetString("LabelStopBit", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelSubnetMask に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelSubnetMask {
            get {
                return ResourceManager.GetString("LabelSubnetMask", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTabCancel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTabCancel {
            get {
                return ResourceManager.GetString("LabelTabCancel", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTabDetectionTime に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTabDetectionTime {
            get {
                return ResourceManager.GetString("LabelTabDetectionTime", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTabSampling に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTabSampling {
            get {
                return ResourceManager.GetString("LabelTabSampling", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTabThreshold に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTabThreshold {
            get {
                return ResourceManager.GetString("LabelTabThreshold", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTeaching に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTeaching {
            get {
                return ResourceManager.GetString("LabelTeaching", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTeachingMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTeachingMode {
            get {
                return ResourceManager.GetString("LabelTeachingMode", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTeachingTolerance に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTeachingTolerance {
            get {
                return ResourceManager.GetString("LabelTeachingTolerance", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelThresholdA に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelThresholdA {
            get {
                return ResourceManager.GetString("LabelThresholdA", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelThresholdB に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelThresholdB {
            get {
                return ResourceManager.GetString("LabelThresholdB", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTiming に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTiming {
            get {
                return ResourceManager.GetString("LabelTiming", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelTransfer に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelTransfer {
            get {
                return ResourceManager.GetString("LabelTransfer", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelUndo に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelUndo {
            get {
                return ResourceManager.GetString("LabelUndo", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelUnit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelUnit {
            get {
                return ResourceManager.GetString("LabelUnit", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelUpdate に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelUpdate {
            get {
                return ResourceManager.GetString("LabelUpdate", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelUpsideDown に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelUpsideDown {
            get {
                return ResourceManager.GetString("LabelUpsideDown", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelValue に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelValue {
            get {
                return ResourceManager.GetString("LabelValue", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelWaterMarkText に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelWaterMarkText {
            get {
                return ResourceManager.GetString("LabelWaterMarkText", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelWorkInsertDirection に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelWorkInsertDirection {
            get {
                return ResourceManager.GetString("LabelWorkInsertDirection", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelWrite に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelWrite {
            get {
                return ResourceManager.GetString("LabelWrite", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelWriteLock に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelWriteLock {
            get {
                return ResourceManager.GetString("LabelWriteLock", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelZeroSet に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelZeroSet {
            get {
                return ResourceManager.GetString("LabelZeroSet", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelZone に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelZone {
            get {
                return ResourceManager.GetString("LabelZone", resourceCulture);
            }
        }

        /// <summary>
        ///  LabelZoneSwitching に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LabelZoneSwitching {
            get {
                return ResourceManager.GetString("LabelZoneSwitching", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuAddDevice に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuAddDevice {
            get {
                return ResourceManager.GetString("MainMenuAddDevice", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuCopy に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuCopy {
            get {
                return ResourceManager.GetString("MainMenuCopy", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuDeleteUnit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuDeleteUnit {
            get {
                return ResourceManager.GetString("MainMenuDeleteUnit", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuDevice に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuDevice {
            get {
                return ResourceManager.GetString("MainMenuDevice", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuEdit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuEdit {
            get {
                return ResourceManager.GetString("MainMenuEdit", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuExit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuExit {
            get {
                return ResourceManager.GetString("MainMenuExit", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuFile に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuFile {
            get {
                return ResourceManager.GetString("MainMenuFile", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuFromComUnitLoad に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuFromComUnitLoad {
            get {
                return ResourceManager.GetString("MainMenuFromComUnitLoad", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuGoOnline に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuGoOnline {
            get {
                return ResourceManager.GetString("MainMenuGoOnline", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuHelp に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuHelp {
            get {
                return ResourceManager.GetString("MainMenuHelp", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuLanguage に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuLanguage {
            get {
                return ResourceManager.GetString("MainMenuLanguage", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuManual に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuManual {
            get {
                return ResourceManager.GetString("MainMenuManual", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuNewFile に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuNewFile {
            get {
                return ResourceManager.GetString("MainMenuNewFile", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuOpenFile に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuOpenFile {
            get {
                return ResourceManager.GetString("MainMenuOpenFile", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuOption に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuOption {
            get {
                return ResourceManager.GetString("MainMenuOption", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuPaste に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuPaste {
            get {
                return ResourceManager.GetString("MainMenuPaste", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuPasteSpecified に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuPasteSpecified {
            get {
                return ResourceManager.GetString("MainMenuPasteSpecified", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuSave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuSave {
            get {
                return ResourceManager.GetString("MainMenuSave", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuSaveAs に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuSaveAs {
            get {
                return ResourceManager.GetString("MainMenuSaveAs", resourceCulture);
            }
        }

        /// <summary>
        ///  MainMenuVersion に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MainMenuVersion {
            get {
                return ResourceManager.GetString("MainMenuVersion", resourceCulture);
            }
        }

        /// <summary>
        ///  MonitorGraphComError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorGraphComError {
            get {
                return ResourceManager.GetString("MonitorGraphComError", resourceCulture);
            }
        }

        /// <summary>
        ///  MonitorGraphMesureModeError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MonitorGraphMesureModeError {
            get {
                return ResourceManager.GetString("MonitorGraphMesureModeError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgAdjustmentRegistFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgAdjustmentRegistFailure {
            get {
                return ResourceManager.GetString("MsgAdjustmentRegistFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgAdjustmentRegistSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgAdjustmentRegistSuccess {
            get {
                return ResourceManager.GetString("MsgAdjustmentRegistSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgAdjustmentRegistration に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgAdjustmentRegistration {
            get {
                return ResourceManager.GetString("MsgAdjustmentRegistration", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgBankLoad に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgBankLoad {
            get {
                return ResourceManager.GetString("MsgBankLoad", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgBankSave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgBankSave {
            get {
                return ResourceManager.GetString("MsgBankSave", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgCalibrationDoing に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgCalibrationDoing {
            get {
                return ResourceManager.GetString("MsgCalibrationDoing", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgComErrorController に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgComErrorController {
            get {
                return ResourceManager.GetString("MsgComErrorController", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgComErrorSensor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgComErrorSensor {
            get {
                return ResourceManager.GetString("MsgComErrorSensor", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgConnectAsk に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectAsk {
            get {
                return ResourceManager.GetString("MsgConnectAsk", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgConnectComUnitTypeError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectComUnitTypeError {
            get {
                return ResourceManager.GetString("MsgConnectComUnitTypeError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgConnectConnectCountError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectConnectCountError {
            get {
                return ResourceManager.GetString("MsgConnectConnectCountError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgConnectControllerTypeError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectControllerTypeError {
            get {
                return ResourceManager.GetString("MsgConnectControllerTypeError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgConnectProductTypeError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectProductTypeError {
            get {
                return ResourceManager.GetString("MsgConnectProductTypeError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgConnectSendSetting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgConnectSendSetting {
            get {
                return ResourceManager.GetString("MsgConnectSendSetting", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgControllerDelete に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgControllerDelete {
            get {
                return ResourceManager.GetString("MsgControllerDelete", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgControllerDeleteParent に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgControllerDeleteParent {
            get {
                return ResourceManager.GetString("MsgControllerDeleteParent", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgControllerLabelInvalid に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgControllerLabelInvalid {
            get {
                return ResourceManager.GetString("MsgControllerLabelInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgDeleteComUnit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDeleteComUnit {
            get {
                return ResourceManager.GetString("MsgDeleteComUnit", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgDeletingComUnit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDeletingComUnit {
            get {
                return ResourceManager.GetString("MsgDeletingComUnit", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgDeviceLabelSave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDeviceLabelSave {
            get {
                return ResourceManager.GetString("MsgDeviceLabelSave", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgDialogError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDialogError {
            get {
                return ResourceManager.GetString("MsgDialogError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgDialogWriteLockPasswordInputMismatch に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgDialogWriteLockPasswordInputMismatch {
            get {
                return ResourceManager.GetString("MsgDialogWriteLockPasswordInputMismatch", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgExitOfflineEdit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgExitOfflineEdit {
            get {
                return ResourceManager.GetString("MsgExitOfflineEdit", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgExitOnlineEdit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgExitOnlineEdit {
            get {
                return ResourceManager.GetString("MsgExitOnlineEdit", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileLoadFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileLoadFailure {
            get {
                return ResourceManager.GetString("MsgFileLoadFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileMinorNewVersionMissing に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileMinorNewVersionMissing {
            get {
                return ResourceManager.GetString("MsgFileMinorNewVersionMissing", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileMinorOldVersionMissing に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileMinorOldVersionMissing {
            get {
                return ResourceManager.GetString("MsgFileMinorOldVersionMissing", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileNewVersionMissing に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileNewVersionMissing {
            get {
                return ResourceManager.GetString("MsgFileNewVersionMissing", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileOpenFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileOpenFailure {
            get {
                return ResourceManager.GetString("MsgFileOpenFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileSaveFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileSaveFailure {
            get {
                return ResourceManager.GetString("MsgFileSaveFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgFileTampering に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgFileTampering {
            get {
                return ResourceManager.GetString("MsgFileTampering", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgHLGSearchingComUnit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgHLGSearchingComUnit {
            get {
                return ResourceManager.GetString("MsgHLGSearchingComUnit", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgHLGSerialUnitSearch に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgHLGSerialUnitSearch {
            get {
                return ResourceManager.GetString("MsgHLGSerialUnitSearch", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgHLGSerialUnitSearchFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgHLGSerialUnitSearchFailure {
            get {
                return ResourceManager.GetString("MsgHLGSerialUnitSearchFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgHLGSerialUnitSearchSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgHLGSerialUnitSearchSuccess {
            get {
                return ResourceManager.GetString("MsgHLGSerialUnitSearchSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgHeadVersionOld に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgHeadVersionOld {
            get {
                return ResourceManager.GetString("MsgHeadVersionOld", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitController に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitController {
            get {
                return ResourceManager.GetString("MsgInitController", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitControllerSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitControllerSuccess {
            get {
                return ResourceManager.GetString("MsgInitControllerSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitSensor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitSensor {
            get {
                return ResourceManager.GetString("MsgInitSensor", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitSensorFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitSensorFailure {
            get {
                return ResourceManager.GetString("MsgInitSensorFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitSensorFileSave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitSensorFileSave {
            get {
                return ResourceManager.GetString("MsgInitSensorFileSave", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitSensorSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitSensorSuccess {
            get {
                return ResourceManager.GetString("MsgInitSensorSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgInitializingController に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgInitializingController {
            get {
                return ResourceManager.GetString("MsgInitializingController", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgLanguageChangeReboot に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgLanguageChangeReboot {
            get {
                return ResourceManager.GetString("MsgLanguageChangeReboot", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgLoggingBufferFull に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgLoggingBufferFull {
            get {
                return ResourceManager.GetString("MsgLoggingBufferFull", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgLoggingStopSave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgLoggingStopSave {
            get {
                return ResourceManager.GetString("MsgLoggingStopSave", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgManualNotExists に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgManualNotExists {
            get {
                return ResourceManager.GetString("MsgManualNotExists", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgMaxConnectCount に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgMaxConnectCount {
            get {
                return ResourceManager.GetString("MsgMaxConnectCount", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgMeasureGraphSamplingChange に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgMeasureGraphSamplingChange {
            get {
                return ResourceManager.GetString("MsgMeasureGraphSamplingChange", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOpticalAxisAdjustmentDoing に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOpticalAxisAdjustmentDoing {
            get {
                return ResourceManager.GetString("MsgOpticalAxisAdjustmentDoing", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOpticalAxisAdjustmentLeave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOpticalAxisAdjustmentLeave {
            get {
                return ResourceManager.GetString("MsgOpticalAxisAdjustmentLeave", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOpticalAxisAdjustmentStartFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOpticalAxisAdjustmentStartFailure {
            get {
                return ResourceManager.GetString("MsgOpticalAxisAdjustmentStartFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOptionCurrentPassInvalid に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOptionCurrentPassInvalid {
            get {
                return ResourceManager.GetString("MsgOptionCurrentPassInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOptionInputNewPasswordNotInput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOptionInputNewPasswordNotInput {
            get {
                return ResourceManager.GetString("MsgOptionInputNewPasswordNotInput", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOptionInputNewPasswordUnMatch に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOptionInputNewPasswordUnMatch {
            get {
                return ResourceManager.GetString("MsgOptionInputNewPasswordUnMatch", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOptionWriteLocked に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOptionWriteLocked {
            get {
                return ResourceManager.GetString("MsgOptionWriteLocked", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgOptionWriteUnLocked に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgOptionWriteUnLocked {
            get {
                return ResourceManager.GetString("MsgOptionWriteUnLocked", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPCEthernetSetting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPCEthernetSetting {
            get {
                return ResourceManager.GetString("MsgPCEthernetSetting", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPCEthernetSettingChanging に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPCEthernetSettingChanging {
            get {
                return ResourceManager.GetString("MsgPCEthernetSettingChanging", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPCEthernetSettingFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPCEthernetSettingFailure {
            get {
                return ResourceManager.GetString("MsgPCEthernetSettingFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPCEthernetSettingSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPCEthernetSettingSuccess {
            get {
                return ResourceManager.GetString("MsgPCEthernetSettingSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXTeachingEnter に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXTeachingEnter {
            get {
                return ResourceManager.GetString("MsgPXTeachingEnter", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXTeachingError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXTeachingError {
            get {
                return ResourceManager.GetString("MsgPXTeachingError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXTeachingFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXTeachingFailure {
            get {
                return ResourceManager.GetString("MsgPXTeachingFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXTeachingLeave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXTeachingLeave {
            get {
                return ResourceManager.GetString("MsgPXTeachingLeave", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXUserZoneSetEmpty に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXUserZoneSetEmpty {
            get {
                return ResourceManager.GetString("MsgPXUserZoneSetEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXUserZoneSetReference に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXUserZoneSetReference {
            get {
                return ResourceManager.GetString("MsgPXUserZoneSetReference", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPXUserZoneSetRegist に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPXUserZoneSetRegist {
            get {
                return ResourceManager.GetString("MsgPXUserZoneSetRegist", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPassInitInvalid に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPassInitInvalid {
            get {
                return ResourceManager.GetString("MsgPassInitInvalid", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPassInitNoInput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPassInitNoInput {
            get {
                return ResourceManager.GetString("MsgPassInitNoInput", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPassInitSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPassInitSuccess {
            get {
                return ResourceManager.GetString("MsgPassInitSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPasted に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPasted {
            get {
                return ResourceManager.GetString("MsgPasted", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgPasting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgPasting {
            get {
                return ResourceManager.GetString("MsgPasting", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgReadingSetting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgReadingSetting {
            get {
                return ResourceManager.GetString("MsgReadingSetting", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgRecvSetting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgRecvSetting {
            get {
                return ResourceManager.GetString("MsgRecvSetting", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgRestartSensor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgRestartSensor {
            get {
                return ResourceManager.GetString("MsgRestartSensor", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgRestartSensorSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgRestartSensorSuccess {
            get {
                return ResourceManager.GetString("MsgRestartSensorSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgRestartingController に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgRestartingController {
            get {
                return ResourceManager.GetString("MsgRestartingController", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgSearchingComUnit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSearchingComUnit {
            get {
                return ResourceManager.GetString("MsgSearchingComUnit", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgSendSettingHighLowValueError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSendSettingHighLowValueError {
            get {
                return ResourceManager.GetString("MsgSendSettingHighLowValueError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgSendSettingSelectController に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSendSettingSelectController {
            get {
                return ResourceManager.GetString("MsgSendSettingSelectController", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgSerialUnitSearch に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSerialUnitSearch {
            get {
                return ResourceManager.GetString("MsgSerialUnitSearch", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgSerialUnitSearchFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSerialUnitSearchFailure {
            get {
                return ResourceManager.GetString("MsgSerialUnitSearchFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgSerialUnitSearchSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgSerialUnitSearchSuccess {
            get {
                return ResourceManager.GetString("MsgSerialUnitSearchSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgUpdateMaintenanceInfo に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgUpdateMaintenanceInfo {
            get {
                return ResourceManager.GetString("MsgUpdateMaintenanceInfo", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgUpdateSensor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgUpdateSensor {
            get {
                return ResourceManager.GetString("MsgUpdateSensor", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgUpdateSensorFailure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgUpdateSensorFailure {
            get {
                return ResourceManager.GetString("MsgUpdateSensorFailure", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgUpdateSensorSuccess に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgUpdateSensorSuccess {
            get {
                return ResourceManager.GetString("MsgUpdateSensorSuccess", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgUpdatingSensor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgUpdatingSensor {
            get {
                return ResourceManager.GetString("MsgUpdatingSensor", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgWorkInsertDirectionGetError に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWorkInsertDirectionGetError {
            get {
                return ResourceManager.GetString("MsgWorkInsertDirectionGetError", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgWorkInsertDirectionMismatch に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWorkInsertDirectionMismatch {
            get {
                return ResourceManager.GetString("MsgWorkInsertDirectionMismatch", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgWriteBanParameterWarrning に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWriteBanParameterWarrning {
            get {
                return ResourceManager.GetString("MsgWriteBanParameterWarrning", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgWriteBanParameterWarrningWithSequence に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWriteBanParameterWarrningWithSequence {
            get {
                return ResourceManager.GetString("MsgWriteBanParameterWarrningWithSequence", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgWriteLock に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWriteLock {
            get {
                return ResourceManager.GetString("MsgWriteLock", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgWritingSetting に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgWritingSetting {
            get {
                return ResourceManager.GetString("MsgWritingSetting", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgZeroSetOff に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgZeroSetOff {
            get {
                return ResourceManager.GetString("MsgZeroSetOff", resourceCulture);
            }
        }

        /// <summary>
        ///  MsgZeroSetOn に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MsgZeroSetOn {
            get {
                return ResourceManager.GetString("MsgZeroSetOn", resourceCulture);
            }
        }

        /// <summary>
        ///  OfflineDeviceSelectDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OfflineDeviceSelectDialogTitle {
            get {
                return ResourceManager.GetString("OfflineDeviceSelectDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  OfflineDeviceSelectTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OfflineDeviceSelectTitle {
            get {
                return ResourceManager.GetString("OfflineDeviceSelectTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  OnlineDeviceSelectTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OnlineDeviceSelectTitle {
            get {
                return ResourceManager.GetString("OnlineDeviceSelectTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  OnlineNotFoundText に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OnlineNotFoundText {
            get {
                return ResourceManager.GetString("OnlineNotFoundText", resourceCulture);
            }
        }

        /// <summary>
        ///  OptionDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OptionDialogTitle {
            get {
                return ResourceManager.GetString("OptionDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputHeaderMeasure1 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputHeaderMeasure1 {
            get {
                return ResourceManager.GetString("OtherCSVOutputHeaderMeasure1", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputHeaderMeasure2 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputHeaderMeasure2 {
            get {
                return ResourceManager.GetString("OtherCSVOutputHeaderMeasure2", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputHeaderWave1 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputHeaderWave1 {
            get {
                return ResourceManager.GetString("OtherCSVOutputHeaderWave1", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputHeaderWave2 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputHeaderWave2 {
            get {
                return ResourceManager.GetString("OtherCSVOutputHeaderWave2", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputTitleMeasure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputTitleMeasure {
            get {
                return ResourceManager.GetString("OtherCSVOutputTitleMeasure", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputTitleMeasureSamplingCycle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputTitleMeasureSamplingCycle {
            get {
                return ResourceManager.GetString("OtherCSVOutputTitleMeasureSamplingCycle", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherCSVOutputTitleWave に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherCSVOutputTitleWave {
            get {
                return ResourceManager.GetString("OtherCSVOutputTitleWave", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherFileDialogBinaryFilter に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherFileDialogBinaryFilter {
            get {
                return ResourceManager.GetString("OtherFileDialogBinaryFilter", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherFileDialogCSVFilter に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherFileDialogCSVFilter {
            get {
                return ResourceManager.GetString("OtherFileDialogCSVFilter", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherFileDialogFilter に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherFileDialogFilter {
            get {
                return ResourceManager.GetString("OtherFileDialogFilter", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherHGPasteTarget に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherHGPasteTarget {
            get {
                return ResourceManager.GetString("OtherHGPasteTarget", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherLightReceivingWaveFormButtonContentCSVOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherLightReceivingWaveFormButtonContentCSVOutput {
            get {
                return ResourceManager.GetString("OtherLightReceivingWaveFormButtonContentCSVOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherLightReceivingWaveFormButtonContentImageOutput に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherLightReceivingWaveFormButtonContentImageOutput {
            get {
                return ResourceManager.GetString("OtherLightReceivingWaveFormButtonContentImageOutput", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherLightReceivingWaveFormYAxisTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherLightReceivingWaveFormYAxisTitle {
            get {
                return ResourceManager.GetString("OtherLightReceivingWaveFormYAxisTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherMainteCumulativeOperatingTimeController に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherMainteCumulativeOperatingTimeController {
            get {
                return ResourceManager.GetString("OtherMainteCumulativeOperatingTimeController", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherMainteCumulativeOperatingTimeHead に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherMainteCumulativeOperatingTimeHead {
            get {
                return ResourceManager.GetString("OtherMainteCumulativeOperatingTimeHead", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherMeasuredValueTimeLineSamplingCycle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherMeasuredValueTimeLineSamplingCycle {
            get {
                return ResourceManager.GetString("OtherMeasuredValueTimeLineSamplingCycle", resourceCulture);
            }
        }

        /// <summary>
        ///  OtherPXPasteTarget に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string OtherPXPasteTarget {
            get {
                return ResourceManager.GetString("OtherPXPasteTarget", resourceCulture);
            }
        }

        /// <summary>
        ///  PXControllerInfomationTabPageTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PXControllerInfomationTabPageTitle {
            get {
                return ResourceManager.GetString("PXControllerInfomationTabPageTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  PasswordInitDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PasswordInitDialogTitle {
            get {
                return ResourceManager.GetString("PasswordInitDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  PasswordInputDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string PasswordInputDialogTitle {
            get {
                return ResourceManager.GetString("PasswordInputDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  SelectAndPasteDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SelectAndPasteDialogTitle {
            get {
                return ResourceManager.GetString("SelectAndPasteDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  SensorInitializeButtonTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SensorInitializeButtonTitle {
            get {
                return ResourceManager.GetString("SensorInitializeButtonTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  SettingTabName に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingTabName {
            get {
                return ResourceManager.GetString("SettingTabName", resourceCulture);
            }
        }

        /// <summary>
        ///  SettingTabNameForIOLink に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingTabNameForIOLink {
            get {
                return ResourceManager.GetString("SettingTabNameForIOLink", resourceCulture);
            }
        }

        /// <summary>
        ///  StartupDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string StartupDialogTitle {
            get {
                return ResourceManager.GetString("StartupDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  TeachingDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TeachingDialogTitle {
            get {
                return ResourceManager.GetString("TeachingDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  Tools に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Tools {
            get {
                return ResourceManager.GetString("Tools", resourceCulture);
            }
        }

        /// <summary>
        ///  UnitSearchDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UnitSearchDialogTitle {
            get {
                return ResourceManager.GetString("UnitSearchDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  UserZoneDataDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string UserZoneDataDialogTitle {
            get {
                return ResourceManager.GetString("UserZoneDataDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  VersionInformationDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string VersionInformationDialogTitle {
            get {
                return ResourceManager.GetString("VersionInformationDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///  ZeroSetDialogTitle に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ZeroSetDialogTitle {
            get {
                return ResourceManager.GetString("ZeroSetDialogTitle", resourceCulture);
            }
        }
    }
}
