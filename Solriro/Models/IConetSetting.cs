/*
 * Declares the settings contract: reading and writing all settings or one bank, and copying and
 * pasting through an untyped object. CanCopy and CanPaste report whether that is possible,
 * possible after conversion or impossible, and reads and writes report success as bool.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Conet.Utilities;

namespace Solriro.Models
{
    public interface ISetting
    {
        bool ReadSettings();
        bool WriteSettings();

        bool ReadBank(BankNumbers number);
        bool WriteBank(BankNumbers number);

        CopyStatus CanCopy();
        object Copy();

        PasteStatus CanPaste(object sourceObject);
        bool Paste(object sourceObject);
        bool SelectPaste(object sourceObject, List<Enum> pasteList);
    }
    public enum CopyStatus
    {
        Possibility,
        ConvertPossibility,
        Impossible,
        Possible = Possibility
    }
    public enum PasteStatus
    {
        Possibility,
        ConvertPossibility,
        Impossible,
        Possible = Possibility,
        Disabled = Impossible
    }
    public enum BankNumbers : byte
    {
        /// <summary>
        /// BankFullInitialized shares Bank0's value 0, so a ReadBank or WriteBank call cannot tell
        /// the two apart; only the display-name key differs.
        /// </summary>
        [ConetEnumDisplayName("EnumBankNumbersBank0")] Bank0 = 0,
        [ConetEnumDisplayName("EnumBankNumbersBank1")] Bank1 = 1,
        [ConetEnumDisplayName("EnumBankNumbersBank2")] Bank2 = 2,
        [ConetEnumDisplayName("EnumBankNumbersBank3")] Bank3 = 3,
        /// <summary>
        /// HLG's fully initialized preset, offered in bank 0's place.
        /// </summary>
        [ConetEnumDisplayName("EnumBankNumbersBankFullInitialized")] BankFullInitialized = Bank0,
    }

}
