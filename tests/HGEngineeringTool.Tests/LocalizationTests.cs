/*
 * Checks the menu languages in two ways. A theory sets both the resource culture and the UI thread
 * culture to one LCID, then compares three sample texts: one from the program's Resources and two
 * enum labels from Solriro. A fact walks three resource managers and requires every neutral key to
 * have a non-empty text in each non-English language or one of its parent cultures. The theory
 * restores both cultures in finally, so later tests see the default texts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using ConetCommon.Utilities.Attributes;
using HGEngineeringTool.Properties;
using HGEngineeringTool.ViewModel.Pages;
using Solriro.Models;
using Solriro.Types;
using Xunit;

namespace HGEngineeringTool.Tests
{
    /// <summary>
    /// Each language of the Language menu (the LCID App start applies) finds its texts in the
    /// satellite resources of the program and of Solriro; English is the neutral text.
    /// </summary>
    public class LocalizationTests
    {
        [Theory]
        [InlineData(ConetEnums.LCIDTypes.Japanese, "設定", "ゾーン1", "バンク1")]
        [InlineData(ConetEnums.LCIDTypes.English, "Settings", "Zone 1", "Bank 1")]
        [InlineData(ConetEnums.LCIDTypes.SimpliedChinese, "设置", "区域 1", "存储区 1")]
        [InlineData(ConetEnums.LCIDTypes.Zh_TW, "設定", "區域 1", "儲存區 1")]
        [InlineData(ConetEnums.LCIDTypes.Korean, "설정", "존 1", "뱅크 1")]
        public void MenuLanguageShowsItsTexts(ConetEnums.LCIDTypes lcid, string settingTab, string zone, string bank)
        {
            // The enum value is cast to its LCID number to find the culture.
            var culture = CultureInfo.GetCultureInfo((int)lcid);
            var before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Both are set, since the texts come by two routes: the generated Resources
                // properties and the enum label attribute.
                Resources.Culture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                Assert.Equal(settingTab, Resources.SettingTabName);
                Assert.Equal(zone, EnumDisplayNameBaseAttribute.GetLabel(ZoneTypes.Zone1));
                Assert.Equal(bank, EnumDisplayNameBaseAttribute.GetLabel(BankNumbers.Bank1));
            }
            finally
            {
                // Null returns the generated Resources class to the thread's UI culture.
                Resources.Culture = null;
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        [Fact]
        public void EveryNeutralKeyHasATextInEachOtherMenuLanguage()
        {
            var managers = new[]
            {
                Resources.ResourceManager,
                new ResourceManager("HGEngineeringTool.Properties.StringTable", typeof(Resources).Assembly),
                new ResourceManager("Solriro.Properties.Resources", typeof(BankNumbers).Assembly),
            };
            // English is left out because it is the neutral text that every key already has.
            var languages = new[] { ConetEnums.LCIDTypes.Japanese, ConetEnums.LCIDTypes.SimpliedChinese, ConetEnums.LCIDTypes.Zh_TW, ConetEnums.LCIDTypes.Korean };
            foreach (var rm in managers)
            {
                foreach (var lcid in languages)
                {
                    // The resources of the culture and of its parents short of the neutral ones
                    var own = new List<ResourceSet>();
                    // Walks from the specific culture through each parent and stops before the
                    // invariant one, so a text held only at a parent level still counts.
                    for (var c = CultureInfo.GetCultureInfo((int)lcid); !c.Equals(CultureInfo.InvariantCulture); c = c.Parent)
                    {
                        // createIfNotExists true loads the satellite set, and tryParents false
                        // keeps each set to its own culture. A missing culture therefore gives
                        // null instead of the neutral fallback, which would let every check pass.
                        own.Add(rm.GetResourceSet(c, true, false));
                    }

                    // The invariant set holds the neutral keys, which are the ones each language
                    // must cover.
                    foreach (DictionaryEntry entry in rm.GetResourceSet(CultureInfo.InvariantCulture, true, false))
                    {
                        // The message names the resource base, key and language that lack a text.
                        Assert.True(own.Any(s => s != null && !string.IsNullOrEmpty(s.GetString((string)entry.Key))), $"{rm.BaseName} {entry.Key} {lcid}");
                    }
                }
            }
        }
    }
}
