using System;
using System.Text;

namespace HGEngineeringTool.Drivers.HGT.Command
{
    /// <summary>
    /// 波形読み出しコマンド
    /// 256点の波形を128点（64レジスタ、1レジスタに2点）ずつ2ブロックで読み出します。
    /// 受光量波形はレジスタ3000～3127、基準波形は3128～3255です。
    /// </summary>
    [Serializable]
    public class ComReceivedWave : CommandBase
    {
        /// <summary>
        /// 波形の点数
        /// </summary>
        public const int PointCount = 256;

        /// <summary>
        /// 1ブロックの点数
        /// </summary>
        public const int BlockPointCount = 128;

        /// <summary>
        /// ブロック番号(0-1)
        /// </summary>
        private readonly int block;

        #region Implementation of Command Property

        /// <summary>
        /// 対象の波形（基準波形、それ以外は受光量波形）
        /// </summary>
        public WaveTypes TargetWave { get; }

        /// <summary>
        /// このブロックの各点の受光量
        /// </summary>
        public byte[] Wave { get; private set; } = new byte[0];

        #endregion

        /// <summary>
        /// 波形読み出しコマンド生成
        /// </summary>
        /// <param name="targetWave">対象の波形</param>
        /// <param name="block">ブロック番号(0-1)</param>
        public ComReceivedWave(WaveTypes targetWave, int block)
        {
            this.block = block;
            TargetWave = targetWave;
            // 64 words do not fit the normal MEWTOCOL frame, so the extension header is used.
            Header = HeaderTypes.Extension;
            CommandDataCode = DataCodeTypes.Data;
            RegisterCount = BlockPointCount / 2;
            StartAddres = (targetWave == WaveTypes.ReferenceWave ? 3128 : 3000) + block * RegisterCount;
            FirstWordNo = StartAddres;
            LastWordNo = StartAddres + RegisterCount - 1;
        }

        #region Implementation of Command

        protected override FunctionCodeTypes CodeType => FunctionCodeTypes.ReadHoldingRegister;

        public override bool SetDataSection(byte[] data)
        {
            // Each register holds two points, the earlier one in its high byte, so the reply bytes
            // are the points in order.
            Wave = data;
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

            // A word is sent low byte first, so the pair of point 2n comes after that of point
            // 2n + 1.
            Wave = new byte[BlockPointCount];
            for (var i = 0; i < BlockPointCount; i++)
            {
                Wave[i] = Convert.ToByte(Encoding.ASCII.GetString(data, ResponseDataIndex + (i ^ 1) * 2, 2), 16);
            }

            return true;
        }

        /// <summary>
        /// 模擬ユニットの波形：受光量200の中で、受光量波形の96～159点だけワークが光を遮る
        /// </summary>
        public override void DummyResponse()
        {
            Wave = new byte[BlockPointCount];
            for (var i = 0; i < BlockPointCount; i++)
            {
                var point = block * BlockPointCount + i;
                Wave[i] = (byte)(TargetWave != WaveTypes.ReferenceWave && point >= 96 && point < 160 ? 20 : 200);
            }
        }

        #endregion
    }
}
