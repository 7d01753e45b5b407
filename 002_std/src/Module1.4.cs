/*
 * Gathers pointer-level helpers that read and write native memory at fixed byte offsets: vector
 * buffers and checked iterators, process memory figures, WMI lookups, crash-handler settings, and
 * the startup and shutdown bookkeeping of the mixed module. Several methods share static state on
 * Module1. LoadCppModuleSafely increments avm, and OnAppDomainUnload and ExitAfterFailedStart
 * decrement it, calling chf when it reaches zero. avx counts lock users. Load-failure messages
 * travel through a GC handle kept in the first 4 bytes of a LanguageSupport block: each step
 * stores its text before running, and the catch reads it back.
 */
using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using BelsaTra.Tormera;
using CppRuntime = CrtImplementationDetails;

internal partial class Module1
{
	/// <summary>
	/// Sets up storage for _Capacity 8-byte elements, with pointers at offsets 12 (start), 16
	/// (current) and 20 (limit). All three are zeroed first, so a zero capacity leaves an empty
	/// buffer and returns false. Otherwise the limit is the start plus _Capacity * 8; for 4
	/// elements it lies 32 bytes past the start.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool InitializeBuffer(StdVectorStorage* d, uint _Capacity)
	{
		*(int*)((byte*)d + 12) = 0;
		*(int*)((byte*)d + 16) = 0;
		*(int*)((byte*)d + 20) = 0;
		bool result;
		if (_Capacity == 0U)
		{
			result = false;
		}
		else
		{
			// 536870911 * 8 = 4294967288, the largest byte size that still fits in 32 bits.
			// Because this number is above zero, num2 always takes it, and a larger request goes
			// to cao instead of cay.
			uint num = 536870911U;
			uint num2;
			if (0U < num)
			{
				num2 = num;
			}
			else
			{
				num2 = 1U;
			}
			if (num2 < _Capacity)
			{
				Module1.cao();
			}
			else
			{
				*(int*)((byte*)d + 12) = Module1.cay(_Capacity, 0);
				*(int*)((byte*)d + 16) = *(int*)((byte*)d + 12);
				*(int*)((byte*)d + 20) = *(int*)((byte*)d + 12) + (int)(_Capacity * 8U);
			}
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Both iterators must carry the same non-null container word at offset 0, otherwise
	/// _invalid_parameter_noinfo is called. Equality then depends only on the element pointer at
	/// offset 4.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool AreIteratorsEqual(StdIteratorBase* d, StdIteratorBase* _Right)
	{
		if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		bool result;
		if (*(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4))
		{
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}

	/// <summary>
	/// _Ptr must lie between the container pointers at offsets 12 and 16, both ends included, so
	/// the one-past-last position is accepted. A null container or an outside pointer goes to
	/// _invalid_parameter_noinfo. The container's first word becomes the tag that the comparison
	/// and distance methods check.
	/// </summary>
	internal static unsafe StdIteratorBase* MakeIterator(StdIteratorBase* d, StdElementPointer* _Ptr, std._Container_base_aux* _Pvector)
	{
		*(int*)d = 0;
		if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || (uint)_Ptr > (uint)(*(int*)((byte*)_Pvector + 16)))
		{
			Module1._invalid_parameter_noinfo();
		}
		*(int*)d = *(int*)_Pvector;
		*(int*)((byte*)d + 4) = (int)_Ptr;
		return d;
	}

	/// <summary>
	/// Converts the byte gap to 8-byte elements with an arithmetic shift, so the sign survives: 40
	/// bytes give 5, and -16 bytes give -2.
	/// </summary>
	internal static unsafe int IteratorDistance(StdIteratorBase* d, StdIteratorBase* _Right)
	{
		if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)d + 4) - *(int*)((byte*)_Right + 4) >> 3;
	}

