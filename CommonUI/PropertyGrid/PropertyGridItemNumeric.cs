/*
 * Property-grid entry for a number of type T, with a unit, a count of decimal places, a scale
 * factor and lower and upper limits. DisplayValue holds the raw value, while NumericValue,
 * MinValue and MaxValue give it multiplied by Gradient.
 */
using System;
using System.Runtime.Serialization;

namespace CommonUI.UserControls.PropertyGrid
{
	[DataContractAttribute ( IsReference = true )] // シリアライズするときに同じオブジェクトを複数参照するケースでエラーになるので防止。
	[Serializable]
	public class PropertyGridItemNumeric<T> : PropertyGridItemBase
	{
		[DataMember] public T[] Limits { get; private set; } = new T[ 2 ];
		[DataMember] public double Gradient { get; private set; } = 1.0;

		public PropertyGridItemNumeric( string id, string name, T value, string unit, int decimalPlaces, double gradient, T[] limits )
			: base ( id, name, value )
		{
			DataType = DataTypes.Numeric;

			DecimalPlaces = decimalPlaces;
			// A zero or negative gradient is ignored and the default of 1.0 kept, which also keeps
			// the division in the NumericValue setter away from zero.
			if ( gradient > 0 ) { Gradient = gradient; }
			Limits = limits;

			if ( !string.IsNullOrEmpty ( unit ) )
			{
				// With unit "mm", a name "Width" becomes "Width[mm]" and Unit becomes "[mm]".
				Name = Name + "[" + unit + "]";
				Unit = "[" + unit + "]";
			}
		}

        protected PropertyGridItemNumeric( PropertyGridItemNumeric<T> source ) : base( source )
        {
            DataType = DataTypes.Numeric;

            DecimalPlaces = source.DecimalPlaces;
            Gradient = source.Gradient;
            Limits = source.Limits;
            Unit = source.Unit;
        }

        public double NumericValue
        {
            get
            {
                return Convert.ToDouble(DisplayValue) * Gradient;
            }

            set
            {
                // Inverse of the getter: with Gradient 0.1, entering 2.5 stores about 25 as a
                // double.
                DisplayValue = (value / Gradient);

                OnPropertyChanged(() => NumericValue);
            }
        }

        [DataMember]
        public string Unit { get; private set; }

        public double MinValue => Convert.ToDouble(Limits[0]) * Gradient;

        public double MaxValue => Convert.ToDouble(Limits[1]) * Gradient;

        [DataMember]
        public int DecimalPlaces { get; private set; }

        public override object Clone()
        {
            return new PropertyGridItemNumeric<T>( this );
        }
    }
}
