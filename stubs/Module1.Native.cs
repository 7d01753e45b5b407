// Stand-in declarations for the absent native code that Module1's bodies call (string, std, MFC, kernel, licence,
// C++/CLI start-up, crash-report and Win32 functions and the native module's globals): functions are bare externs (a call throws, no job
// reaches one), fields are plain statics with the types their uses need.
using System;
using CrtImplementationDetails;

internal unsafe partial class Module1
{
    // ATL strings, std containers and boost counts
    internal static extern void cjb(AtlValue* d, AtlValue* e);
    internal static extern void cjb(AtlValue* d);
    internal static extern void cje(AtlValue* d);
    internal static extern void cjd(AtlValue* d, AtlValue* e);
    internal static extern void ConcatString(AtlValue* d, AtlValue* e);
    internal static extern void DisposeString(AtlValue* d);
    internal static extern void cmr(StdVectorProxy* d, StdVectorProxy* e);
    internal static extern void cms(StdVectorProxy* d);
    internal static extern void bfl(int count);
    internal static extern void ReleaseCountedBase(int count);
    internal static extern void bqy();
    internal static extern void bvf();
    internal static extern void bvi();
    internal static extern void bvr();
    internal static extern void cao();
    internal static extern void* brc(uint count, int hint);
    internal static extern void* bxl(uint count, int hint);
    internal static extern void* bxn(uint count, int hint);
    internal static extern void* bxp(uint count, int hint);
    internal static extern int cay(uint count, int hint);
    internal static extern StationListValue._Node* AllocateNodes(uint count, int hint);
    internal static extern void brd(std.je._Node* rootnode, uint size);
    internal static extern void bxs(std.EntryNode._Node* rootnode, uint size);
    internal static extern void bxt(std.ItemNode._Node* rootnode, uint size);
    internal static extern void bym(std.mm._Node* rootnode, uint size);
    internal static extern void* bkm(uint count, int hint);
    internal static extern std._Aux_cont* bef(uint count, uint hint);
    internal static extern void bkj();
    internal static extern void boq(SharedPtrOwner* d);

    // MFC archives, maps, arrays, windows and threads
    internal static extern void cio(CArchive* ar, void* buffer, uint count);
    internal static extern uint cin(CArchive* ar, void* buffer, uint count);
    internal static extern void cis(CArchive* ar, uint count);
    internal static extern uint cir(CArchive* ar);
    internal static extern void cit(int block);
    internal static extern CTormeraActions.SAction* axy(af* d, int* key);
    internal static extern void ayl(af* d);
    internal static extern void ben(ef* d);
    internal static extern void bez(ei* d, int newSize, int growBy);
    internal static extern void blr(TabArray* d, int newSize, int growBy);
    internal static extern void bli(CTormeraTabCtrl* d, int id);
    internal static extern AFX_MSGMAP* bkt();
    internal static extern AFX_MSGMAP* bnq();
    internal static extern CRuntimeClass* csp();
    internal static extern void clx(CDialog* d);
    internal static extern CWnd* clt(HWND__* hWnd);
    internal static extern void csm(CWinThread* d, uint createFlags, uint stackSize, int securityAttributes);

    // kernel: manager, actions, tabs, skins, components and power management
    internal static extern void axo(CTormeraActions* d);
    internal static extern ManagedInterfaces.TabTypes bac(int manager);
    internal static extern void baf(int manager, HWND__* hWnd, ITormeraCfg.ETormeraDll dll);
    internal static extern void bag(int manager, HWND__* hWnd);
    internal static extern void bau(CTormeraManager* d, eTormeraViews newView, bool notify);
    internal static extern void baw(int resources);
    internal static extern void bjs(TormeraManagerImpl* d);
    internal static extern void clh(int activeTab);
    internal static extern int cll(int window);
    internal static extern void clm(int hWnd, int value, bool redraw, int delay);
    internal static extern int clp(int state);
    internal static extern ISkinParser* cmv(CSkinParsersManager* d, ITormeraCfg.ETormeraDll component, bool bSimpleView);
    internal static extern void* cmx();
    internal static extern void cmy(void* d, bool bShow);
    internal static extern bool cnq(int components, int component);
    internal static extern void cnp(int components, int component, CStringArray* availableLanguages);
    internal static extern void boa(CPowerManagement* d);
    internal static extern void cpz(CLanguageSupport* d);
    internal static extern void bnv(CPowerManagementThread* d, ATL.COleDateTime* dtTime);
    internal static extern void bny(CPowerManagementThread* d, ATL.COleDateTime* dtTime);

