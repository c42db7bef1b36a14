// Stand-in for the outside IODD reader (TEConcept.IOLink.dll): the IODD data types that the
// tool reads from an IODD XML file (IO-Link Device Description, xsi:type BooleanT, IntegerT ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD.Datatypes
{
    /// <summary>IODDの値（SingleValue）</summary>
    [Serializable]
    public class SingleValue_t
    {
        public string Value { get; set; }
        public TextRef_t Name { get; set; }
    }

    /// <summary>IODDの値範囲（ValueRange）</summary>
    [Serializable]
    public class ValueRange_t
    {
        public string LowerValue { get; set; }
        public string UpperValue { get; set; }
    }

    /// <summary>表示形式（displayFormat="Dec.2" など）</summary>
    [Serializable]
    public class DisplayFormat_t
    {
        public string Format { get; set; }
        public int DecimalPrecision { get; set; }

        internal static DisplayFormat_t Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            var dot = text.IndexOf('.');
            return new DisplayFormat_t { Format = text, DecimalPrecision = dot < 0 ? 0 : int.Parse(text.Substring(dot + 1)) };
        }
    }

    /// <summary>データ型の基底（Datatype / SimpleDatatype 要素）</summary>
    [Serializable]
    public abstract class Datatype_t
    {
        public string TypeName { get; set; }
        public int BitLength { get; set; }
        public List<SingleValue_t> SingleValues { get; } = new List<SingleValue_t>();
        public List<ValueRange_t> ValueRanges { get; } = new List<ValueRange_t>();

        public List<SingleValue_t> GetSingleValues() { return SingleValues; }
        public List<ValueRange_t> GetValueRanges() { return ValueRanges; }

        public override string ToString() { return BitLength > 0 ? $"{TypeName}({BitLength})" : TypeName; }

        /// <summary>xsi:type 付きの要素からデータ型を作る</summary>
        internal static Datatype_t Read(XElement e, IOLinkDeviceDescription_t.Reader r)
        {
            var type = (string)e.Attribute(IOLinkDeviceDescription_t.Xsi + "type");
            Datatype_t dt;
            switch (type)
            {
                case "BooleanT": dt = new Boolean_t { BitLength = 1 }; break;
                case "IntegerT": dt = new Integer_t(); break;
                case "UIntegerT": dt = new UInteger_t(); break;
                case "Float32T": dt = new Float32_t { BitLength = 32 }; break;
                case "StringT": dt = new Types.Datatypes.String_t { FixedLength = (int)e.Attribute("fixedLength"), BitLength = 8 * (int)e.Attribute("fixedLength"), Encoding = (string)e.Attribute("encoding") }; break;
                case "OctetStringT": dt = new Types.Datatypes.OctetString_t { FixedLength = (int)e.Attribute("fixedLength") }; break;
                case "TimeT": dt = new Types.Datatypes.Time_t { BitLength = 64 }; break;
                case "TimeSpanT": dt = new Types.Datatypes.TimeSpan_t { BitLength = 64 }; break;
                case "RecordT":
                    var record = new Record_t();
                    foreach (var item in e.Elements(r.Ns + "RecordItem"))
                    {
                        record.RecordItems.Add(new RecordItem_t
                        {
                            Subindex = (byte)(int)item.Attribute("subindex"),
                            BitOffset = (ushort)(int)item.Attribute("bitOffset"),
                            Name = r.Text(item.Element(r.Ns + "Name")),
                            SimpleDatatype = r.DatatypeOf(item),
                        });
                    }
                    dt = record;
                    break;
                case "ArrayT":
                    var array = new Types.Datatypes.Array_t();
                    var simple = r.DatatypeOf(e);
                    for (int i = 1; i <= (int)e.Attribute("count"); i++)
                    {
                        array.Items.Add(new ArrayItem_t { Subindex = (byte)i, SimpleDatatype = simple });
                    }
                    dt = array;
                    break;
                default:
                    throw new FormatException("Unknown IODD datatype: " + type);
            }
            dt.TypeName = type;
            if (e.Attribute("bitLength") != null) dt.BitLength = (int)e.Attribute("bitLength");
            foreach (var sv in e.Elements(r.Ns + "SingleValue"))
            {
                dt.SingleValues.Add(new SingleValue_t { Value = (string)sv.Attribute("value"), Name = r.Text(sv.Element(r.Ns + "Name")) });
            }
            foreach (var vr in e.Elements(r.Ns + "ValueRange"))
            {
                dt.ValueRanges.Add(new ValueRange_t { LowerValue = (string)vr.Attribute("lowerValue"), UpperValue = (string)vr.Attribute("upperValue") });
            }
            return dt;
        }
    }

    [Serializable] public class Boolean_t : Datatype_t { }
    [Serializable] public class Integer_t : Datatype_t { }
    [Serializable] public class UInteger_t : Datatype_t { }
    [Serializable] public class Float32_t : Datatype_t { }

    /// <summary>RecordT の要素</summary>
    [Serializable]
    public class RecordItem_t
    {
        public byte Subindex { get; set; }
        public ushort BitOffset { get; set; }
        public TextRef_t Name { get; set; }
        public Datatype_t SimpleDatatype { get; set; }
    }

    /// <summary>ArrayT の要素</summary>
    [Serializable]
    public class ArrayItem_t
    {
        public byte Subindex { get; set; }
        public Datatype_t SimpleDatatype { get; set; }
    }

    [Serializable]
    public class Record_t : Datatype_t
    {
        public List<RecordItem_t> RecordItems { get; } = new List<RecordItem_t>();
    }
}

namespace TEConcept.IOLink.IODD.Types
{
    /// <summary>
    /// The tool names these data types as Datatypes.X; a namespace cannot be reached that way,
    /// so they are nested in this class.
    /// </summary>
    public static class Datatypes
    {
        [Serializable]
        public class Array_t : IODD.Datatypes.Datatype_t
        {
            public List<IODD.Datatypes.ArrayItem_t> Items { get; } = new List<IODD.Datatypes.ArrayItem_t>();
        }

        [Serializable]
        public class String_t : IODD.Datatypes.Datatype_t
        {
            public int FixedLength { get; set; }
            public string Encoding { get; set; }
        }

        [Serializable]
        public class OctetString_t : IODD.Datatypes.Datatype_t
        {
            public int FixedLength { get; set; }
        }

        [Serializable] public class Time_t : IODD.Datatypes.Datatype_t { }
        [Serializable] public class TimeSpan_t : IODD.Datatypes.Datatype_t { }
    }
}
