using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    /// <summary>
    /// 受光量波形 コマンド
    /// 512セルの波形を120セルずつ5ブロックで読み出します。最後のブロックは残り32セルとピーク値、ピークセルです。
    /// 1ブロックの応答(6 + 3 + 240バイト)がHLGModbusTcpCommの256バイトの受信に収まる大きさです。
    /// </summary>
    public class ComReceivedWave : CommandBase
    {
        /// <summary>
        /// 波形の先頭レジスタ
        /// </summary>
        public const int WaveStartAddress = 1000;
        /// <summary>
        /// 波形のセル数
        /// </summary>
        public const int CellCount = 512;
        /// <summary>
        /// 1ブロックのセル数
        /// </summary>
        public const int BlockCellCount = 120;
        /// <summary>
        /// 最後のブロック番号
        /// </summary>
        public const int LastBlock = 4;

        /// <summary>
        /// ブロック番号(0-4)
        /// </summary>
        private readonly int block;

        /// <summary>
        /// 受光量波形 コマンドを作成する
        /// </summary>
        /// <param name="block">ブロック番号(0-4)</param>
        public ComReceivedWave(int block)
        {
            this.block = block;
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = WaveStartAddress + block * BlockCellCount;
            // The last block holds the remaining 32 cells, then the peak value and the peak cell.
            RegisterCount = block < LastBlock ? BlockCellCount : CellCount - LastBlock * BlockCellCount + 2;
        }

        /// <summary>
        /// このブロックの各セルの受光量
        /// </summary>
        public IEnumerable<double> ReceivedWave { get; private set; } = new double[0];

        /// <summary>
        /// ピーク値（最後のブロックのみ）
        /// </summary>
        public double Peek { get; private set; }

        /// <summary>
        /// ピークセル（最後のブロックのみ、範囲外はピークなし）
        /// </summary>
        public int PeekCell { get; private set; } = -1;

        /// <summary>
        /// ダミー波形のパターン（0:正常 1:光軸マイナス 2:光軸プラス 3:受光量過多 4:受光量不足）
        /// </summary>
        public int DummyWavePattern { get; private set; }

        /// <summary>
        /// 設定値を指定されているデータをセットする
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>true:成功 / false:失敗</returns>
        public override bool SetData(byte[] data)
        {
            var registers = new int[RegisterCount];
            for (int i = 0; i < RegisterCount; i++)
            {
                // Each register is big-endian from data[3].
                registers[i] = (short)((data[3 + i * 2] << 8) | data[4 + i * 2]);
            }

            if (block < LastBlock)
            {
                ReceivedWave = registers.Select(v => (double)(ushort)v).ToArray();
            }
            else
            {
                ReceivedWave = registers.Take(RegisterCount - 2).Select(v => (double)(ushort)v).ToArray();
                Peek = (ushort)registers[RegisterCount - 2];
                // Read as signed, so "no peak" (0xFFFF) becomes -1.
                PeekCell = registers[RegisterCount - 1];
            }

            return true;
        }

        /// <summary>
        /// 送信データを取得する
        /// </summary>
        /// <returns>送信データ</returns>
        public override byte[] GetData()
        {
            return CreateCommandBuffer();
        }

        /// <summary>
        /// ダミーのレスポンスを返す
        /// </summary>
        /// <param name="serialNo">シリアル番号</param>
        public override void DummyResponse(string serialNo)
        {
            // The simulated pattern changes every 10 seconds, so all five blocks of one read
            // normally share it.
            DummyWavePattern = DateTime.Now.Second / 10 % 5;

            double center = 300;
            double height = 700;
            switch (DummyWavePattern)
            {
                case 1:
                    center = 60;
                    break;
                case 2:
                    center = 480;
                    break;
                case 3:
                    height = 1000;
                    break;
                case 4:
                    height = 200;
                    break;
            }

            var wave = Enumerable.Range(0, CellCount)
                .Select(x => Math.Round(height * Math.Exp(-Math.Pow((x - center) / 40.0, 2))))
                .ToArray();

            ReceivedWave = wave.Skip(block * BlockCellCount).Take(block < LastBlock ? BlockCellCount : RegisterCount - 2).ToArray();
            if (block == LastBlock)
            {
                Peek = wave.Max();
                PeekCell = Array.IndexOf(wave, Peek);
            }
        }
    }
}
