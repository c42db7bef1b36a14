/*
 * Property-grid entry whose value is picked from a fixed list of named values, each shown by its
 * Name. SelectedItem is worked out from DisplayValue rather than stored, and copies made by Clone
 * share the source's item list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CommonUI.UserControls.PropertyGrid
{
	[DataContractAttribute(IsReference = true)] // シリアライズするときに同じオブジェクトを複数参照するケースでエラーになるので防止。
	[Serializable]
	public class PropertyGridItemEnum<T> : PropertyGridItemBase
	{
		[Serializable]
		public struct TComboBoxItem
		{
			public TComboBoxItem( string name, T value )
			{
				Name = name;
				Value = value;
			}

			[DataMember]
			public string Name { get; private set; }
			[DataMember]
			public T Value { get; private set; }

			public override string ToString()
			{
				return Name;
			}
		}

		[DataMember]
		public List<TComboBoxItem> Items { get; private set; }

		public TComboBoxItem SelectedItem
		{
			get
			{
				// Compares string forms, so DisplayValue need not be of type T; with no match this
				// returns the default struct, whose Name is null.
				return Items.FirstOrDefault( item => ( item.Value.ToString() == DisplayValue.ToString() ) );
			}

			set
			{
				DisplayValue = value.Value;

				OnPropertyChanged( () => SelectedItem );
			}
		}
		
		public PropertyGridItemEnum( string id, string name, T value, List<TComboBoxItem> comboBoxItems ) : base( id, name, value )
		{ 
			DataType = DataTypes.Enum;

			Items = comboBoxItems;
		}

        protected PropertyGridItemEnum( PropertyGridItemEnum<T> source ) : base( source )
        {
            DataType = DataTypes.Enum;

            Items = source.Items;
        }

        public override object Clone()
        {
            return new PropertyGridItemEnum<T>( this );
        }
    }
}
