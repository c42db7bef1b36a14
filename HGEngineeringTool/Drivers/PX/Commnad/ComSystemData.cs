/*
 * Reads or writes a block of system data identified by a 16-bit start address and a 16-bit byte
 * size. Reads use address 0x1200 and send only the address and size. Writes use 0x2200 and send
 * the address, the size and the block. The block carries its own CRC in its last two bytes,
 * separate from the command CRC. GetData fills that CRC before sending, and SetData checks it on
 * the way back, replacing a failing block with zeros and setting IsCrcError.
 */
using System;
using Solriro.Drivers;
using ConetCommon.Utilities.Helpers;
using System.Linq;

namespace HGEngineeringTool.Drivers.PX.Commnad
{
    public class ComSystemData : CommandBase
    {
        const int StartAddressLength = 2;
        const int DataSizeLength = 2;
        const int CharacterCodeSize = 1;
        const int LabelStartAddress = 1;

        readonly ushort startAddress;
        readonly ushort dataSize;

        public byte[] Data { get; private set; }
        public bool IsCrcError { get; private set; }

        public ComSystemData(ushort address, ushort size)
        {
            FirstWordNo = 0x1200;
            CodeType = CommandCodeTypes.RD;
            ParameterSize = StartAddressLength + DataSizeLength;
            // The reply holds the 4 address and size bytes plus the block, so size 16 gives
            // ReceiveParameterSize 20.
            ReceiveParameterSize = ParameterSize + size;
            startAddress = address;
            dataSize = size;
        }

        public ComSystemData(ushort address, ushort size, byte[] data)
        {
            FirstWordNo = 0x2200;
            CodeType = CommandCodeTypes.WD;
            // ParameterSize follows data.Length, while the size word sent is the size argument;
            // the two are set independently.
            ParameterSize = StartAddressLength + DataSizeLength + data.Length;
            startAddress = address;
            dataSize = size;
            Data = data;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == CommandCodeTypes.RD)
            {
                byte[] rawData = new byte[dataSize];
                // The block starts at byte 12, after the 8 leading bytes and the 4 address and
                // size bytes. For size 16 it is bytes 12–27, and its CRC is computed over its
                // first 14 bytes and compared with its last 2.
                Buffer.BlockCopy(data, 12, rawData, 0, rawData.Length);
                byte[] receiveCrc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(rawData, 0, rawData.Length - 2, 0xffff);
                bool crcError = (receiveCrc[0] != rawData[rawData.Length - 2] || receiveCrc[1] != rawData[rawData.Length - 1]);

                // An all-zero block is accepted whatever its CRC bytes hold. Any other block is
                // kept only if its CRC matches.
                if (Enumerable.SequenceEqual(rawData, new byte[dataSize]) || !crcError)
                {
                    Data = rawData;
                    IsCrcError = false;
                }
                else
                {
                    // A failed check leaves Data as zeros of the requested size, not the received
                    // bytes.
                    Data = new byte[dataSize];
                    IsCrcError = true;
                }
            }

            return true;
        }

        public override byte[] GetData()
        {
            byte[] buffer = CreateCommandBuffer();
            byte[] startBytes = BitConverter.GetBytes(startAddress);
            byte[] sizeBytes = BitConverter.GetBytes(dataSize);
            buffer[0x08] = startBytes[0];
            buffer[0x09] = startBytes[1];
            buffer[0x0A] = sizeBytes[0];
            buffer[0x0B] = sizeBytes[1];

            if (CodeType == CommandCodeTypes.WD)
            {
                // Writes the block CRC into the last two bytes of Data itself. Data is the array
                // passed to the constructor, so the caller sees those two bytes change.
                byte[] dataCrc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(Data, 0, Data.Length - 2, 0xffff);
                Data[Data.Length - 2] = dataCrc[0];
                Data[Data.Length - 1] = dataCrc[1];
                Buffer.BlockCopy(Data, 0, buffer, 0x0C, Data.Length);
            }

            // The command CRC is computed after the block is copied in, so it covers the block and
            // the block's CRC.
            byte[] commandCrc = ConetCommon.Utilities.Helpers.CRCHelper.GetCRC(buffer, 0, buffer.Length - 2, 0xffff);
            buffer[0x08 + ParameterSize] = commandCrc[0];
            buffer[0x08 + ParameterSize + 1] = commandCrc[1];
            return buffer;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == CommandCodeTypes.RD)
            {
                // Reads take both the block and the error flag from ComObject.Instance without
                // running the CRC check.
                Data = ComObject.Instance.GetSystemData(serialNo, startAddress, dataSize);
                IsCrcError = ComObject.Instance.GetPXSystemDataCrcError(serialNo);
            }
            else
            {
                ComObject.Instance.SetSystemData(serialNo, startAddress, dataSize, Data);
            }
        }
    }
}
