using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace SolveRex
{
	/// <summary>
	/// ビューモデルの基底クラス
	/// </summary>
	/// <remarks>
	/// The models derived from it are saved with the DataContractSerializer as IsReference
	/// contracts, and a derived contract must have the same IsReference as its base.
	/// </remarks>
	[Serializable]
	[DataContract(IsReference = true)]
	public class ViewModelBase : INotifyPropertyChanged
	{
		/// <summary>
		/// プロパティ変更通知（購読者はシリアライズしない）
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// プロパティ変更通知（() => Property の形でプロパティ名を渡す）
		/// </summary>
		/// <typeparam name="T">プロパティの型</typeparam>
		/// <param name="property">プロパティを返す式</param>
		protected void OnPropertyChanged<T>(Expression<Func<T>> property)
		{
			OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
		}

		/// <summary>
		/// プロパティ変更通知
		/// </summary>
		/// <param name="name">プロパティ名</param>
		protected virtual void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// 全プロパティの変更通知（空のプロパティ名はすべてのプロパティを表す）
		/// </summary>
		protected void RaiseAllPropertyChanged()
		{
			OnPropertyChanged(string.Empty);
		}
	}
}
