/*
 * Helpers that work on raw 32-bit native object layouts by reading and writing fields at fixed
 * byte offsets. They remove entries from hashed maps, archive flat arrays, tear down tree nodes,
 * and forward or read fields of the manager and its managed main window. The map removal
 * functions, the unlink functions and the key comparers work as a chain: removal finds the bucket,
 * the comparer matches the key, and unlink returns the node to a free list. Every pointer is
 * stored as a 32-bit int, so each offset assumes a 4-byte pointer size.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Runs cjb on the value part that starts 4 bytes into the 12-byte action slot, then returns
    /// the same slot pointer so calls can be chained.
    /// </summary>
    internal static unsafe CTormeraActions.SAction* CleanActionSlot(CTormeraActions.SAction* d)
    {
        cjb((AtlValue*)((nint)d + 4));
        return d;
    }

    /// <summary>
    /// Runs cje on the same +4 value part. The int at offset 0 and the two flag bytes at 8 and 9
    /// are left as they are.
    /// </summary>
    internal static unsafe void DestroyActionSlot(CTormeraActions.SAction* d)
    {
        cje((AtlValue*)((nint)d + 4));
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeHandleSlot(ad* d)
    {
        // The first 4 bytes hold a GCHandle stored as an int. It is rebuilt into a handle, freed,
        // and the field is then zeroed so later reads see no handle.
        nint num = new IntPtr(*(int*)d);
        global::System.Runtime.InteropServices.GCHandle gcHandle = (global::System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Free();
        *(int*)d = 0;
    }

    internal static unsafe void SetMapEntry(af* d, int* key, CTormeraActions.SAction* newValue)
    {
        // axy supplies the destination slot for the key. Its three parts are copied one by one:
        // the int at 0, the value at +4 through cjd, and the two bytes at 8 and 9.
        CTormeraActions.SAction* ptr = axy(d, key);
        *(int*)ptr = *(int*)newValue;
        cjd((AtlValue*)((nint)ptr + 4), (AtlValue*)((nint)newValue + 4));
        *(byte*)((nint)ptr + 8) = *(byte*)((nint)newValue + 8);
        *(byte*)((nint)ptr + 9) = *(byte*)((nint)newValue + 9);
    }

    internal static unsafe int RemoveMapEntry(af* d, int* key)
    {
        int result;
        // An entry count is not checked first: a zero bucket-table pointer at +4 alone means there
        // is nothing to remove.
        if (*(int*)((nint)d + 4) == 0)
        {
            result = 0;
        }
        else
        {
            // The hash is the key shifted right by 4 without sign extension. For example, key 53
            // gives hash 3; with 17 buckets, stored as the int at +8, it lands in bucket 3, which
            // is 12 bytes into the table.
            uint num = (uint)(*key >>> 4);
            // ptr tracks the link that points at the current node, first the bucket slot and then
            // a node's next field. This lets the match be spliced out without keeping a separate
            // previous node.
            af.CAssoc** ptr = (af.CAssoc**)(*(int*)((nint)d + 4) + (int)(num % (uint)(*(int*)((nint)d + 8)) * 4u));
            af.CAssoc* ptr2 = (af.CAssoc*)(*(int*)ptr);
            while (ptr2 != (af.CAssoc*)null)
            {
                // The cheap comparison of the stored hash at +20 runs first, and KeyEquals is
                // called only when it passes. Different keys can share a hash, so the hash alone
                // does not prove a match.
                if (*(int*)((nint)ptr2 + 20) == (int)num && KeyEquals((int*)ptr2, key) != 0)
                {
                    *(int*)ptr = *(int*)((nint)ptr2 + 16);
                    // The node is spliced out of its chain before unlinking, so the chain never
                    // points at a node that is on the free list.
                    UnlinkMapNode(d, ptr2);
                    result = 1;
                    return result;
                }

                // Moves on through the next field at +16. The same field later serves as the
                // free-list link in UnlinkMapNode.
                ptr = (af.CAssoc**)((nint)ptr2 + 16);
                ptr2 = (af.CAssoc*)(*(int*)((nint)ptr2 + 16));
            }

            result = 0;
        }

        return result;
    }

    internal static unsafe void SerializeLedButtons(CArchive* ar, ITormeraActions.eLedButtons* pElements, int nCount)
    {
        // A null buffer is allowed only when nCount is zero. Any other null buffer throws before
        // the archive is touched.
        if ((nCount == 0 || (ITormeraActions.eLedButtons*)pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        ITormeraActions.eLedButtons* ptr;
        // The low bit of the int at +24 of the archive picks the direction. When it is clear,
        // elements go out through cio; when it is set, they come in through cin.
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                // Chunks hold at most 536870911 elements, so a chunk is at most 2147483644 bytes
                // and still fits the int cast used to move the pointer forward. For example,
                // 600000000 elements go as 536870911 and then 63129089.
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (ITormeraActions.eLedButtons*)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                // A short transfer throws at once, so a truncated array is never half-filled
                // without notice.
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (ITormeraActions.eLedButtons*)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    internal static unsafe void SerializeTabButtonArray(CArchive* ar, CSkinLedTabButton** pElements, int nCount)
    {
        // Same chunked archive transfer as SerializeLedButtons, applied to an array of 4-byte
        // pointers. Only the pointer values are moved, never the objects they point to.
        if ((nCount == 0 || (CSkinLedTabButton**)pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        CSkinLedTabButton** ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (CSkinLedTabButton**)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (CSkinLedTabButton**)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    internal static unsafe void UnlinkMapNode(af* d, af.CAssoc* e)
    {
        // The action slot sits 4 bytes into the node, and its value part starts 4 bytes after
        // that. cje runs on that value part before the node is reused.
        CTormeraActions.SAction* ptr = (CTormeraActions.SAction*)((nint)e + 4);
        cje((AtlValue*)((nint)ptr + 4));
        *(int*)((nint)e + 16) = *(int*)((nint)d + 16);
        *(int*)((nint)d + 16) = (int)e;
        *(int*)((nint)d + 12) = *(int*)((nint)d + 12) - 1;
        // The node goes onto the free list held at +16, and the count at +12 drops by one. When
        // the count reaches zero, ayl is called on the whole map.
        if (*(int*)((nint)d + 12) == 0)
        {
            ayl(d);
        }
    }

    internal static unsafe int KeyEquals(int* pElement1, int* pElement2)
    {
        // Either null pointer throws. Otherwise the result is 1 when the two ints are equal and 0
        // when they differ.
        if ((int*)pElement1 == (int*)null || (int*)pElement2 == (int*)null) AfxThrowInvalidArgException();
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

    /// <summary>
    /// Chunked transfer of plain ints, with the same 536870911 cap and the same short-read check.
    /// </summary>
    internal static unsafe void SerializeInts(CArchive* ar, int* pElements, int nCount)
    {
        if ((nCount == 0 || pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        int* ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (int*)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (int*)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    /// <summary>
    /// Each action is 12 bytes, so the cap drops to 178956970 elements. That gives 2147483640 bytes
    /// per chunk, which still fits an int. The raw bytes of each slot, including its +4 value part,
    /// are moved exactly as they are.
    /// </summary>
    internal static unsafe void SerializeActions(CArchive* ar, CTormeraActions.SAction* pElements, int nCount)
    {
        if ((nCount == 0 || pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        CTormeraActions.SAction* ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0L)
            {
                uint num2 = ((num < 178956970) ? num : 178956970);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 12u);
                num -= num3;
                ptr = (CTormeraActions.SAction*)((nint)ptr + (int)(num3 * 12L));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0L)
            {
                uint num4 = ((num < 178956970) ? num : 178956970);
                uint num3 = num4;
                uint num5 = num3 * 12u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (CTormeraActions.SAction*)((nint)ptr + (int)(num3 * 12L));
            }
        }
    }

    /// <summary>
    /// Compares the underlying 4-byte enum values and throws on a null argument.
    /// </summary>
    internal static unsafe int LedButtonsEqual(ITormeraActions.eLedButtons* pElement1, ITormeraActions.eLedButtons* pElement2)
    {
        if ((ITormeraActions.eLedButtons*)pElement1 == (ITormeraActions.eLedButtons*)null || (ITormeraActions.eLedButtons*)pElement2 == (ITormeraActions.eLedButtons*)null)
            AfxThrowInvalidArgException();
        int result;
        if (*(int*)pElement1 == *(int*)pElement2)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    internal static unsafe void NoOpObject(CObject* d)
    {
    }

    /// <summary>
    /// Any tab value not listed falls back to BeatsButton, so the caller always gets a valid
    /// button.
    /// </summary>
    internal static ITormeraActions.eLedButtons TabTypeToLedButton(ITormeraTabComponent.ETabComponent tabType)
    {
        // Each tab maps to the LED button of the same name.
        switch (tabType)
        {
            case ITormeraTabComponent.ETabComponent.Beats:
                return ITormeraActions.eLedButtons.BeatsButton;
            case ITormeraTabComponent.ETabComponent.MediaOrganizer:
                return ITormeraActions.eLedButtons.MediaOrganizerButton;
            case ITormeraTabComponent.ETabComponent.TuneItUp:
                return ITormeraActions.eLedButtons.TuneItUpButton;
            case ITormeraTabComponent.ETabComponent.OldContent:
                return ITormeraActions.eLedButtons.OldContentButton;
            case ITormeraTabComponent.ETabComponent.OnlinePlayer:
                return ITormeraActions.eLedButtons.OnlinePlayerButton;
            case ITormeraTabComponent.ETabComponent.LocalPlayer:
                return ITormeraActions.eLedButtons.LocalPlayerButton;
            default:
                return ITormeraActions.eLedButtons.BeatsButton;
        }
    }

    internal static unsafe void ResetTabsContainer(CMFCTabsContainer4Wpf* d)
    {
        // Both reset helpers pass the object to clx as a CDialog and add nothing of their own.
        clx((CDialog*)d);
    }

    internal static unsafe void ReleaseSharedCountRef(BoostSharedRef* d)
    {
        // The shared-count field sits 4 bytes in, after the pointer at 0. bfl runs only when that
        // count pointer is non-zero, so an empty reference is a no-op.
        boost.detail.shared_count* ptr = (boost.detail.shared_count*)((nint)d + 4);
        if (*(int*)ptr != 0)
        {
            bfl(*(int*)ptr);
        }
    }

    internal static unsafe void ResetDialog(CDialogWithExceptionHandler* d)
    {
        clx((CDialog*)d);
    }

    internal static unsafe ITormeraTabComponent.ETabComponent GetActiveTab(CTormeraManager* d)
    {
        // The active tab is the int at +816, cast straight to the enum with no range check.
        ITormeraTabComponent.ETabComponent result = (ITormeraTabComponent.ETabComponent)(*(int*)((nint)d + 816));
        return result;
    }

    internal static unsafe int GetManagerState(CTormeraManager* d)
    {
        // The offset works out to 452 (-128 + 580). The int stored there is passed to clp, and
        // clp's result is returned.
        int result = clp(*(int*)((nint)d - 128 + 580));
        return result;
    }

    internal static unsafe void RedrawTabWindow(CTormeraManager* d)
    {
        // Nothing happens when the window pointer at +576 is zero.
        if (0 != *(int*)((nint)d + 576))
        {
            CWnd* ptr2;
            int num;
            if ((ptr2 = (CWnd*)(*(int*)((nint)d + 576))) == null)
            {
                num = 0;
            }
            else
            {
                // The int at +32 of the window object is passed to clm together with cll's result,
                // true and 10.
                num = *(int*)((nint)ptr2 + 32);
            }

            clm(num, cll(*(int*)((nint)d + 576)), true, 10);
        }
    }

    internal static unsafe void ResetManagerState(CTormeraManager* d)
    {
        // clh receives the active-tab value at +816, and then axo acts on the actions block
        // embedded at +404.
        clh(*(int*)((nint)d + 816));
        axo((CTormeraActions*)((nint)d + 404));
    }

    internal static unsafe void SwitchView(CTormeraManager* d, eTormeraViews newView)
    {
        // The pointer is moved back 124 bytes before bau is called, so bau receives a different
        // view of the object than d.
        bau((CTormeraManager*)((nint)d - 124), newView, true);
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeHandleRef(dq* d)
    {
        // Same free-and-zero handling as FreeHandleSlot, for a handle stored in the first field of
        // dq.
        nint num = new IntPtr(*(int*)d);
        global::System.Runtime.InteropServices.GCHandle gcHandle = (global::System.Runtime.InteropServices.GCHandle)num;
        gcHandle.Free();
        *(int*)d = 0;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DgIteratorsEqual(std.dg.const_iterator* d, std.dg.const_iterator* _Right)
    {
        int num;
        // The first int is the owning container. _invalid_parameter_noinfo is called when d has no
        // container or the two iterators belong to different containers.
        if (*(int*)d != 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        int num2;
        if (*(int*)d == *(int*)_Right)
        {
            num2 = 1;
        }
        else
        {
            num2 = 0;
        }

        if (num == 0 || num2 == 0)
        {
            _invalid_parameter_noinfo();
        }

        int num3;
        // Equality itself depends only on the node pointers at +4.
        if (*(int*)((nint)d + 4) == *(int*)((nint)_Right + 4))
        {
            num3 = 1;
        }
        else
        {
            num3 = 0;
        }

        bool result = num3 != 0;
        return result;
    }

    internal static unsafe void DeallocateNode(std.ed* d, std.dy._Node* _Ptr, uint count)
    {
        // count is ignored. The node is released with a single delete.
        delete((void*)_Ptr);
    }

    internal static unsafe std.dg.const_iterator* InitConstIterator(std.dg.const_iterator* d, std.dy._Node* _Pnode, std.dg* _Plist)
    {
        *(int*)d = 0;
        *(int*)((nint)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }

        *(int*)d = *(int*)_Plist;
        return d;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DhIteratorsEqual(std.dh.const_iterator* d, std.dh.const_iterator* _Right)
    {
        int num;
        if (*(int*)d != 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }

        int num2;
        if (*(int*)d == *(int*)_Right)
        {
            num2 = 1;
        }
        else
        {
            num2 = 0;
        }

        if (num == 0 || num2 == 0)
        {
            _invalid_parameter_noinfo();
        }

        int num3;
        if (*(int*)((nint)d + 4) == *(int*)((nint)_Right + 4))
        {
            num3 = 1;
        }
        else
        {
            num3 = 0;
        }

        bool result = num3 != 0;
        return result;
    }

    internal static unsafe void ClearTree(std.dg* d, std.dy._Node* _Rootnode)
    {
        std.dy._Node* ptr = _Rootnode;
        // The non-zero byte at +17 marks the sentinel node that ends the walk. The right subtree
        // at +8 is cleared by recursion, while the left link at 0 is followed in the loop, so
        // recursion depth grows only with right-hand descent.
        while (*(sbyte*)((nint)_Rootnode + 17) == 0)
        {
            ClearTree(d, (std.dy._Node*)(*(int*)((nint)_Rootnode + 8)));
            // The left child is saved before delete, because the node's memory cannot be read
            // after it is freed.
            _Rootnode = (std.dy._Node*)(*(int*)_Rootnode);
            delete((void*)ptr);
            ptr = _Rootnode;
        }
    }

    internal static unsafe void ClearTreeWithEntries(std.dh* d, std.dz._Node* _Rootnode)
    {
        std.dz._Node* ptr = _Rootnode;
        // Same erase walk, with the sentinel flag at +21. cje runs on the stored value at +16
        // before each node is deleted.
        while (*(sbyte*)((nint)_Rootnode + 21) == 0)
        {
            ClearTreeWithEntries(d, (std.dz._Node*)(*(int*)((nint)_Rootnode + 8)));
            _Rootnode = (std.dz._Node*)(*(int*)_Rootnode);
            cje((AtlValue*)((nint)ptr + 12 + 4));
            delete((void*)ptr);
            ptr = _Rootnode;
        }
    }

    internal static unsafe std._Aux_cont* AllocateAuxCont(std.ec* d, uint _Count)
    {
        // _Count is passed to bef with 0 as the second argument, and d is not used.
        std._Aux_cont* result = bef(_Count, 0u);
        return result;
    }

    internal static unsafe int RemoveHandleEntry(ef* d, HWND__** key)
    {
        int result;
        if (*(int*)((nint)d + 4) == 0)
        {
            result = 0;
        }
        else
        {
            // Same bucket lookup as RemoveMapEntry, keyed by the window-handle value. Here the
            // next link is at +8 and the stored hash at +12.
            uint num = (uint)(*(int*)key >>> 4);
            ef.CAssoc** ptr = (ef.CAssoc**)(*(int*)((nint)d + 4) + (int)(num % (uint)(*(int*)((nint)d + 8)) * 4u));
            ef.CAssoc* ptr2 = (ef.CAssoc*)(*(int*)ptr);
            while (ptr2 != (ef.CAssoc*)null)
            {
                if (*(int*)((nint)ptr2 + 12) == (int)num &&
                    HandleKeyEquals((HWND__**)ptr2, key) != 0)
                {
                    *(int*)ptr = *(int*)((nint)ptr2 + 8);
                    UnlinkHandleEntry(d, ptr2);
                    result = 1;
                    return result;
                }

                ptr = (ef.CAssoc**)((nint)ptr2 + 8);
                ptr2 = (ef.CAssoc*)(*(int*)((nint)ptr2 + 8));
            }

            result = 0;
        }

        return result;
    }

    internal static unsafe void SerializeMap(ei* d, CArchive* ar)
    {
        // When the direction bit is clear, the count at +8 is written with cis. When it is set,
        // the count read by cir is passed to bez with -1 before any elements are read.
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            cis(ar, (uint)(*(int*)((nint)d + 8)));
        }
        else
        {
            bez(d, (int)cir(ar), -1);
        }

        // The buffer pointer and the count are read again after bez, so loading uses whatever
        // buffer and size bez left in place.
        SerializeCommandLines(ar, (CTormeraCmdLineParser.CommandLine**)(*(int*)((nint)d + 4)), *(int*)((nint)d + 8));
    }

    internal static unsafe void ClearCNodes(ee* d)
    {
        ee.CNode* i = (ee.CNode*)(*(int*)((nint)d + 4));
        while ((ee.CNode*)i != (ee.CNode*)null)
            i = (ee.CNode*)(*(int*)i);
        *(int*)((nint)d + 12) = 0;
        *(int*)((nint)d + 16) = 0;
        *(int*)((nint)d + 8) = 0;
        *(int*)((nint)d + 4) = 0;
        cit(*(int*)((nint)d + 20));
        *(int*)((nint)d + 20) = 0;
    }


    /// <summary>
    /// Chunked transfer of the component pointer values, with the same cap and short-read check.
    /// </summary>
    internal static unsafe void SerializeTabComponents(CArchive* ar, ITormeraTabComponent** pElements, int nCount)
    {
        if ((nCount == 0 || (ITormeraTabComponent**)pElements != null ? 1 : 0) == 0)
            AfxThrowInvalidArgException();
        uint num;
        ITormeraTabComponent** ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (ITormeraTabComponent**)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5)
                    AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (ITormeraTabComponent**)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    /// <summary>
    /// Pushes the node onto the free list at +16 and lowers the count at +12. When no entries
    /// remain, ben is called on the map.
    /// </summary>
    internal static unsafe void UnlinkHandleEntry(ef* d, ef.CAssoc* e)
    {
        *(int*)((nint)e + 8) = *(int*)((nint)d + 16);
        *(int*)((nint)d + 16) = (int)e;
        *(int*)((nint)d + 12) = *(int*)((nint)d + 12) - 1;
        if (*(int*)((nint)d + 12) == 0)
        {
            ben(d);
        }
    }

    /// <summary>
    /// Compares handle values, not window contents, and throws on a null argument.
    /// </summary>
    internal static unsafe int HandleKeyEquals(HWND__** pElement1, HWND__** pElement2)
    {
        if ((HWND__**)pElement1 == (HWND__**)null || (HWND__**)pElement2 == (HWND__**)null)
            AfxThrowInvalidArgException();
        int result;
        if (*(int*)pElement1 == *(int*)pElement2)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Chunked transfer of raw window-handle values with the 4-byte element cap.
    /// </summary>
    internal static unsafe void SerializeWindows(CArchive* ar, HWND__** pElements, int nCount)
    {
        if ((nCount == 0 || pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        HWND__** ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (HWND__**)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (HWND__**)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    /// <summary>
    /// Chunked transfer of the 4-byte enum values.
    /// </summary>
    internal static unsafe void SerializeDlls(CArchive* ar, ITormeraCfg.ETormeraDll* pElements, int nCount)
    {
        if ((nCount == 0 || (ITormeraCfg.ETormeraDll*)pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        ITormeraCfg.ETormeraDll* ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (ITormeraCfg.ETormeraDll*)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (ITormeraCfg.ETormeraDll*)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    /// <summary>
    /// Chunked transfer of the pointer values.
    /// </summary>
    internal static unsafe void SerializeDllPointers(CArchive* ar, ITormeraDll** pElements, int nCount)
    {
        if ((nCount == 0 || (ITormeraDll**)pElements != null ? 1 : 0) == 0) AfxThrowInvalidArgException();
        uint num;
        ITormeraDll** ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                Module1.cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (ITormeraDll**)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = Module1.cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (ITormeraDll**)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    /// <summary>
    /// Called from SerializeMap with the map's own buffer and count, and also usable on its own.
    /// </summary>
    internal static unsafe void SerializeCommandLines(CArchive* ar, CTormeraCmdLineParser.CommandLine** pElements,int nCount)
    {
        if ((nCount == 0 || (CTormeraCmdLineParser.CommandLine**)pElements != null ? 1 : 0) == 0)
            AfxThrowInvalidArgException();
        uint num;
        CTormeraCmdLineParser.CommandLine** ptr;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num2 = ((num < 536870911) ? num : 536870911);
                uint num3 = num2;
                cio(ar, ptr, num3 * 4u);
                num -= num3;
                ptr = (CTormeraCmdLineParser.CommandLine**)((nint)ptr + (int)(num3 * 4));
            }
        }
        else
        {
            num = (uint)nCount;
            ptr = pElements;
            while (num > 0)
            {
                uint num4 = ((num < 536870911) ? num : 536870911);
                uint num3 = num4;
                uint num5 = num3 * 4u;
                uint num6 = cin(ar, ptr, num5);
                if (num6 != num5) AfxThrowArchiveException(3, null);
                num -= num3;
                ptr = (CTormeraCmdLineParser.CommandLine**)((nint)ptr + (int)(num3 * 4));
            }
        }
    }

    /// <summary>
    /// Compares the underlying 4-byte enum values and throws on a null argument.
    /// </summary>
    internal static unsafe int DllEnumEquals(ITormeraCfg.ETormeraDll* pElement1, ITormeraCfg.ETormeraDll* pElement2)
    {
        if ((ITormeraCfg.ETormeraDll*)pElement1 == (ITormeraCfg.ETormeraDll*)null || (ITormeraCfg.ETormeraDll*)pElement2 == (ITormeraCfg.ETormeraDll*)null)
            AfxThrowInvalidArgException();
        int result;
        if (*(int*)pElement1 == *(int*)pElement2)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    internal static unsafe void NoOpContainerBase(std._Container_base_aux* d)
    {
    }

    internal static unsafe int GetRectWidth(CRect* d)
    {
        // CRect keeps left at 0 and right at +8. For example, left 10 and right 110 give 100. A
        // rectangle whose right edge is left of its left edge gives a negative width.
        int result = *(int*)((nint)d + 8) - *(int*)d;
        return result;
    }

    internal static unsafe void DeleteRaw(void* p)
    {
        delete(p);
    }

    internal static unsafe void ReleaseSharedCount(boost.detail.shared_count* d)
    {
        // The count pointer is the first field here. bfl runs only when it is non-zero.
        if (*(int*)d != 0)
        {
            bfl(*(int*)d);
        }
    }

    internal static unsafe eTormeraViews GetCurrentView(TormeraManagerImpl* d)
    {
        // These getters read fixed fields of the manager: the view at +216, the window handle at
        // +224, the full-screen byte at +228 and the icon at +232.
        eTormeraViews result = (eTormeraViews)(*(int*)((nint)d + 216));
        return result;
    }

    internal static unsafe HWND__* GetMainWindowHandle(TormeraManagerImpl* d)
    {
        HWND__* result = (HWND__*)(*(int*)((nint)d + 224));
        return result;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFullScreen(TormeraManagerImpl* d)
    {
        bool result = *(byte*)((nint)d + 228) != 0;
        return result;
    }

    internal static unsafe HICON__* GetIconHandle(TormeraManagerImpl* d)
    {
        HICON__* result = (HICON__*)(*(int*)((nint)d + 232));
        return result;
    }

    internal static unsafe void ReleaseSharedCountGi(boost.gi* d)
    {
        // The same release-if-set logic repeats for each holder type, with the count pointer 4
        // bytes in.
        boost.detail.shared_count* ptr = (boost.detail.shared_count*)((nint)d + 4);
        if (*(int*)ptr != 0)
        {
            bfl(*(int*)ptr);
        }
    }

    internal static unsafe ITormeraTabComponent.ETabComponent GetActiveTabType(TormeraManagerImpl* d)
    {
        // The int at +8 is a pointer to the inner manager. The active tab is read from that object
        // at +816.
        ITormeraTabComponent.ETabComponent result =
            Module1.GetActiveTab((CTormeraManager*)(*(int*)((nint)d + 8)));
        return result;
    }

    internal static unsafe void LoadDllForWindow(TormeraManagerImpl* d, HWND__* hWnd, ITormeraCfg.ETormeraDll dll)
    {
        // Forwards to baf through the inner manager pointer at +8, together with the window and
        // the component.
        Module1.baf(*(int*)((nint)d + 8), hWnd, dll);
    }

    internal static unsafe void UnloadDllForWindow(TormeraManagerImpl* d, HWND__* hWnd)
    {
        Module1.bag(*(int*)((nint)d + 8), hWnd);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsComponentEnabled(TormeraManagerImpl* d, ITormeraCfg.ETormeraDll component)
    {
        // The int at +240 points to the configuration object, which receives the component as a
        // plain int.
        bool result = cnq(*(int*)((nint)d + 240), (int)component);
        return result;
    }

    internal static unsafe void SetComponentLanguages(TormeraManagerImpl* d, ITormeraCfg.ETormeraDll component, CStringArray* availableLanguages)
    {
        cnp(*(int*)((nint)d + 240), (int)component, (CStringArray*)availableLanguages);
    }

    internal static unsafe void ReleaseSharedCountGj(boost.gj* d)
    {
        boost.detail.shared_count* ptr = (boost.detail.shared_count*)((nint)d + 4);
        if (*(int*)ptr != 0)
        {
            bfl(*(int*)ptr);
        }
    }

    internal static unsafe void ReleaseSharedCountGk(boost.gk* d)
    {
        boost.detail.shared_count* ptr = (boost.detail.shared_count*)((nint)d + 4);
        if (*(int*)ptr != 0)
        {
            bfl(*(int*)ptr);
        }
    }

    internal static unsafe void ReleaseSharedCountGl(boost.gl* d)
    {
        boost.detail.shared_count* ptr = (boost.detail.shared_count*)((nint)d + 4);
        if (*(int*)ptr != 0)
        {
            bfl(*(int*)ptr);
        }
    }

    internal static unsafe void RefreshTabs(TormeraManagerImpl* d)
    {
        // Forwards to RedrawTabWindow through the inner manager at +8. It does nothing when that
        // manager has no tab window.
        Module1.RedrawTabWindow((CTormeraManager*)(*(int*)((nint)d + 8)));
    }

    internal static unsafe void ReleaseSharedCountGm(boost.gm* d)
    {
        boost.detail.shared_count* ptr = (boost.detail.shared_count*)((nint)d + 4);
        if (*(int*)ptr != 0)
        {
            bfl(*(int*)ptr);
        }
    }

    internal static unsafe void SetFullScreen(TormeraManagerImpl* d, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool fullScreen)
    {
        *(bool*)((nint)d + 228) = fullScreen;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFaceMo(TormeraManagerImpl* d)
    {
        bool result;
        // +220 holds a GCHandle to the managed main window. A zero handle throws when converted,
        // and a target of any other type makes the cast throw.
        nint num = new IntPtr(*(int*)((nint)d + 220));
        global::System.Runtime.InteropServices.GCHandle gcHandle = (global::System.Runtime.InteropServices.GCHandle)num;
        result = ((global::CytaRo.MainWnd)gcHandle.Target).isFaceMO();
        return result;
    }

    internal static unsafe void SwitchFace(TormeraManagerImpl* d, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool enable)
    {
        nint num = new IntPtr(*(int*)((nint)d + 220));
        global::System.Runtime.InteropServices.GCHandle gcHandle = (global::System.Runtime.InteropServices.GCHandle)num;
        ((global::CytaRo.MainWnd)gcHandle.Target).switchTormeraFace(enable);
    }

    internal static unsafe void RelayoutActiveTab(TormeraManagerImpl* d)
    {
        ManagedInterfaces.TabTypes tabTypes = bac(*(int*)((nint)d + 8));
        // Layout is asked of the main window only when bac returns a non-default tab value.
        if (default(ManagedInterfaces.TabTypes) != tabTypes)
        {
            nint num = new IntPtr(*(int*)((nint)d + 220));
            global::System.Runtime.InteropServices.GCHandle gcHandle = (global::System.Runtime.InteropServices.GCHandle)num;
            ((global::CytaRo.MainWnd)gcHandle.Target).relayout(tabTypes);
        }
    }
}
