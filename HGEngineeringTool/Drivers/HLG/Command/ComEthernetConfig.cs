/*
 * Reads or writes 13 holding registers starting at 190, which carry a port number and three IPv4
 * addresses: device address, subnet mask and default gateway. Addresses are kept as dotted
 * strings. SetData converts reply bytes into those strings and GetData converts them back into
 * bytes for the ForceMultipleRegisters form. DummyResponse fills fixed values for reads only;
 * simulated writes are not remembered, unlike the alarm commands.
 */
using ConetUtilityCS;
using System;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComEthernetConfig : CommandBase
    {
        public ComEthernetConfig()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 190;
            RegisterCount = 13;
        }

        /// <summary>
        /// The address strings are not checked here. GetData parses them, so a malformed address
        /// fails only when the frame is built.
        /// </summary>
        public ComEthernetConfig( ushort portNo, string ipAddress, string subnetMask, string defaultGateway )
        {
            CodeType = FunctionCodeTypes.ForceMultipleRegisters;
            StartAddres = 190;
            RegisterCount = 13;

            PortNo = portNo;
            IpAddress = ipAddress;
            SubnetMask = subnetMask;
            DefaultGateway = defaultGateway;
        }

        public ushort PortNo { get; private set; }
        public string IpAddress { get; private set; }
        public string SubnetMask { get; private set; }
        public string DefaultGateway { get; private set; }

        public override bool SetData( byte[] data )
        {
            switch ( CodeType )
            {
                case FunctionCodeTypes.ReadHoldingRegister:
                    byte[] port = new byte[2];
                    port[0] = data[3];
                    port[1] = data[4];
                    if ( BitConverter.IsLittleEndian )
                    {
                        Array.Reverse( port );
                    }
                    PortNo = BitConverter.ToUInt16( port, 0 );

                    byte[] ipAddress = new byte[4];
                    for ( int index = 0; index < 4; index++ )
                    {
                        ipAddress[index] = data[5 + index];
                    }
                    IpAddress = string.Join( ".", ipAddress );

                    byte[] subnetMask = new byte[4];
                    for ( int index = 0; index < 4; index++ )
                    {
                        subnetMask[index] = data[9 + index];
                    }
                    SubnetMask = string.Join( ".", subnetMask );

                    byte[] defaultGateway = new byte[4];
                    for ( int index = 0; index < 4; index++ )
                    {
                        defaultGateway[index] = data[13 + index];
                    }
                    DefaultGateway = string.Join( ".", defaultGateway );
                    break;
            }
            return true;
        }

        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();
            switch ( CodeType )
            {
                case FunctionCodeTypes.ForceMultipleRegisters:
                    SetRegister( buffer, 0, PortNo );
                    // Each address is split on '.' and every piece goes through byte.Parse. A
                    // piece that is not numeric or lies outside 0-255 throws, and fewer than four
                    // pieces make the copy loops index past the array. Pieces beyond four are
                    // ignored. Because both transports call GetData inside their try block, such
                    // an exception ends up as the Exception result.
                    var ipAddress = IpAddress.Split( '.' ).Select( x => byte.Parse( x ) ).ToArray();
                    var subnetMask = SubnetMask.Split( '.' ).Select( x => byte.Parse( x ) ).ToArray();
                    var defaultGateway = DefaultGateway.Split( '.' ).Select( x => byte.Parse( x ) ).ToArray();
                    for ( int index = 0; index < 4; index++ )
                    {
                        // The octets follow the port: IP at 9-12, mask at 13-16, gateway at 17-20.
                        buffer[9 + index] = ipAddress[index];
                    }
                    for ( int index = 0; index < 4; index++ )
                    {
                        buffer[13 + index] = subnetMask[index];
                    }
                    for ( int index = 0; index < 4; index++ )
                    {
                        buffer[17 + index] = defaultGateway[index];
                    }
                    break;
            }
            return buffer;
        }

        public override void DummyResponse(string serialNo)
        {
            switch ( CodeType )
            {
                // The fixed values are returned for every serial number.
                case FunctionCodeTypes.ReadHoldingRegister:
                    IpAddress = "192.168.1.5";
                    SubnetMask = "255.255.255.0";
                    DefaultGateway = "192.168.1.3";
                    PortNo = 49152;
                    break;
            }
        }
    }
}
