/*
 * Property-grid entry of the menu kind, which carries no value: it passes null to the base and
 * only sets its data type. Clone builds a copy through the protected copy constructor.
 */
using System;
using System.Windows;
using System.Runtime.Serialization;

namespace CommonUI.UserControls.PropertyGrid
{
	[DataContractAttribute(IsReference = true)] // シリアライズするときに同じオブジェクトを複数参照するケースでエラーになるので防止。
	[Serializable]
	public class PropertyGridItemMenu : PropertyGridItemBase // メニュー
	{
        public PropertyGridItemMenu( string id, string name ) : base( id, name, null )
        {
            DataType = DataTypes.Menu;
        }

        protected PropertyGridItemMenu( PropertyGridItemMenu source ) : base( source )
        {
            DataType = DataTypes.Menu;
        }

        public override object Clone()
        {
            return new PropertyGridItemMenu( this );
        }
    }
}
