/*
 * Reads or writes one holding register at address 171 that holds an alarm delay count. The
 * parameterless constructor builds a read request and the ushort constructor builds a
 * single-register write. A transport sends the frame from GetData and passes the reply to SetData,
 * which fills Count only for reads. DummyResponse skips the device and serves or stores values in
 * a static table keyed by serial number, shared by all instances.
 */
using ConetUtilityCS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComAlarmDelayCount : CommandBase
    {
        public ComAlarmDelayCount()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 171;
            RegisterCount = 1;
        }

        public ComAlarmDelayCount( ushort count )
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 171;
            RegisterCount = 1;

            Count = count;
        }

        public ushort Count { get; private set; }

        /// <summary>
        /// The register value sits big-endian in bytes 3 and 4, after the unit, function and
        /// byte-count bytes. The bytes are reversed on little-endian hosts, so 0x00 0x0A becomes
        /// 10. Write replies are accepted without parsing.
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
                    Count = BitConverter.ToUInt16( bytes, 0 );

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
                    SetRegister( bytes, 0, Count );
                    break;
            }
            return bytes;
        }

        /// <summary>
        /// A simulated read returns the stored value for this serial number and seeds 8 on first
        /// use. Any other code type saves Count, so a later simulated read sees the last simulated
        /// write.
        /// </summary>
        public override void DummyResponse(string serialNo)
        {
            switch ( CodeType )
            {
                case FunctionCodeTypes.ReadHoldingRegister:
                    if ( !mockAlarmDelayCount.ContainsKey( serialNo ) )
                    {
                        mockAlarmDelayCount.Add( serialNo, 8 );
                    }
                    Count = mockAlarmDelayCount[serialNo];
                    break;
                default:
                    if ( !mockAlarmDelayCount.ContainsKey( serialNo ) )
                    {
                        mockAlarmDelayCount.Add( serialNo, Count );
                    }
                    else
                    {
                        mockAlarmDelayCount[serialNo] = Count;
                    }
                    break;
            }
        }

        private static Dictionary<string, ushort> mockAlarmDelayCount = new Dictionary<string, ushort>();
    }
}
