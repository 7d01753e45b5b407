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

		public virtual bool IsStopAllEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get => this.isStopAllEnabled;
		}

		/// <summary>
		/// The close button is always reported as minimize, so this handler never closes the app.
		/// </summary>
		public virtual ECloseButtonAction CloseButtonAction => ECloseButtonAction.eCloseButtonActionMinimize;

		public virtual event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add => this.propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(this.propertyChanged, value);
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove => this.propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(this.propertyChanged, value);
		}

		[SpecialName]
		protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1)
		{
			PropertyChangedEventHandler propertyChangedEventHandler = null;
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
			// about 49.7 days.
			if (Module1.GetTickCount() > Module1.api + 1000U)
			{
				MessageBox.Show(messsage, this.diskSpaceNotificationCaption, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.None);
				Module1.api = Module1.GetTickCount();
			}
			// apj is cleared whether or not a box was shown.
			Module1.apj = false;
		}

		private void ProcessPowerBroadcast(int wParam)
		{
			int num = wParam;
			// Power event 4 stops the thread monitor before suspend, and 18 restarts it on resume;
			// every other code is ignored.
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
