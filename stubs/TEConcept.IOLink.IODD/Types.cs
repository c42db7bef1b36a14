// Stand-in for the outside IODD reader (TEConcept.IOLink.dll): the device description that it
// reads from an IODD XML file (IO-Link Device Description), with the members the tool calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Models;

namespace TEConcept.IOLink.IODD
{
    /// <summary>メニューの利用者（IODDの ObserverRoleMenuSet / MaintenanceRoleMenuSet / SpecialistRoleMenuSet）</summary>
    public enum UserRole
    {
        Operator,
        Maintenance,
        Specialist,
    }

    /// <summary>子要素を持つモデル</summary>
    public interface ITreeElement
    {
        List<AbstractModelBase_t> Childs();
    }
}

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>IODDのバージョン</summary>
    public enum IODDVersion
    {
        V1_0_1,
        V1_1,
    }

    /// <summary>文言（textId を ExternalTextCollection で引いた値）</summary>
    [Serializable]
    public class TextRef_t
    {
        public string TextId { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class DocumentInfo_t
    {
        public string Version { get; set; }
        public DateTime ReleaseDate { get; set; }
    }

    [Serializable]
    public class DeviceVariant_t
    {
        public string ProductId { get; set; }
        public string DeviceIcon { get; set; }
        public string DeviceSymbol { get; set; }
        public TextRef_t Name { get; set; }
        public TextRef_t Description { get; set; }
    }

    [Serializable]
    public class DeviceVariantCollection_t
    {
        public List<DeviceVariant_t> DeviceVariants { get; } = new List<DeviceVariant_t>();
    }

    [Serializable]
    public class DeviceIdentity_t
    {
        public ushort VendorId { get; set; }
        public uint DeviceId { get; set; }
        public string VendorName { get; set; }
        public TextRef_t VendorText { get; set; }
        public TextRef_t VendorUrl { get; set; }
        public string VendorLogo { get; set; }
        public DeviceVariantCollection_t DeviceVariantCollection { get; set; }
    }

    /// <summary>通信の基本情報（PhysicalLayer）</summary>
    [Serializable]
    public class DeviceBasicInfo_t
    {
        public string Bitrate { get; set; }
        public int MinCycleTime { get; set; }
        public DeviceVariantCollection_t DeviceVariantCollection { get; set; }
    }

    /// <summary>ProcessDataIn / ProcessDataOut</summary>
    [Serializable]
    public class ProcessDataInOut_t
    {
        public string Id { get; set; }
        public int BitLength { get; set; }
        public TextRef_t Name { get; set; }
        public Datatype_t Datatype { get; set; }
    }

    [Serializable]
    public class ProcessData_t
    {
        public ProcessDataInOut_t ProcessDataIn { get; set; }
        public ProcessDataInOut_t ProcessDataOut { get; set; }
    }

    [Serializable]
    public class ProcessDataCollection_t
    {
        public List<ProcessData_t> Items { get; } = new List<ProcessData_t>();

        /// <summary>プロセスデータインのバイト数（最初の定義）</summary>
        public int GetProcessDataInLength()
        {
            var pd = Items.FirstOrDefault(x => x.ProcessDataIn != null);
            return pd == null ? 0 : (pd.ProcessDataIn.BitLength + 7) / 8;
        }

        /// <summary>プロセスデータアウトのバイト数（最初の定義）</summary>
        public int GetProcessDataOutLength()
        {
            var pd = Items.FirstOrDefault(x => x.ProcessDataOut != null);
            return pd == null ? 0 : (pd.ProcessDataOut.BitLength + 7) / 8;
        }
    }

    [Serializable]
    public class Event_t
    {
        public ushort Code { get; set; }
        public string Type { get; set; }
        public TextRef_t Name { get; set; }
    }

    /// <summary>IODDの Variable（index と既定値とデータ型）</summary>
    [Serializable]
    public class Variable_t
    {
        public string Id { get; set; }
        public ushort Index { get; set; }
        public string AccessRights { get; set; }
        public string DefaultValue { get; set; }
        public TextRef_t Name { get; set; }
        public Datatype_t Datatype { get; set; }
        public Dictionary<byte, string> RecordItemDefaults { get; } = new Dictionary<byte, string>();
    }

    /// <summary>メニューの表示条件</summary>
    [Serializable]
    public class Condition_t
    {
        public Variable_t Variable { get; set; }
        public RecordItem_t RecordItem { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// IODD XML から読み込んだデバイス記述
    /// </summary>
    [Serializable]
    public class IOLinkDeviceDescription_t
    {
        internal static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        public DocumentInfo_t DocumentInfo { get; private set; }
        public DeviceIdentity_t DeviceIdentity { get; private set; }
        public DeviceBasicInfo_t DeviceBasicInfo { get; private set; }
        public ProcessDataCollection_t ProcessDataCollection { get; } = new ProcessDataCollection_t();
        public List<Event_t> Events { get; } = new List<Event_t>();
        public List<Variable_t> Variables { get; } = new List<Variable_t>();

        /// <summary>役割ごとのメニュー（役割 → 上位メニュー種別と Menu の組）</summary>
        private readonly Dictionary<UserRole, List<KeyValuePair<string, MenuModel_t>>> roleMenus = new Dictionary<UserRole, List<KeyValuePair<string, MenuModel_t>>>();

        /// <summary>
        /// IODDファイルを読み込む
        /// </summary>
        /// <param name="path">IODD XML ファイル</param>
        /// <param name="language">文言の言語（null は PrimaryLanguage）</param>
        public static IOLinkDeviceDescription_t Load(string path, string language = null)
        {
            return new Reader(XDocument.Load(path), language).Read();
        }

        /// <summary>イベントコードからイベントを取得する（未定義は null）</summary>
        public Event_t GetEvent(ushort code)
        {
            return Events.FirstOrDefault(x => x.Code == code);
        }

        /// <summary>役割のメニューを作る</summary>
        public IEnumerable<TopLevelMenuModel_t> BuildMenuRole(UserRole role)
        {
            if (!roleMenus.TryGetValue(role, out var menus)) yield break;
            foreach (var menu in menus)
            {
                yield return new TopLevelMenuModel_t(menu.Key, menu.Value);
            }
        }

        /// <summary>XML の読み取り</summary>
        internal class Reader
        {
            private readonly XElement root;
            private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
            private readonly Dictionary<string, XElement> datatypes = new Dictionary<string, XElement>();
            private readonly Dictionary<string, XElement> menus = new Dictionary<string, XElement>();
            private readonly IOLinkDeviceDescription_t result = new IOLinkDeviceDescription_t();

            internal XNamespace Ns { get; }

            internal Reader(XDocument doc, string language)
            {
                root = doc.Root;
                Ns = root.Name.Namespace;
                var xtc = root.Element(Ns + "ExternalTextCollection");
                var lang = xtc.Elements(Ns + "Language").FirstOrDefault(x => (string)x.Attribute(XNamespace.Xml + "lang") == language);
                foreach (var set in new[] { xtc.Element(Ns + "PrimaryLanguage"), lang })
                {
                    foreach (var t in set?.Elements(Ns + "Text") ?? Enumerable.Empty<XElement>())
                    {
                        texts[(string)t.Attribute("id")] = (string)t.Attribute("value");
                    }
                }
            }

            internal TextRef_t Text(XElement e)
            {
                var id = (string)e?.Attribute("textId");
                if (id == null) return null;
                texts.TryGetValue(id, out var value);
                return new TextRef_t { TextId = id, Value = value };
            }

            /// <summary>子の Datatype / SimpleDatatype / DatatypeRef からデータ型を作る</summary>
            internal Datatype_t DatatypeOf(XElement owner)
            {
                var e = owner.Element(Ns + "Datatype") ?? owner.Element(Ns + "SimpleDatatype");
                if (e == null)
                {
                    var reference = owner.Element(Ns + "DatatypeRef");
                    if (reference == null) return null;
                    e = datatypes[(string)reference.Attribute("datatypeId")];
                }
                return Datatype_t.Read(e, this);
            }

            internal IOLinkDeviceDescription_t Read()
            {
                var doc = root.Element(Ns + "DocumentInfo");
                result.DocumentInfo = new DocumentInfo_t
                {
                    Version = (string)doc.Attribute("version"),
                    ReleaseDate = DateTime.Parse((string)doc.Attribute("releaseDate"), CultureInfo.InvariantCulture),
                };

                var body = root.Element(Ns + "ProfileBody");
                var identity = body.Element(Ns + "DeviceIdentity");
                var variants = new DeviceVariantCollection_t();
                foreach (var v in identity.Element(Ns + "DeviceVariantCollection").Elements(Ns + "DeviceVariant"))
                {
                    variants.DeviceVariants.Add(new DeviceVariant_t
                    {
                        ProductId = (string)v.Attribute("productId"),
                        DeviceIcon = (string)v.Attribute("deviceIcon"),
                        DeviceSymbol = (string)v.Attribute("deviceSymbol"),
                        Name = Text(v.Element(Ns + "Name")),
                        Description = Text(v.Element(Ns + "Description")),
                    });
                }
                result.DeviceIdentity = new DeviceIdentity_t
                {
                    VendorId = (ushort)(int)identity.Attribute("vendorId"),
                    DeviceId = (uint)identity.Attribute("deviceId"),
                    VendorName = (string)identity.Attribute("vendorName"),
                    VendorText = Text(identity.Element(Ns + "VendorText")),
                    VendorUrl = Text(identity.Element(Ns + "VendorUrl")),
                    VendorLogo = (string)identity.Element(Ns + "VendorLogo")?.Attribute("name"),
                    DeviceVariantCollection = variants,
                };
                var physical = root.Descendants(Ns + "PhysicalLayer").FirstOrDefault();
                result.DeviceBasicInfo = new DeviceBasicInfo_t
                {
                    Bitrate = (string)physical?.Attribute("bitrate"),
                    MinCycleTime = (int?)physical?.Attribute("minCycleTime") ?? 0,
                    DeviceVariantCollection = variants,
                };

                var function = body.Element(Ns + "DeviceFunction");
                foreach (var d in function.Element(Ns + "DatatypeCollection")?.Elements(Ns + "Datatype") ?? Enumerable.Empty<XElement>())
                {
                    datatypes[(string)d.Attribute("id")] = d;
                }
                foreach (var v in function.Element(Ns + "VariableCollection")?.Elements(Ns + "Variable") ?? Enumerable.Empty<XElement>())
                {
                    var variable = new Variable_t
                    {
                        Id = (string)v.Attribute("id"),
                        Index = (ushort)(int)v.Attribute("index"),
                        AccessRights = (string)v.Attribute("accessRights"),
                        DefaultValue = (string)v.Attribute("defaultValue"),
                        Name = Text(v.Element(Ns + "Name")),
                        Datatype = DatatypeOf(v),
                    };
                    foreach (var info in v.Elements(Ns + "RecordItemInfo"))
                    {
                        variable.RecordItemDefaults[(byte)(int)info.Attribute("subindex")] = (string)info.Attribute("defaultValue");
                    }
                    result.Variables.Add(variable);
                }
                foreach (var pd in function.Element(Ns + "ProcessDataCollection")?.Elements(Ns + "ProcessData") ?? Enumerable.Empty<XElement>())
                {
                    result.ProcessDataCollection.Items.Add(new ProcessData_t
                    {
                        ProcessDataIn = ReadProcessData(pd.Element(Ns + "ProcessDataIn")),
                        ProcessDataOut = ReadProcessData(pd.Element(Ns + "ProcessDataOut")),
                    });
                }
                foreach (var ev in function.Element(Ns + "EventCollection")?.Elements(Ns + "Event") ?? Enumerable.Empty<XElement>())
                {
                    result.Events.Add(new Event_t { Code = (ushort)(int)ev.Attribute("code"), Type = (string)ev.Attribute("type"), Name = Text(ev.Element(Ns + "Name")) });
                }

                var ui = function.Element(Ns + "UserInterface");
                foreach (var m in ui?.Element(Ns + "MenuCollection")?.Elements(Ns + "Menu") ?? Enumerable.Empty<XElement>())
                {
                    menus[(string)m.Attribute("id")] = m;
                }
                var roleSets = new Dictionary<UserRole, string>
                {
                    { UserRole.Operator, "ObserverRoleMenuSet" },
                    { UserRole.Maintenance, "MaintenanceRoleMenuSet" },
                    { UserRole.Specialist, "SpecialistRoleMenuSet" },
                };
                foreach (var role in roleSets)
                {
                    var set = ui?.Element(Ns + role.Value);
                    if (set == null) continue;
                    result.roleMenus[role.Key] = set.Elements()
                        .Select(x => new KeyValuePair<string, MenuModel_t>(x.Name.LocalName, ReadMenu((string)x.Attribute("menuId"), null)))
                        .ToList();
                }
                return result;
            }

            private ProcessDataInOut_t ReadProcessData(XElement e)
            {
                if (e == null) return null;
                return new ProcessDataInOut_t
                {
                    Id = (string)e.Attribute("id"),
                    BitLength = (int)e.Attribute("bitLength"),
                    Name = Text(e.Element(Ns + "Name")),
                    Datatype = DatatypeOf(e),
                };
            }

            /// <summary>Menu 要素からメニューモデルを作る</summary>
            private MenuModel_t ReadMenu(string menuId, XElement condition)
            {
                var menu = menus[menuId];
                var model = new MenuModel_t(Text(menu.Element(Ns + "Name"))?.Value ?? menuId, ReadCondition(condition));
                foreach (var item in menu.Elements())
                {
                    var variable = result.Variables.FirstOrDefault(x => x.Id == (string)item.Attribute("variableId"));
                    switch (item.Name.LocalName)
                    {
                        case "MenuRef":
                            model.Children.Add(ReadMenu((string)item.Attribute("menuId"), item.Element(Ns + "Condition")));
                            break;
                        // 標準変数など記述にない変数への参照は表示しない
                        case "VariableRef" when variable != null:
                            var buttons = item.Elements(Ns + "Button").ToList();
                            if (buttons.Count > 0)
                            {
                                buttons.ForEach(b => model.Children.Add(new ButtonModel_t(Text(b.Element(Ns + "Description"))?.Value ?? (string)b.Attribute("buttonValue"), variable.Index, 0, (string)b.Attribute("buttonValue"))));
                            }
                            else
                            {
                                model.Children.Add(new VariableModel_t(variable, Format(item)));
                            }
                            break;
                        case "RecordItemRef" when variable != null:
                            var subindex = (byte)(int)item.Attribute("subindex");
                            if (variable.Datatype is Types.Datatypes.Array_t)
                                model.Children.Add(new ArrayItemModel_t(variable, subindex, Format(item)));
                            else
                                model.Children.Add(new RecordItemModel_t(variable, subindex, Format(item)));
                            break;
                    }
                }
                return model;
            }

            private MenuItemFormat Format(XElement item)
            {
                return new MenuItemFormat
                {
                    DisplayFormat = DisplayFormat_t.Parse((string)item.Attribute("displayFormat")),
                    Gradient = (double?)item.Attribute("gradient") ?? 1.0,
                    Unit = (string)item.Attribute("unitCode") ?? string.Empty,
                    AccessRightRestriction = (string)item.Attribute("accessRightRestriction"),
                };
            }

            private Condition_t ReadCondition(XElement e)
            {
                if (e == null) return null;
                var variable = result.Variables.First(x => x.Id == (string)e.Attribute("variableId"));
                var subindex = (int?)e.Attribute("subindex");
                return new Condition_t
                {
                    Variable = variable,
                    RecordItem = subindex == null ? null : (variable.Datatype as Record_t)?.RecordItems.FirstOrDefault(x => x.Subindex == subindex),
                    Value = (string)e.Attribute("value"),
                };
            }
        }
    }
}
