/*
 * Shows the controller's measured value and zero-set value, and lets the user apply or clear the
 * zero set. Both actions run the controller call and a one-second delay in parallel behind a
 * splash. They set isBusy so both buttons stay disabled until the call ends, then refresh
 * ZeroSetValue. MeasuredValue is re-announced whenever the controller reports a MeasuredValueText
 * change.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using SolveRex;
using HGEngineeringTool.Drivers.HLG.Command;
using HGEngineeringTool.Model;
using HGEngineeringTool.Model.Managers;
using HGEngineeringTool.Properties;

namespace HGEngineeringTool.ViewModel.Dialogs
{
	public class ZeroSetDialogVm : ViewModelBase, IDialogVm
	{
		private readonly HLGController controller;

		/// <summary>
		/// True while a zero-set call runs; both CanExecute checks return false while it is set.
		/// </summary>
		private bool isBusy;
		public string ZeroSetValue
		{
			get;
			private set;
		} = Resources.ControllerStatusOff;

		public ZeroSetDialogVm()
		{
			ZeroSetSettingCommand = new DelegateCommand(ExecuteZeroSetSettingCommandAsync, CanExecuteZeroSetOnCommand);
			ZeroSetOffCommand = new DelegateCommand(ExecuteZeroSetOffCommandAsync, CanExecuteZeroSetOffCommand);
			CancelCommand = new DelegateCommand(ExecuteCancelCommand);

			controller = (HLGController)AppManager.Instance.SelectedDevice;
			// A zero set of exactly 0 is shown as the Off text; otherwise it is shown with three
			// decimals, so 1.23456 shows as "1.235".
			ZeroSetValue = (controller.Settings.ZeroSet.Equals(0)) ? Resources.ControllerStatusOff : $"{controller.Settings.ZeroSet:0.000}";

			// Removing before adding keeps this handler attached only once to the controller.
			controller.PropertyChanged -= Controller_PropertyChanged;
			controller.PropertyChanged += Controller_PropertyChanged;
		}

		#region ICommand

		public DelegateCommand ZeroSetSettingCommand
		{
			get;
			private set;
		}

		public DelegateCommand ZeroSetOffCommand
		{
			get;
			private set;
		}

		public DelegateCommand CancelCommand
		{
			get;
			private set;
		}

		#endregion ICommand

		/// <summary>
		/// Formatted on each read from the controller's current MeasuredValue, with three decimals.
		/// </summary>
		public string MeasuredValue
		{
			get
			{
				return $"{controller.MeasuredValue:0.000}";
			}
		}

		public Action CloseDialogWindow
		{
			get;
			set;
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

		public void EnterDialog()
		{

		}

		public void ExitDialog()
		{

		}

		public void SelectedDeviceChanged()
		{
			ConetCommon.Logs.ConetLog.Print(ConetCommon.Logs.LogLevels.Warn, ConetCommon.Logs.LogTypes.Else, "本ダイアログ表示中に選択デバイスは変更されない。");
		}

		private async void ExecuteZeroSetSettingCommandAsync()
		{
			this.isBusy = true;
			this.ZeroSetSettingCommand.RaiseCanExecuteChanged();
			this.ZeroSetOffCommand.RaiseCanExecuteChanged();

			// An undefined controller state stops the action before any splash or call, and the
			// buttons are re-enabled.
			if (this.controller.HLGStatus.HasFlag(HLGStatus.UndefinedState))
			{
				this.ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
				this.isBusy = false;
				this.ZeroSetSettingCommand.RaiseCanExecuteChanged();
				this.ZeroSetOffCommand.RaiseCanExecuteChanged();
				return;
			}

			this.ShowSplash(Resources.MsgZeroSetOn, null);

			// The splash stays up at least about one second, because both this delay and the
			// controller call are awaited.
			var splashTask = Task.Run(() =>
			{
				Thread.Sleep(1000);
			});

			var task = Task.Run<bool>(() =>
			{
				return this.controller.ZeroSetSetting();
			});

			await Task.WhenAll(task, splashTask);
			if (!task.Result)
			{
				this.ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
			}

			this.CloseSplash();

			// Refreshed from the controller's settings after the call, so the display shows what
			// the controller now holds.
			this.ZeroSetValue = $"{this.controller.Settings.ZeroSet:0.000}";
			this.OnPropertyChanged(() => this.ZeroSetValue);

			this.isBusy = false;
			this.ZeroSetSettingCommand.RaiseCanExecuteChanged();
			this.ZeroSetOffCommand.RaiseCanExecuteChanged();
		}

		private async void ExecuteZeroSetOffCommandAsync()
		{
			this.isBusy = true;
			this.ZeroSetSettingCommand.RaiseCanExecuteChanged();
			this.ZeroSetOffCommand.RaiseCanExecuteChanged();
			this.ShowSplash(Resources.MsgZeroSetOff, null);

			var splashTask = Task.Run(() =>
			{
				Thread.Sleep(1000);
			});

			var task = Task.Run<bool>(() =>
			{
				return this.controller.ZeroSetOff();
			});

			await Task.WhenAll(task, splashTask);
			if (!task.Result)
			{
				this.ShowMessageDialog(Resources.MsgComErrorSensor, SolveRex.MessageDialog.MessageTypes.Error);
			}

			this.CloseSplash();

			this.ZeroSetValue = Resources.ControllerStatusOff;
			this.OnPropertyChanged(() => this.ZeroSetValue);

			this.isBusy = false;
			this.ZeroSetSettingCommand.RaiseCanExecuteChanged();
			this.ZeroSetOffCommand.RaiseCanExecuteChanged();
		}

		private bool CanExecuteZeroSetOnCommand()
		{
			return !this.isBusy;
		}

		private bool CanExecuteZeroSetOffCommand()
		{
			// Clearing is offered only while a non-zero zero set is stored and no call is running.
			return !controller.Settings.ZeroSet.Equals(0) && !this.isBusy;
		}

		private void ExecuteCancelCommand()
		{
			this.CloseDialogWindow();
		}

		private void Controller_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			switch (propertyName)
			{
				// Only MeasuredValueText changes are forwarded; every other controller property is
				// ignored.
				case nameof(HLGController.MeasuredValueText):
					this.OnPropertyChanged(() => this.MeasuredValue);
					break;

				default:
					break;
			}
		}
	}
}
