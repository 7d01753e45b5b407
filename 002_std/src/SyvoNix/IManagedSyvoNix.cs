/*
 * Declares the internal interface exposing native kernel and manager pointers, command-line
 * execution, skin reload, exit checks and main-window, license and help actions, plus two
 * delegates that take BuyNowParams.
 */
using System;
using System.Runtime.InteropServices;
using BelsaTra.License.BuyNow;

internal delegate void InvokeBuyNowOnMainThreadDelegate(BuyNowParams buyNowParams);

/// <summary>
/// U1 marshals the bool result as a single byte, zero meaning false.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal delegate bool InvokeFeatureActivationOnMainThreadDelegate(BuyNowParams buyNowParams, uint serial);

namespace SyvoNix
{
	using SortField = System.UInt32;

	internal interface IManagedSyvoNix
	{
		unsafe CTormeraManager*		GetUnmanagedKernel();
		unsafe TormeraManagerImpl*	GetTormeraManager();
		unsafe int					ExecuteCommandLine(CTormeraCmdLineParser* cmdLine, [MarshalAs(UnmanagedType.U1)] bool wasInitiatedByOtherInstance);
		[return: MarshalAs(UnmanagedType.U1)]
		bool			ReloadSkin();
		[return: MarshalAs(UnmanagedType.U1)]
		bool			CanExitApp();
		CytaRo.MainWnd TormeraWnd();
		void			onLicenseChanged();
		void			activateMainWnd();
		void			InvokeHelp(string section);
		void			StopAll();
	}
}
