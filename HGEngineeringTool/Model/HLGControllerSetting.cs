/*
 * Holds controller settings as a plain object marked for both runtime and data-contract
 * serialization. The first block of members has explicit defaults, and the later members start at
 * their type defaults. IsReference makes the serializer keep object identity, so an instance
 * referenced twice is written once.
 */
using System;
using System.Runtime.Serialization;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.ViewModel.Pages;

namespace HGEngineeringTool.Model
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class HLGControllerSetting
    {
        #region HLG2 Setting

        /// <summary>
        /// The data-contract serializer does not run constructors or property initializers when
        /// reading, so these defaults apply only to newly constructed objects, not to members
        /// missing from stored data.
        /// </summary>
        [DataMember]
        public double Span { get; set; } = 10000.0;
        [DataMember]
        public double ThresholdA { get; set; } = 1.0;
        [DataMember]
        public double ThresholdB { get; set; } = 1.0;
        [DataMember]
        public double Hysteresis { get; set; } = 1.0;
        [DataMember]
        public bool IsAlarmDelay { get; set; } = true;
        [DataMember]
        public ushort AlarmDelayCount { get; set; } = 8;
        [DataMember]
        public HLGDigitTypes PanelDisplay { get; set; } = HLGDigitTypes.Digit3;
        [DataMember]
        public ushort OrganicElExtinctionTime { get; set; } = 30;
        [DataMember]
        public LuminanceModes OrganicElExtinctionluminance { get; set; } = LuminanceModes.Mid;
            

        public HLGControllerSetting(HLG2RangeTypes type)
        {
            
            InitValue();
        }

        /// <summary>
        /// These members have no initializers, so each starts at its type default: enums at their
        /// zero value, numbers at 0 and flags at false.
        /// </summary>
        [DataMember]
        public ShutterValueLevels ShutterValue { get; set; }
        [DataMember]
        public SamplingCycleModes SamplingCycle { get; set; }
        [DataMember]
        public AverageTimes ResponseSpeed { get; set; }
        [DataMember]
        public MeasuredModes MeasureMode { get; set; }
        [DataMember]
        public TimingModes TimingMode { get; set; }
        [DataMember]
        public bool PreSet { get; set; }
        [DataMember]
        public double OffSet { get; set; }
        [DataMember]
        public double ZeroSet { get; set; }
        [DataMember]
        public OffDelayLevels OffDelay { get; set; }
        [DataMember]
        public AlarmDigitalOutputTypes AlarmDigitalOutputType { get; set; }
        [DataMember]
        public bool IsEcoMode { get; set; }
        [DataMember]
        public bool IsReverse { get; set; }
        [DataMember]
        public bool IsLaserStop { get; set; }

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        [DataMember]
        public HLG2BankSetting BankSetting { get; set; }

        private void InitValue()
        {
        }

        #endregion
    }
}