    // licence manager
    internal static extern void bst(CRSLicenseManagerImpl* d, eTormeraViews newView);
    internal static extern uint bsz(CRSLicenseManagerImpl* d, RSLicense.eTormeraFeatures feature, CRSLicenseValidator** ppBestLicense);
    internal static extern uint cbt(CFeatureLimitations* d, RSLicense.eTormeraFeatures feature);
    internal static extern CFeatureLimitations.eFeatureLimitation cbv(CFeatureLimitations* d, RSLicense.eTormeraFeatures feature, uint index);
    internal static extern void cbx(CFeatureLimitations* d, RSLicense.eTormeraFeatures feature, CFeatureLimitations.eFeatureLimitation limitation);

    // diagnostics and crash report
    internal static extern void cfp(Exception ex);
    internal static extern void cgb(ManagedUtilLib.ProcessInfo* d);
    internal static extern void crUninstall();
    internal static extern void SetupErrorHandlers();
    internal static extern int cif(string section, string key, int defaultValue);
    internal static extern int aip(string section, string key, int defaultValue);
    internal static extern int GetProfileSetting(string section, string key, int defaultValue);
    internal static BelsaTra.Tormera.TormeraState aud;
    internal static char* awp, awq, awt, tg, th, tk, crashReportSection, crashReportDisabledKey, miniDumpDisabledKey;

    // radio recording job XML tags and dates
    internal static sbyte* xmlTagStationName, xmlTagStartTime, xmlTagEndTime, xmlTagStatus, xmlTagStationId, xmlTagRecordingPath, xmlTagStopCode, xmlTagStopTime;
    internal static ATL.COleDateTime* referenceDate;

    // C++/CLI start-up and exit (CRT)
    internal static extern void _atexit_m(delegate*<void> function);
    internal static extern void _app_exit_callback();
    internal static extern void _exit_callback();
    internal static extern void ExitHandler();
    internal static extern void bpm();
    internal static extern bool cgl();
    internal static extern bool cgm();
    internal static extern bool HasPerAppDomainInitializers();
    internal static extern bool HasPerProcessInitializers();
    internal static extern void cgo();
    internal static extern void cuo(EventHandler handler);
    internal static extern void chc(LanguageSupport* d);
    internal static extern void chf();
    internal static extern void cul(string message, Exception innerException);
    internal static extern void cun(Exception innerException, Exception source);
    internal static extern void InitializeAll(LanguageSupport* c);
    internal static extern void InitializeDefaultAppDomain();
    internal static extern void UninitializeDefaultDomain();
    internal static extern object chs();
    internal static extern void chr(object lockObject);
    internal static extern void cht();
    internal static extern object GetLockObject();
    internal static extern void SetLockObject(object lockObject);
    internal static extern void ReleaseLockObject();
    internal static int aur, avb, avm, avx, domainCount;
    internal static bool auw, avj, avl, avp, nativeStartupOwned, perAppDomainInitialized, perProcessInitialized;
    internal static uint avt, __native_dllmain_reason, __native_vcclrit_reason;
    internal static Progress.State auu, auz, ave, avh;
    internal static __enative_startup_state __native_startup_state;
    internal static delegate*<void>* avu, avv;
    internal static void* avw;

    // Win32 and C runtime
    internal static extern int lstrlenA(sbyte* psz);
    /// <summary>
    /// In Windows, lstrlenA comes from kernel32 and FindWindowW, PostMessageW, SendMessageW and
    /// PostThreadMessageW from user32; declared here without a DllImport, none of them is bound to
    /// a system library, so no string is measured, no window is found and no message is sent or
    /// posted.
    /// </summary>
    internal static extern HWND__* FindWindowW(char* lpszClassName, char* lpszWindowName);
    internal static extern int PostMessageW(int hWnd, uint message, uint wParam, int lParam);
    internal static extern int SendMessageW(int hWnd, uint message, uint wParam, int lParam);
    internal static extern int PostThreadMessageW(uint threadId, uint message, uint wParam, int lParam);
    /// <summary>
    /// In kernel32, SetThreadExecutionState keeps the system or display awake and returns the
    /// previous state, and in advapi32 RegCloseKey closes a registry key; neither is bound here, so
    /// the power state and any open key are left as they are.
    /// </summary>
    internal static extern uint SetThreadExecutionState(uint flags);
    internal static extern int RegCloseKey(int hKey);
    /// <summary>
    /// In the C runtime, free releases a block, calloc returns zero-filled memory and _recalloc
    /// resizes such a block; these bare declarations are bound to no runtime, so no memory is
    /// allocated or released through them.
    /// </summary>
    internal static extern void free(void* memory);
    internal static extern void* calloc(uint count, uint size);
    internal static extern void* _recalloc(void* memory, uint count, uint size);
}
