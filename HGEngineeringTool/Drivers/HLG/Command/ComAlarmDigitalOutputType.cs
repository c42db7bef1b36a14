/*
 * Reads or writes holding register 170 as an AlarmDigitalOutputTypes value, with the same shape as
 * the other single-register commands. The parameterless constructor reads and the typed
 * constructor writes with PresetSingleRegister. SetData decodes read replies into Type and GetData
 * places Type into write frames. DummyResponse keeps a static per-serial-number table so simulated
 * reads return earlier simulated writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComAlarmDigitalOutputType : CommandBase
    {

        public ComAlarmDigitalOutputType()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 170;
            RegisterCount = 1;
        }

        public ComAlarmDigitalOutputType( AlarmDigitalOutputTypes type )
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 170;
            RegisterCount = 1;

            Type = type;
        }

        public AlarmDigitalOutputTypes Type { get; private set; }

        /// <summary>
        /// The register is taken big-endian from bytes 3 and 4, read as a signed 16-bit number and
        /// cast to the enum. Enum casts do not validate, so a number with no named member is kept
        /// as that raw value.
        /// </summary>
        public override bool SetData( byte[] data )
        {
            switch ( CodeType )
            {
                case FunctionCodeTypes.ReadHoldingRegister:
                    byte[] bytes = new byte[2];
                    bytes[0] = data[3];
                    bytes[1] = data[4];
                    if ( BitConverter.IsLittleEndian )
                    {
                        Array.Reverse( bytes );
                    }
                    Type = (AlarmDigitalOutputTypes)BitConverter.ToInt16( bytes, 0 );

                    break;
            }

            return true;
        }

        public override byte[] GetData()
        {
            var bytes = CreateCommandBuffer();
            switch ( CodeType )
            {
                case FunctionCodeTypes.PresetSingleRegister:
                    // The enum's underlying number is written as the register value.
                    SetRegister( bytes, 0, (int)Type );
                    break;
            }
            return bytes;
        }

        /// <summary>
        /// A simulated read seeds Hold for an unseen serial number and then returns the stored
        /// value. Other code types store the current Type, overwriting any earlier entry.
        /// </summary>
        public override void DummyResponse(string serialNo)
        {
            switch ( CodeType )
            {
                case FunctionCodeTypes.ReadHoldingRegister:
                    if ( !mockAlarmDigitalOutputTypes.ContainsKey( serialNo ) )
                    {
                        mockAlarmDigitalOutputTypes.Add( serialNo, AlarmDigitalOutputTypes.Hold );
                    }
                    Type = mockAlarmDigitalOutputTypes[serialNo];
                    break;
                default:
                    if ( !mockAlarmDigitalOutputTypes.ContainsKey( serialNo ) )
                    {
                        mockAlarmDigitalOutputTypes.Add( serialNo, Type );
                    }
                    else
                    {
                        mockAlarmDigitalOutputTypes[serialNo] = Type;
                    }
                    break;
            }
        }

        private static Dictionary<string, AlarmDigitalOutputTypes> mockAlarmDigitalOutputTypes = new Dictionary<string, AlarmDigitalOutputTypes>();
    }
}
