/*
 * Wraps one IODD model node and presents it as a set of display strings, choosing each one by
 * pattern-matching on the node's runtime type. Any kind of node that a property does not cover
 * yields null. Every property is computed fresh from Model on each read, so nothing is cached.
 */
using TEConcept.IOLink.IODD.Models;

namespace HGEngineeringTool.Model
{
	public class IOLinkAbstractModelBaseWrapper
	{
		public IOLinkAbstractModelBaseWrapper(AbstractModelBase_t model)
		{
			Model = model;
		}

		/// <summary>
		/// Set only by the constructor; a null model makes TypeOf and Name throw, while the switch
		/// properties return null.
		/// </summary>
		public AbstractModelBase_t Model { get; private set; }

		public string TypeOf => Model.GetType().ToString();

		public string Name => Model.GetName();

		public string Index =>
				Model switch
				{
					ButtonModel_t model => model.Index.ToString(),
					ArrayItemModel_t model => model.Index.ToString(),
					RecordItemModel_t model => model.Index.ToString(),
					VariableModel_t model => model.Index.ToString(),
					_ => null
				};

		public string Subindex =>
				Model switch
				{
					ButtonModel_t model => model.Subindex.ToString(),
					ArrayItemModel_t model => model.Subindex.ToString(),
					RecordItemModel_t model => model.Subindex.ToString(),
					VariableModel_t model => model.Subindex.ToString(),
					_ => null
				};

		/// <summary>
		/// Switch arms are tried in order, so a ButtonModel_t gets "Button" before the
		/// AbstractParameterBase_t arm is checked.
		/// </summary>
		public string Type =>
				Model switch
				{
					ButtonModel_t _ => "Button", 
					AbstractParameterBase_t model => model.GetTypeInfo(),
					MenuModel_t _ => null,
					TopLevelMenuModel_t _ => null,
					_ => null
				};

		public string Rights => 
				Model switch
				{
					AbstractParameterBase_t model => model.GetAccessRights().ToString(),
					_ => null
				};

		/// <summary>
		/// Buttons have no stored value, so their name is shown instead.
		/// </summary>
		public string Value =>
				Model switch
				{
					ButtonModel_t model => model.GetName(),
					AbstractParameterBase_t model => model.GetValue(),
					MenuModel_t _ => null,
					TopLevelMenuModel_t _ => null,
					_ => null
				};

		public string FormattedValue =>
				Model switch
				{
					ButtonModel_t model => model.GetName(),
					AbstractParameterBase_t model => model.GetFormattedValue(),
					MenuModel_t _ => null,
					TopLevelMenuModel_t _ => null,
					_ => null
				};

		/// <summary>
		/// Matches any node implementing IDisplayFormat, whatever its class.
		/// </summary>
		public string Unit =>
				Model switch
				{
					IDisplayFormat model => model.GetUnit(),
					_ => null
				};
	}
}
