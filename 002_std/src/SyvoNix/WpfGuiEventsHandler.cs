/*
 * Turns GUI button clicks and window events into calls on the IManagedSyvoNix object, its main
 * window, NativeProgramParts and the buy-now dialog. It keeps two pieces of view state. Stop All
 * raises PropertyChanged when it changes, so bound controls refresh, and PPQ visibility starts
 * from the saved settings. The close-button choice is loaded from AppSettings on every access.
 * Disk-space warnings share the Module1.api timestamp.
 */
namespace SyvoNix {
	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using ManagedInterfaces;
	using BelsaTra.Utils;
	using System.Windows;
	using M = Module1;

	internal class WpfGuiEventsHandler : IWpfGuiEventsHandler, IDisposable
	{
		private IManagedSyvoNix syvoNix;

		private string diskSpaceNotificationCaption;

		public bool shutDownInProgress = false;

		private PropertyChangedEventHandler propertyChanged;

		private bool isStopAllEnabled;

		private bool isPPQVisible;

		public WpfGuiEventsHandler(IManagedSyvoNix syvoNix)
		{
			this.syvoNix = syvoNix;
			this.diskSpaceNotificationCaption = "Low disk space";
			// Read once here; a later toggle changes only this field, not the saved settings.
			this.isPPQVisible = AppSettings.Load().IsPPQVisible;
		}

		public virtual void OnButtonClicked(EButtonId id, int x, int y)
		{
			switch (id)
			{
				case EButtonId.EBI_PPQ:
					// The flag flips before the dialog call, so the window receives the new state.
					this.isPPQVisible = !this.isPPQVisible;
					this.ShowPPQDialog();
					break;
				case EButtonId.EBI_SWITCH_SKIN:
					this.syvoNix.ReloadSkin();
					break;
				case EButtonId.EBI_BUY_NOW:
					this.ShowBuyNowDialog();
					break;
				case EButtonId.EBI_STOP_ALL:
					this.syvoNix.StopAll();
					// Set through the property so listeners hear that the button turned off.
					this.IsStopAllEnabled = false;
					break;
				case EButtonId.EBI_HELP:
					this.InvokeHelper("main");
					break;
				case EButtonId.EBI_OPTIONS:
					NativeProgramParts.ShowOptions();
					break;
				case EButtonId.EBI_ARTEFACT_UPDATE:
					NativeProgramParts.ShowUpdate();
					break;
			}
		}

		/// <summary>
		/// Only a call with d set to true, as Dispose() makes, releases managed resources.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool d)
		{
			if (d)
			{
				this.ReleaseManagedResources();
			}
		}

		private void ReleaseManagedResources()
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public virtual void InvokeHelper(string section)
		{
			this.syvoNix.InvokeHelp(section);
		}

		// The window calls are kept apart from the dispatch, so it runs where WPF is not loaded.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowPPQDialog()
		{
			this.syvoNix.TormeraWnd().ShowPPQDialog(this.isPPQVisible);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowBuyNowDialog()
		{
			// The parent handle comes from the main window through WindowInteropHelper, so the
			// dialog opens owned by it. The feature passed is BuyButton.
			BelsaTra.License.BuyNow.BuyNowInterface.ShowBuyNowDialog(new BelsaTra.License.BuyNow.BuyNowParams { RestrictedFeature = (int)BelsaTra.License.eTormeraFeatures.BuyButton, HwndParent = (long)new System.Windows.Interop.WindowInteropHelper(this.syvoNix.TormeraWnd()).Handle });
		}

		public virtual bool IsStopAllEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => this.isStopAllEnabled;
			set
			{
				// Assigning the current value raises no event.
				if (this.isStopAllEnabled != value)
				{
					this.isStopAllEnabled = value;
					this.raise_PropertyChanged(this, new PropertyChangedEventArgs("IsStopAllEnabled"));
				}
			}
		}

		/// <summary>
		/// Kept in the settings file; unset (ECBA_NOT_SET) makes the main window ask.
		/// </summary>
		public virtual ECloseButtonAction CloseButtonAction
		{
			// Each access reloads the settings. The setter loads, changes one value and saves, so
			// the other saved values are kept.
			get => (ECloseButtonAction)AppSettings.Load().CloseButtonAction;
			set
			{
				AppSettings settings = AppSettings.Load();
				settings.CloseButtonAction = (int)value;
				settings.Save();
			}
		}

		public virtual event PropertyChangedEventHandler PropertyChanged
		{
			// Synchronized add and remove lock on this instance, so concurrent subscriptions are
			// not lost.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add => this.propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(this.propertyChanged, value);
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove => this.propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(this.propertyChanged, value);
		}

		[SpecialName]
		protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1)
		{
			PropertyChangedEventHandler propertyChangedEventHandler = null;
			// The handler is copied to a local first, so a remove on another thread between the
			// check and the call cannot leave it null.
			propertyChangedEventHandler = this.propertyChanged;
			if (propertyChangedEventHandler != null)
			{
				propertyChangedEventHandler(value0, value1);
			}
		}

		public virtual void UpdateBuyNowButtonState(int state, string text, string tooltip)
		{
			this.syvoNix.TormeraWnd().updateBuyNowButtonState(state, text, tooltip);
		}

		public virtual void SaveAppWindowState([MarshalAs(UnmanagedType.U1)] bool isMOVisible, [MarshalAs(UnmanagedType.U1)] bool isMPFolded, [MarshalAs(UnmanagedType.U1)] bool isTabFolded)
		{
			M.ctc(isMOVisible, isMPFolded, isTabFolded);
		}

		protected void ShowDiskSpaceNotification(string messsage)
		{
			// A warning is shown only if more than 1000 ms have passed since the last one shown,
			// so a burst of low-disk events brings up a single box. The tick count wraps after
			// about 49.7 days; the unsigned difference stays right across the wrap.
			if (unchecked(Module1.GetTickCount() - Module1.api) > 1000U)
			{
				MessageBox.Show(messsage, this.diskSpaceNotificationCaption, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None);
				Module1.api = Module1.GetTickCount();
			}
			// apj is cleared whether or not a box was shown.
			Module1.apj = false;
		}

		/// <summary>
		/// Value 4 is the suspend case and 18 the wake case, as the log texts show. The thread
		/// monitor stops on suspend and restarts on wake, and any other value is ignored.
		/// </summary>
		private void ProcessPowerBroadcast(int wParam)
		{
			int num = wParam;
			if (num != 4)
			{
				if (num != 18)
				{
					return;
				}
				Logger.Instance().WriteLog(LogLevels.llInfo, "WOKE UP FROM SUSPEND MODE");
				this.syvoNix.TormeraWnd().StartThreadMonitor();
			}
			else
			{
				Logger.Instance().WriteLog(LogLevels.llInfo, "ENTERING SUSPEND MODE");
				this.syvoNix.TormeraWnd().StopThreadMonitor();
			}
		}
	}
}
