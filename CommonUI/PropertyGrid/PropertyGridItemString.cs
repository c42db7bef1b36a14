/*
 * Property-grid entry holding a string value; both the public constructor and the copy constructor
 * set the data type to String, and Clone returns a copy made through the copy constructor.
 */
using System;
using System.Runtime.Serialization;

namespace CommonUI.UserControls.PropertyGrid
{
	[DataContractAttribute(IsReference = true)] // シリアライズするときに同じオブジェクトを複数参照するケースでエラーになるので防止。
	[Serializable]
	public class PropertyGridItemString : PropertyGridItemBase // 文字列
	{
        public PropertyGridItemString(string id, string name, string value) : base(id, name, value)
        {
            DataType = DataTypes.String;
        }

        protected PropertyGridItemString( PropertyGridItemString source ) : base( source )
        {
            DataType = DataTypes.String;
        }

        public override object Clone()
        {
            return new PropertyGridItemString( this );
        }
    }
}
