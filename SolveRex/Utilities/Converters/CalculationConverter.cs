/*
 * Multi-binding converter that folds its values from left to right. The operator codes come from
 * the space-separated parameter, and code i applies between value i and value i+1. For example,
 * values 10, 4 and 2 with parameter "2 3" give (10 − 4) × 2 = 12, with no operator precedence.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SolveRex.Utilities.Converters
{
	public class CalculationConverter : IMultiValueConverter
	{
		// 演算子を表す定数
		private const int ADD = 1;      // 加算
		private const int SUBTRACT = 2;      // 減算
		private const int MULTIPLY = 3;      // 乗算
		private const int DIVIDE = 4;      // 除算

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// パラメータを分割
			string[] strArray = (parameter as string).Split(' ');

			// パラメータの演算子チェック
			foreach (string str in strArray)
			{
				int op;
				// A token that is not a number leaves op at 0 and fails the check, so every token
				// must be one of the four codes. This error is thrown before the try, so it is not
				// turned into 0.
				int.TryParse(str, out op);

				if(op != CalculationConverter.ADD && op != CalculationConverter.SUBTRACT && op != CalculationConverter.MULTIPLY && op != CalculationConverter.DIVIDE)
				{
					throw new ArgumentException("An operator that cannot be used as a parameter was specified.");
				}
			}

			// 演算エラーの場合は0を返す
			try
			{
				// A null value, or one not convertible to double, raises ArgumentException inside
				// the try, so the whole result becomes 0.
				double result = GetDoubleValue(values[0]);
				for (int i = 1; i < values.Length; i++)
				{

					//今回のアルゴリズムでは左から左から演算して処理する。
					switch (int.Parse(strArray[i - 1]))
					{
						case ADD:
							result += GetDoubleValue(values[i]);
							break;
						case SUBTRACT:
							result -= GetDoubleValue(values[i]);
							break;
						case MULTIPLY:
							result *= GetDoubleValue(values[i]);
							break;
						case DIVIDE:
							result /= GetDoubleValue(values[i]);
							break;
					}
				}

				return result;
			}
			catch (ArithmeticException)
			{
				return 0;
			}
			catch (ArgumentException)
			{
				return 0;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		// 値をdoubleに変換する
		// 変換できない場合は例外
		private double GetDoubleValue(object parameter)
		{
			double result;
			if (parameter != null)
			{
				try
				{
					result = System.Convert.ToDouble(parameter);
				}
				catch
				{
					throw new ArgumentException("Parameter is abnormal.");
				}
			}
			else
			{
				throw new ArgumentException("Parameter is abnormal.");
			}

			return result;
		}
	}
}
