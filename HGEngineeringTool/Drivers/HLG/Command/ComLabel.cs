/*
 * Reads or writes a device label as text. SetData uses the leading code byte of the reply to pick
 * a text encoding and decodes the rest. GetData encodes the label as UTF-8 for a multiple-register
 * write. The simulated reply ignores the serial number and takes one label from
 * ComObject.Instance.
 */
using Solriro.Drivers;
using Solriro.Drivers.Conet;
using Solriro.Types;
using ConetCommon.Utilities.Helpers;
using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// Label block of 62 registers at 260. The payload is one character-code byte followed by
    /// LabelByteSize bytes of text.
    /// </summary>
    public class ComLabel : CommandBase
    {
        public string Label { get; set; }
        public int LabelByteSize { get { return 123; } }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComLabel()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 260;
            RegisterCount = 62;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="label"></param>
        public ComLabel(string label)
        {
            CodeType = FunctionCodeTypes.ForceMultipleRegisters;
            StartAddres = 260;
            RegisterCount = 62;
            Label = label;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                // The bytes from data[3] onward, past unit id, function code and byte count, are
                // 124 bytes: the code byte and then 123 text bytes.
                var receiveData = new byte[LabelByteSize + 1];
                for (int i = 0; i < LabelByteSize + 1; i++)
                {
                    receiveData[i] = data[0 + 2 + i + 1];
                }

                // Trailing NUL padding is trimmed, so the padding after a short label is dropped.
                var label = ConetCommandConverter.GetEncoding((ConetEnums.CharacterCodes)receiveData[0]).GetString(receiveData, 1, LabelByteSize).TrimEnd('\0');
                
                Label = label;
            }

            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();

            if (CodeType == FunctionCodeTypes.ForceMultipleRegisters)
            {
                var bytes = ByteHelper.FillNullGetBytes(Encoding.UTF8, Label, LabelByteSize);
                var labelDatas = new byte[LabelByteSize + 1];
                // SetData passes this same leading byte to GetEncoding when the label is read
                // back.
                labelDatas[0] = 2;
                // The encoded bytes must fit in the 123 bytes after the code byte, or BlockCopy
                // throws.
                Buffer.BlockCopy(bytes, 0, labelDatas, 1, bytes.Length);

                // Copies 124 bytes from result[7], after the byte count, in the order SetData reads.
                for (int i = 0; i < LabelByteSize + 1; i++)
                {
                    result[0 + 7 + i] = labelDatas[i];
                }
            }

            return result;
        }

        public override void DummyResponse()
        {
            Label = ComObject.Instance.GetHLG2Label();
        }
    }
}
