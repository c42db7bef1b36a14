/*
 * Defines what each device tree entry exposes to the view: its kind, order number, image, model
 * and label, error and warning counts, connection data, and display texts and state. It also holds
 * flags the view writes back, such as expansion, selection and visibility. Children holds further
 * entries of the same interface, so one contract covers every level of the tree.
 */
using Solriro.Models;
using static Solriro.Types.ConetEnums;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace CommonUI.UserControls.DeviceTree
{
	/// <summary>
	/// 機器ツリー　子のアイテム用
	/// </summary>
	public interface IDeviceTreeItem
	{
		DeviceTreeItemTypes DeviceTreeItemTypes { get; }
		int SequenceNo { get; }
		ImageSource DeviceImage { get; }
		string ModelName { get; }
		string Label { get; }
		int ErrorCount { get; }
		int WarningCount { get; }
		ConnectionTypes ConnectionType { get; }
		ConnectionStatus ConnectionState { get; set; }
		bool HasChildrenItem { get; }
		bool IsClipping { get; set; }
		List<IDeviceTreeItem> Children { get; }

		DisplayStates DisplayState { get; }
		string DisplayStateText { get; }
		string OperationAppText { get; }
		string MeasuredValueText { get; }
		string MeasuredValueDetailText { get; }

		IoTFlagTypes IoTFlagType { get; }

		string HeadTypeText { get; }

		bool IsAddDeviceButtonEnabled { get; }

		bool IsEnabled { get; set; }
		bool IsExpanded { get; set; }
		bool IsSelected { get; set; }
		bool IsLastItem { get; set; }
		bool IsParentSelected { get; set; }
		bool IsMaster { get; }

		Visibility Visibility { get; set; }

		bool IsLabelError { get; set; }
	}

}
