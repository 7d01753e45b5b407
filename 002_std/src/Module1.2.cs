using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static unsafe void ShowPpqDialog(TormeraManagerImpl* d, [MarshalAs(UnmanagedType.U1)] bool bShow)
    {
        // This call runs before the window is reached, so its effect is in place whatever the
        // dialog does afterwards.
        cmy(cmx(), bShow);
        // The int at offset 220 holds a GCHandle to the managed main window, stored as a raw
        // 32-bit value. Converting it back does not allocate or free the handle; whoever created
        // it still owns it. The same pattern recurs in every main-window helper below.
        IntPtr hwnd = new IntPtr(*(int*)((byte*)d + 220));
        System.Runtime.InteropServices.GCHandle gchMainWnd = (System.Runtime.InteropServices.GCHandle)hwnd;
        CytaRo.MainWnd mainWnd = (CytaRo.MainWnd)gchMainWnd.Target;
        mainWnd.ShowPPQDialog(bShow);
    }

    internal static unsafe ISkinParser* GetSkinParser(TormeraManagerImpl* d, ITormeraCfg.ETormeraDll component, [MarshalAs(UnmanagedType.U1)] bool bSimpleView)
    {
        ISkinParser* skinParser = cmv((CSkinParsersManager*)((byte*)d + 12), component, bSimpleView);
        return skinParser;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBackgroundMode(TormeraManagerImpl* d)
    {
        // The state word at offset 216 is shared with the setters, which read it at d - 4 + 216.
        // This helper counts states 0 and 3 as background mode.
        int state = *(int*)((byte*)d + 216);
        return state == 0 || state == 3;
    }

    internal static unsafe void OpenRipJobsDialog(TormeraManagerImpl* d)
    {
        IntPtr hwnd = new IntPtr(*(int*)((byte*)d + 220));
        System.Runtime.InteropServices.GCHandle gchMainWnd = (System.Runtime.InteropServices.GCHandle)hwnd;
        CytaRo.MainWnd mainWnd = (CytaRo.MainWnd)gchMainWnd.Target;
        mainWnd.OpenRipJobsDlg();
    }

    internal static unsafe void OpenAddRipJobDialog(TormeraManagerImpl* d, int iServerID)
    {
        IntPtr hwnd = new IntPtr(*(int*)((byte*)d + 220));
        System.Runtime.InteropServices.GCHandle gchMainWnd = (System.Runtime.InteropServices.GCHandle)hwnd;
        CytaRo.MainWnd mainWnd = (CytaRo.MainWnd)gchMainWnd.Target;
        mainWnd.OpenAddRipJobDlg(iServerID);
    }

    internal static unsafe void EnableProfileEditing(TormeraManagerImpl* d, [MarshalAs(UnmanagedType.U1)] bool enable)
    {
        IntPtr hwnd = new IntPtr(*(int*)((byte*)d + 220));
        System.Runtime.InteropServices.GCHandle gchMainWnd = (System.Runtime.InteropServices.GCHandle)hwnd;
        CytaRo.MainWnd mainWnd = (CytaRo.MainWnd)gchMainWnd.Target;
        mainWnd.enableProfileEditing(enable);
    }

    internal static unsafe IPowerManager* GetPowerManager(TormeraManagerImpl* d)
    {
        IPowerManager* result;
        result = (IPowerManager*)(*(int*)((byte*)d + 212));
        return result;
    }

    internal static unsafe void MinimizeOrRestoreMainWnd(TormeraManagerImpl* d, [MarshalAs(UnmanagedType.U1)] bool bMinimize)
    {
        IntPtr hwnd = new IntPtr(*(int*)((byte*)d + 220));
        System.Runtime.InteropServices.GCHandle gchMainWnd = (System.Runtime.InteropServices.GCHandle)hwnd;
        CytaRo.MainWnd mainWnd = (CytaRo.MainWnd)gchMainWnd.Target;
        mainWnd.MinimizeOrRestoreMainWndAsync(bMinimize);
    }

    internal static unsafe void MoveMainWndToBottomRight(TormeraManagerImpl* d)
    {
        IntPtr hwnd = new IntPtr(*(int*)((byte*)d + 220));
        System.Runtime.InteropServices.GCHandle gchMainWnd = (System.Runtime.InteropServices.GCHandle)hwnd;
        CytaRo.MainWnd mainWnd = (CytaRo.MainWnd)gchMainWnd.Target;
        mainWnd.MoveMainWndToBottomRightAsync();
    }

    internal static unsafe void ReleaseTormeraResources(TormeraManagerImpl* d)
    {
        // The int at index 2 (byte offset 8) is handed to baw. It is not cleared here.
        baw(*((int*)d + 2));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsInitialized(TormeraManagerImpl* d)
    {
        bool result;
        result = *((byte*)d + 230) != 0;
        return result;
    }

    internal static unsafe IConvertFiles* GetConvertFiles(TormeraManagerImpl* d)
    {
        IConvertFiles* result;
        result = (IConvertFiles*)(*(int*)((byte*)d + 92));
        return result;
    }

    internal static unsafe void SetConvertFiles(TormeraManagerImpl* d, IConvertFiles* e)
    {
        // Setters receive a pointer 4 bytes past the one the getters get, hence the "- 4". Offset
        // 92 here is the same field GetConvertFiles reads. This component may only be replaced
        // while the state word is 0 or 1; in any other state the call is silently ignored.
        if (*(int*)((byte*)d - 4 + 216) == 0 || *(int*)((byte*)d - 4 + 216) == 1)
        {
            *(int*)((byte*)d - 4 + 92) = (int)e;
        }
    }

    internal static unsafe IScreenCapture* GetScreenCapture(TormeraManagerImpl* d)
    {
        IScreenCapture* result;
        result = (IScreenCapture*)(*(int*)((byte*)d + 96));
        return result;
    }

    internal static unsafe void SetScreenCapture(TormeraManagerImpl* d, IScreenCapture* e)
    {
        *(int*)((byte*)d - 4 + 96) = (int)e;
    }

    internal static unsafe IConvertFilesOptionsHelper* GetConvertFilesOptionsHelper(TormeraManagerImpl* d)
    {
        IConvertFilesOptionsHelper* result;
        result = (IConvertFilesOptionsHelper*)(*(int*)((byte*)d + 100));
        return result;
    }

    internal static unsafe void SetConvertFilesOptionsHelper(TormeraManagerImpl* d, IConvertFilesOptionsHelper* e)
    {
        // Same state gate as SetConvertFiles: state 0 or 1 only, otherwise the helper is left
        // unchanged.
        if (*(int*)((byte*)d - 4 + 216) == 0 || *(int*)((byte*)d - 4 + 216) == 1)
        {
            *(int*)((byte*)d - 4 + 100) = (int)e;
        }
    }

    internal static unsafe IWishList* GetWishList(TormeraManagerImpl* d)
    {
        IWishList* result;
        result = (IWishList*)(*(int*)((byte*)d + 104));
        return result;
    }

    internal static unsafe void SetWishList(TormeraManagerImpl* d, IWishList* e)
    {
        *(int*)((byte*)d - 4 + 104) = (int)e;
    }

    internal static unsafe IAutoLoadManager* GetAutoLoadManager(TormeraManagerImpl* d)
    {
        IAutoLoadManager* result;
        result = (IAutoLoadManager*)(*(int*)((byte*)d + 108));
        return result;
    }

    internal static unsafe void SetAutoLoadManager(TormeraManagerImpl* d, IAutoLoadManager* e)
    {
        *(int*)((byte*)d - 4 + 108) = (int)e;
    }

    internal static unsafe IAutoRipper* GetAutoRipper(TormeraManagerImpl* d)
    {
        IAutoRipper* result;
        result = (IAutoRipper*)(*(int*)((byte*)d + 112));
        return result;
    }

    internal static unsafe void SetAutoRipper(TormeraManagerImpl* d, IAutoRipper* e)
    {
        *(int*)((byte*)d - 4 + 112) = (int)e;
    }

    internal static unsafe IPodcast* GetPodcast(TormeraManagerImpl* d)
    {
        IPodcast* result;
        result = (IPodcast*)(*(int*)((byte*)d + 116));
        return result;
    }

    internal static unsafe void SetPodcast(TormeraManagerImpl* d, IPodcast* e)
    {
        *(int*)((byte*)d - 4 + 116) = (int)e;
    }

    internal static unsafe IMusicOrganizer* GetMusicOrganizer(TormeraManagerImpl* d)
    {
        IMusicOrganizer* result;
        result = (IMusicOrganizer*)(*(int*)((byte*)d + 120));
        return result;
    }

    internal static unsafe void SetMusicOrganizer(TormeraManagerImpl* d, IMusicOrganizer* e)
    {
        *(int*)((byte*)d - 4 + 120) = (int)e;
    }

    internal static unsafe IPostProcessingQueue* GetPostProcessingQueue(TormeraManagerImpl* d)
    {
        IPostProcessingQueue* result;
        result = (IPostProcessingQueue*)(*(int*)((byte*)d + 124));
        return result;
    }

    internal static unsafe void SetPostProcessingQueue(TormeraManagerImpl* d, IPostProcessingQueue* e)
    {
        *(int*)((byte*)d - 4 + 124) = (int)e;
    }

    internal static unsafe IEncodingProfiles* GetEncodingProfiles(TormeraManagerImpl* d)
    {
        IEncodingProfiles* result;
        result = (IEncodingProfiles*)(*(int*)((byte*)d + 128));
        return result;
    }

    internal static unsafe void SetEncodingProfiles(TormeraManagerImpl* d, IEncodingProfiles* e)
    {
        *(int*)((byte*)d - 4 + 128) = (int)e;
    }

    internal static unsafe INegativeFilter* GetNegativeFilter(TormeraManagerImpl* d)
    {
        INegativeFilter* result;
        result = (INegativeFilter*)(*(int*)((byte*)d + 132));
        return result;
    }

    internal static unsafe void SetNegativeFilter(TormeraManagerImpl* d, INegativeFilter* e)
    {
        *(int*)((byte*)d - 4 + 132) = (int)e;
    }

    internal static unsafe ITormeraAutotagger* GetTormeraAutotagger(TormeraManagerImpl* d)
    {
        ITormeraAutotagger* result;
        result = (ITormeraAutotagger*)(*(int*)((byte*)d + 136));
        return result;
    }

    internal static unsafe void SetTormeraAutotagger(TormeraManagerImpl* d, ITormeraAutotagger* e)
    {
        *(int*)((byte*)d - 4 + 136) = (int)e;
    }

    internal static unsafe IGlobalPlayer* GetGlobalPlayer(TormeraManagerImpl* d)
    {
        IGlobalPlayer* result;
        // The global player lives at 144 and the actions at 140, so these two fields are out of
        // declaration order. Use the offsets, not the order.
        result = (IGlobalPlayer*)(*(int*)((byte*)d + 144));
        return result;
    }

    internal static unsafe void SetGlobalPlayer(TormeraManagerImpl* d, IGlobalPlayer* e)
    {
        *(int*)((byte*)d - 4 + 144) = (int)e;
    }

    internal static unsafe ITormeraActions* GetTormeraActions(TormeraManagerImpl* d)
    {
        ITormeraActions* result;
        result = (ITormeraActions*)(*(int*)((byte*)d + 140));
        return result;
    }

    internal static unsafe void SetTormeraActions(TormeraManagerImpl* d, ITormeraActions* e)
    {
        *(int*)((byte*)d - 4 + 140) = (int)e;
    }

    internal static unsafe IJobSectionManager* GetJobSectionManager(TormeraManagerImpl* d)
    {
        IJobSectionManager* result;
        result = (IJobSectionManager*)(*(int*)((byte*)d + 148));
        return result;
    }

    internal static unsafe void SetJobSectionManager(TormeraManagerImpl* d, IJobSectionManager* e)
    {
        *(int*)((byte*)d - 4 + 148) = (int)e;
    }

    internal static unsafe ITormeraFeatures* GetTormeraFeatures(TormeraManagerImpl* d)
    {
        ITormeraFeatures* result;
        result = (ITormeraFeatures*)(*(int*)((byte*)d + 152));
        return result;
    }

    internal static unsafe void SetTormeraFeatures(TormeraManagerImpl* d, ITormeraFeatures* e)
    {
        *(int*)((byte*)d - 4 + 152) = (int)e;
    }

    internal static unsafe ITormeraPlayManager* GetTormeraPlayManager(TormeraManagerImpl* d)
    {
        ITormeraPlayManager* result;
        result = (ITormeraPlayManager*)(*(int*)((byte*)d + 156));
        return result;
    }

    internal static unsafe void SetTormeraPlayManager(TormeraManagerImpl* d, ITormeraPlayManager* e)
    {
        *(int*)((byte*)d - 4 + 156) = (int)e;
    }

    internal static unsafe ICOMediator* GetCOMediator(TormeraManagerImpl* d)
    {
        ICOMediator* result;
        result = (ICOMediator*)(*(int*)((byte*)d + 160));
        return result;
    }

    internal static unsafe void SetCOMediator(TormeraManagerImpl* d, ICOMediator* e)
    {
        *(int*)((byte*)d - 4 + 160) = (int)e;
    }

    internal static unsafe IMetaWebWrapper* GetMetaWebWrapper(TormeraManagerImpl* d)
    {
        IMetaWebWrapper* result;
        result = (IMetaWebWrapper*)(*(int*)((byte*)d + 180));
        return result;
    }

    internal static unsafe void SetMetaWebWrapper(TormeraManagerImpl* d, IMetaWebWrapper* e)
    {
        *(int*)((byte*)d - 4 + 180) = (int)e;
    }

    internal static unsafe IRSLicenseManager* GetRSLicenseManager(TormeraManagerImpl* d)
    {
        IRSLicenseManager* result;
        result = (IRSLicenseManager*)(*(int*)((byte*)d + 184));
        return result;
    }

    internal static unsafe void SetRSLicenseManager(TormeraManagerImpl* d, IRSLicenseManager* e)
    {
        *(int*)((byte*)d - 4 + 184) = (int)e;
        // After the license manager is stored, bjs is called on the adjusted base pointer. Keep
        // that order so bjs sees the new pointer.
        bjs((TormeraManagerImpl*)((byte*)d - 4));
    }

    internal static unsafe IUsageStatistics* GetUsageStatistics(TormeraManagerImpl* d)
    {
        IUsageStatistics* result;
        result = (IUsageStatistics*)(*(int*)((byte*)d + 188));
        return result;
    }

    internal static unsafe void SetUsageStatistics(TormeraManagerImpl* d, IUsageStatistics* e)
    {
        *(int*)((byte*)d - 4 + 188) = (int)e;
    }

    internal static unsafe IOptions* GetOptions(TormeraManagerImpl* d)
    {
        IOptions* result;
        result = (IOptions*)(*(int*)((byte*)d + 192));
        return result;
    }

    internal static unsafe void SetOptions(TormeraManagerImpl* d, IOptions* e)
    {
        *(int*)((byte*)d - 4 + 192) = (int)e;
    }

    internal static unsafe ITormeraHelp* GetTormeraHelp(TormeraManagerImpl* d)
    {
        ITormeraHelp* result;
        result = (ITormeraHelp*)(*(int*)((byte*)d + 196));
        return result;
    }

    internal static unsafe void SetTormeraHelp(TormeraManagerImpl* d, ITormeraHelp* e)
    {
        *(int*)((byte*)d - 4 + 196) = (int)e;
    }

    internal static unsafe IUrlOpener* GetUrlOpener(TormeraManagerImpl* d)
    {
        IUrlOpener* result;
        result = (IUrlOpener*)(*(int*)((byte*)d + 200));
        return result;
    }

    internal static unsafe void SetUrlOpener(TormeraManagerImpl* d, IUrlOpener* e)
    {
        *(int*)((byte*)d - 4 + 200) = (int)e;
    }

    internal static unsafe IFingerprintManager* GetFingerprintManager(TormeraManagerImpl* d)
    {
        IFingerprintManager* result;
        result = (IFingerprintManager*)(*(int*)((byte*)d + 204));
        return result;
    }

    internal static unsafe void SetFingerprintManager(TormeraManagerImpl* d, IFingerprintManager* e)
    {
        *(int*)((byte*)d - 4 + 204) = (int)e;
    }

    internal static unsafe IDriverOnDemandManager* GetDriverOnDemandManager(TormeraManagerImpl* d)
    {
        IDriverOnDemandManager* result;
        result = (IDriverOnDemandManager*)(*(int*)((byte*)d + 208));
        return result;
    }

    internal static unsafe void SetDriverOnDemandManager(TormeraManagerImpl* d, IDriverOnDemandManager* e)
    {
        *(int*)((byte*)d - 4 + 208) = (int)e;
    }

    internal static unsafe void SetPowerManager(TormeraManagerImpl* d, IPowerManager* e)
    {
        *(int*)((byte*)d - 4 + 212) = (int)e;
    }

    internal static unsafe void EmptyInit(TormeraManagerImpl* d)
    {
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeGCHandle(GcHandleHolder* d)
    {
        // The handle slot is zeroed after Free, so a second call does not free the same handle
        // twice.
        IntPtr hwnd = new IntPtr(*((int*)d));
        System.Runtime.InteropServices.GCHandle gchMsgSender = (System.Runtime.InteropServices.GCHandle)hwnd;
        gchMsgSender.Free();
        *((int*)d) = 0;
    }

    internal static unsafe std.VectorIteratorRef* CreateBeginIterator(std.VectorBase* d, std.VectorIteratorRef* e)
    {
        IRSLicenseManager.SRSLicenseInfo* first = (IRSLicenseManager.SRSLicenseInfo*)(*(int*)((byte*)d + 12));
        *(int*)(e) = 0;
        // The iterator must point into [first, last] of the vector at offsets 12 and 16. Anything
        // else is reported through _invalid_parameter_noinfo. The container proxy at offset 0 is
        // then copied into the iterator.
        if (d == null || (uint)(*(int*)((byte*)d + 12)) > (uint)first || !((uint)first <= (uint)(*(int*)((byte*)d + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)(e) = *((int*)d);
        *(int*)((byte*)e + 4) = (int)first;
        return e;
    }

    internal static unsafe std.VectorIteratorRef* CreateEndIterator(std.VectorBase* d, std.VectorIteratorRef* e)
    {
        IRSLicenseManager.SRSLicenseInfo* last = (IRSLicenseManager.SRSLicenseInfo*)(*(int*)((byte*)d + 16));
        *(int*)(e) = 0;
        if (d == null || (uint)(*(int*)((byte*)d + 12)) > (uint)last || !((uint)last <= (uint)(*(int*)((byte*)d + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *(int*)(e) = *((int*)d);
        *(int*)((byte*)e + 4) = (int)last;
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AllocateBuffer(std.VectorBase* d, uint _Capacity)
    {
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
        bool result;
        // A zero capacity leaves begin, last and end all null and returns false. Any nonzero
        // capacity that does not take the bkj path returns true.
        if (_Capacity == 0)
        {
            result = false;
        }
        else
        {
            // This is the largest 12-byte element count whose byte size fits in 32 bits: 357913941
            // * 12 = 4294967292.
            uint maxSize = 357913941;
            if (maxSize < _Capacity)
            {
                bkj();
            }
            else
            {
                *(int*)((byte*)d + 12) = (int)bkm(_Capacity, 0);
                *(int*)((byte*)d + 16) = *(int*)((byte*)d + 12);
                *(int*)((byte*)d + 20) = *(int*)((byte*)d + 12) + (int)_Capacity * 12;
            }
            result = true;
        }
        return result;
    }

    internal static unsafe void FreeBuffer(std.VectorBase* d)
    {
        // The three pointers are zeroed even when nothing was allocated, so calling this twice is
        // harmless.
        if (*(int*)((byte*)d + 12) != 0)
        {
            delete((void*)(*(int*)((byte*)d + 12)));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreIteratorsEqual(std.VectorIterator* d, std.VectorIterator* _Right)
    {
        // Iterators compare only when both have a nonzero proxy and share the same one. Comparing
        // iterators from different vectors is reported as invalid.
        if (*((int*)d) == 0 || *((int*)d) != *((int*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        bool result;
        result = *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
        return result;
    }

    internal static unsafe void DeallocateBuffer(StdCopyOnlyGamma* d, IRSLicenseManager.SRSLicenseInfo* _Ptr, uint _Count)
    {
        delete((void*)_Ptr);
    }

    internal static unsafe std.VectorIterator* InitIterator(std.VectorIterator* d, IRSLicenseManager.SRSLicenseInfo* _Ptr, std._Container_base_aux* _Pvector)
    {
        *((int*)d) = 0;
        // Same range rule as the begin and end iterators: _Ptr must lie between first and last
        // inclusive, so the end position is allowed.
        if (_Pvector == null || (uint)(*(int*)((byte*)_Pvector + 12)) > (uint)_Ptr || !((uint)_Ptr <= (uint)(*(int*)((byte*)_Pvector + 16))))
        {
            _invalid_parameter_noinfo();
        }
        *((int*)d) = *((int*)_Pvector);
        *(int*)((byte*)d + 4) = (int)_Ptr;
        return d;
    }

    internal static unsafe void ReleaseSharedCount(BoostSharedHandle* d)
    {
        boost.detail.shared_count* sharedCount = (boost.detail.shared_count*)((byte*)d + 4);
        if (*((int*)sharedCount) != 0)
        {
            bfl(*((int*)sharedCount));
        }
    }

    internal static unsafe AFX_MSGMAP* GetTabMessageMap(CTormeraTabCtrl* d)
    {
        AFX_MSGMAP* result;
        result = bkt();
        return result;
    }

    internal static unsafe int CanDrawTabs(CTormeraTabCtrl* d, CDC* pDC)
    {
        int result;
        result = 1;
        return result;
    }

    internal static unsafe void DestroyTabInfo(CTormeraTabCtrl.TabInfo* d)
    {
        cje((AtlValue*)((byte*)d + 4));
    }

    internal static unsafe CTormeraTabCtrl.TabInfo* CopyTabInfo(CTormeraTabCtrl.TabInfo* d, CTormeraTabCtrl.TabInfo* e)
    {
        *((int*)d) = *((int*)e);
        // The value at offset 4 goes through cjd instead of a raw copy, so its own copy semantics
        // apply. The three ints after it are copied as plain values.
        cjd((AtlValue*)((byte*)d + 4), (AtlValue*)((byte*)e + 4));
        *((int*)d + 2) = *((int*)e + 2);
        *((int*)d + 3) = *((int*)e + 3);
        *((int*)d + 4) = *((int*)e + 4);
        CTormeraTabCtrl.TabInfo* result;
        result = d;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FindTabInfo(CTormeraTabCtrl* d, ITormeraTabComponent.ETabComponent tab, CTormeraTabCtrl.TabInfo* tabInfo)
    {
        CTormeraTabCtrl.TabInfo* current = null;
        // Each TabInfo is 20 bytes, and its first int is the tab id. Only the first match is
        // copied out. If none matches, false is returned and tabInfo is left untouched.
        for (int index = 0; index < *(int*)((byte*)d + 120 + 8); index++)
        {
            TabArray* tabs = (TabArray*)((byte*)d + 120);
            if (index >= 0 && index < *(int*)((byte*)tabs + 8))
            {
                current = (CTormeraTabCtrl.TabInfo*)(*(int*)((byte*)tabs + 4) + index * 20);
            }
            else
            {
                AfxThrowInvalidArgException();
            }
            if (*((int*)current) == (int)tab)
            {
                CopyTabInfo(tabInfo, current);
                return true;
            }
        }
        return false;
    }

    internal static unsafe void ClearTabs(CTormeraTabCtrl* d)
    {
        bli(d, 666);
    }

    internal static unsafe void SerializeTabs(TabArray* d, CArchive* e)
    {
        // Bit 0 of the archive flags at offset 24 is clear when storing. A store writes the count,
        // while a load reads it and resizes the array with blr first, so the element pass has room
        // to fill.
        if ((*(int*)((byte*)e + 24) & 1) == 0)
        {
            cis(e, (uint)(*(int*)((byte*)d + 8)));
        }
        else
        {
            uint count = cir(e);
            blr(d, (int)count, -1);
        }
        SerializeTabElements(e, (CTormeraTabCtrl.TabInfo*)(*(int*)((byte*)d + 4)), *(int*)((byte*)d + 8));
    }

    internal static unsafe void SetTabInfoAt(TabArray* d, int nIndex, CTormeraTabCtrl.TabInfo* newElement)
    {
        if (nIndex < 0)
        {
            AfxThrowInvalidArgException();
        }
        // Writing past the end grows the array to nIndex + 1 elements before copying. For example,
        // index 5 in a 3-element array leaves elements 3 and 4 as blr initialised them.
        if (nIndex >= *(int*)((byte*)d + 8))
        {
            blr(d, nIndex + 1, -1);
        }
        CopyTabInfo((CTormeraTabCtrl.TabInfo*)(*(int*)((byte*)d + 4) + nIndex * 20), newElement);
    }

    internal static unsafe void SerializeTabElements(CArchive* ar, CTormeraTabCtrl.TabInfo* pElements, int nCount)
    {
        // A null buffer is accepted only when the count is zero, and then both loops do nothing.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint remaining = (uint)nCount;
        CTormeraTabCtrl.TabInfo* current = pElements;
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            while (remaining > 0)
            {
                // A chunk of 107374182 elements is the most whose byte count stays within int:
                // 107374182 * 20 = 2147483640. That keeps the (int) cast in the pointer advance
                // from going negative.
                uint chunk = Math.Min(remaining, 107374182u);
                cio(ar, (void*)current, chunk * 20);
                remaining = remaining - chunk;
                current = (CTormeraTabCtrl.TabInfo*)((byte*)current + (int)(chunk * 20));
            }
        }
        else
        {
            while (remaining > 0)
            {
                uint chunk = Math.Min(remaining, 107374182u);
                uint expected = chunk * 20;
                uint read = cin(ar, (void*)current, expected);
                // A short read means the archive ended or is corrupt. It is raised as archive
                // exception 3 rather than leaving a partially filled element.
                if (read != expected)
                {
                    AfxThrowArchiveException(3, 0);
                }
                remaining = remaining - chunk;
                current = (CTormeraTabCtrl.TabInfo*)((byte*)current + (int)(chunk * 20));
            }
        }
    }

    internal static unsafe void* DestroyPowerManagement(CPowerManagement* d, uint e)
    {
        boa(d);
        // Bit 0 of the flag selects whether the memory is freed after cleanup. Either way the same
        // pointer is returned.
        if ((e & 1) != 0)
        {
            delete((void*)d);
        }
        void* result;
        result = d;
        return result;
    }

    internal static unsafe void* DestroyLanguageSupport(CLanguageSupport* d, uint e)
    {
        cpz(d);
        if ((e & 1) != 0)
        {
            delete((void*)d);
        }
        void* result;
        result = d;
        return result;
    }

    internal static unsafe int PostWindowMessage(CWnd* d, uint message, uint wParam, int lParam)
    {
        int result;
        // The window handle is read from the int at index 8 of the CWnd object. The PostMessageW
        // result is passed back unchanged.
        result = PostMessageW(*((int*)d + 8), message, wParam, lParam);
        return result;
    }

    internal static unsafe CWnd* FindWindowByName(char* lpszClassName, char* lpszWindowName)
    {
        CWnd* result;
        result = clt(FindWindowW(lpszClassName, lpszWindowName));
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsValidViewMode(int view)
    {
        // Only view modes 0 to 3 are accepted.
        switch (view)
        {
            case 0:
            case 2:
            case 1:
            case 3:
                return true;
        }
        return false;
    }

    internal static unsafe void SetRectBottom(CRect* d, int y)
    {
        *(int*)((byte*)d + 12) = *(int*)((byte*)d + 12) - *(int*)((byte*)d + 4) + y;
        *(int*)((byte*)d + 4) = y;
    }

    internal static unsafe void CloseRegKey(ATL.CRegKey* d)
    {
        // The key is closed only when one is open, and both fields end up zero either way, so
        // repeated calls are harmless.
        if (*((int*)d) != 0)
        {
            RegCloseKey(*((int*)d));
            *((int*)d) = 0;
        }
        *(int*)((byte*)d + 4) = 0;
    }

    internal static unsafe CRuntimeClass* GetRuntimeClass()
    {
        CRuntimeClass* result;
        result = csp();
        return result;
    }

    internal static unsafe AFX_MSGMAP* GetThreadMessageMap(CPowerManagementThread* d)
    {
        AFX_MSGMAP* result;
        result = bnq();
        return result;
    }

    internal static unsafe int CanHandleMessages(CPowerManagementThread* d)
    {
        int result;
        result = 1;
        return result;
    }

    internal static unsafe void OnSleepTimer(void* pvArgToCompletionRoutine, uint dwTimerLowValue, uint dwTimerHighValue)
    {
        // 0x80000003 is ES_CONTINUOUS | ES_SYSTEM_REQUIRED | ES_DISPLAY_REQUIRED, which keeps the
        // system and display awake after the timer fires.
        SetThreadExecutionState(2147483651u);
        // The message is broadcast (HWND 0xFFFF) as WM_SYSCOMMAND (274) with SC_MONITORPOWER
        // (0xF170). An lParam of -1 turns the monitor on.
        SendMessageW(65535, 274u, 61808u, -1);
    }

    internal static unsafe void StartPowerThread(CPowerManagement* d)
    {
        // The thread handle sits at offset 44 of the embedded thread object, 4 bytes into
        // CPowerManagement. The thread is created only when no handle exists yet, so repeated
        // starts do nothing.
        if (*(int*)((byte*)d + 4 + 44) == 0)
        {
            csm((CWinThread*)((byte*)d + 4), 0u, 0u, 0);
        }
    }

    internal static unsafe void StopPowerThread(CPowerManagement* d)
    {
        if (*(int*)((byte*)d + 4 + 44) != 0)
        {
            // Message 18 is WM_QUIT, posted to the thread id at offset 48. The wait has no
            // timeout, so this blocks until the thread's message loop exits. It must not be called
            // from that thread itself.
            PostThreadMessageW((uint)(*(int*)((byte*)d + 4 + 48)), 18u, 0u, 0);
            WaitForSingleObject(*(int*)((byte*)d + 4 + 44), uint.MaxValue);
        }
    }

    internal static unsafe void ScheduleWakeup(CPowerManagement* d, ATL.COleDateTime* dtTime)
    {
        bnv((CPowerManagementThread*)((byte*)d + 4), dtTime);
    }

    internal static unsafe void CancelWakeup(CPowerManagement* d, ATL.COleDateTime* dtTime)
    {
        bny((CPowerManagementThread*)((byte*)d + 4), dtTime);
    }

    internal static unsafe BoostSharedHandle* InitSharedCount(BoostSharedHandle* d)
    {
        *((int*)d) = 0;
        *(int*)((byte*)d + 4) = 0;
        return d;
    }

    internal static unsafe void ResetSharedFlag(boost.detail.ZeroingValueBlock* d)
    {
        if (*(byte*)(d) != 0)
        {
            *(byte*)(d) = 0;
        }
    }

    internal static unsafe void ReleaseAssociation(SharedPtrOwner* d, SharedPtrOwner.CAssoc* e)
    {
        boost.detail.shared_count* sharedCount;
        BoostSharedHandle* value = (BoostSharedHandle*)((byte*)e + 8);
        sharedCount = (boost.detail.shared_count*)((byte*)value + 4);
        // The shared count is released before the association goes back onto the free list at
        // offset 16. Once the live count at offset 12 reaches zero, boq runs on the owner.
        if (*((int*)sharedCount) != 0)
        {
            bfl(*((int*)sharedCount));
        }
        *((int*)e + 4) = *((int*)d + 4);
        *((int*)d + 4) = (int)e;
        *((int*)d + 3) = *((int*)d + 3) - 1;
        if (*((int*)d + 3) == 0)
        {
            boq(d);
        }
    }

    internal static unsafe int AreDoublesEqual(double* pElement1, double* pElement2)
    {
        if (pElement1 == null || pElement2 == null)
        {
            AfxThrowInvalidArgException();
        }
        int result;
        if (*pElement1 == *pElement2)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    internal static unsafe void SerializeDoubles(CArchive* ar, double* pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint remaining = (uint)nCount;
        double* current = pElements;
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            while (remaining > 0)
            {
                // For 8-byte elements the cap is 268435455: 268435455 * 8 = 2147483640, which
                // still fits in int.
                uint chunk = Math.Min(remaining, 268435455u);
                cio(ar, (void*)current, chunk * 8);
                remaining = remaining - chunk;
                current = (double*)((byte*)current + (int)(chunk * 8));
            }
        }
        else
        {
            while (remaining > 0)
            {
                uint chunk = Math.Min(remaining, 268435455u);
                uint expected = chunk * 8;
                uint read = cin(ar, (void*)current, expected);
                if (read != expected)
                {
                    AfxThrowArchiveException(3, 0);
                }
                remaining = remaining - chunk;
                current = (double*)((byte*)current + (int)(chunk * 8));
            }
        }
    }

    internal static unsafe void SerializeSharedCounts(CArchive* ar, BoostSharedHandle* pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint remaining = (uint)nCount;
        BoostSharedHandle* current = pElements;
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            while (remaining > 0)
            {
                uint chunk = Math.Min(remaining, 268435455u);
                cio(ar, (void*)current, chunk * 8);
                remaining = remaining - chunk;
                current = (BoostSharedHandle*)((byte*)current + (int)(chunk * 8));
            }
        }
        else
        {
            while (remaining > 0)
            {
                uint chunk = Math.Min(remaining, 268435455u);
                uint expected = chunk * 8;
                uint read = cin(ar, (void*)current, expected);
                if (read != expected)
                {
                    AfxThrowArchiveException(3, 0);
                }
                remaining = remaining - chunk;
                current = (BoostSharedHandle*)((byte*)current + (int)(chunk * 8));
            }
        }
    }

    internal static unsafe void ResetWakeupFlag(boost.detail.WakeupHolder* d)
    {
        boost.detail.ZeroingValueBlock* flag;
        flag = (boost.detail.ZeroingValueBlock*)((byte*)d + 16);
        if (*(byte*)(flag) != 0)
        {
            *(byte*)(flag) = 0;
        }
    }

    internal static void ThrowOleError(int hr)
    {
        // 0x8007000E is E_OUTOFMEMORY. It is raised as a memory exception, and every other HRESULT
        // becomes an OLE exception.
        if (hr == unchecked((int)0x8007000E))
        {
            AfxThrowMemoryException();
        }
        else
        {
            AfxThrowOleException(hr);
        }
    }

    internal static unsafe void RegisterExitHandler()
    {
        _atexit_m(&bpm);
    }

    internal static eTormeraViews MapProductToView(eRSProduct product)
    {
        // The product value is shifted down by one before matching. Products 2, 3 and 8 map to NT,
        // PE and LISTENER, and every other value, including unknown ones, falls back to CD.
        switch ((int)product - 1)
        {
            case 1:
                return eTormeraViews.NT;
            case 2:
                return eTormeraViews.PE;
            case 7:
                return eTormeraViews.LISTENER;
            default:
                return eTormeraViews.CD;
        }
    }
}
