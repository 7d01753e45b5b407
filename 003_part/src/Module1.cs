/*
 * Connects managed code to a native recording library: the extern declarations expose its timers,
 * station queries, server control, XML, string and archive routines, and the managed helpers read
 * native objects through fixed byte offsets. A recording job holds an atomic state word.
 * Compare-exchange calls move it from 0 to 1 when the job begins and from 1 or 2 to 3 when it
 * ends, and the job's other fields are filled from XML child elements. Native objects reach
 * managed ones through GCHandle values stored in their first bytes or at set offsets, as the data
 * model, job data and string roots show. Module start and stop share a domain counter and a set of
 * flags: Initialize raises the count and records a failure message before each step, while
 * DomainUnload and Cleanup lower it and tear down the default domain when it reaches 0.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using Microsoft.VisualC;
using ATL;
using std;
using boost;
using AutoRip;
using CrtImplementationDetails;

internal partial class Module1
{
  /// <summary>
  /// FixedAddressValueType keeps each of these statics at one address for the life of the domain,
  /// so native code can hold pointers to them. The first three describe the per-domain list of exit
  /// callbacks as a count plus a begin pointer and an end pointer.
  /// </summary>
  [FixedAddressValueType]
  internal static uint __exit_list_size_app_domain;

  [FixedAddressValueType]
  internal static unsafe delegate*<void>* __onexitbegin_app_domain;

  [FixedAddressValueType]
  internal static unsafe delegate*<void>* __onexitend_app_domain;

  /// <summary>
  /// Holds the GCHandle of the object that AcquireLock and ReleaseLock pass to Monitor. While it is
  /// null, no handle exists and GetLockHandle returns null.
  /// </summary>
  [FixedAddressValueType]
  internal static unsafe void* lockHandle;

  /// <summary>
  /// Counts AddLockReference calls that no RemoveLockReference has yet matched; when it drops back
  /// to 0 the lock object is released.
  /// </summary>
  [FixedAddressValueType]
  internal static int lockRefCount;

  /// <summary>
  /// Set to 1 by the first DomainUnload call that gets past its Interlocked.Exchange, so the unload
  /// work runs only once; ResetUninitialized puts it back to 0.
  /// </summary>
  [FixedAddressValueType]
  internal static int uninitialized;

  /// <summary>
  /// These Progress.State fields track stages of initialization; each has a Reset method further
  /// down that returns it to state 0.
  /// </summary>
  [FixedAddressValueType]
  internal static Progress.State initializedVtables;

  [FixedAddressValueType]
  internal static bool initializedNativeFromCctor;

  [FixedAddressValueType]
  internal static Progress.State initializedNative;

  /// <summary>
  /// Must be nonzero for DomainUnload to do anything; ResetInitialized clears it.
  /// </summary>
  [FixedAddressValueType]
  internal static int initialized;

  [FixedAddressValueType]
  internal static Progress.State initializedPerProcess;

  [FixedAddressValueType]
  internal static Progress.State initializedPerAppDomain;

  /// <summary>
  /// The extern methods from here on are native entry points with no managed body. Those marked
  /// MarshalAs U1 pass or return bool as a single byte.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyRecordingTimerManager(CRecordingTimerManager* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe exception* ConstructException(exception* p0, exception* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* @new(uint p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyString(ATL.CStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyException(exception* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void FreeMemory(void* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void @delete(void* p0);

  [SuppressUnmanagedCodeSecurity]
  [return: MarshalAs(UnmanagedType.U1)]
  public static extern unsafe bool IsStringEmpty(ATL.CSimpleStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern void _invalid_parameter_noinfo();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe AnsiString* ConstructAnsiString(AnsiString* p0, AnsiString* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void RefreshServerMap(CServerMap* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  [return: MarshalAs(UnmanagedType.U1)]
  public static extern unsafe bool TryRefreshServerMap(CServerMap* p0, [MarshalAs(UnmanagedType.U1)] bool p1, bool* p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* ConstructString(ATL.CStringW* p0, sbyte* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void QueryStations(CStationsDbFacade* p0, StationList* p1, ATL.CStringW* p2, ATL.CStringW* p3, ATL.CStringW* p4, int p5, CStationsDbFacade.eOrderStationsBy p6, [MarshalAs(UnmanagedType.U1)] bool p7, int p8);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyStationsDbFacade(CStationsDbFacade* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* GetRtdbFilename(ATL.CStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe CStationsDbFacade* ConstructStationsDbFacade(CStationsDbFacade* p0, ATL.CStringW* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int GetRunningRipperCount(CRipperThreadManager* p0);

  /// <summary>
  /// Used by the date helpers below to turn negative OLE date values into a linear scale before
  /// subtracting or comparing them.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  public static extern double ceil(double p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CServerMap* GetServerMap();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CServerInfo* GetServerInfo(CServerMap* p0, int p1, [MarshalAs(UnmanagedType.U1)] bool p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int SystemTimeToVariantTime(_SYSTEMTIME* p0, double* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int VariantTimeToSystemTime(double p0, _SYSTEMTIME* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void LoadRecordingTimers(CRecordingTimerManager* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe IRecTimerNotifier.eNotifyCode AddRecordingTimer(CRecordingTimerManager* p0, CRecordingTimer* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe IRecTimerNotifier.eNotifyCode CreateRecordingTimer(CRecordingTimerManager* p0, int p1, ATL.CStringW* p2, ATL.COleDateTime* p3, ATL.COleDateTime* p4, CRecordingTimer.eRipJobStatus p5);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe char* GetStringBuffer(ATL.CSimpleStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* ConstructString(ATL.CStringW* p0, ATL.CStringW* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyAnsiString(AnsiString* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe AnsiString* ConstructAnsiString(AnsiString* p0, sbyte* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* ConstructString(ATL.CStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe exception* ConstructException(exception* p0, sbyte** p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern int __CxxQueryExceptionSize();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int __CxxDetectRethrow(void* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* AllocateArray(uint p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe CSHServerInfo.StreamType GetStreamType(CSHServerInfo* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* AssignString(ATL.CStringW* p0, ATL.CStringW* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CSimpleStringW* ConstructSimpleString(ATL.CSimpleStringW* p0, ATL.IAtlStringMgr* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.IAtlStringMgr* AfxGetStringManager();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroySimpleString(ATL.CSimpleStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern void AfxThrowMemoryException();

  [SuppressUnmanagedCodeSecurity]
  public static extern void AfxThrowOleException(int p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* AssignString(ATL.CStringW* p0, char* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe exception* ConstructException(exception* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* AppendString(ATL.CStringW* p0, ATL.CSimpleStringW* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* AppendString(ATL.CStringW* p0, char* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void ConcatenateStrings(ATL.CSimpleStringW* p0, char* p1, int p2, char* p3, int p4);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* ConstructString(ATL.CStringW* p0, ATL.IAtlStringMgr* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.IAtlStringMgr* GetStringManager(ATL.CStringW* p0);

  /// <summary>
  /// Win32 compare-exchange: it swaps in the second argument only when the target equals the third,
  /// and it returns the value the target held before the call. The recording-state helpers compare
  /// that returned value with the one they expect.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int InterlockedCompareExchange(int* p0, int p1, int p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void SysFreeString(char* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int VarBstrFromDate(double p0, uint p1, uint p2, char** p3);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int atol(sbyte* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe double atof(sbyte* p0);

  /// <summary>
  /// ReadXmlValue frees the returned wide buffer with FreeMemory once its contents have been
  /// assigned.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe char* MultiByteToWideString(sbyte* p0, uint p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe sbyte* GetElementText(TiXmlElement* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe TiXmlNode* LinkEndChild(TiXmlNode* p0, TiXmlNode* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe sbyte* WideToMultiByteString(char* p0, uint p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyXmlElement(TiXmlElement* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe TiXmlElement* ConstructXmlElement(TiXmlElement* p0, sbyte* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int StopServer(CServerInfoOperationManager* p0, int p1, eServerStopCode p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern void Sleep(uint p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern uint MakeRipMode(ushort p0, ushort p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CServerInfoOperationManager* GetServerInfoOperationManager();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe eServerStopCode StartServerRecording(CServerInfoOperationManager* p0, int p1, uint p2, CRecordingTimer* p3);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe IRecTimerNotifier.eNotifyCode ValidateStartTime(ATL.COleDateTime* p0, ATL.COleDateTime* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe IRecTimerNotifier.eNotifyCode ValidateEndTime(ATL.COleDateTime* p0, ATL.COleDateTime* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern IRecTimerNotifier.eNotifyCode ValidateStationId(int p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe IRecTimerNotifier.eNotifyCode ValidateTimeRange(ATL.COleDateTime* p0, ATL.COleDateTime* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int _localtime64_s(tm* p0, long* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe long _time64(long* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int LoadStringResource(ATL.CStringW* p0, uint p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int GetStringLength(ATL.CSimpleStringW* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int WideStringLength(char* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* ConstructString(ATL.CStringW* p0, char* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void CopyXmlUnknown(TiXmlUnknown* p0, TiXmlUnknown* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void CopyXmlText(TiXmlText* p0, TiXmlText* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyXmlNode(TiXmlNode* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe TiXmlNode* ConstructXmlNode(TiXmlNode* p0, TiXmlNode.NodeType p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe TiXmlElement* FirstChildElement(TiXmlNode* p0, sbyte* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe AnsiString* AssignAnsiString(AnsiString* p0, sbyte* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int CompareStrings(ATL.CStringW* p0, char* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CPlex* CreatePlex(CPlex** p0, uint p1, uint p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe uint ReadArchive(CArchive* p0, void* p1, uint p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void AfxThrowArchiveException(int p0, char* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void WriteArchive(CArchive* p0, void* p1, uint p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void FreePlexChain(CPlex* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe uint ReadArchiveCount(CArchive* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void WriteArchiveCount(CArchive* p0, uint p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CSyncObject* ConstructSyncObject(CSyncObject* p0, char* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int UnlockSingleLock(CSingleLock* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CSingleLock* ConstructSingleLock(CSingleLock* p0, CSyncObject* p1, int p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroySyncObject(CSyncObject* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void StartRipping(CRipPage* p0, ATL.CStringW* p1, int p2, ATL.CStringW* p3, [MarshalAs(UnmanagedType.U1)] bool p4);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void EnableRipPage(CRipPage* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void InitializeRipperApp(CRipperDllApp* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int PreTranslateThreadMessage(CWinThread* p0, tagMSG* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void LoadTranslatableStrings(CTranslatableStrings* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void xmlCleanupParser();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void ExitRipperApp(CRipperDllApp* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern void CleanupRipper();

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void DestroyRipperApp(CRipperDllApp* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void StopAllRippers(CRipperThreadManager* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void AddRipperListener(CRipperThreadManager* p0, CRipperListener* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void GetRecordingTimerIds(CRecordingTimerManager* p0, CStringArray* p1, CRecordingTimer.eRipJobStatus p2, int p3, int p4);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyStringArray(CStringArray* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CStringArray* ConstructStringArray(CStringArray* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void ConstructRipperApp(CRipperDllApp* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyDbDownloader(CDBDownloader* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CStationsTopArtistsQuery* ConstructTopArtistsQuery(CStationsTopArtistsQuery* p0, SharedPtr* p1, ATL.CStringW* p2, uint p3);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void ExecuteRunnable(IRunnable* p0, int p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void StartRipperThreads(CRipperThreadManager* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CRipPage* GetRipPage(CRipperDllApp* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void StopRecordingTimers(CRecordingTimerManager* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void SetRecordingTimerNotifier(CRecordingTimerManager* p0, IRecTimerNotifier* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void SetPowerManager(CRecordingTimerManager* p0, IPowerManager* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void InitializeCountryCodes(CCountryCodeHelper* p0, ITormeraManager* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DestroyCountryCodeHelper(CCountryCodeHelper* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe CCountryCodeHelper* ConstructCountryCodeHelper(CCountryCodeHelper* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int GetServerCount(CServerMap* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int GetMaxRecordings(CAutoRipConfig* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void RemoveServerInfo(CServerMap* p0, int p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CDBUpdateConfig* GetDbUpdateConfig();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* GetDbUpdateUrl(CDBUpdateConfig* p0, ATL.CStringW* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int InitializeRipperComponent(CRipperDllApp* p0, ITormeraManager* p1, CRecordingTimerManager* p2);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [return: MarshalAs(UnmanagedType.U1)]
  public static extern unsafe bool IsDbDownloadRunning(CDBDownloader* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void StartDbDownload(CDBDownloader* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void StopDbDownload(CDBDownloader* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe CDBDownloader* ConstructDbDownloader(CDBDownloader* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void SetUrlOpener(IUrlOpener* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe CAutoRipConfig* GetAutoRipConfig();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void InitializeAutoRipConfig(CAutoRipConfig* p0, AudioCutterCore.IAudioCutterCore* p1, CRecordingTimerManager* p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe AudioCutterCore.IAudioCutterCore* CreateAudioCutterCore();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  [return: MarshalAs(UnmanagedType.U1)]
  public static extern bool IsRTDBGood();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void SetTraceLevel(int p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe ATL.CStringW* GetTraceFolder(ATL.CStringW* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe TraceLevel GetTraceLevel(char* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void SetTraceFilePrefix(char* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void SmartAddBackSlash(ATL.CStringW* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void LoadRsConfig(RSConfig* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void SaveRsConfig(RSConfig* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void ApplyRsConfig(RSConfig* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void ResetRsConfig(RSConfig* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void DestroyRsConfig(RSConfig* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void AddRsModule(RSConfig* p0, CRSModule* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void RemoveRsModule(RSConfig* p0, CRSModule* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern void xmlInitParser();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int _wtoi(char* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int OpenRipperUrl(CRipperDllApp* p0, ATL.CStringW* p1);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int OpenRipperFile(CRipperDllApp* p0, ATL.CStringW* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int OpenRipperStation(CRipperDllApp* p0, ATL.CStringW* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe ATL.CStringW* GetFileLocation(ATL.CStringW* p0, ATL.CStringW* p1, ATL.CStringW* p2);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int GetTabIconId(CRadioTab* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int GetTabTitleId(CRadioTab* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe int GetTabOrder(CRadioTab* p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe void ResolveFileLocation(ATL.CStringW* p0, ATL.CStringW* p1, ATL.CStringW* p2, bool* p3);

  [SuppressUnmanagedCodeSecurity]
  public static extern int AfxDeactivateActCtx(uint p0, uint p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe AFX_MODULE_STATE* AfxGetStaticModuleState();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe AFX_MAINTAIN_STATE2* ConstructMaintainState(AFX_MAINTAIN_STATE2* p0, AFX_MODULE_STATE* p1);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe CRipperThreadManager* GetRipperThreadManager();

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern unsafe CRecordingTimerManager* ConstructRecordingTimerManager(CRecordingTimerManager* p0);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void SetStationsDbOption(CStationsDbFacade* p0, int p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe uint WaitForSingleObject(void* p0, uint p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void InitializeCriticalSection(_RTL_CRITICAL_SECTION* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int AfxMessageBox(char* p0, uint p1, uint p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe uint RegisterWindowMessageW(char* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern void AfxThrowInvalidArgException();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int memmove_s(void* p0, uint p1, void* p2, uint p3);

  /// <summary>
  /// The PostDllMain helpers call this with reason 1 on construction and reason 0 on destruction.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int InternalDllMain(HINSTANCE__* p0, uint p1, void* p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern int AfxIsModuleDll();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe HINSTANCE__* AfxGetInstanceHandleHelper();

  /// <summary>
  /// Called with reason 1 by the PostRawDllMain helpers and with reason 0 by RawDllMainDetach.
  /// </summary>
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int RawDllMain(HINSTANCE__* p0, uint p1, void* p2);

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* _getFiberPtrId();

  [SuppressUnmanagedCodeSecurity]
  public static extern void _amsg_exit(int p0);

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  public static extern void __security_init_cookie();

  /// <summary>
  /// Initialize calls this with the message held in the LanguageSupport string root, together with
  /// the caught exception or null.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleLoadException(string p0, Exception p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleLoadException(string p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleLoadFailure();

  [SuppressUnmanagedCodeSecurity]
  public static extern void ThrowModuleUninitializeException(Exception p0, Exception p1);

  /// <summary>
  /// InitializeUninitializer registers DomainUnload through this call.
  /// </summary>
  [SuppressUnmanagedCodeSecurity]
  public static extern void AddUninitializer(EventHandler p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern void _cexit();

  [SuppressUnmanagedCodeSecurity]
  public static extern void terminate();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* _encode_pointer(void* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* _decode_pointer(void* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* _encoded_null();

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int crExceptionFilter(uint p0, _EXCEPTION_POINTERS* p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern void DebugBreak();

  [MethodImpl(MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void SafeShowMessageBox(char* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int TerminateProcess(void* p0, uint p1);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void OutputDebugStringW(char* p0);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* GetCurrentProcess();

  [SuppressUnmanagedCodeSecurity]
  [MethodImpl(MethodImplOptions.PreserveSig)]
  [return: MarshalAs(UnmanagedType.U1)]
  public static extern unsafe bool WriteMiniDump(_EXCEPTION_POINTERS* p0, ATL.CStringW* p1, _MINIDUMP_TYPE p2);

  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int crGetLastErrorMsgW(char* p0, uint p1);

  /// <summary>
  /// The shared_count keeps a counter reference in its first 4 bytes. A value of zero means there
  /// is no count, and only a nonzero reference is passed to ReleaseCountedBase.
  /// </summary>
  internal static unsafe void DestroySharedCount(boost.detail.shared_count* c)
  {
    if (*(int*)c != 0)
      ReleaseCountedBase(*(int*)c);
  }

  /// <summary>
  /// A SharedPtr keeps its object pointer in its first 4 bytes and its shared_count right after, at
  /// offset 4. Only the count is released here; the object pointer is left as it is.
  /// </summary>
  internal static unsafe void DestroySharedPtr(SharedPtr* c)
  {
    boost.detail.shared_count* shared_cCount;
    shared_cCount = (boost.detail.shared_count*)((nint)c + 4);
    if (*(int*)shared_cCount != 0)
      ReleaseCountedBase(*(int*)shared_cCount);
  }

  /// <summary>
  /// The root's first 4 bytes hold a GCHandle stored as an integer. The handle is freed and the
  /// slot is set to 0, so the root no longer refers to the freed handle.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeDataModelRoot(DataModelRoot* c)
  {
    IntPtr intPtr;
    GCHandle gcHandle;
    intPtr = new IntPtr(*(int*)c);
    gcHandle = (GCHandle)intPtr;
    gcHandle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// A CUniqueTormeraId starts with its CStringW, so destroying that string is the whole teardown.
  /// </summary>
  internal static unsafe void DestroyUniqueId(CUniqueTormeraId* c)
  {
    DestroyString((ATL.CStringW*)c);
  }

  /// <summary>
  /// Builds the end iterator of the station list. The list's head node, read from offset 20,
  /// becomes the iterator's node at offset 4. The iterator's first 4 bytes are then set to the
  /// list's first 4 bytes, which ties the iterator to its owner.
  /// </summary>
  internal static unsafe StationList.Iterator* StationListEnd(StationList* c, StationList.Iterator* p)
  {
    StationList.Iterator* result;
    StationListValue._Node* value;
    value = *(StationListValue._Node**)((nint)c + 20);
    *(int*)p = 0;
    *(StationListValue._Node**)((nint)p + 4) = value;
    if (c == null)
      _invalid_parameter_noinfo();
    *(int*)p = *(int*)c;
    result = p;
    return result;
  }

  /// <summary>
  /// Both iterators must carry a nonzero owner in their first 4 bytes, and it must be the same
  /// owner; otherwise _invalid_parameter_noinfo is called. Equality is then decided by the node
  /// pointers at offset 4 alone.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool ConstIteratorEquals(StationList.ConstIterator* c, StationList.ConstIterator* _Right)
  {
    int num;
    if (*(int*)c != 0)
      num = 1;
    else
      num = 0;
    if ((byte)num == 0 || *(int*)c != *(int*)_Right)
      _invalid_parameter_noinfo();
    return *(int*)((nint)c + 4) == *(int*)((nint)_Right + 4);
  }

  internal static unsafe void DeallocateNode(StationNodeAllocator* c, StationListValue._Node* _Ptr, uint __unnamed001)
  {
    @delete((void*)_Ptr);
  }

  /// <summary>
  /// Forwards the count to AllocateNodes with a second argument of 0; the allocator object itself
  /// is not read.
  /// </summary>
  internal static unsafe StationListValue._Node* AllocateNode(StationNodeAllocator* c, uint _Count)
  {
    return AllocateNodes(_Count, 0);
  }

  internal static unsafe void @delete(void* c, void* p)
  {
  }

  internal static unsafe void DestroyContainerBaseAux(_Container_base_aux* c)
  {
  }

  /// <summary>
  /// Writes c minus date into the span p and returns p. Negative OLE date values keep the day and a
  /// positive time fraction apart, so each side is first made linear: -1.25 becomes ceil(-1.25) =
  /// -1 minus (-0.25), giving -0.75. For c = 10.5 and date = 3.25 the span is 7.25, with status 0.
  /// </summary>
  internal static unsafe COleDateTimeSpan* SubtractDates(COleDateTime* c, COleDateTimeSpan* p, COleDateTime* date)
  {
    double num;
    double num2 = *(double*)c;
    double num3 = ((!(num2 >= 0.0)) ? (ceil(num2) - (num2 - ceil(num2))) : num2);
    num = *(double*)date;
    double num4 = ((!(num >= 0.0)) ? (ceil(num) - (num - ceil(num))) : num);
    *(double*)p = num3 - num4;
    *(int*)((nint)p + 8) = 0;
    // A span beyond plus or minus 3615897.0 days gets status 1 (invalid); a span within that range
    // keeps status 0 (valid).
    if (*(double*)p < -3615897.0 || *(double*)p > 3615897.0)
      *(int*)((nint)p + 8) = 1;
    return p;
  }

  /// <summary>
  /// One specific HRESULT is raised through the MFC memory-exception path. Every other value,
  /// success codes included, goes to AfxThrowOleException with hr unchanged.
  /// </summary>
  internal static void ThrowHResult(int hr)
  {
    if (hr == -2147024882)
      AfxThrowMemoryException();
    else
      AfxThrowOleException(hr);
  }

  /// <summary>
  /// Reads the stop code at offset 64 of the timer, the same field LoadFromXml fills from the
  /// stop-code element.
  /// </summary>
  internal static unsafe CRecordingTimer.eRipJobStopCode GetStopCode(CRecordingTimer* c)
  {
    return (CRecordingTimer.eRipJobStopCode)(*(int*)((nint)c + 64));
  }

  /// <summary>
  /// Reads the station id at offset 48, the field LoadFromXml fills from the station-id element.
  /// </summary>
  internal static unsafe int GetStationId(CRecordingTimer* c)
  {
    return *(int*)((nint)c + 48);
  }

  /// <summary>
  /// A missing element or missing text leaves strOut untouched. Otherwise the text is converted to
  /// a wide buffer using code page 65001, assigned into strOut, and the temporary buffer is freed.
  /// </summary>
  internal static unsafe void ReadXmlValue(TiXmlElement* pElem, ATL.CStringW* strOut)
  {
    if (0 != (nint)pElem)
    {
      sbyte* ptr = GetElementText(pElem);
      if (ptr != null)
      {
        char* ptr2 = MultiByteToWideString(ptr, 65001u);
        AssignString(strOut, ptr2);
        FreeMemory(ptr2);
      }
    }
  }

  /// <summary>
  /// No range check is applied to the parsed number before it becomes the date's value.
  /// </summary>
  internal static unsafe void ReadXmlValue(TiXmlElement* pElem, COleDateTime* date)
  {
    if (0 != (nint)pElem)
    {
      // A missing element or missing text leaves the date unchanged. Text that does not parse
      // becomes 0.0, and the status is then forced to 0.
      sbyte* ptr = GetElementText(pElem);
      if (ptr != null)
      {
        *(double*)date = atof(ptr);
        *(int*)((nint)date + 8) = 0;
      }
    }
  }

  /// <summary>
  /// Integers follow the same pattern: atol parses the text, so "42" gives 42 and text that does
  /// not parse gives 0. A missing element leaves lValue as it was.
  /// </summary>
  internal static unsafe void ReadXmlValue(TiXmlElement* pElem, int* lValue)
  {
    if (0 != (nint)pElem)
    {
      sbyte* ptr = GetElementText(pElem);
      if (ptr != null)
        *lValue = atol(ptr);
    }
  }

  /// <summary>
  /// Fills a recording timer from the child elements of pJob, one field per element: station name
  /// at offset 20, start and end times at 24 and 36, station id at 48, state at 52, recording path
  /// at 56, stop code at 64 and stop time at 68. A missing child yields a null element, which every
  /// ReadXmlValue overload skips, so that field keeps its previous value.
  /// </summary>
  internal static unsafe void LoadFromXml(CRecordingTimer* c, TiXmlElement* pJob)
  {
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagStationName), (ATL.CStringW*)((nint)c + 20));
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagStartTime), (COleDateTime*)((nint)c + 24));
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagEndTime), (COleDateTime*)((nint)c + 36));
    // The value read here goes into the same state word that the compare-exchange helpers move
    // between 0 and 3. A job loaded from XML therefore comes back in whatever state number the XML
    // holds.
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagStatus), (int*)((nint)c + 52));
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagStationId), (int*)((nint)c + 48));
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagRecordingPath), (ATL.CStringW*)((nint)c + 56));
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagStopCode), (int*)((nint)c + 64));
    ReadXmlValue(FirstChildElement((TiXmlNode*)pJob, xmlTagStopTime), (COleDateTime*)((nint)c + 68));
  }

  /// <summary>
  /// CFormatString starts with a CStringW, so only that string is destroyed.
  /// </summary>
  internal static unsafe void DestroyFormatString(CFormatString* c)
  {
    DestroyString((ATL.CStringW*)c);
  }

  /// <summary>
  /// Maps a server stop code to a job stop code by switching on the code minus 9, so each case
  /// label is 9 below the input it handles.
  /// </summary>
  internal static CRecordingTimer.eRipJobStopCode ToRipJobStopCode(eServerStopCode servStCode)
  {
    CRecordingTimer.eRipJobStopCode result;
    result = (CRecordingTimer.eRipJobStopCode)0;
    // Worked cases: 9 gives 2, 11 gives 1, 17 gives 5, 21 and 22 both give 3, 25 gives 4 and 26
    // gives 6. Any other input, such as 10 or 0, falls to the default and gives 8.
    switch (servStCode - 9)
    {
      default:
        result = (CRecordingTimer.eRipJobStopCode)8;
        break;
      case (eServerStopCode)0:
        result = (CRecordingTimer.eRipJobStopCode)2;
        break;
      case (eServerStopCode)2:
        result = (CRecordingTimer.eRipJobStopCode)1;
        break;
      case (eServerStopCode)8:
        result = (CRecordingTimer.eRipJobStopCode)5;
        break;
      case (eServerStopCode)12:
      case (eServerStopCode)13:
        result = (CRecordingTimer.eRipJobStopCode)3;
        break;
      case (eServerStopCode)16:
        result = (CRecordingTimer.eRipJobStopCode)4;
        break;
      case (eServerStopCode)17:
        result = (CRecordingTimer.eRipJobStopCode)6;
        break;
    }
    return result;
  }

  /// <summary>
  /// Atomically moves the state from 0 to 1 and returns 1 only to the caller that made that move.
  /// If two threads try at once, one gets 1 and the other gets 0; any starting state other than 0
  /// also gives 0.
  /// </summary>
  internal static unsafe int TryBeginRecording(CRecordingTimer* c)
  {
    int result;
    result = 0;
    if (InterlockedCompareExchange((int*)((nint)c + 52), 1, 0) == 0)
      result = 1;
    return result;
  }

  /// <summary>
  /// Tries to move the state from 2 to 3 first and, if that fails, from 1 to 3, returning 1 if
  /// either swap happened. A state of 0 or 3 is left unchanged and gives 0, so a job that never
  /// began cannot be ended.
  /// </summary>
  internal static unsafe int TryEndRecording(CRecordingTimer* c)
  {
    int result;
    result = 0;
    if (InterlockedCompareExchange((int*)((nint)c + 52), 3, 2) == 2)
      result = 1;
    else if (InterlockedCompareExchange((int*)((nint)c + 52), 3, 1) == 1)
      result = 1;
    return result;
  }

  /// <summary>
  /// Each Is helper reads the state atomically by exchanging a value with itself. The swap writes
  /// back the same number only when that number is already there, so the word never changes, and
  /// the returned old value is compared with the expected one. This one answers for state 0.
  /// </summary>
  internal static unsafe int IsIdle(CRecordingTimer* c)
  {
    int num;
    if (InterlockedCompareExchange((int*)((nint)c + 52), 0, 0) == 0)
      num = 1;
    else
      num = 0;
    return num;
  }

  /// <summary>
  /// Returns 1 only for state 2.
  /// </summary>
  internal static unsafe int IsRecording(CRecordingTimer* c)
  {
    int num;
    if (InterlockedCompareExchange((int*)((nint)c + 52), 2, 2) == 2)
      num = 1;
    else
      num = 0;
    return num;
  }

  /// <summary>
  /// Returns 1 only for state 1, the state TryBeginRecording sets.
  /// </summary>
  internal static unsafe int IsStarting(CRecordingTimer* c)
  {
    int num;
    if (InterlockedCompareExchange((int*)((nint)c + 52), 1, 1) == 1)
      num = 1;
    else
      num = 0;
    return num;
  }

  /// <summary>
  /// Returns 1 only for state 3, the state TryEndRecording sets.
  /// </summary>
  internal static unsafe int IsFinished(CRecordingTimer* c)
  {
    int num;
    if (InterlockedCompareExchange((int*)((nint)c + 52), 3, 3) == 3)
      num = 1;
    else
      num = 0;
    return num;
  }

  /// <summary>
  /// Although c is typed as a date, it receives a span. SubtractDates writes dtStart minus the
  /// module's referenceDate into it, with the value at offset 0 and the status at offset 8.
  /// </summary>
  internal static unsafe COleDateTime* SubtractReferenceDate(COleDateTime* c, COleDateTime* dtStart)
  {
    SubtractDates(dtStart, (COleDateTimeSpan*)c, referenceDate);
    return c;
  }

  /// <summary>
  /// Releases a job's managed data the same way FreeDataModelRoot does: the GCHandle in the first 4
  /// bytes is freed and the slot is zeroed.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void FreeRipJobDataRoot(RipJobDataRoot* c)
  {
    IntPtr intPtr;
    GCHandle gcHandle;
    intPtr = new IntPtr(*(int*)c);
    gcHandle = (GCHandle)intPtr;
    gcHandle.Free();
    *(int*)c = 0;
  }

  /// <summary>
  /// The first pointer of a CComBSTR is its BSTR, which SysFreeString releases; the pointer itself
  /// is not cleared.
  /// </summary>
  internal static unsafe void DestroyComBstr(CComBSTR* c)
  {
    SysFreeString(*(char**)c);
  }

  /// <summary>
  /// Returns false unless both dates have status 0 (valid). Both values are made linear as in
  /// SubtractDates before comparing. So -1.5 (day -1 at noon) becomes -0.5 and counts as later than
  /// -1.25 (day -1 at 06:00), which becomes -0.75, even though the raw doubles order the other way.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsLaterThan(COleDateTime* c, COleDateTime* date)
  {
    double num;
    double num2;
    bool result;
    if (*(int*)((nint)c + 8) == 0 && *(int*)((nint)c + 8) == *(int*)((nint)date + 8))
    {
      num = *(double*)c;
      double num3 = ((!(num >= 0.0)) ? (ceil(num) - (num - ceil(num))) : num);
      num2 = *(double*)date;
      double num4 = ((!(num2 >= 0.0)) ? (ceil(num2) - (num2 - ceil(num2))) : num2);
      int num5;
      if (num3 > num4)
        num5 = 1;
      else
        num5 = 0;
      result = num5 != 0;
    }
    else
      result = false;
    return result;
  }

  /// <summary>
  /// Mirrors IsLaterThan with the comparison reversed; an invalid or null date on either side also
  /// gives false.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsEarlierThan(COleDateTime* c, COleDateTime* date)
  {
    double num;
    double num2;
    bool result;
    if (*(int*)((nint)c + 8) == 0 && *(int*)((nint)c + 8) == *(int*)((nint)date + 8))
    {
      num = *(double*)c;
      double num3 = ((!(num >= 0.0)) ? (ceil(num) - (num - ceil(num))) : num);
      num2 = *(double*)date;
      double num4 = ((!(num2 >= 0.0)) ? (ceil(num2) - (num2 - ceil(num2))) : num2);
      int num5;
      if (num3 < num4)
        num5 = 1;
      else
        num5 = 0;
      result = num5 != 0;
    }
    else
      result = false;
    return result;
  }

  /// <summary>
  /// Dates with different statuses are never equal. When both have status 0, the raw doubles are
  /// compared without the negative-value adjustment. Two status-2 (null) dates count as equal,
  /// while two status-1 (invalid) dates do not.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DatesEqual(COleDateTime* c, COleDateTime* date)
  {
    bool result;
    if (*(int*)((nint)c + 8) == *(int*)((nint)date + 8))
    {
      if (*(int*)((nint)c + 8) == 0)
      {
        int num;
        if (*(double*)c == *(double*)date)
          num = 1;
        else
          num = 0;
        result = num != 0;
      }
      else
      {
        int num2;
        if (*(int*)((nint)c + 8) == 2)
          num2 = 1;
        else
          num2 = 0;
        result = num2 != 0;
      }
    }
    else
      result = false;
    return result;
  }

  /// <summary>
  /// These ITormeraDll handlers give fixed answers: closing is allowed, initialization reports
  /// success, no tab component is offered, and the message and parameter handlers return 0 whatever
  /// they are passed.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DllCanClose(ITormeraDll* c)
  {
    return true;
  }

  internal static unsafe void DllOnStart(ITormeraDll* c)
  {
  }

  internal static unsafe void DllOnExit(ITormeraDll* c)
  {
  }

  internal static unsafe ITormeraTabComponent* DllGetTabComponent(ITormeraDll* c)
  {
    ITormeraTabComponent* result;
    result = null;
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool DllInitialize(ITormeraDll* c, ITormeraManager* tormeraManager, CTranslatableStrings* strings)
  {
    return true;
  }

  internal static unsafe int DllPreTranslateMessage(ITormeraDll* c, tagMSG* pMsg)
  {
    int result;
    result = 0;
    return result;
  }

  internal static unsafe int DllProcessParameters(ITormeraDll* c, CStringArray* @params, [MarshalAs(UnmanagedType.U1)] bool bInitiatedByOtherAppInstance)
  {
    int result;
    result = 0;
    return result;
  }

  internal static unsafe void DllSetOnlyInternetUsage(ITormeraDll* c, [MarshalAs(UnmanagedType.U1)] bool bOnlyInternetUsage)
  {
  }

  internal static unsafe void DllSetFullScreen(ITormeraDll* c, [MarshalAs(UnmanagedType.U1)] bool fullScreen)
  {
  }

  internal static unsafe void TabActivate(ITormeraTabComponent* c, [MarshalAs(UnmanagedType.U1)] bool activate)
  {
  }

  /// <summary>
  /// Reports tab component type 1 whatever the tab.
  /// </summary>
  internal static unsafe ITormeraTabComponent.ETabComponent GetRadioTabComponentType(CRadioTab* c)
  {
    return (ITormeraTabComponent.ETabComponent)1;
  }

  internal static unsafe void DestroyNoncopyable(boost.noncopyable_.noncopyable* c)
  {
  }

  /// <summary>
  /// The object keeps a GCHandle at offset 8, and its target is created on first use. When the
  /// target is null, a new AutoRipDataModel is built from the timer manager embedded in c and the
  /// manager returned by GetRipperThreadManager, then stored in that handle. Later calls find a
  /// non-null target and return the same model. The handle must already exist; only its target is
  /// filled in here.
  /// </summary>
  internal static unsafe AutoRipDataModel GetDataModel(CRipperTormeraComponentDll* c)
  {
    IntPtr intPtr;
    GCHandle gCHandle;
    DataModelRoot* ptr;
    AutoRipDataModel autoRipDataModel;
    intPtr = new IntPtr(*(int*)((nint)c + 8));
    gCHandle = (GCHandle)intPtr;
    if (gCHandle.Target == null)
    {
      autoRipDataModel = new AutoRipDataModel(GetRecordingTimerManager(c), GetRipperThreadManager());
      ptr = (DataModelRoot*)((nint)c + 8);
      intPtr = new IntPtr(*(int*)ptr);
      gCHandle = (GCHandle)intPtr;
      gCHandle.Target = autoRipDataModel;
    }
    intPtr = new IntPtr(*(int*)((nint)c + 8));
    gCHandle = (GCHandle)intPtr;
    return (AutoRipDataModel)gCHandle.Target;
  }

  /// <summary>
  /// The tab component interface lives inside the object at offset 12, so the returned pointer
  /// shares the object's lifetime.
  /// </summary>
  internal static unsafe ITormeraTabComponent* GetTabComponent(CRipperTormeraComponentDll* c)
  {
    return (ITormeraTabComponent*)((nint)c + 12);
  }

  /// <summary>
  /// The timer manager is embedded at offset 52 rather than allocated separately, so the pointer is
  /// valid only while c is.
  /// </summary>
  internal static unsafe CRecordingTimerManager* GetRecordingTimerManager(CRipperTormeraComponentDll* c)
  {
    return (CRecordingTimerManager*)((nint)c + 52);
  }

  /// <summary>
  /// This is called through an interface that sits 4 bytes into the component object, so c - 4
  /// recovers the component before GetDataModel is used. Notifications whose code is not 0 are
  /// ignored.
  /// </summary>
  internal static unsafe void OnRecordingTimerNotify(CRipperTormeraComponentDll* c, CRecordingTimer* pJob, IRecTimerNotifier.eNotifyMessage msg, IRecTimerNotifier.eNotifyCode eCode)
  {
    IntPtr intPtr;
    GCHandle gCHandle;
    RipJobDataRoot* ptr;
    RipJobData value;
    IntPtr intPtr2;
    GCHandle gCHandle2;
    RipJobDataRoot* ptr2;
    RipJobData value2;
    IntPtr intPtr3;
    GCHandle gCHandle3;
    RipJobDataRoot* ptr3;
    RipJobData value3;
    // Message 0 adds the job's managed data to the model, message 1 removes it, messages 2 to 6
    // update it, and any other message does nothing. In each case the data is found through the
    // pointer at offset 4 of the timer, whose first 4 bytes hold a GCHandle.
    switch (msg)
    {
    case (IRecTimerNotifier.eNotifyMessage)0:
      if ((IRecTimerNotifier.eNotifyCode)0 == eCode)
      {
        ptr3 = *(RipJobDataRoot**)((nint)pJob + 4);
        intPtr = new IntPtr(*(int*)ptr3);
        gCHandle = (GCHandle)intPtr;
        value = (RipJobData)gCHandle.Target;
        GetDataModel((CRipperTormeraComponentDll*)((nint)c - 4)).AddRipJob(value);
      }
      break;
    case (IRecTimerNotifier.eNotifyMessage)1:
      if ((IRecTimerNotifier.eNotifyCode)0 == eCode)
      {
        ptr2 = *(RipJobDataRoot**)((nint)pJob + 4);
        intPtr2 = new IntPtr(*(int*)ptr2);
        gCHandle2 = (GCHandle)intPtr2;
        value2 = (RipJobData)gCHandle2.Target;
        GetDataModel((CRipperTormeraComponentDll*)((nint)c - 4)).RemoveRipJob(value2);
      }
      break;
    case (IRecTimerNotifier.eNotifyMessage)2:
    case (IRecTimerNotifier.eNotifyMessage)3:
    case (IRecTimerNotifier.eNotifyMessage)4:
    case (IRecTimerNotifier.eNotifyMessage)5:
    case (IRecTimerNotifier.eNotifyMessage)6:
      if ((IRecTimerNotifier.eNotifyCode)0 == eCode)
      {
        ptr = *(RipJobDataRoot**)((nint)pJob + 4);
        intPtr3 = new IntPtr(*(int*)ptr);
        gCHandle3 = (GCHandle)intPtr3;
        value3 = (RipJobData)gCHandle3.Target;
        GetDataModel((CRipperTormeraComponentDll*)((nint)c - 4)).UpdateJob(value3);
      }
      break;
    }
  }

  /// <summary>
  /// After the same owner checks as ConstIteratorEquals, the byte distance between the two element
  /// pointers is shifted right by 2. This turns it into a count of 4-byte listener pointers: 12
  /// bytes apart gives 3, and -12 gives -3.
  /// </summary>
  internal static unsafe int ListenerIteratorDistance(ListenerIterator* c, ListenerIterator* _Right)
  {
    int num;
    if (*(int*)c != 0)
      num = 1;
    else
      num = 0;
    if ((byte)num == 0 || *(int*)c != *(int*)_Right)
      _invalid_parameter_noinfo();
    return *(int*)((nint)c + 4) - *(int*)((nint)_Right + 4) >> 2;
  }

  internal static unsafe void DeallocateListeners(ListenerAllocator* c, CRipperListener** _Ptr, uint __unnamed001)
  {
    @delete((void*)_Ptr);
  }

  /// <summary>
  /// Returns null whatever type is asked for.
  /// </summary>
  internal static unsafe void* GetDeleter(boost.detail.CountedImpl* c, type_info* p)
  {
    void* result;
    result = null;
    return result;
  }

  /// <summary>
  /// Destroying the lock object releases the lock through UnlockSingleLock; the result of that call
  /// is discarded.
  /// </summary>
  internal static unsafe void DestroySingleLock(CSingleLock* c)
  {
    UnlockSingleLock(c);
  }

  /// <summary>
  /// Does no work and reports 0.
  /// </summary>
  internal static int _AfxInitManaged()
  {
    int result;
    result = 0;
    return result;
  }

  internal static unsafe void DestroyObject(CObject* c)
  {
  }

  /// <summary>
  /// Registers ExitHandler with _atexit_m so it runs together with the module's other exit
  /// callbacks.
  /// </summary>
  internal static unsafe void RegisterExitHandler()
  {
    delegate*<void> method;
    method = &ExitHandler;
    _atexit_m(method);
  }

  /// <summary>
  /// Stores at offset 0 whether the module is a DLL and at offset 4 the instance handle. Only when
  /// the first value is nonzero is InternalDllMain called, with reason 1, the process-attach code.
  /// </summary>
  internal static unsafe PostDllMain* ConstructPostDllMain(PostDllMain* c)
  {
    *(int*)c = 0;
    *(int*)c = AfxIsModuleDll();
    HINSTANCE__* ptr;
    ptr = AfxGetInstanceHandleHelper();
    *(HINSTANCE__**)((nint)c + 4) = ptr;
    if (*(int*)c != 0)
    {
      InternalDllMain(ptr, 1u, null);
    }
    return c;
  }

  /// <summary>
  /// Calls InternalDllMain with reason 0, the process-detach code, using the handle saved by the
  /// constructor, again only when the DLL flag is set.
  /// </summary>
  internal static unsafe void DestroyPostDllMain(PostDllMain* c)
  {
    if (*(int*)c != 0)
    {
      InternalDllMain(*(HINSTANCE__**)((nint)c + 4), 0u, null);
    }
  }

  /// <summary>
  /// Runs RawDllMain with reason 1 and no instance handle; nothing is stored in the object.
  /// </summary>
  internal static unsafe PostRawDllMain* ConstructPostRawDllMain(PostRawDllMain* c)
  {
    RawDllMain(null, 1u, null);
    return c;
  }

  /// <summary>
  /// Runs the attach call once and registers RawDllMainDetach with _atexit_m, so the matching
  /// reason-0 call happens at exit.
  /// </summary>
  internal static unsafe void InitializePostRawDllMain()
  {
    delegate*<void> method;
    RawDllMain(null, 1u, null);
    method = &RawDllMainDetach;
    _atexit_m(method);
  }

  internal static unsafe void RawDllMainDetach()
  {
    RawDllMain(null, 0u, null);
  }

  /// <summary>
  /// Returns true when no native DllMain reason has been recorded (the value is uint.MaxValue) or
  /// when a vcclrit reason has been recorded. Otherwise it returns true only if the recorded
  /// DllMain reason is neither 1 nor 0, so initialization is refused while a process attach or
  /// detach is the recorded reason.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsSafeToInitialize()
  {
    int num;
    if (__native_dllmain_reason != uint.MaxValue)
      num = 1;
    else
      num = 0;
    if ((byte)num == 0)
      return true;
    int num2;
    if (__native_vcclrit_reason != uint.MaxValue)
      num2 = 1;
    else
      num2 = 0;
    if ((byte)num2 != 0)
      return true;
    int num3;
    if ((byte)((__native_dllmain_reason == 1) ? 1 : 0) == 0 && (byte)((__native_dllmain_reason == 0) ? 1 : 0) == 0)
      num3 = 1;
    else
      num3 = 0;
    return (byte)num3 != 0;
  }

  /// <summary>
  /// Passes a boxed constant to GC.KeepAlive and returns 0; the cookie is not read.
  /// </summary>
  internal static unsafe int KeepAliveCallback(void* cookie)
  {
    GC.KeepAlive((object)int.MaxValue);
    return 0;
  }

  /// <summary>
  /// True when per-domain initializers exist but have not run, or when per-process initializers
  /// exist, have not run, and native startup is still in its uninitialized state.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool NeedsInitialization()
  {
    int num;
    if ((HasPerAppDomainInitializers() && !perAppDomainInitialized) || (HasPerProcessInitializers() && !perProcessInitialized && __native_startup_state == __enative_startup_state.__uninitialized))
      num = 1;
    else
      num = 0;
    return (byte)num != 0;
  }

  /// <summary>
  /// Each Reset helper puts one progress flag back to 0 or false, without any locking.
  /// </summary>
  internal static void ResetInitialized()
  {
    initialized = 0;
  }

  internal static void ResetUninitialized()
  {
    uninitialized = 0;
  }

  internal static void ResetInitializedNativeFromCctor()
  {
    initializedNativeFromCctor = false;
  }

  internal static void ResetInitializedPerProcess()
  {
    initializedPerProcess = (Progress.State)0;
  }

  internal static void ResetInitializedNative()
  {
    initializedNative = (Progress.State)0;
  }

  internal static void ResetInitializedPerAppDomain()
  {
    initializedPerAppDomain = (Progress.State)0;
  }

  internal static void ResetInitializedVtables()
  {
    initializedVtables = (Progress.State)0;
  }

  /// <summary>
  /// The message is stored before the step, so if InitializeDefaultAppDomain throws, Initialize's
  /// handler reports this text instead of the generic one.
  /// </summary>
  internal static unsafe void InitializeDefaultDomain(LanguageSupport* c)
  {
    AssignStringRoot((StringRoot*)c, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    InitializeDefaultAppDomain();
  }

  /// <summary>
  /// Sets the message for the unload-event step in the same way, then hooks DomainUnload so that
  /// unloading the domain runs its teardown.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void InitializeUninitializer(LanguageSupport* c)
  {
    AssignStringRoot((StringRoot*)c, "The C++ module failed to load during registration for the unload events.\n");
    AddUninitializer(DomainUnload);
  }

  /// <summary>
  /// Runs the exit callbacks and clears the per-domain flag. If this module started the native
  /// runtime, it also runs _cexit, returns native startup to its uninitialized state and drops
  /// ownership, so the next load starts native code again. The per-process flag is cleared in every
  /// case, and 0 is returned.
  /// </summary>
  internal static unsafe int DomainExitCallback(void* cookie)
  {
    _exit_callback();
    perAppDomainInitialized = false;
    if (nativeStartupOwned)
    {
      _cexit();
      __native_startup_state = __enative_startup_state.__uninitialized;
      nativeStartupOwned = false;
    }
    perProcessInitialized = false;
    return 0;
  }

  /// <summary>
  /// Acts only when initialized is nonzero and this call is the first to swap uninitialized from 0
  /// to 1, so repeated unload events do the work once. The domain count is lowered before the exit
  /// callbacks run, and only the call that brings it to 0 uninitializes the default domain. With
  /// two domains loaded, the first unload leaves the count at 1; the second brings it to 0 and does
  /// the teardown.
  /// </summary>
  [PrePrepareMethod]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static void DomainUnload(object source, EventArgs arguments)
  {
    if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
    {
      bool flag;
      if (Interlocked.Decrement(ref domainCount) == 0)
        flag = true;
      else
        flag = false;
      _app_exit_callback();
      if ((byte)(flag ? 1 : 0) != 0)
        UninitializeDefaultDomain();
    }
  }

  /// <summary>
  /// Undoes the domain count taken by Initialize. The decrement and the exit callbacks run first,
  /// and the default domain is uninitialized only when the count reaches 0. Any exception raised
  /// here goes to ThrowModuleUninitializeException together with innerException, so the original
  /// load failure is kept alongside the cleanup failure.
  /// </summary>
  [DebuggerStepThrough]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static unsafe void Cleanup(LanguageSupport* c, Exception innerException)
  {
    try
    {
      bool flag;
      if (Interlocked.Decrement(ref domainCount) == 0)
        flag = true;
      else
        flag = false;
      RunAppExitCallback();
      if (flag)
        UninitializeDefaultDomain();
    }
    catch (Exception ex)
    {
      ThrowModuleUninitializeException(innerException, ex);
    }
    catch
    {
      // A thrown object that is not an Exception reaches this handler, and null is passed in place
      // of the cleanup exception.
      ThrowModuleUninitializeException(innerException, null);
    }
  }

  /// <summary>
  /// Sets a generic failure message, counts this domain, then runs InitializeAll. Each later step
  /// may replace the message, so a failure reports the text of the step that was running when it
  /// happened.
  /// </summary>
  [DebuggerStepThrough]
  [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
  internal static unsafe void Initialize(LanguageSupport* c)
  {
    bool flag;
    flag = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      AssignStringRoot((StringRoot*)c, "The C++ module failed to load.\n");
      // The increment sits in the finally block of a constrained region, which a thread abort does
      // not interrupt, so flag is true exactly when domainCount has been raised.
      RuntimeHelpers.PrepareConstrainedRegions();
      try
      {
      }
      finally
      {
        Interlocked.Increment(ref domainCount);
        flag = true;
      }
      InitializeAll(c);
    }
    catch (Exception e)
    {
      // Cleanup runs only if the count was raised, so a failure before the increment does not push
      // domainCount below its true value. The load exception then carries whichever message was
      // assigned last.
      if (flag)
        Cleanup(c, e);
      ThrowModuleLoadException(GetStringRootValue((StringRoot*)c), e);
    }
    catch
    {
      if (flag)
        Cleanup(c, null);
      ThrowModuleLoadException(GetStringRootValue((StringRoot*)c), null);
    }
  }

  /// <summary>
  /// A LanguageSupport begins with its StringRoot, so its construction and destruction only manage
  /// that root.
  /// </summary>
  internal static unsafe LanguageSupport* ConstructLanguageSupport(LanguageSupport* c)
  {
    ConstructStringRoot((StringRoot*)c);
    return c;
  }

  internal static unsafe void DestroyLanguageSupport(LanguageSupport* c)
  {
    DestroyStringRoot((StringRoot*)c);
  }

  /// <summary>
  /// Allocates a normal GCHandle with a null target and stores it in the root's first pointer.
  /// AssignStringRoot later changes the target without allocating a new handle.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe StringRoot* ConstructStringRoot(StringRoot* c)
  {
    IntPtr intPtr;
    intPtr = (nint)GCHandle.Alloc(null);
    *(void**)c = intPtr.ToPointer();
    return c;
  }

  /// <summary>
  /// Frees the handle and nulls the slot. The root must not be used after this, because the other
  /// helpers convert the stored pointer back into a GCHandle.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void DestroyStringRoot(StringRoot* c)
  {
    IntPtr intPtr;
    GCHandle gcHandle;
    intPtr = new IntPtr(*(void**)c);
    gcHandle = (GCHandle)intPtr;
    gcHandle.Free();
    *(void**)c = null;
  }

  [DebuggerStepThrough]
  internal static unsafe StringRoot* AssignStringRoot(StringRoot* c, string P_1)
  {
    IntPtr intPtr;
    GCHandle gcHandle;
    intPtr = new IntPtr(*(void**)c);
    gcHandle = (GCHandle)intPtr;
    gcHandle.Target = P_1;
    return c;
  }

  /// <summary>
  /// Returns the current target, which stays null until AssignStringRoot has run.
  /// </summary>
  internal static unsafe string GetStringRootValue(StringRoot* c)
  {
    IntPtr intPtr;
    GCHandle gcHandle;
    intPtr = new IntPtr(*(void**)c);
    gcHandle = (GCHandle)intPtr;
    return (string)gcHandle.Target;
  }

  /// <summary>
  /// Rebuilds the GCHandle from the stored pointer and returns it boxed, or returns null when no
  /// handle is stored.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe ValueType GetLockHandle()
  {
    if (lockHandle != null)
    {
      IntPtr hGlobal;
      hGlobal = new IntPtr(lockHandle);
      return (ValueType)GCHandle.FromIntPtr(hGlobal);
    }
    return null;
  }

  /// <summary>
  /// A lock is ready when a lock object can be obtained. AcquireLock and ReleaseLock both check
  /// this first and do nothing when it is false.
  /// </summary>
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool IsLockReady()
  {
    int num;
    if (GetLockObject() != null)
      num = 1;
    else
      num = 0;
    return (byte)num != 0;
  }

  /// <summary>
  /// On the first reference, or after the object has been released, a fresh object is stored and
  /// the count restarts at 0. The count is then raised, so the first call leaves it at 1 and a
  /// second call leaves it at 2.
  /// </summary>
  [DebuggerStepThrough]
  internal static unsafe void AddLockReference()
  {
    if (!IsLockReady())
    {
      object value;
      value = new object();
      lockHandle = null;
      SetLockObject(value);
      lockRefCount = 0;
    }
    lockRefCount = lockRefCount + 1;
  }

  /// <summary>
  /// Enters the monitor of the shared lock object and returns true, or returns false at once when
  /// no object exists. Each true result must be matched by ReleaseLock on the same thread, as
  /// Monitor requires.
  /// </summary>
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool AcquireLock()
  {
    bool result;
    result = false;
    if (IsLockReady())
    {
      Monitor.Enter(GetLockObject());
      result = true;
    }
    return result;
  }

  /// <summary>
  /// Exits the monitor only when the object exists; Monitor.Exit throws
  /// SynchronizationLockException if the calling thread does not hold it.
  /// </summary>
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool ReleaseLock()
  {
    bool result;
    result = false;
    if (IsLockReady())
    {
      Monitor.Exit(GetLockObject());
      result = true;
    }
    return result;
  }

  /// <summary>
  /// Adds a reference, then reports whether a lock object is now available.
  /// </summary>
  [DebuggerStepThrough]
  [return: MarshalAs(UnmanagedType.U1)]
  internal static bool InitializeLock()
  {
    AddLockReference();
    return IsLockReady();
  }

  /// <summary>
  /// Each call undoes one AddLockReference. The call that brings the count to 0 releases the lock
  /// object, and the next AddLockReference creates a new one.
  /// </summary>
  [DebuggerStepThrough]
  internal static void RemoveLockReference()
  {
    lockRefCount = lockRefCount - 1;
    if (lockRefCount == 0)
      ReleaseLockObject();
  }

  /// <summary>
  /// Reads the disabled setting from the crash-report section with a default of 0, so an absent
  /// setting means crash reports are enabled. Any nonzero value disables them, not only 1.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsCrashReportEnabled()
  {
    int num;
    num = GetProfileSetting(new string(crashReportSection), new string(crashReportDisabledKey), 0);
    int num2;
    if (num == 0)
      num2 = 1;
    else
      num2 = 0;
    return num2 != 0;
  }

  /// <summary>
  /// Applies the same rule to minidumps under their own key: a value of 0, or no setting at all,
  /// means enabled.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool IsMiniDumpEnabled()
  {
    int num;
    num = GetProfileSetting(new string(crashReportSection), new string(miniDumpDisabledKey), 0);
    int num2;
    if (num == 0)
      num2 = 1;
    else
      num2 = 0;
    return num2 != 0;
  }

  /// <summary>
  /// Returns the MiniDumpType setting, or 324 when that setting is absent; the number is cast to
  /// _MINIDUMP_TYPE without validation.
  /// </summary>
  internal static unsafe _MINIDUMP_TYPE GetCrashReportMiniDumpType()
  {
    int profileIntW;
    profileIntW = GetProfileSetting(new string(crashReportSection), "MiniDumpType", 324);
    return (_MINIDUMP_TYPE)profileIntW;
  }
}
