/*
 * Declares native entry points for a podcast component and its UI, config, XML, archive and
 * runtime support, then implements helpers that work on native objects through raw byte offsets.
 * Shared-pointer and vector helpers pass count words to mt, status helpers combine flag bits and
 * report each change through OnPodcastStatusChanged, and GCHandle roots tie native slots to
 * managed podcasts, episodes, data models and message strings. The remaining methods track module
 * startup and shutdown in the static fields. Initialize counts a load in lj before calling tr,
 * while OnDomainUnload and Cleanup count it back down and call tu once it reaches zero. A
 * reference-counted lock is taken before either exit list is set up.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal static unsafe partial class PodcastsModule
{
    /// <summary>
    /// The field keeps a fixed address. OnDomainUnload flips it from 0 to 1 with
    /// Interlocked.Exchange, so only the first unload event that finds it 0 does the shutdown work.
    /// </summary>
    [FixedAddressValueType]
    internal static int uninitialized;
    /// <summary>
    /// This and the other Progress.State fields each have a Reset method that returns only that
    /// field to Uninitialized.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedVtables;
    [FixedAddressValueType]
    internal static bool isDefaultDomain;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedNative;
    /// <summary>
    /// OnDomainUnload does nothing while this is 0, and ResetInitialized puts it back to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int initialized;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedPerProcess;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State initializedPerAppDomain;
    /// <summary>
    /// Entry capacity of the app-domain exit list. _initatexit_app_domain sets it to 32 together
    /// with the 128-byte buffer.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    /// <summary>
    /// _initatexit_app_domain sets begin and end to the same encoded pointer, so right after that
    /// call they are equal.
    /// </summary>
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;
    [FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;
    /// <summary>
    /// GetLockHandle reads this raw GCHandle value back. InitializeLock sets it to null before
    /// handing a new lock object to ug.
    /// </summary>
    [FixedAddressValueType]
    internal static void* lockHandle;
    /// <summary>
    /// Counts lock users. InitializeLock resets it to 0 when it creates the lock and then adds 1.
    /// ReleaseLock subtracts 1 and calls uj when it reaches 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int lockCount;

    /// <summary>
    /// These extern methods have no body here. SuppressUnmanagedCodeSecurity skips the runtime's
    /// security stack walk on each call into them.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static extern int CompareString(ATL.CStringW* p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void ConcatenateStrings(ATL.CSimpleStringW* p0, char* p1, int p2, char* p3, int p4);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* ConstructString(ATL.CStringW* p0, ATL.IAtlStringMgr* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.IAtlStringMgr* GetStringManager(ATL.CStringW* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void _invalid_parameter_noinfo();

    [SuppressUnmanagedCodeSecurity]
    public static extern std.NarrowString* ConstructNarrowString(std.NarrowString* p0, std.NarrowString* p1);

    /// <summary>
    /// PreserveSig keeps the declared signature as written, so results come back directly instead
    /// of being turned into exceptions.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void PodspiderResume(CPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void PodspiderSuspend(CPodspider* p0);

    /// <summary>
    /// U1 marshaling treats the native result as a one-byte boolean instead of the four-byte
    /// default.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool PodspiderIsBusy(CPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SubscribePodcast(boost.PodcastPtr* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern boost.PodcastPtr* FindPodcast(CPodspider* p0, boost.PodcastPtr* p1, ATL.CStringW* p2);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* GetConfigKeyName(RSConfigKey* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* GetConfigKeyValue(RSConfigKey* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* ResolveString(ATL.CStringW* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ActivateUI(CPodspiderUI* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SetUIFullScreen(CPodspiderUI* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern int PreTranslateMessage(CWinThread* p0, tagMSG* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void InitTranslatableStrings(CTranslatableStrings* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ReleaseRSPodspider(CRSPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void DeactivateUI(CPodspiderUI* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void xmlCleanupParser();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void CleanupGlobals();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ClosePodspider(CPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsUIVisible(CPodspiderUI* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool ApplySkin(CPodspiderUI* p0, ISkinParser* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern HWND__* GetDesktopWindow();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool CreateUI(CPodspiderUI* p0, CPodspider* p1, CWnd* p2, [MarshalAs(UnmanagedType.U1)] bool p3, ITormeraManager* p4);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CPodspiderUI* ConstructUI(CPodspiderUI* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxEnableControlContainer(COccManager* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void InitCommonControls();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AddPodspiderListener(CPodspider* p0, CPodspiderListener* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void OpenPodspider(CPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CRSPodspider* ConstructRSPodspider(CRSPodspider* p0, ITormeraManager* p1, boost.SharedPointer* p2);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SetUrlOpener(IUrlOpener* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RemovePodspiderListener(CPodspider* p0, CPodspiderListener* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterConfigListener(IRSConfigListener* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterRSPodspider(CRSPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void UnregisterConfigListener(IRSConfigListener* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void UnregisterRSPodspider(CRSPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void LoadConfig(RSConfig* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SaveConfig(RSConfig* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void AddConfigModule(RSConfig* p0, CRSModule* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RemoveConfigModule(RSConfig* p0, CRSModule* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void xmlInitParser();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SetTraceLevel(int p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SetTraceFilePrefix(char* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* GetDataFolder(ATL.CStringW* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern TraceLevel GetTraceLevel(char* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CPodspiderFolders* GetPodspiderFolders();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* GetDownloadFolder(CPodspiderFolders* p0, ATL.CStringW* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* ConstructString(ATL.CStringW* p0, sbyte* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern int AfxDeactivateActCtx(uint p0, uint p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern AFX_MODULE_STATE* AfxGetStaticModuleState();

    [SuppressUnmanagedCodeSecurity]
    public static extern AFX_MAINTAIN_STATE2* ConstructMaintainState(AFX_MAINTAIN_STATE2* p0, AFX_MODULE_STATE* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern CWnd* WndFromHandle(HWND__* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* ConstructString(ATL.CStringW* p0, char* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void CopyXmlUnknown(TiXmlUnknown* p0, TiXmlUnknown* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void CopyXmlText(TiXmlText* p0, TiXmlText* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyXmlNode(TiXmlNode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern TiXmlNode* ConstructXmlNode(TiXmlNode* p0, TiXmlNode.NodeType p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyNarrowString(std.NarrowString* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern std.exception* ConstructException(std.exception* p0, std.exception* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void* @new(uint p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern char* GetStringBuffer(ATL.CSimpleStringW* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* ConstructString(ATL.CStringW* p0, ATL.CStringW* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern int GetStringLength(ATL.CSimpleStringW* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyString(ATL.CStringW* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyException(std.exception* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void DeleteArray(void* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void delete(void* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void OnPodcastStatusChanged(CPodcast* p0, int p1, int p2);

    /// <summary>
    /// Returns the number of bytes actually read. SerializeElements compares that number with the
    /// request to detect a short read.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    public static extern uint ArchiveRead(CArchive* p0, void* p1, uint p2);

    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowArchiveException(int p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void ArchiveWrite(CArchive* p0, void* p1, uint p2);

    [SuppressUnmanagedCodeSecurity]
    public static extern uint ArchiveReadCount(CArchive* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void ArchiveWriteCount(CArchive* p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void* AllocateArray(uint p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int GetEpisodeStatus(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.COleDateTime* GetEpisodeDate(CEpisode* p0, ATL.COleDateTime* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* FormatEpisodeName(CEpisode* p0, ATL.CStringW* p1, ATL.CStringW* p2);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeNew(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeDownloaded(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeDownloading(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeQueued(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeFailed(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodePlayed(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeDeleted(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeVideo(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeAudio(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CPSEpisodeDownloadItemProgress* ConstructDownloadProgress(CPSEpisodeDownloadItemProgress* p0, boost.DownloadItemPtr* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern char* GetWideStringBuffer(std.WideString* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern boost.FilePtr* GetDownloadItemFile(CPSDownloadItem* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern std.WideString* GetFilePath(CPSFile* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern boost.DownloadItemPtr* GetDownloadItem(CPodspider* p0, boost.DownloadItemPtr* p1, boost.EpisodePtr* p2);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CPodspider* GetEpisodePodspider(CEpisode* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SplitPath(ATL.CStringW* p0, ATL.CStringW* p1, ATL.CStringW* p2, ATL.CStringW* p3, ATL.CStringW* p4);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetFileSize(char* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void UpdateEpisodeStop(boost.EpisodePtr* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern boost.EpisodePtr* GetEpisodePtr(CEpisode* p0, boost.EpisodePtr* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void UpdateEpisode(boost.EpisodePtr* p0, [MarshalAs(UnmanagedType.U1)] bool p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CUniqueTormeraId* GetEpisodeUniqueId(CEpisode* p0, CUniqueTormeraId* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* CombinePath(ATL.CStringW* p0, ATL.CStringW* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int GetPodcastEpisodeCount(CPodcast* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void UnsubscribePodcasts(std.PodcastVector* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern boost.PodcastPtr* GetPodcastPtr(CPodcast* p0, boost.PodcastPtr* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsEpisodeAvailable(CEpisode* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern std.NarrowString* ConstructNarrowString(std.NarrowString* p0, sbyte* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern std.exception* ConstructException(std.exception* p0, sbyte** p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxDetectRethrow(void* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* AssignString(ATL.CStringW* p0, ATL.CStringW* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* ConstructString(ATL.CStringW* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CSimpleStringW* ConstructSimpleString(ATL.CSimpleStringW* p0, ATL.IAtlStringMgr* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.IAtlStringMgr* AfxGetStringManager();

    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroySimpleString(ATL.CSimpleStringW* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowInvalidArgException();

    [SuppressUnmanagedCodeSecurity]
    public static extern int memcpy_s(void* p0, uint p1, void* p2, uint p3);

    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowMemoryException();

    [SuppressUnmanagedCodeSecurity]
    public static extern int GetWideStringLength(char* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* AssignString(ATL.CStringW* p0, char* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern std.exception* ConstructException(std.exception* p0);

    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsStringEmpty(ATL.CSimpleStringW* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ATL.CStringW* GetPodcastTitle(CPodcast* p0, ATL.CStringW* p1);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool IsRSPodspiderReady(CRSPodspider* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern CPodspider* GetPodspider();

    [SuppressUnmanagedCodeSecurity]
    public static extern void AfxThrowOleException(int p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void OutputDebugStringW(char* p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int InternalDllMain(HINSTANCE__* p0, uint p1, void* p2);

    [SuppressUnmanagedCodeSecurity]
    public static extern int AfxIsModuleDll();

    [SuppressUnmanagedCodeSecurity]
    public static extern HINSTANCE__* AfxGetInstanceHandleHelper();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int RawDllMain(HINSTANCE__* p0, uint p1, void* p2);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* _getFiberPtrId();

    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0, Exception p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void AbortModuleLoad();

    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterModuleUninitializer(EventHandler p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [SuppressUnmanagedCodeSecurity]
    public static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void* _encode_pointer(void* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void* _decode_pointer(void* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern void* _encoded_null();

    [SuppressUnmanagedCodeSecurity]
    public static extern int crExceptionFilter(uint p0, _EXCEPTION_POINTERS* p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void DebugBreak();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void SafeShowMessageBox(char* p0);

    [SuppressUnmanagedCodeSecurity]
    public static extern int TerminateProcess(void* p0, uint p1);

    [SuppressUnmanagedCodeSecurity]
    public static extern void* GetCurrentProcess();

    [MethodImpl(MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool WriteMiniDump(_EXCEPTION_POINTERS* p0, ATL.CStringW* p1, _MINIDUMP_TYPE p2);

    [SuppressUnmanagedCodeSecurity]
    public static extern int crGetLastErrorMsgW(char* p0, uint p1);

    /// <summary>
    /// Reads the first four bytes of r as an int and passes them to mt only when they are nonzero,
    /// so a zero count word is left alone.
    /// </summary>
    internal static void ReleaseSharedCount(boost.detail.shared_count* r)
    {
        if (*(int*)r != 0)
        {
            mt(*(int*)r);
        }
    }

    internal static void DestroyBadWeakPtr(boost.bad_weak_ptr* r)
    {
        DestroyException((std.exception*)r);
    }

    /// <summary>
    /// A PodcastPtr keeps its count word four bytes past its start, after the first word. Only that
    /// word is passed to mt, and nothing in r is written back.
    /// </summary>
    internal static void DestroyPodcastPtr(boost.PodcastPtr* r)
    {
        boost.detail.shared_count* count = (boost.detail.shared_count*)((byte*)r + 4);
        if (*(int*)count != 0)
        {
            mt(*(int*)count);
        }
    }

    /// <summary>
    /// The Default methods return fixed results without touching r. Init and open report success,
    /// the tab component is null, and message and command-line handling return 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool DefaultInit(ITormeraDll* r)
    {
        return true;
    }

    internal static void DefaultTerm(ITormeraDll* r)
    {
    }

    internal static void DefaultClose(ITormeraDll* r)
    {
    }

    internal static ITormeraTabComponent* DefaultCreateTabComponent(ITormeraDll* r)
    {
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool DefaultOpen(ITormeraDll* r, ITormeraManager* tormeraManager, CTranslatableStrings* strings)
    {
        return true;
    }

    internal static int DefaultPreTranslateMessage(ITormeraDll* r, tagMSG* pMsg)
    {
        return 0;
    }

    internal static int DefaultProcessCommandLine(ITormeraDll* r, CStringArray* @params, [MarshalAs(UnmanagedType.U1)] bool bInitiatedByOtherAppInstance)
    {
        return 0;
    }

    internal static void DefaultSetOnlyInternetUsage(ITormeraDll* r, [MarshalAs(UnmanagedType.U1)] bool bOnlyInternetUsage)
    {
    }

    internal static void DefaultSetFullScreen(ITormeraDll* r, [MarshalAs(UnmanagedType.U1)] bool fullScreen)
    {
    }

    /// <summary>
    /// Uses the same release pattern as DestroyPodcastPtr, with the count word at offset 4.
    /// </summary>
    internal static void DestroySharedPointer(boost.SharedPointer* r)
    {
        boost.detail.shared_count* count = (boost.detail.shared_count*)((byte*)r + 4);
        if (*(int*)count != 0)
        {
            mt(*(int*)count);
        }
    }

    internal static void ComponentSetOnlyInternetUsage(CPodcastsTormeraComponentDll* r, [MarshalAs(UnmanagedType.U1)] bool bOnlyInternetUsage)
    {
    }

    /// <summary>
    /// The UI pointer sits 36 bytes into the component. When that slot is null, the full-screen
    /// request is dropped without error.
    /// </summary>
    internal static void ComponentSetFullScreen(CPodcastsTormeraComponentDll* r, [MarshalAs(UnmanagedType.U1)] bool fullScreen)
    {
        CPodspiderUI* ui = *(CPodspiderUI**)((byte*)r + 36);
        if (ui != null)
        {
            SetUIFullScreen(ui, fullScreen);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ComponentIsBusy(CPodcastsTormeraComponentDll* r)
    {
        // r - 8 + 28 reads the CPodspider pointer 20 bytes past r. ComponentSuspend and
        // ComponentResume read the same slot, so all three act on one object.
        return PodspiderIsBusy(*(CPodspider**)((byte*)r - 8 + 28));
    }

    internal static void ComponentSuspend(CPodcastsTormeraComponentDll* r)
    {
        PodspiderSuspend(*(CPodspider**)((byte*)r - 8 + 28));
    }

    internal static void ComponentResume(CPodcastsTormeraComponentDll* r)
    {
        PodspiderResume(*(CPodspider**)((byte*)r - 8 + 28));
    }

    /// <summary>
    /// Both the add and remove notifications step 12 bytes back from r and pass that address to oo
    /// as the component.
    /// </summary>
    internal static void OnPodcastAdded(CPodcastsTormeraComponentDll* r, boost.PodcastPtr* podcast)
    {
        oo((CPodcastsTormeraComponentDll*)((byte*)r - 12));
    }

    internal static void OnPodcastRemoved(CPodcastsTormeraComponentDll* r, boost.PodcastPtr* podcast)
    {
        oo((CPodcastsTormeraComponentDll*)((byte*)r - 12));
    }

    /// <summary>
    /// Allocates a second GCHandle to the same target, so source and target each own a separate
    /// handle and each must go through FreeObjectRoot. Copying the IntPtr alone would leave two
    /// roots sharing one handle.
    /// </summary>
    [SpecialName]
    internal static ObjectRoot* CopyObjectRoot(ObjectRoot* target, ObjectRoot* source)
    {
        GCHandle sourceHandle = (GCHandle)(*(IntPtr*)source);
        IntPtr copy = (IntPtr)GCHandle.Alloc(sourceHandle.Target);
        *(IntPtr*)target = copy;
        return target;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot. A second call sees a zero handle, which GCHandle.Free
    /// rejects with InvalidOperationException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeObjectRoot(ObjectRoot* r)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)r);
        handle.Free();
        *(IntPtr*)r = IntPtr.Zero;
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Offsets 0 to 16 hold five ints and offsets 24 and 32 hold two longs, all set to 2147483647.
    /// Bytes 20 to 23 are not written.
    /// </summary>
    internal static Fingerprint.FingerprintCutInformation* InitCutInformation(Fingerprint.FingerprintCutInformation* r)
    {
        *(int*)r = int.MaxValue;
        *(int*)((byte*)r + 4) = int.MaxValue;
        *(int*)((byte*)r + 8) = int.MaxValue;
        *(int*)((byte*)r + 12) = int.MaxValue;
        *(int*)((byte*)r + 16) = int.MaxValue;
        *(long*)((byte*)r + 24) = 2147483647L;
        *(long*)((byte*)r + 32) = 2147483647L;
        return r;
    }

    /// <summary>
    /// Uses the same release pattern as DestroyPodcastPtr, with the count word at offset 4.
    /// </summary>
    internal static void DestroyEpisodePtr(boost.EpisodePtr* r)
    {
        boost.detail.shared_count* count = (boost.detail.shared_count*)((byte*)r + 4);
        if (*(int*)count != 0)
        {
            mt(*(int*)count);
        }
    }

    /// <summary>
    /// The id is released as the CStringW stored at its start.
    /// </summary>
    internal static void DestroyUniqueId(CUniqueTormeraId* r)
    {
        DestroyString((ATL.CStringW*)r);
    }

    /// <summary>
    /// Uses the same release pattern as DestroyPodcastPtr, with the count word at offset 4.
    /// </summary>
    internal static void DestroyDownloadItemPtr(boost.DownloadItemPtr* r)
    {
        boost.detail.shared_count* count = (boost.detail.shared_count*)((byte*)r + 4);
        if (*(int*)count != 0)
        {
            mt(*(int*)count);
        }
    }

    /// <summary>
    /// Clears the owner word first, stores the node at offset 4, and only then copies the list's
    /// first word into the owner slot. A null list goes to _invalid_parameter_noinfo before that
    /// copy.
    /// </summary>
    internal static std.ItemList.const_iterator* InitConstIterator(std.ItemList.const_iterator* r, std.ListValue._Node* _Pnode, std.ItemList* _Plist)
    {
        *(int*)r = 0;
        *(std.ListValue._Node**)((byte*)r + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)r = *(int*)_Plist;
        return r;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IteratorEquals(std.ItemList.const_iterator* r, std.ItemList.const_iterator* _Right)
    {
        // An iterator with a zero owner word, or two iterators with different owners, go to
        // _invalid_parameter_noinfo. Equality then compares only the node words at offset 4.
        if (*(int*)r == 0 || *(int*)r != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)r + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Starts by zeroing the first, last and end words at offsets 12, 16 and 20. A capacity of 0
    /// therefore returns false and leaves an empty vector.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReservePodcastVector(std.PodcastVector* r, uint _Capacity)
    {
        *(int*)((byte*)r + 12) = 0;
        *(int*)((byte*)r + 16) = 0;
        *(int*)((byte*)r + 20) = 0;
        if (_Capacity == 0u)
        {
            return false;
        }
        uint maxSize = 536870911u;
        // The guard reduces to a comparison with maxSize because maxSize is nonzero. A larger
        // capacity goes to qv and nothing is allocated. Otherwise the storage from rf becomes both
        // first and last, and end is first plus 8 bytes per slot: capacity 3 gives first + 24.
        if ((0u < maxSize ? maxSize : 1u) < _Capacity)
        {
            qv();
        }
        else
        {
            *(int*)((byte*)r + 12) = (int)rf(_Capacity, 0);
            *(int*)((byte*)r + 16) = *(int*)((byte*)r + 12);
            *(int*)((byte*)r + 20) = *(int*)((byte*)r + 12) + (int)_Capacity * 8;
        }
        // True is returned after the qv path as well as after allocation. Only a capacity of 0
        // yields false.
        return true;
    }

    /// <summary>
    /// Walks 8-byte elements from first to last and passes each nonzero count word, at element
    /// offset 4, to mt. With three elements the loop runs three times. If the first word is zero,
    /// all of this is skipped. Every path ends with all three words zero, so a second call does
    /// nothing.
    /// </summary>
    internal static void ClearPodcastVector(std.PodcastVector* r)
    {
        if (*(int*)((byte*)r + 12) != 0)
        {
            byte* last = *(byte**)((byte*)r + 16);
            for (byte* item = *(byte**)((byte*)r + 12); item != last; item += 8)
            {
                boost.detail.shared_count* count = (boost.detail.shared_count*)(item + 4);
                if (*(int*)count != 0)
                {
                    mt(*(int*)count);
                }
            }
            // The buffer is deleted only after the loop because the count words live inside it.
            delete(*(void**)((byte*)r + 12));
        }
        *(int*)((byte*)r + 12) = 0;
        *(int*)((byte*)r + 16) = 0;
        *(int*)((byte*)r + 20) = 0;
    }

    /// <summary>
    /// The block goes straight to delete, and count plays no part in the release.
    /// </summary>
    internal static void DeallocatePodcasts(std.PodcastAllocator* r, boost.PodcastPtr* _Ptr, uint count)
    {
        delete((void*)_Ptr);
    }

    /// <summary>
    /// The owner words must match, as in IteratorEquals. Subtraction binds tighter than the shift,
    /// so the byte distance is divided by the 8-byte element size: nodes 24 bytes apart give 3.
    /// </summary>
    internal static int IteratorDistance(std.PodcastIterator* r, std.PodcastIterator* _Right)
    {
        if (*(int*)r == 0 || *(int*)r != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)r + 4) - *(int*)((byte*)_Right + 4) >> 3;
    }

    /// <summary>
    /// Delegates to HasAllFlags, so a multi-bit flag counts only when every one of its bits is set.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasStatusFlag(PodcastStatus* r, int flag)
    {
        return HasAllFlags(r, flag);
    }

    /// <summary>
    /// Routes flags either to the add set or to the remove set of ChangeFlags, never both. Clearing
    /// passes 0 as the add set.
    /// </summary>
    internal static void SetStatusFlags(PodcastStatus* r, int flags, [MarshalAs(UnmanagedType.U1)] bool @set, [MarshalAs(UnmanagedType.U1)] bool @checked)
    {
        int addFlags = @set ? flags : 0;
        int removeFlags = @set ? 0 : flags;
        ChangeFlags(r, addFlags, removeFlags, @checked);
    }

    /// <summary>
    /// Bit 0 of the archive word at offset 24 picks the direction. When it is clear, the element
    /// count at offset 8 is written. When it is set, a count is read and passed to rl with -1.
    /// </summary>
    internal static void SerializeIdArray(UniqueIdArray* r, CArchive* archive)
    {
        if ((*(int*)((byte*)archive + 24) & 1) == 0)
        {
            ArchiveWriteCount(archive, (uint)(*(int*)((byte*)r + 8)));
        }
        else
        {
            uint count = ArchiveReadCount(archive);
            rl(r, (int)count, -1);
        }
        // The pointer at offset 4 and the count at offset 8 are read only after rl. When loading,
        // they therefore hold whatever rl left there.
        SerializeElements(archive, *(CUniqueTormeraId**)((byte*)r + 4), *(int*)((byte*)r + 8));
    }

    /// <summary>
    /// Example: status 6 with flags 2 gives 6 &amp; 2 = 2, so true. Flags 3 gives 2, which is not
    /// 3, so false. Flags 0 always yields true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasAllFlags(PodcastStatus* r, int flags)
    {
        return (*(int*)r & flags) == flags;
    }

    /// <summary>
    /// Adds bits before removing them, so a bit in both sets ends cleared. Status 5 with add 2 and
    /// remove 4 becomes 7, then 3. SetStatus runs even when the value is unchanged, so a
    /// notification is sent either way.
    /// </summary>
    internal static void ChangeFlags(PodcastStatus* r, int addFlags, int removeFlags, [MarshalAs(UnmanagedType.U1)] bool @checked)
    {
        int status = *(int*)r;
        status = status | addFlags;
        status = status & ~removeFlags;
        SetStatus(r, status);
    }

    internal static void SerializeElements(CArchive* ar, CUniqueTormeraId* pElements, int nCount)
    {
        // A nonzero count with a null array throws. A null array with a count of 0 passes, and
        // neither loop body runs.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            uint remaining = (uint)nCount;
            byte* data = (byte*)pElements;
            while (remaining > 0u)
            {
                // Elements are 4 bytes each and move in chunks of at most 536870911. Chunk * 4 is
                // therefore at most 2147483644, and the int cast that advances data stays
                // positive. For nCount 10, one 40-byte write covers everything.
                uint chunk = remaining < 536870911u ? remaining : 536870911u;
                ArchiveWrite(ar, data, chunk * 4u);
                remaining = remaining - chunk;
                data = data + (int)(chunk * 4u);
            }
        }
        else
        {
            uint remaining = (uint)nCount;
            byte* data = (byte*)pElements;
            while (remaining > 0u)
            {
                uint chunk = remaining < 536870911u ? remaining : 536870911u;
                uint bytes = chunk * 4u;
                uint read = ArchiveRead(ar, data, bytes);
                // A short read throws an archive exception with code 3 and no file name. Chunks
                // read before it stay copied into pElements.
                if (read != bytes)
                {
                    AfxThrowArchiveException(3, null);
                }
                remaining = remaining - chunk;
                data = data + (int)(chunk * 4u);
            }
        }
    }

    /// <summary>
    /// The old value is captured before the write, so the CPodcast at offset 4 is told both the new
    /// and the previous status.
    /// </summary>
    internal static void SetStatus(PodcastStatus* r, int status)
    {
        int previous = *(int*)r;
        *(int*)r = status;
        OnPodcastStatusChanged(*(CPodcast**)((byte*)r + 4), status, previous);
    }

    internal static void DestroyObject(CObject* r)
    {
    }

    internal static void delete(void* r, void* place)
    {
    }

    internal static void DestroyContainerBase(std._Container_base_aux* r)
    {
    }

    /// <summary>
    /// The adapter holds a GCHandle at offset 4 whose target must be a PodcastsDataModel. Each
    /// processing event raises the model's count by 1.
    /// </summary>
    internal static void OnEpisodeProcessing(Podcasts.PodcastsDataModelAdapter* r, boost.EpisodePtr* episode)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)((byte*)r + 4));
        ((Podcasts.PodcastsDataModel)handle.Target).ChangeProcessingCount(1);
    }

    /// <summary>
    /// Uses the same handle lookup to forward a database change to the model.
    /// </summary>
    internal static void OnDatabaseChanged(Podcasts.PodcastsDataModelAdapter* r)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)((byte*)r + 4));
        ((Podcasts.PodcastsDataModel)handle.Target).OnDatabaseChanged();
    }

    /// <summary>
    /// The new handle keeps the podcast reachable by the garbage collector until FreePodcastRoot
    /// frees it and zeroes the slot.
    /// </summary>
    internal static PodcastRoot* CreatePodcastRoot(PodcastRoot* r, Podcasts.Podcast podcast)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc((object)podcast);
        *(IntPtr*)r = handle;
        return r;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreePodcastRoot(PodcastRoot* r)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)r);
        handle.Free();
        *(IntPtr*)r = IntPtr.Zero;
    }

    /// <summary>
    /// The new handle keeps the episode reachable by the garbage collector until FreeEpisodeRoot
    /// frees it and zeroes the slot.
    /// </summary>
    internal static EpisodeRoot* CreateEpisodeRoot(EpisodeRoot* r, Podcasts.Episode episode)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc((object)episode);
        *(IntPtr*)r = handle;
        return r;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeEpisodeRoot(EpisodeRoot* r)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)r);
        handle.Free();
        *(IntPtr*)r = IntPtr.Zero;
    }

    /// <summary>
    /// Stores the AfxIsModuleDll result at offset 0 and the instance handle at offset 4.
    /// InternalDllMain is called with reason 1, process attach, only when that result is nonzero.
    /// </summary>
    internal static PostDllMain* ConstructPostDllMain(PostDllMain* r)
    {
        *(int*)r = AfxIsModuleDll();
        HINSTANCE__* instance = AfxGetInstanceHandleHelper();
        *(HINSTANCE__**)((byte*)r + 4) = instance;
        if (*(int*)r != 0)
        {
            InternalDllMain(instance, 1u, null);
        }
        return r;
    }

    /// <summary>
    /// Uses the saved flag and handle, so the detach call with reason 0 runs only if the
    /// constructor made the attach call.
    /// </summary>
    internal static void DestroyPostDllMain(PostDllMain* r)
    {
        if (*(int*)r != 0)
        {
            InternalDllMain(*(HINSTANCE__**)((byte*)r + 4), 0u, null);
        }
    }

    /// <summary>
    /// Sends reason 1 to RawDllMain with a null instance and returns r unchanged.
    /// </summary>
    internal static PostRawDllMain* ConstructPostRawDllMain(PostRawDllMain* r)
    {
        RawDllMain(null, 1u, null);
        return r;
    }

    /// <summary>
    /// The attach call runs first. DetachRawDllMain is then handed to _atexit_m, which ties the
    /// reason 0 call to that exit list.
    /// </summary>
    internal static void AttachRawDllMain()
    {
        RawDllMain(null, 1u, null);
        _atexit_m(&DetachRawDllMain);
    }

    internal static void DetachRawDllMain()
    {
        RawDllMain(null, 0u, null);
    }

    /// <summary>
    /// Returns true at once if __native_dllmain_reason is uint.MaxValue, or if
    /// __native_vcclrit_reason is anything other than uint.MaxValue. Otherwise, a dllmain reason of
    /// 2 gives true, while 1 or 0 gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        if (__native_dllmain_reason == uint.MaxValue)
        {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }

    /// <summary>
    /// Boxes int.MaxValue, passes it to GC.KeepAlive and returns 0.
    /// </summary>
    internal static int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. The result is true when ta() holds with lg false, or when
    /// tb() holds with li false and the startup state is still uninitialized.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsCleanup()
    {
        return ta() && !lg || tb() && !li && __native_startup_state == __enative_startup_state.__uninitialized;
    }

    /// <summary>
    /// Each Reset method restores only its own field to 0, false or Uninitialized. None of them
    /// touches lj or the lock count.
    /// </summary>
    internal static void ResetInitialized()
    {
        initialized = 0;
    }

    internal static void ResetUninitialized()
    {
        uninitialized = 0;
    }

    internal static void ResetIsDefaultDomain()
    {
        isDefaultDomain = false;
    }

    internal static void ResetPerProcessState()
    {
        initializedPerProcess = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetNativeState()
    {
        initializedNative = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetPerAppDomainState()
    {
        initializedPerAppDomain = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetVtablesState()
    {
        initializedVtables = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    /// <summary>
    /// The failure text is stored before td runs, so if td throws, GetMessage on this StringRoot
    /// returns this step's text.
    /// </summary>
    internal static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* r)
    {
        SetMessage((StringRoot*)r, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        td();
    }

    /// <summary>
    /// Stores its failure text first, then registers OnDomainUnload as the handler passed to
    /// RegisterModuleUninitializer.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* r)
    {
        SetMessage((StringRoot*)r, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(OnDomainUnload));
    }

    internal static void InvokeAppExitCallback()
    {
        _app_exit_callback();
    }

    /// <summary>
    /// Runs _exit_callback and clears lg. When lm is set, it calls _cexit before resetting the
    /// startup state and lm. li is cleared on every path, and the result is always 0.
    /// </summary>
    internal static int UninitializeDefaultDomain(void* cookie)
    {
        _exit_callback();
        lg = false;
        if (lm)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            lm = false;
        }
        li = false;
        return 0;
    }

    /// <summary>
    /// Proceeds only when initialized is nonzero and this call is the first to swap uninitialized
    /// from 0 to 1. _app_exit_callback runs on that call, but tu runs only if the decrement of lj
    /// reaches 0. With lj at 2 it drops to 1 and tu is skipped. At 1 it reaches 0 and tu runs.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [PrePrepareMethod]
    internal static void OnDomainUnload(object source, EventArgs arguments)
    {
        if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
        {
            bool lastDomain = Interlocked.Decrement(ref lj) == 0;
            _app_exit_callback();
            if (lastDomain)
            {
                tu();
            }
        }
    }

    /// <summary>
    /// Undoes the increment made by Initialize, using the same lj and tu rule as OnDomainUnload.
    /// Any failure here, including a throw of a non-Exception object caught by the bare catch, is
    /// rethrown through ThrowNestedModuleLoadException together with the original innerException.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void Cleanup(CrtImplementationDetails.LanguageSupport* r, Exception innerException)
    {
        try
        {
            bool lastDomain = Interlocked.Decrement(ref lj) == 0;
            InvokeAppExitCallback();
            if (lastDomain)
            {
                tu();
            }
        }
        catch (Exception exception)
        {
            ThrowNestedModuleLoadException(innerException, exception);
        }
        catch
        {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }

    /// <summary>
    /// Stores the generic failure text, counts the load in lj, then calls tr. If tr fails, Cleanup
    /// undoes the count only when it was taken, and the text then stored in r becomes the message
    /// of the module load exception.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void Initialize(CrtImplementationDetails.LanguageSupport* r)
    {
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetMessage((StringRoot*)r, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // With an empty try, this finally block cannot be cut short by a thread abort, so
                // lj and counted always change together.
                Interlocked.Increment(ref lj);
                counted = true;
            }
            tr(r);
        }
        catch (Exception exception)
        {
            if (counted)
            {
                Cleanup(r, exception);
            }
            // Cleanup may itself throw a nested exception, and in that case this line is not
            // reached.
            ThrowModuleLoadException(GetMessage((StringRoot*)r), exception);
        }
        catch
        {
            if (counted)
            {
                Cleanup(r, null);
            }
            ThrowModuleLoadException(GetMessage((StringRoot*)r), (Exception)null);
        }
    }

    /// <summary>
    /// The StringRoot sits at the start of LanguageSupport. Its handle is created with a null
    /// target so that SetMessage can fill it in later.
    /// </summary>
    internal static CrtImplementationDetails.LanguageSupport* ConstructLanguageSupport(CrtImplementationDetails.LanguageSupport* r)
    {
        AllocStringRoot((StringRoot*)r);
        return r;
    }

    internal static void DestroyLanguageSupport(CrtImplementationDetails.LanguageSupport* r)
    {
        FreeStringRoot((StringRoot*)r);
    }

    /// <summary>
    /// GCHandle.Alloc accepts null and gives a live handle whose target stays null until SetMessage
    /// stores a string. GetMessage called before that returns null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static StringRoot* AllocStringRoot(StringRoot* r)
    {
        IntPtr handle = (IntPtr)GCHandle.Alloc((object)null);
        *(IntPtr*)r = handle;
        return r;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void FreeStringRoot(StringRoot* r)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)r);
        handle.Free();
        *(IntPtr*)r = IntPtr.Zero;
    }

    /// <summary>
    /// Replaces only the handle's target, so the handle value stored in r stays the same across
    /// calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static StringRoot* SetMessage(StringRoot* r, string message)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)r);
        handle.Target = (object)message;
        return r;
    }

    internal static string GetMessage(StringRoot* r)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)r);
        return (string)handle.Target;
    }

    /// <summary>
    /// Returns null when lockHandle is unset. Otherwise it returns the GCHandle built from that
    /// value, boxed as a ValueType.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            IntPtr handle = new IntPtr(lockHandle);
            return (ValueType)GCHandle.FromIntPtr(handle);
        }
        return null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsLockInitialized()
    {
        return uh() != null;
    }

    /// <summary>
    /// Only when uh() is null does this build a fresh lock object, clear lockHandle, give the
    /// object to ug and reset lockCount. Every call then adds 1, so the first call gives 1 and a
    /// third call gives 3.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static void InitializeLock()
    {
        if (!IsLockInitialized())
        {
            object lockObject = new object();
            lockHandle = null;
            ug(lockObject);
            lockCount = 0;
        }
        lockCount = lockCount + 1;
    }

    /// <summary>
    /// A false result means Monitor.Enter was not called. ExitLock likewise does nothing when no
    /// lock exists.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnterLock()
    {
        bool entered = false;
        if (IsLockInitialized())
        {
            Monitor.Enter(uh());
            entered = true;
        }
        return entered;
    }

    /// <summary>
    /// Monitor.Exit throws SynchronizationLockException when the calling thread does not hold the
    /// lock. This call therefore has to follow a successful EnterLock on the same thread.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ExitLock()
    {
        bool exited = false;
        if (IsLockInitialized())
        {
            Monitor.Exit(uh());
            exited = true;
        }
        return exited;
    }

    /// <summary>
    /// Every call raises lockCount through InitializeLock. uj runs only after each such call has
    /// been matched by a ReleaseLock.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureLock()
    {
        InitializeLock();
        return IsLockInitialized();
    }

    /// <summary>
    /// Example: after two EnsureLock calls lockCount is 2. The first release leaves 1, and the
    /// second reaches 0 and calls uj.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLock()
    {
        lockCount = lockCount - 1;
        if (lockCount == 0)
        {
            uj();
        }
    }

    /// <summary>
    /// Returns 1 only when the lock is available. The 128-byte block from AllocHGlobal is encoded
    /// through _encode_pointer and stored in both lr and ls. lq is set to 32, which is 128 bytes at
    /// 4 bytes per entry.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        int result = 0;
        if (EnsureLock())
        {
            IntPtr memory = Marshal.AllocHGlobal(128);
            lr = (delegate*<void>*)_encode_pointer(memory.ToPointer());
            ls = lr;
            lq = 32u;
            result = 1;
        }
        return result;
    }

    /// <summary>
    /// Sets up the app-domain list the same way, but returns 1 even when EnsureLock fails. In that
    /// case the three fields are left as they were.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static int _initatexit_app_domain()
    {
        if (EnsureLock())
        {
            IntPtr memory = Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(memory.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static ModuleHandle GetModuleHandle()
    {
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }

    /// <summary>
    /// The pointer value is reinterpreted as a metadata token of this module and resolved to a
    /// method handle. GetFunctionPointer turns that handle into a native entry point. A value that
    /// is not a method token of this module makes ResolveMethodHandle throw.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        ModuleHandle module = GetModuleHandle();
        RuntimeMethodHandle method = module.ResolveMethodHandle((int)methodToken);
        IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }

    /// <summary>
    /// Builds strings from mk and mo, passes 0 as the third argument to uv, and reports true when
    /// uv returns 0. IsSecondaryOptionOff does the same with ml.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsPrimaryOptionOff()
    {
        return uv(new string(mk), new string(mo), 0) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSecondaryOptionOff()
    {
        return uv(new string(mk), new string(ml), 0) == 0;
    }

    /// <summary>
    /// The int that uv returns, called with 324 as its third argument, is cast to _MINIDUMP_TYPE
    /// without any range check.
    /// </summary>
    internal static _MINIDUMP_TYPE GetMiniDumpType()
    {
        int value = uv(new string(mk), "MiniDumpType", 324);
        return (_MINIDUMP_TYPE)value;
    }
}
