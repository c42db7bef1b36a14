/*
 * Reads the edge list of the received-light wave in one block of eleven registers: a count, then
 * up to ten point numbers. Two response paths fill the same Edges array. SetDataSection decodes a
 * binary data section, and SetData decodes a text response after the base class has accepted it.
 * Both paths clamp the count to MaxEdgeCount. DummyResponse gives fixed edges for the mock unit.
 */
using System;
using System.Linq;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 受光量波形のエッジ読み出しコマンド
    /// レジスタ3256がエッジ数、3257～3266が各エッジの点番号（0-255）です。
    /// </summary>
    [Serializable]
    public class ComReceivedWaveEdge : CommandBase
    {
        /// <summary>
        /// エッジの最大数
        /// </summary>
        public const int MaxEdgeCount = 10;

        #region Implementation of Command Property

        /// <summary>
        /// 各エッジの点番号
        /// </summary>
        public int[] Edges { get; private set; } = new int[0];

        #endregion

        /// <summary>
        /// 受光量波形のエッジ読み出しコマンド生成
        /// </summary>
        public ComReceivedWaveEdge()
        {
            Header = HeaderTypes.Normal;
            CommandDataCode = DataCodeTypes.Data;
            FirstWordNo = 3256;
            // With MaxEdgeCount 10 the block spans registers 3256 to 3266, which is the eleven
            // registers RegisterCount names.
            LastWordNo = 3256 + MaxEdgeCount;
            StartAddres = 3256;
            RegisterCount = 1 + MaxEdgeCount;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.ReadHoldingRegister;

        public override bool SetDataSection(byte[] data)
        {
            // Registers come high byte first: the count, then the edges.
            Edges = Enumerable.Range(1, Math.Min(data[0] << 8 | data[1], MaxEdgeCount)).Select(i => data[i * 2] << 8 | data[i * 2 + 1]).ToArray();
            return true;
        }

        public override byte[] GetData()
        {
            var bBuffer = CreateCommandBuffer(0);
            WriteFotter(ref bBuffer);

            return bBuffer;
        }

        public override bool SetData(byte[] data)
        {
            if (!base.SetData(data))
                return false;

            // Four characters a word, the low byte's pair first.
            Func<int, int> word = i => Convert.ToInt32(Encoding.ASCII.GetString(data, ResponseDataIndex + i * 4 + 2, 2) + Encoding.ASCII.GetString(data, ResponseDataIndex + i * 4, 2), 16);
            // Word 0 is the count. Range starts at 1, so the edges are words 1 to count, and never
            // more than MaxEdgeCount of them.
            Edges = Enumerable.Range(1, Math.Min(word(0), MaxEdgeCount)).Select(word).ToArray();
            return true;
        }

        /// <summary>
        /// 模擬ユニットのエッジ：ワークの両端
        /// </summary>
        public override void DummyResponse()
        {
            Edges = new[] { 96, 160 };
        }

        #endregion
    }
}