	/// <summary>
	/// Same owner check as IteratorDistance, but the elements are 4 bytes wide: a 12-byte gap gives
	/// 3.
	/// </summary>
	internal static unsafe int VectorIteratorDistance(StdVectorIteratorFour* d, StdVectorIteratorFour* _Right)
	{
		if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)d + 4) - *(int*)((byte*)_Right + 4) >> 2;
	}

	/// <summary>
	/// Asks cbv for the feature's limitations one index at a time. It returns the first index whose
	/// value is 6 or 7, and returns -1 when a 0 ends the list. For the values 3 and then 6, the
	/// result is 1.
	/// </summary>
	internal static unsafe int FindFeatureLimitIndex(CFeatureLimitations* d, RSLicense.eTormeraFeatures feature)
	{
		for (int i = 0; i < 2147483647; i++)
		{
			CFeatureLimitations.eFeatureLimitation eFeatureLimitation = Module1.cbv(d, feature, (uint)i);
			uint num = (uint)eFeatureLimitation;
			if (num == 0U)
			{
				return -1;
			}
			if (num > 5U && num <= 7U)
			{
				return i;
			}
		}
		return -1;
	}

	internal static unsafe int CountBetweenIterators(StdIteratorFourByte* d, StdIteratorFourByte* _Right)
	{
		if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
		{
			Module1._invalid_parameter_noinfo();
		}
		return *(int*)((byte*)d + 4) - *(int*)((byte*)_Right + 4) >> 2;
	}

	internal static void SetTormeraStateForCrashHandler(TormeraState tormeraState)
	{
		Module1.aud = tormeraState;
	}

	internal static void CleanupCrashHandlers()
	{
		if (Module1.IsCrashHandlerInstalled())
		{
			Module1.crUninstall();
		}
	}

	/// <summary>
	/// Returns propertyName from the first instance that a WMI SELECT on wmiObject finds. The name
	/// is pasted into the query text, so only letters, digits and underscores are accepted. A null
	/// or other name, an empty result, or any exception gives N/A.
	/// </summary>
	internal unsafe static string QueryWmiProperty(string wmiObject, string propertyName)
	{
		ManagementObjectCollection.ManagementObjectEnumerator enumerator = null;
		ManagementObject value = null;
		string text = null;
		Exception ex = null;
		if (wmiObject == null || !Regex.IsMatch(wmiObject, "^[A-Za-z0-9_]+$"))
		{
			return "N/A";
		}
		try
		{
			using ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("SELECT * FROM " + wmiObject);
			using ManagementObjectCollection collection = managementObjectSearcher.Get();
			enumerator = collection.GetEnumerator();
			try
			{
				if (enumerator.MoveNext())
				{
					value = (ManagementObject)enumerator.Current;
					// A missing property makes the indexer throw, and a null value makes ToString
					// throw. Both reach the catch, which passes the exception to cfp.
					text = value[propertyName].ToString();
					return text;
				}
			}
			finally
			{
				IDisposable disposable = enumerator;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		catch (Exception ex2)
		{
			ex = ex2;
			Module1.cfp(ex);
		}
		return "N/A";
	}

	/// <summary>
	/// Zeroes all six 4-byte fields, fills them from the current process, then passes the block to
	/// cgb. LoadProcessMemoryInfo does not write offsets 8 or 12.
	/// </summary>
	internal unsafe static ManagedUtilLib.ProcessInfo* ResetProcessInfo(ManagedUtilLib.ProcessInfo* d)
	{
		*(int*)d = 0;
		*(int*)((byte*)d + 4) = 0;
		*(int*)((byte*)d + 8) = 0;
		*(int*)((byte*)d + 12) = 0;
		*(int*)((byte*)d + 16) = 0;
		*(int*)((byte*)d + 20) = 0;
		Module1.LoadProcessMemoryInfo(d);
		Module1.cgb(d);
		return d;
	}

	internal unsafe static int GetPrivateMemoryKb(ManagedUtilLib.ProcessInfo* d)
	{
		return *(int*)d;
	}

	internal unsafe static int GetVirtualMemoryKb(ManagedUtilLib.ProcessInfo* d)
	{
		return *(int*)((byte*)d + 4);
	}

	internal unsafe static int GetReservedField8(ManagedUtilLib.ProcessInfo* d)
	{
		return *(int*)((byte*)d + 8);
	}

	internal unsafe static int GetReservedField12(ManagedUtilLib.ProcessInfo* d)
	{
		return *(int*)((byte*)d + 12);
	}

	/// <summary>
	/// Converts bytes to whole kilobytes by truncating division, so 10,485,760 bytes become 10240.
	/// The results must fit in an int. Thread count goes to offset 16 and handle count to offset
	/// 20.
	/// </summary>
	internal unsafe static void LoadProcessMemoryInfo(ManagedUtilLib.ProcessInfo* d)
	{
		Process process = null;
		process = Process.GetCurrentProcess();
		*(int*)d = (int)(process.PrivateMemorySize64 / 1024L);
		*(int*)((byte*)d + 4) = (int)(process.VirtualMemorySize64 / 1024L);
		*(int*)((byte*)d + 16) = process.Threads.Count;
		*(int*)((byte*)d + 20) = process.HandleCount;
		IDisposable disposable = process;
		if (disposable != null)
		{
			disposable.Dispose();
		}
	}

	/// <summary>
	/// Stores the DLL flag at offset 0 and the instance handle at offset 4. Only for a DLL does it
	/// call InternalDllMain with 1, the Windows attach reason. ShutdownDllMainState reads these
	/// same fields to send 0, the detach reason.
	/// </summary>
	internal unsafe static PostDllMain* InitializeDllMainState(PostDllMain* d)
	{
		*(int*)d = 0;
		*(int*)d = AfxIsModuleDll();
		HINSTANCE__* ptr = AfxGetInstanceHandleHelper();
		*(int*)((byte*)d + 4) = (int)ptr;
		if (*(int*)d != 0)
		{
			InternalDllMain((HINSTANCE__*)(*(int*)((byte*)d + 4)), 1U, null);
		}
		return d;
	}

	internal unsafe static void ShutdownDllMainState(PostDllMain* d)
	{
		if (*(int*)d != 0)
		{
			InternalDllMain((HINSTANCE__*)(*(int*)((byte*)d + 4)), 0U, null);
		}
	}

	internal unsafe static PostRawDllMain* RunRawDllMainAttach(PostRawDllMain* d)
	{
		Module1.RawDllMain(null, 1U, (void*)0);
		return d;
	}

	/// <summary>
	/// Makes the attach call now and registers RunRawDllMainDetach through _atexit_m, so the detach
	/// call with reason 0 runs at exit.
	/// </summary>
	internal unsafe static void RegisterRawDllMainExit()
	{
		Module1.RawDllMain(null, 1U, (void*)0);
		Module1._atexit_m(&Module1.RunRawDllMainDetach);
	}

	internal unsafe static void RunRawDllMainDetach()
	{
		Module1.RawDllMain(null, 0U, (void*)0);
	}

	/// <summary>
	/// Returns true while __native_dllmain_reason is uint.MaxValue, or when __native_vcclrit_reason
	/// is anything else. Otherwise it returns true only for a dllmain reason other than 0 or 1. For
	/// example, reason 1 with the other field at uint.MaxValue gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeRuntimeRunning()
	{
		byte b;
		if (Module1.__native_dllmain_reason == uint.MaxValue)
		{
			b = 0;
		}
		else
		{
			b = 1;
		}
		if (b == 0)
		{
			return true;
		}
		byte b2;
		if (Module1.__native_vcclrit_reason == uint.MaxValue)
		{
			b2 = 0;
		}
		else
		{
			b2 = 1;
		}
		if (b2 != 0)
		{
			return true;
		}
		byte b3;
		if (Module1.__native_dllmain_reason != 1U && Module1.__native_dllmain_reason != 0U)
		{
			b3 = 1;
		}
		else
		{
			b3 = 0;
		}
		return b3 != 0;
	}

	internal unsafe static int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(2147483647);
		return 0;
	}

	/// <summary>
	/// Returns true when cgl() holds and avj is clear, or when cgm() holds, avl is clear and
	/// __native_startup_state is 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool ShouldRunStartupCleanup()
	{
		byte b;
		if (Module1.cgl() && !Module1.avj)
		{
			b = 1;
		}
		else if (Module1.cgm() && !Module1.avl && (uint)Module1.__native_startup_state == 0U)
		{
			b = 1;
		}
		else
		{
			b = 0;
		}
		return b != 0;
	}

	internal static void ResetExitCounter()
	{
		Module1.avb = 0;
	}

	internal static void ResetExitGuard()
	{
		Module1.aur = 0;
	}

	internal static void ClearWorkerFlag()
	{
		Module1.auw = false;
	}

	internal static void ResetFirstProgress()
	{
		Module1.ave = CppRuntime.Progress.State.NoProgress;
	}

	internal static void ResetSecondProgress()
	{
		Module1.auz = CppRuntime.Progress.State.NoProgress;
	}

	internal static void ResetThirdProgress()
	{
		Module1.avh = CppRuntime.Progress.State.NoProgress;
	}

	internal static void ResetFourthProgress()
	{
		Module1.auu = CppRuntime.Progress.State.NoProgress;
	}

	/// <summary>
	/// The message is stored in the slot before cgo runs, so a failure read back through
	/// GetHandleTarget names this step.
	/// </summary>
	internal unsafe static void ReportDefaultAppDomainLoadFailure(CppRuntime.LanguageSupport* d)
	{
		Module1.SetHandleTarget((NativeGcHandleSlot*)d, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		Module1.cgo();
	}

	[DebuggerStepThrough]
	internal unsafe static void ReportUnloadRegistrationFailure(CppRuntime.LanguageSupport* d)
	{
		Module1.SetHandleTarget((NativeGcHandleSlot*)d, "The C++ module failed to load during registration for the unload events.\n");
		Module1.cuo(new EventHandler(Module1.OnAppDomainUnload));
	}

	internal static void RunAppExitCallback()
	{
		Module1._app_exit_callback();
	}

	/// <summary>
	/// Clears avj and avl every time. Only when avp is set does it also call _cexit, reset
	/// __native_startup_state to 0 and clear avp. It always returns 0.
	/// </summary>
	internal unsafe static int RunExitCleanup(void* cookie)
	{
		Module1._exit_callback();
		Module1.avj = false;
		if (Module1.avp)
		{
			Module1._cexit();
			Module1.__native_startup_state = 0;
			Module1.avp = false;
		}
		Module1.avl = false;
		return 0;
	}

	/// <summary>
	/// Only the first caller to swap aur from 0 to 1 runs the body, and only while avb is nonzero,
	/// so repeated or concurrent unload events act once. With avm at 2, one unload leaves 1 and
	/// skips chf.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void OnAppDomainUnload(object source, EventArgs arguments)
	{
		if (Module1.avb != 0 && Interlocked.Exchange(ref Module1.aur, 1) == 0)
		{
			bool flag = Interlocked.Decrement(ref Module1.avm) == 0;
			Module1._app_exit_callback();
			if (flag)
			{
				Module1.chf();
			}
		}
	}

	/// <summary>
	/// Takes back the avm increment of a failed load, using the same steps as OnAppDomainUnload.
	/// Any exception from those steps, including non-Exception throws, goes to cun together with
	/// the startup failure.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void ExitAfterFailedStart(CppRuntime.LanguageSupport* d, Exception innerException)
	{
		try
		{
			bool flag = Interlocked.Decrement(ref Module1.avm) == 0;
			Module1.RunAppExitCallback();
			if (flag)
			{
				Module1.chf();
			}
		}
		catch (Exception ex)
		{
			Exception source = ex;
			Module1.cun(innerException, source);
		}
		catch
		{
			Module1.cun(innerException, null);
		}
	}

	/// <summary>
	/// Increments avm and then runs chc. On failure, ExitAfterFailedStart undoes the increment if
	/// it happened, and cul reports the message held in the slot at that moment.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void LoadCppModuleSafely(CppRuntime.LanguageSupport* d)
	{
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			Module1.SetHandleTarget((NativeGcHandleSlot*)d, "The C++ module failed to load.\n");
			// The empty try with the work in its finally, inside a constrained region, keeps the
			// increment and the flag together even under a thread abort. This way the catch knows
			// whether avm needs undoing.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref Module1.avm);
				flag = true;
			}
			Module1.chc(d);
		}
		catch (Exception ex)
		{
			if (flag)
			{
				Module1.ExitAfterFailedStart(d, ex);
			}
			Module1.cul(Module1.GetHandleTarget((NativeGcHandleSlot*)d), ex);
		}
		catch
		{
			if (flag)
			{
				Module1.ExitAfterFailedStart(d, null);
			}
			Module1.cul(Module1.GetHandleTarget((NativeGcHandleSlot*)d), null);
		}
	}

	internal unsafe static CppRuntime.LanguageSupport* AllocateCppHandle(CppRuntime.LanguageSupport* d)
	{
		Module1.AllocateGcHandle((NativeGcHandleSlot*)d);
		return d;
	}

	internal unsafe static void FreeCppHandle(CppRuntime.LanguageSupport* d)
	{
		Module1.FreeGcHandle((NativeGcHandleSlot*)d);
	}

	/// <summary>
	/// Allocates a normal GC handle with no target and keeps its value in the 4-byte slot.
	/// IntPtr.ToInt32 throws OverflowException if the value does not fit in 32 bits.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static NativeGcHandleSlot* AllocateGcHandle(NativeGcHandleSlot* d)
	{
		IntPtr value = (IntPtr)GCHandle.Alloc(null);
		*(int*)d = value.ToInt32();
		return d;
	}

	[DebuggerStepThrough]
	internal unsafe static void FreeGcHandle(NativeGcHandleSlot* d)
	{
		GCHandle gchandle = (GCHandle)((IntPtr)(*(int*)d));
		gchandle.Free();
		*(int*)d = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static NativeGcHandleSlot* SetHandleTarget(NativeGcHandleSlot* d, string t)
	{
		GCHandle gchandle = (GCHandle)((IntPtr)(*(int*)d));
		gchandle.Target = t;
		return d;
	}

	/// <summary>
	/// The target must be a string or null; any other object makes the cast throw.
	/// </summary>
	internal unsafe static string GetHandleTarget(NativeGcHandleSlot* d)
	{
		GCHandle gchandle = (GCHandle)((IntPtr)(*(int*)d));
		return (string)gchandle.Target;
	}

	[DebuggerStepThrough]
	internal unsafe static ValueType GetStoredHandleValue()
	{
		if (Module1.avw != null)
		{
			void* value = Module1.avw;
			IntPtr value2 = (IntPtr)value;
			return (ValueType)GCHandle.FromIntPtr(value2);
		}
		return null;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		byte b;
		if (Module1.chs() == null)
		{
			b = 0;
		}
		else
		{
			b = 1;
		}
		return b != 0;
	}

	/// <summary>
	/// On first use it creates the lock object, clears avw, hands the object to chr and resets avx.
	/// Every call then adds one to avx, and ReleaseLockCount calls cht once the count falls back to
	/// 0. Two calls therefore need two releases.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void EnsureLockObject()
	{
		if (!Module1.HasLockObject())
		{
			object lockObject = new object();
			Module1.avw = null;
			Module1.chr(lockObject);
			Module1.avx = 0;
		}
		Module1.avx++;
	}

	/// <summary>
	/// Returns false without locking when no lock object exists. Monitor.Exit throws for a thread
	/// that does not hold the lock, so TryExitLock must follow a successful TryEnterLock on the
	/// same thread.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (Module1.HasLockObject())
		{
			Monitor.Enter(Module1.chs());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (Module1.HasLockObject())
		{
			Monitor.Exit(Module1.chs());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool EnsureAndCheckLock()
	{
		Module1.EnsureLockObject();
		return Module1.HasLockObject();
	}

	[DebuggerStepThrough]
	internal static void ReleaseLockCount()
	{
		Module1.avx--;
		if (Module1.avx == 0)
		{
			Module1.cht();
		}
	}

	/// <summary>
	/// Allocates 128 bytes, which hold 32 entries of 4 bytes each. The start pointer is stored
	/// encoded, and the end pointer is set equal to it, which marks the table as empty. It returns
	/// 0 without allocating when no lock object exists.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		bool flag = true;
		int result = 0;
		if (Module1.EnsureAndCheckLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			Module1.avu = (delegate*<void>*)Module1._encode_pointer(intPtr.ToPointer());
			Module1.avv = Module1.avu;
			Module1.avt = 32U;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Same setup for the app-domain table, except that it returns 1 even when nothing was
	/// allocated.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		bool flag = true;
		if (Module1.EnsureAndCheckLock() == flag)
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			Module1.__onexitbegin_app_domain = (delegate*<void>*)Module1._encode_pointer(intPtr.ToPointer());
			Module1.__onexitend_app_domain = Module1.__onexitbegin_app_domain;
			Module1.__exit_list_size_app_domain = 32U;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CppRuntime.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer value as a metadata token, resolves it in this module, and returns that
	/// method's native entry point.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = Module1.GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Builds strings from the awp and awt character fields and passes them, with 0, to cif. A
	/// result of 0 counts as installed. IsCrashDumpEnabled applies the same rule with awq.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsCrashHandlerInstalled()
	{
		string s = new string(Module1.awp);
		string s2 = new string(Module1.awt);
		int num = Module1.cif(s, s2, 0);
		bool result;
		if (num != 0)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsCrashDumpEnabled()
	{
		string s = new string(Module1.awp);
		string s2 = new string(Module1.awq);
		int num = Module1.cif(s, s2, 0);
		bool result;
		if (num != 0)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	internal static void SetupCrashHandlers()
	{
		Module1.SetupErrorHandlers();
	}

	/// <summary>
	/// Whatever integer cif returns for these arguments is cast directly to _MINIDUMP_TYPE.
	/// </summary>
	internal unsafe static _MINIDUMP_TYPE GetMiniDumpType()
	{
		string lpApplicationName = new string(Module1.awp);
		int num = Module1.cif(lpApplicationName, "MiniDumpType", 324);
		return (_MINIDUMP_TYPE)num;
	}
}
