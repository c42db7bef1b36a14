/*
 * Reads or writes the bank number held in holding register 220. The parameterless constructor
 * builds a read request, and SetData decodes the reply into BankNumber. The other constructor
 * builds a single-register write, and GetData fills it with the number. DummyResponse stands in
 * for the device. It keeps one bank per serial number in a static table shared by every instance,
 * so a simulated write is seen by a later simulated read.
 */
using Solriro.Drivers;
using Solriro.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HGEngineeringTool.Drivers.HLG.Command
{
    public class ComBankSetting : CommandBase
    {
        private static Dictionary<string, BankNumbers> mockBankNumbers = new Dictionary<string, BankNumbers>();
        public BankNumbers BankNumber { get; private set; }

        /// <summary>
        /// 読み取り専用的な初期化
        /// </summary>
        public ComBankSetting()
        {
            CodeType = FunctionCodeTypes.ReadHoldingRegister;
            StartAddres = 220;
            RegisterCount = 1;
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        /// <param name="number"></param>
        public ComBankSetting(BankNumbers number)
        {
            CodeType = FunctionCodeTypes.PresetSingleRegister;
            StartAddres = 220;
            RegisterCount = 1;
            BankNumber = number;
        }

        public override bool SetData(byte[] data)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                var receiveData = new byte[2];
                // The reply carries unit id, function code and byte count before the data, so
                // data[3] and data[4] are the register's high and low bytes.
                receiveData[0] = data[3];
                receiveData[1] = data[4];

                if (BitConverter.IsLittleEndian)
                    Array.Reverse(receiveData);

                // The cast to byte keeps only the low 8 bits of the register, so a register of
                // 0x0102 gives bank 2.
                BankNumber = (BankNumbers)(byte)BitConverter.ToInt16(receiveData, 0);
            }
            return true;
        }

        public override byte[] GetData()
        {
            var result = CreateCommandBuffer();

            if (CodeType == FunctionCodeTypes.PresetSingleRegister)
            {
                SetRegister(result, 0, (int)BankNumber);
            }

            return result;
        }

        public override void DummyResponse(string serialNo)
        {
            if (CodeType == FunctionCodeTypes.ReadHoldingRegister)
            {
                // A serial number that is read before any write is seeded with bank 0 and keeps it
                // until a simulated write replaces it.
                if (!mockBankNumbers.ContainsKey(serialNo))
                {
                    mockBankNumbers.Add(serialNo, (BankNumbers)0);
                }
                BankNumber = mockBankNumbers[serialNo];
            }
            else
            {
                if (!mockBankNumbers.ContainsKey(serialNo))
                {
                    mockBankNumbers.Add(serialNo, BankNumber);
                }
                else
                {
                    mockBankNumbers[serialNo] = BankNumber;
                }
            }
        }
    }
}
