/*
 * Negates a bool for one-way bindings. Any other input, null included, converts to null, and
 * converting back throws NotImplementedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SolveRex.Utilities.Converters
{
	public class BoolInverterConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is bool)
			{
				return !(bool)value;
			}

			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new System.NotImplementedException();
		}
	}
}
