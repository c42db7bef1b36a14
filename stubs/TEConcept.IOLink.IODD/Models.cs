// Stand-in for the outside IODD reader (TEConcept.IOLink.dll): the menu models built from the
// UserInterface part of an IODD XML file (menus, variables, record items, buttons).
using System;
using System.Collections.Generic;
using System.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Models
{
    /// <summary>アクセス権</summary>
    public enum AccessRights
    {
        ro,
        wo,
        rw,
    }

    /// <summary>表示形式を持つモデル</summary>
    public interface IDisplayFormat
    {
        string GetUnit();
        DisplayFormat_t GetDisplayFormat();
        double GetGradient();
    }

    /// <summary>メニュー項目の表示属性（VariableRef / RecordItemRef の属性）</summary>
    [Serializable]
    public class MenuItemFormat
    {
        public DisplayFormat_t DisplayFormat { get; set; }
        public double Gradient { get; set; }
        public string Unit { get; set; }
        public string AccessRightRestriction { get; set; }
    }

    /// <summary>モデルの基底</summary>
    [Serializable]
    public abstract class AbstractModelBase_t : ITreeElement
    {
        protected AbstractModelBase_t(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string GetName() { return Name; }

        public virtual List<AbstractModelBase_t> Childs() { return new List<AbstractModelBase_t>(); }
    }

    /// <summary>メニュー</summary>
    [Serializable]
    public class MenuModel_t : AbstractModelBase_t
    {
        public MenuModel_t(string name, Condition_t condition) : base(name)
        {
            Condition = condition;
        }

        public Condition_t Condition { get; }

        public List<AbstractModelBase_t> Children { get; } = new List<AbstractModelBase_t>();

        public override List<AbstractModelBase_t> Childs() { return Children; }
    }

    /// <summary>役割メニューの最上位（IdentificationMenu, ParameterMenu ...）</summary>
    [Serializable]
    public class TopLevelMenuModel_t : AbstractModelBase_t
    {
        public TopLevelMenuModel_t(string kind, MenuModel_t menu) : base(menu.GetName())
        {
            Kind = kind;
            MenuModel = menu;
        }

        public string Kind { get; }

        public MenuModel_t MenuModel { get; }

        public override List<AbstractModelBase_t> Childs() { return MenuModel.Childs(); }
    }

    /// <summary>ボタン（VariableRef の Button）</summary>
    [Serializable]
    public class ButtonModel_t : AbstractModelBase_t
    {
        public ButtonModel_t(string name, ushort index, byte subindex, string buttonValue) : base(name)
        {
            Index = index;
            Subindex = subindex;
            ButtonValue = buttonValue;
        }

        public ushort Index { get; }
        public byte Subindex { get; }
        public string ButtonValue { get; }
    }

    /// <summary>パラメータの基底</summary>
    [Serializable]
    public abstract class AbstractParameterBase_t : AbstractModelBase_t, IDisplayFormat
    {
        private readonly MenuItemFormat format;

        protected AbstractParameterBase_t(string name, Variable_t variable, byte subindex, MenuItemFormat format) : base(name)
        {
            Variable = variable;
            Index = variable.Index;
            Subindex = subindex;
            this.format = format;
        }

        public Variable_t Variable { get; }
        public ushort Index { get; }
        public byte Subindex { get; }

        public abstract Datatype_t GetDatatype();

        /// <summary>現在値（IODDの既定値）</summary>
        public abstract string GetValue();

        public AccessRights GetAccessRights()
        {
            return (AccessRights)Enum.Parse(typeof(AccessRights), format.AccessRightRestriction ?? Variable.AccessRights);
        }

        public bool CanWrite() { return GetAccessRights() != AccessRights.ro; }

        public string GetTypeInfo() { return GetDatatype()?.ToString(); }

        /// <summary>値の名前があれば名前、なければ表示形式で整えた値</summary>
        public string GetFormattedValue()
        {
            var value = GetValue();
            var single = GetDatatype()?.GetSingleValues().FirstOrDefault(x => x.Value == value);
            if (single?.Name != null) return single.Name.Value;
            if (format.DisplayFormat != null && double.TryParse(value, out var number))
            {
                return (number * format.Gradient).ToString("F" + format.DisplayFormat.DecimalPrecision);
            }
            return value;
        }

        public string GetUnit() { return format.Unit; }
        public DisplayFormat_t GetDisplayFormat() { return format.DisplayFormat; }
        public double GetGradient() { return format.Gradient; }
    }

    /// <summary>変数（VariableRef）</summary>
    [Serializable]
    public class VariableModel_t : AbstractParameterBase_t
    {
        public VariableModel_t(Variable_t variable, MenuItemFormat format)
            : base(variable.Name?.Value ?? variable.Id, variable, 0, format) { }

        public override Datatype_t GetDatatype() { return Variable.Datatype; }
        public override string GetValue() { return Variable.DefaultValue ?? string.Empty; }
    }

    /// <summary>レコードの要素（RecordItemRef）</summary>
    [Serializable]
    public class RecordItemModel_t : AbstractParameterBase_t
    {
        public RecordItemModel_t(Variable_t variable, byte subindex, MenuItemFormat format)
            : base(Item(variable, subindex).Name?.Value ?? variable.Id, variable, subindex, format) { }

        private static RecordItem_t Item(Variable_t variable, byte subindex)
        {
            return ((Record_t)variable.Datatype).RecordItems.First(x => x.Subindex == subindex);
        }

        public override Datatype_t GetDatatype() { return Item(Variable, Subindex).SimpleDatatype; }

        public override string GetValue()
        {
            return Variable.RecordItemDefaults.TryGetValue(Subindex, out var value) ? value : string.Empty;
        }
    }

    /// <summary>配列の要素（ArrayT の RecordItemRef）</summary>
    [Serializable]
    public class ArrayItemModel_t : AbstractParameterBase_t
    {
        public ArrayItemModel_t(Variable_t variable, byte subindex, MenuItemFormat format)
            : base((variable.Name?.Value ?? variable.Id) + "[" + subindex + "]", variable, subindex, format) { }

        public override Datatype_t GetDatatype()
        {
            return ((Types.Datatypes.Array_t)Variable.Datatype).Items.First(x => x.Subindex == Subindex).SimpleDatatype;
        }

        public override string GetValue()
        {
            return Variable.RecordItemDefaults.TryGetValue(Subindex, out var value) ? value : string.Empty;
        }
    }
}
