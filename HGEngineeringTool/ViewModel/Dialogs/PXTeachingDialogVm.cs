/*
 * Builds three polygon zone areas from a live outline. EnterDialog starts a 200 ms timer, and each
 * tick copies the controller's current view into CurrentViewData on the UI thread. Make snapshots
 * that view into ViewData and converts it on a worker into baseData. It then derives the three
 * zone outlines as Area1 to Area3 percent of each point's R, capped at 4000. Adopt becomes
 * available once ViewData exists; it writes the outlines into the controller's zone setting as
 * enabled polygon areas and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using SolveRex;
using HGEngineeringTool.Drivers.PX.Commnad;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using Timer = System.Timers.Timer;

namespace HGEngineeringTool.ViewModel.Dialogs
{
	public class PXTeachingDialogVm : ViewModelBase, IDialogVm
	{
		#region Private member

		/// <summary>
		/// Taken from AppManager.Instance.SelectedDevice once, in the constructor;
		/// SelectedDeviceChanged only logs, so this reference is never rebound.
		/// </summary>
		private readonly PXController controller;
		/// <summary>
		/// Index into controller.DisplaySettings.ZoneSetting that Adopt writes to.
		/// </summary>
		private readonly int zoneNumber;

		/// <summary>
		/// ティーチングデータ更新タイマー
		/// </summary>
		private readonly Timer measureGraphUpdateTimer;

		/// <summary>
		/// タイマイベント実行中フラグ
		/// </summary>
		private bool isTimerEventExecuting;

		/// <summary>
		/// ティーチングデータ取得の排他用
		/// </summary>
		private readonly object viewDataLock = new object();

		/// <summary>
		/// Timer interval in milliseconds, as System.Timers.Timer takes it.
		/// </summary>
		private readonly int normalCycle = 200;
		/// <summary>
		/// Zone scale factors in percent of the taught R, read when Make builds the outlines and
		/// reapplied by the Area setters.
		/// </summary>
		private int area1 = 50;
		private int area2 = 70;
		private int area3 = 90;
		/// <summary>
		/// Set while Make or Adopt is running, so a second click on either command returns at once
		/// instead of overlapping the awaited work.
		/// </summary>
		private bool isButtonClicked;

		/// <summary>
		/// Converted and closed outline from the last Make; it is assigned on a worker thread and
		/// read on the UI thread by the Area setters, which leave their zone empty until Make has
		/// filled it.
		/// </summary>
		private ObservableCollection<PXPoint> baseData = new ObservableCollection<PXPoint>();

		#endregion

		#region Public property

		/// <summary>
		/// Replaced with a new collection on each timer tick rather than edited in place, and
		/// announced through OnPropertyChanged.
		/// </summary>
		public ObservableCollection<PXPoint> CurrentViewData
		{
			get;
			private set;
		} = new ObservableCollection<PXPoint>();

		/// <summary>
		/// Buffer that controller.TeachingGetViewData fills on the timer thread, only while
		/// viewDataLock is held.
		/// </summary>
		public List<PXPoint> CurrentViewDataItems
		{
			get;
			set;
		} = new List<PXPoint>();


		/// <summary>
		/// One outline per area, index 0 to 2; a Make replaces all three collections at once from
		/// ZoneGraphDataItems.
		/// </summary>
		public ObservableCollection<PXPoint>[] ZoneGraphData
		{
			get;
			set;
		} = new ObservableCollection<PXPoint>[3];

		/// <summary>
		/// Work lists filled on the worker thread, so the bound collections are not touched off the
		/// UI thread.
		/// </summary>
		public List<PXPoint>[] ZoneGraphDataItems
		{
			get;
			set;
		} = new List<PXPoint>[3];

		/// <summary>
		/// A closed wedge: it starts at the origin, runs through 81 points at R 4000 for Th -40 to
		/// 40, and returns to the origin.
		/// </summary>
		public ObservableCollection<PXPoint> UndetectAreaSeries
		{
			get;
			set;
		} = new ObservableCollection<PXPoint>();

		public System.Windows.Media.Color GridLineColor => System.Windows.Media.Color.FromArgb(0x40, 0xA0, 0xA0, 0xA0);

		public System.Windows.Media.Color UndetectAreaColor => System.Windows.Media.Color.FromArgb(0xFF, 0x80, 0x80, 0x80);

		/// <summary>
		/// X軸の大きいメモリの間隔
		/// </summary>
		public double MajorStep => Math.PI / 4;

		/// <summary>
		/// X軸の小さいメモリの間隔
		/// </summary>
		public double MinorStep => Math.PI / 16;

		/// <summary>
		/// X軸の最大値
		/// </summary>
		public double MaxAngle => 2 * Math.PI;

		/// <summary>
		/// X軸の最小値
		/// </summary>
		public double MinAngle => 0;

		/// <summary>
		/// Turns a radian axis value into degrees with a degree sign, so MajorStep π/4 is labelled
		/// about 45°.
		/// </summary>
		public Func<double, string> LabelFormatter
		{
			get;
		} = val => val * 180 / Math.PI + "°";

		/// <summary>
		/// StartAngle and EndAngle are always 360 apart and swap direction when upside down. With
		/// MountAngle 10: normal gives 620 to 260, upside down gives 280 to 640.
		/// </summary>
		public double StartAngle
		{
			get
			{
				if (!controller.DisplaySettings.IsUpsideDown)
				{
					return 270 * 2 + 90 - controller.DisplaySettings.MountAngle;
				}
				else
				{
					return 270 + controller.DisplaySettings.MountAngle;
				}
			}
		}
		public double EndAngle
		{
			get
			{
				if (!controller.DisplaySettings.IsUpsideDown)
				{
					return 270 - controller.DisplaySettings.MountAngle;
				}
				else
				{
					return 270 * 2 + 90 + controller.DisplaySettings.MountAngle;
				}
			}
		}
		/// <summary>
		/// StartPosition and EndPosition swap 0 and 1 when the display is upside down.
		/// </summary>
		public int StartPosition
		{
			get
			{
				if (!controller.DisplaySettings.IsUpsideDown)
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
				if (!controller.DisplaySettings.IsUpsideDown)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}

		public Action CloseDialogWindow
		{
			get;
			set;
		}

		public DelegateCommand MakeCommand
		{
			get;
			set;
		}

		public ObservableCollection<PXPoint> ViewData
		{
			get;
			set;
		}

		/// <summary>
		/// エリア1
		/// </summary>
		public int Area1
		{
			get
			{
				return area1;
			}
			set
			{
				if (area1 != value)
				{
					area1 = value;
					// Rebuilds only zone 0 from baseData. With area1 = 50, R 3000 becomes 1500,
					// and R 9000 gives 4500, which is capped to 4000.
					ZoneGraphData[0].Clear();
					foreach (PXPoint item in baseData)
					{
						ZoneGraphData[0].Add(new PXPoint(0, 0, item.Index, (area1 * item.R / 100 < 4000) ? (area1 * item.R / 100) : 4000, item.Th, item.Th0));
					}
				}
			}
		}

		/// <summary>
		/// エリア2
		/// </summary>
		public int Area2
		{
			get
			{
				return area2;
			}
			set
			{
				if (area2 != value)
				{
					area2 = value;
					ZoneGraphData[1].Clear();
					foreach (PXPoint item in baseData)
					{
						ZoneGraphData[1].Add(new PXPoint(0, 0, item.Index, (area2 * item.R / 100 < 4000) ? (area2 * item.R / 100) : 4000, item.Th, item.Th0));
					}
				}
			}
		}

		/// <summary>
		/// エリア3
		/// </summary>
		public int Area3
		{
			get
			{
				return area3;
			}
			set
			{
				if (area3 != value)
				{
					area3 = value;
					ZoneGraphData[2].Clear();
					foreach (PXPoint item in baseData)
					{
						ZoneGraphData[2].Add(new PXPoint(0, 0, item.Index, (area3 * item.R / 100 < 4000) ? (area3 * item.R / 100) : 4000, item.Th, item.Th0));
					}
				}
			}
		}

		public bool IsCanceled
		{
			get;
			private set;
		}

		public System.Func<string, SolveRex.MessageDialog.MessageTypes, MessageBoxResult> ShowMessageDialog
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

		#endregion

		#region Constructor

		/// <summary>
		/// The timer is created but not started here; EnterDialog starts it and ExitDialog stops
		/// it.
		/// </summary>
		public PXTeachingDialogVm(int zone)
		{
			MakeCommand = new DelegateCommand(ExecuteMakeCommand);
			AdoptCommand = new DelegateCommand(ExecuteAdoptCommand, CanExecuteAdoptCommand);
			CancelCommand = new DelegateCommand(ExecuteCancelCommand);

			controller = (PXController)AppManager.Instance.SelectedDevice;
			zoneNumber = zone;

			for (int i = 0; i < 3; i++)
			{
				ZoneGraphData[i] = new ObservableCollection<PXPoint>();
				ZoneGraphDataItems[i] = new List<PXPoint>();
			}

			// PXエンジニアリングツールと同様に0点を追加
			UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0));
			// 81 points, one per Th step from -40 to 40, all at R 4000.
			for (int i = -40; i <= 40; i++)
			{
				UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 4000, i, 0));
			}
			UndetectAreaSeries.Add(new PXPoint(0, 0, 0, 0));

			measureGraphUpdateTimer = new Timer(normalCycle);
			measureGraphUpdateTimer.Elapsed += MeasureGraphUpdateTimer_Elapsed;
		}

		#endregion

		#region Command

		public DelegateCommand AdoptCommand
		{
			get;
			set;
		}

		public DelegateCommand CancelCommand
		{
			get;
			set;
		}

		#endregion

		// 画面を表示する度に呼ばれる
		public void EnterDialog()
		{
			measureGraphUpdateTimer.Start();
		}

		// 画面を閉じる度に呼ばれる
		public void ExitDialog()
		{
			measureGraphUpdateTimer.Stop();
		}

		public void SelectedDeviceChanged()
		{
			// 変更されません。(領域設定-*画面は選択デバイスが変更されるとこのインスタンスごと作られなおされます)
			ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Warn, ConetCommon.Logs.LogTypes.Else, "本ダイアログ表示中に選択デバイスは変更されない。");
		}

		private void MeasureGraphUpdateTimer_Elapsed(object sender, EventArgs e)
		{
			// Elapsed can still be raised on a pool thread shortly after Stop; this drops such
			// late ticks.
			if (!measureGraphUpdateTimer.Enabled)
			{
				return;
			}

			// A tick that finds the previous one still running logs an error, clears the flag and
			// skips its fetch; the check is bypassed for SiriusWin_IOLink connections.
			if (isTimerEventExecuting && !controller.ConnectionType.HasFlag(Solriro.Types.ConetEnums.ConnectionTypes.SiriusWin_IOLink))
			{
				ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Error, ConetCommon.Logs.LogTypes.Else, "前回のタイマ処理が終わっていません。");
				isTimerEventExecuting = false;
				return;
			}

			isTimerEventExecuting = true;

			// Serialises fetches into the shared CurrentViewDataItems list.
			lock (viewDataLock)
			{
				if (controller.TeachingGetViewData(CurrentViewDataItems))
				{
					// Bound collections must be replaced on the UI thread; Invoke blocks this tick
					// until that is done, while the lock is still held.
					Application.Current.Dispatcher.Invoke(() =>
					{
						CurrentViewData = new ObservableCollection<PXPoint>(CurrentViewDataItems);
						OnPropertyChanged(() => CurrentViewData);
					});
				}
			}

			isTimerEventExecuting = false;
		}

		private async void ExecuteMakeCommand()
		{
			// Make is async void, so this flag is the only thing stopping a repeat click during
			// the await.
			if (isButtonClicked)
			{
				return;
			}

			isButtonClicked = true;
			try
			{
				// Nothing to build yet: no view has arrived from the timer.
				if (CurrentViewData.Count == 0)
				{
					return;
				}

				ViewData = new ObservableCollection<PXPoint>(CurrentViewData);
				// Appends the first point again so the plotted outline closes on itself.
				ViewData.Add(ViewData[0]);

				Task task = Task.Run(() =>
				{
					// 補正なしのティーチング生データをラジアン表示引き数に変換
					baseData = PXPoint.PolarConverterForTeaching(ViewData);
					// This closes the converted outline the same way. A view with no point in the
					// detection range gives no outline, and nothing is made.
					if (baseData.Count == 0)
					{
						return;
					}

					baseData.Add(baseData[0]);

					ZoneGraphDataItems[0].Clear();
					ZoneGraphDataItems[1].Clear();
					ZoneGraphDataItems[2].Clear();
					foreach (PXPoint value in baseData)
					{
						ZoneGraphDataItems[0].Add(new PXPoint(0, 0, value.Index, (area1 * value.R / 100 < 4000) ? (area1 * value.R / 100) : 4000, value.Th, 0));
						ZoneGraphDataItems[1].Add(new PXPoint(0, 0, value.Index, (area2 * value.R / 100 < 4000) ? (area2 * value.R / 100) : 4000, value.Th, 0));
						ZoneGraphDataItems[2].Add(new PXPoint(0, 0, value.Index, (area3 * value.R / 100 < 4000) ? (area3 * value.R / 100) : 4000, value.Th, 0));
					}
				});

				// Resumes on the calling context, so the collections below are built on the UI
				// thread.
				await Task.WhenAll(task);
				for (int i = 0; i < 3; i++)
				{
					ZoneGraphData[i] = new ObservableCollection<PXPoint>(ZoneGraphDataItems[i]);
				}

				OnPropertyChanged(() => ZoneGraphData);
				OnPropertyChanged(() => ViewData);

				// ViewData is now non-null, which lets CanExecuteAdoptCommand enable Adopt.
				AdoptCommand.RaiseCanExecuteChanged();
			}
			finally
			{
				isButtonClicked = false;
			}
		}

		private async void ExecuteAdoptCommand()
		{
			if (isButtonClicked)
			{
				return;
			}

			isButtonClicked = true;
			try
			{
				for (int i = 0; i < 3; i++)
				{
					// Drops the closing point that Make appended, so the stored polygon holds each
					// vertex once.
					ZoneGraphData[i].RemoveAt(ZoneGraphData[i].Count - 1);
					foreach (PXPoint value in ZoneGraphData[i])
					{
						// Stamps the current mount angle into each point before the points are
						// handed to the area settings.
						value.Th0 = controller.DisplaySettings.MountAngle;
					}
				}

				Task task = Task.Run(() =>
				{
					// Polygonエリアへの変更
					PXZoneSetSetting dispSet = controller.DisplaySettings.ZoneSetting[zoneNumber];
					for (int i = 0; i < 3; i++)
					{
						// Every one of the three areas is switched on and set to polygon mode,
						// whatever mode it had before.
						dispSet.AreaSettings[i].IsEnable = true;
						dispSet.AreaSettings[i].AreaSettingMode = AreaSettingModes.Polygon;
						dispSet.AreaSettings[i].DataPoints = ZoneGraphData[i];
					}
				});

				await Task.WhenAll(task);

				CloseDialogWindow();
			}
			finally
			{
				isButtonClicked = false;
			}
		}

		private bool CanExecuteAdoptCommand()
		{
			// ViewData is only assigned by Make, so Adopt stays disabled until Make has run once.
			return ViewData != null;
		}

		private void ExecuteCancelCommand()
		{
			// Lets the caller tell a cancel apart from an Adopt after the window closes.
			IsCanceled = true;
			CloseDialogWindow();
		}
	}
}
