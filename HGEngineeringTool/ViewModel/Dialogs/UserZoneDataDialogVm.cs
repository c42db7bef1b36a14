/*
 * Saves the zone area settings being edited into one of four user slots and previews the slots
 * already stored. Stored per-area arrays in AppSettings.Instance.PXUserZoneSetting are flat,
 * indexed as slot * 3 + area. The constructor turns each enabled stored area into a chart outline
 * in GraphDataPoints, either by PXPoint.ConvertPolygon or as an arc fan. Choosing ZoneDataNo loads
 * that slot's name into SaveName. Save copies the three AreaSettings of Setting into the slot and
 * reports the outcome through UserZoneDataSaved and UserZoneDataSavedIndex.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using SolveRex;
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Model;
using HGEngineeringTool.Properties;

namespace HGEngineeringTool.ViewModel.Dialogs
{
	public class UserZoneDataDialogVm : ViewModelBase, IDialogVm
	{
		private UserZoneDataNos zoneDataNo;
		private bool isUpsideDown;
		private double mountAngle;

		private string saveName = string.Empty;

		public ObservableCollection<PXPoint> UndetectAreaSeries
		{
			get;
			set;
		} = new ObservableCollection<PXPoint>();

		public ObservableCollection<PXPoint> MemoryLineSeries
		{
			get;
			set;
		} = new ObservableCollection<PXPoint>();

		public Action CloseDialogWindow
		{
			get;
			set;
		}

		public DelegateCommand SaveCommand
		{
			get;
			set;
		}

		public DelegateCommand CancelCommand
		{
			get;
			set;
		}

		/// <summary>
		/// On a change, SaveName is replaced by the chosen slot's stored name; values other than
		/// Data1 to Data4 leave SaveName as it was.
		/// </summary>
		public UserZoneDataNos ZoneDataNo
		{
			get
			{
				return zoneDataNo;
			}
			set
			{
				if (zoneDataNo != value)
				{
					zoneDataNo = value;
					OnPropertyChanged(() => ZoneDataNo);

					switch (value)
					{
						case UserZoneDataNos.Data1:
							SaveName = UserZoneDataName1;
							break;

						case UserZoneDataNos.Data2:
							SaveName = UserZoneDataName2;
							break;

						case UserZoneDataNos.Data3:
							SaveName = UserZoneDataName3;
							break;

						case UserZoneDataNos.Data4:
							SaveName = UserZoneDataName4;
							break;
					}
				}
			}
		}

		public string SaveName
		{
			get
			{
				return saveName;
			}
			set
			{
				saveName = value;
				OnPropertyChanged(() => SaveName);
			}
		}

		/// <summary>
		/// Twelve outlines, indexed slot * 3 + area; for example, slot 2 uses entries 6, 7 and 8.
		/// </summary>
		public ObservableCollection<PXPoint>[] GraphDataPoints
		{
			get;
			set;
		}

		public PXZoneSetSetting Setting
		{
			get;
			private set;
		}

		public string UserZoneDataName1
		{
			get;
			set;
		}

		public string UserZoneDataName2
		{
			get;
			set;
		}

		public string UserZoneDataName3
		{
			get;
			set;
		}

		public string UserZoneDataName4
		{
			get;
			set;
		}

		public bool UserZoneDataSaved
		{
			get;
			private set;
		}

		public int UserZoneDataSavedIndex
		{
			get;
			private set;
		}

		/// <summary>
		/// Swaps 0 and 1 for an upside-down mount, together with EndPosition.
		/// </summary>
		public int StartPosition
		{
			get
			{
				if (!isUpsideDown)
				{
					return 0;
				}
				else
				{
					return 1;
				}
			}
		}

		public int EndPosition
		{
			get
			{
				if (!isUpsideDown)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}
		public Func<string, SolveRex.MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog
		{
			get;
			set;
		}

		public Action<string, Action> ShowSplash
		{
			get;
			set;
		}

		public Action CloseSplash
		{
			get;
			set;
		}

		public Action<IDialogVm> ShowDialogWindow
		{
			get;
			set;
		}

		public UserZoneDataDialogVm(PXZoneSetSetting setting, bool isUpsideDown, double mountAngle)
		{
			SaveCommand = new DelegateCommand(ExecuteSaveCommand);
			CancelCommand = new DelegateCommand(ExecuteCancelCommand);

			Setting = setting;
			this.isUpsideDown = isUpsideDown;
			this.mountAngle = mountAngle;

			var userZoneSetting = AppSettings.Instance.PXUserZoneSetting;

			// A slot without a stored name falls back to a placeholder, so SaveName never starts
			// as null.
			UserZoneDataName1 = userZoneSetting.UserZoneDataName[0] ?? "name1";
			UserZoneDataName2 = userZoneSetting.UserZoneDataName[1] ?? "name2";
			UserZoneDataName3 = userZoneSetting.UserZoneDataName[2] ?? "name3";
			UserZoneDataName4 = userZoneSetting.UserZoneDataName[3] ?? "name4";

			SaveName = UserZoneDataName1;

			GraphDataPoints = new ObservableCollection<PXPoint>[12];

			for (int dataIndex = 0; dataIndex < 4; dataIndex++)
			{
				for (int areaIndex = 0; areaIndex < 3; areaIndex++)
				{
					GraphDataPoints[dataIndex * 3 + areaIndex] = new ObservableCollection<PXPoint>();
					// Disabled areas keep an empty collection and draw nothing.
					if (userZoneSetting.UserZoneDataIsEnable[dataIndex * 3 + areaIndex])
					{
						if (userZoneSetting.UserZoneDataAreaSettingMode[dataIndex * 3 + areaIndex] == AreaSettingModes.Polygon)
						{
							var dataPoints = new ObservableCollection<PXPoint>(userZoneSetting.UserZoneDataPoints[dataIndex * 3 + areaIndex]);
							foreach (var dataPoint in dataPoints)
							{
								// The stored points get the current mount angle before conversion,
								// so the preview follows this dialog's mounting.
								dataPoint.Th0 = this.mountAngle;
							}

							PXPoint.ConvertPolygon(dataPoints, GraphDataPoints[dataIndex * 3 + areaIndex]);
						}
						else
						{
							// An arc area uses two stored points; the sweep runs from the smaller
							// Th to the larger one at the first point's R.
							var dataPoints = new PXPoint[] { userZoneSetting.UserZoneDataPointsArc[dataIndex * 3 + areaIndex][0], userZoneSetting.UserZoneDataPointsArc[dataIndex * 3 + areaIndex][1] };
							var arcDataPointTh0 = Math.Min(dataPoints[0].Th, dataPoints[1].Th);
							var arcDataPointTh1 = Math.Max(dataPoints[0].Th, dataPoints[1].Th);

							var areaData = GraphDataPoints[dataIndex * 3 + areaIndex];
							areaData.Clear();

							areaData.Add(new PXPoint(0, 0, 0, 0));
							// Steps of 5 from the smaller Th: Th 30 and 100 give 30, 35, ... 100,
							// which is 15 points. With 30 and 98 the last point is 95, so the
							// upper edge is not reached.
							for (double i = arcDataPointTh0; i <= arcDataPointTh1; i += 5)
							{
								areaData.Add(new PXPoint(0, 0, 0, dataPoints[0].R, i, 0));
							}
							areaData.Add(new PXPoint(0, 0, 0, 0));
						}
					}
				}
			}

			// Same wedge as in the teaching dialog, but offset by this dialog's mount angle.
			UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0));
			for (int i = -40; i <= 40; i++)
			{
				UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 4000, i, this.mountAngle));
			}
			UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0));

			// A full ring of 360 points at R 4000, one for each Th from 0 to 359.
			for (int i = 0; i < 360; i++)
			{
				MemoryLineSeries.Add(new PXPoint(0, 0, 0, 4000, i, 0));
			}
		}

		private void ExecuteSaveCommand()
		{
			// A blank name is refused with an error message, and nothing is written.
			if (string.IsNullOrEmpty(SaveName))
			{
				ShowMessageDialog(Resources.MsgPXUserZoneSetEmpty, SolveRex.MessageDialog.MessageTypes.Error);
				return;
			}

			// The enum value is used directly as the slot index into both the name array and the
			// flat per-area arrays.
			int dataIndex = (int)this.ZoneDataNo;
			var userZoneSetting = AppSettings.Instance.PXUserZoneSetting;

			for (int areaNumber = 0; areaNumber < 3; areaNumber++)
			{
				userZoneSetting.UserZoneDataIsEnable[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].IsEnable;
				userZoneSetting.UserZoneDataOnDelayTimes[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].OnDelayTime;
				userZoneSetting.UserZoneDataOffDelayTimes[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].OffDelayTime;
				userZoneSetting.UserZoneDataMinimumDetectionSize[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].MinimumDetectionSize;
				userZoneSetting.UserZoneDataAreaSettingMode[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].AreaSettingMode;
				// Each point is rebuilt through the PXPoint copy constructor, giving the slot its
				// own point objects.
				userZoneSetting.UserZoneDataPoints[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].DataPoints.Select(p => new PXPoint(p)).ToList();
				userZoneSetting.UserZoneDataPointsArc[dataIndex * 3 + areaNumber] = Setting.AreaSettings[areaNumber].ArcPoints.Select(p => new PXPoint(p)).ToList();
			}

			userZoneSetting.UserZoneDataName[dataIndex] = SaveName;
			// The setting object is assigned back through the PXUserZoneSetting property after
			// every field has been filled.
			AppSettings.Instance.PXUserZoneSetting = userZoneSetting;

			// The caller reads these two values after the window closes to learn which slot was
			// written.
			UserZoneDataSaved = true;
			UserZoneDataSavedIndex = dataIndex;

			CloseDialogWindow();
		}

		private void ExecuteCancelCommand()
		{
			// Cancel only closes; no setting has been touched at this point.
			UserZoneDataSaved = false;
			CloseDialogWindow();
		}

		public void EnterDialog()
		{

		}

		public void ExitDialog()
		{

		}

		public void SelectedDeviceChanged()
		{
			// 変更されません。(領域設定-*画面は選択デバイスが変更されるとこのインスタンスごと作られなおされます)
			ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Warn, ConetCommon.Logs.LogTypes.Else, "本ダイアログ表示中に選択デバイスは変更されない。");
		}
	}
}
