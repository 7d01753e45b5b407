/*
 * Helpers over native memory that manage buffers, tree and list nodes, iterators and wide-string
 * conversion, plus the feature-override and feature-query logic of a license manager. Vector-style
 * containers keep three words at offsets 12, 16 and 20 (start, end of used elements, end of
 * reserved space); the Reserve helpers set all three and the Release helpers free the start block
 * and zero all three. Iterators are two words: the owning container's first word and a node or
 * element pointer, and comparisons or distances between iterators from different owners go to
 * _invalid_parameter_noinfo. License queries resolve a best license through bsz and map it through
 * the limitation table at offset 120 of the manager.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void ReleaseNodeStorage(std.StreamFormatter* d)
    {
        // The word at offset 12 is the start of the element block; zero means nothing was ever
        // allocated, so the dispose loop and the delete are skipped.
        int num = *(int*)((byte*)d + 12);
        if (num != 0)
        {
            AtlValue* ptr4 = (AtlValue*)*(int*)((byte*)d + 16);
            // Walks the used range from start up to the end word at offset 16, in 4-byte steps,
            // disposing each string slot before the block itself is deleted.
            for (AtlValue* ptr = (AtlValue*)num; ptr != ptr4; ptr = (AtlValue*)((byte*)ptr + 4))
            {
                DisposeString(ptr);
            }
            @delete((void*)*(int*)((byte*)d + 12));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    /// <summary>
    /// Builds a checked list iterator in d: the node pointer goes in the second word and the list's
    /// first word in the first word. The result is how ListIteratorEquals later tells whether two
    /// iterators share a container.
    /// </summary>
    internal static unsafe std.NodeList.const_iterator* MakeListIterator(std.NodeList.const_iterator* d, std.je._Node* _Pnode, std.NodeList* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        // A null list leaves the owner word at 0 and reports through _invalid_parameter_noinfo
        // before the list is dereferenced on the next line.
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    /// <summary>
    /// The allocator argument and the count are not used; the pointer is handed straight to delete.
    /// </summary>
    internal static unsafe void DeallocatePointer(StdCopyOnlyAlpha* d, AtlValue* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateListNode(std.jp* d, std.je._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ListIteratorEquals(std.NodeList.const_iterator* d, std.NodeList.const_iterator* _Right)
    {
        // Comparison is allowed only when the left iterator has an owner and both share it. For
        // example, owners 0x100 and 0x200 trip the check; otherwise only the node words at offset
        // 4 are compared.
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Frees a subtree by recursing into the child at offset 8 and looping down the child at offset
    /// 0, so only one side of each node adds stack depth. The loop stops at a node whose byte at
    /// offset 41 is nonzero, and that node is not freed.
    /// </summary>
    internal static unsafe void DestroyListTree(std.NodeList* d, std.je._Node* _Rootnode)
    {
        std.je._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 41) == 0)
        {
            DestroyListTree(d, (std.je._Node*)*(int*)((byte*)ptr2 + 8));
            // The next node is read before the current one is passed to brd and deleted, because
            // its memory is no longer usable after the delete.
            ptr2 = (std.je._Node*)*(int*)ptr2;
            brd(_Rootnode, 0U);
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    /// <summary>
    /// Returns false for a zero capacity, leaving all three words at zero. Otherwise it returns
    /// true, whether it allocated or took the too-large path through bqy.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveNodeBuffer(std.VectorOfPointers* d, uint _Capacity)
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
            // 1073741823 times 4 still fits in 32 bits, so the byte size computed below cannot
            // wrap when the capacity is at or under this limit.
            uint maxCapacity = 1073741823U;
            if (maxCapacity < _Capacity)
            {
                bqy();
            }
            else
            {
                *(int*)((byte*)d + 12) = (int)brc(_Capacity, 0);
                *(int*)((byte*)d + 16) = *(int*)((byte*)d + 12);
                *(int*)((byte*)d + 20) = *(int*)((byte*)d + 12) + (int)_Capacity * 4;
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Unlike ReleaseNodeStorage, no per-element disposal happens here; only the block is deleted
    /// and the three words reset.
    /// </summary>
    internal static unsafe void ReleaseLimitationBuffer(std.VectorOfPointers* d)
    {
        if (*(int*)((byte*)d + 12) != 0)
        {
            @delete((void*)*(int*)((byte*)d + 12));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    internal static unsafe void DeallocateLimitation(std.NativeCopyC* d, CFeatureLimitations.eFeatureLimitation* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void SetParentWindow(CRSLicenseManagerImpl* d, HWND__* hParendWnd)
    {
        *(int*)((byte*)d + 20) = (int)hParendWnd;
    }

    /// <summary>
    /// Stores a copy of the overrides in the manager at offset 216, then turns them into
    /// limitation-table entries. The force flags read from offsets 12 and 16 of the overrides each
    /// drive one feature.
    /// </summary>
    internal static unsafe void ApplyLicenseOverrides(CRSLicenseManagerImpl* d, IRSLicenseManager.SRSLicenseOverrides* licenseOverwrites)
    {
        CopyLicenseOverrides((IRSLicenseManager.SRSLicenseOverrides*)((byte*)d + 216), licenseOverwrites);
        ApplyForceFlag(d, RSLicense.eTormeraFeatures.AF_MAIN_PLAYER, (IRSLicenseManager.SRSLicenseOverrides.eForceFlags)(*(int*)((byte*)licenseOverwrites + 12)));
        ApplyForceFlag(d, RSLicense.eTormeraFeatures.AF_MIN_PLAYER, (IRSLicenseManager.SRSLicenseOverrides.eForceFlags)(*(int*)((byte*)licenseOverwrites + 16)));
        // The first word of the overrides selects a brand. Only values 1 through 4 force the third
        // feature to OSS; 0, negative and values above 4 leave it as it was.
        int nForceBrand = *(int*)licenseOverwrites;
        if (nForceBrand > 0)
        {
            if (nForceBrand <= 4)
            {
                ApplyForceFlag(d, RSLicense.eTormeraFeatures.AF_CRYSTALIZER, IRSLicenseManager.SRSLicenseOverrides.eForceFlags.FF_FORCE_OSS);
            }
        }
    }

    /// <summary>
    /// Copies field by field: the int at offset 0, the two string members at offsets 4 and 8
    /// through ConcatString, then the ints at offsets 12 and 16. Returns d so calls can be chained.
    /// </summary>
    internal static unsafe IRSLicenseManager.SRSLicenseOverrides* CopyLicenseOverrides(IRSLicenseManager.SRSLicenseOverrides* d, IRSLicenseManager.SRSLicenseOverrides* e)
    {
        *(int*)d = *(int*)e;
        ConcatString((AtlValue*)((byte*)d + 4), (AtlValue*)((byte*)e + 4));
        ConcatString((AtlValue*)((byte*)d + 8), (AtlValue*)((byte*)e + 8));
        *(int*)((byte*)d + 12) = *(int*)((byte*)e + 12);
        *(int*)((byte*)d + 16) = *(int*)((byte*)e + 16);
        IRSLicenseManager.SRSLicenseOverrides* result = d;
        return result;
    }

    /// <summary>
    /// FF_NONE writes NOT_AUTHORIZED and FF_FORCE_OSS writes OSS into the table at offset 120. Any
    /// other flag value leaves the feature's existing entry untouched.
    /// </summary>
    internal static unsafe void ApplyForceFlag(CRSLicenseManagerImpl* d, RSLicense.eTormeraFeatures feature, IRSLicenseManager.SRSLicenseOverrides.eForceFlags forceFlag)
    {
        IRSLicenseManager.SRSLicenseOverrides.eForceFlags eForceFlags = forceFlag;
        if (eForceFlags == IRSLicenseManager.SRSLicenseOverrides.eForceFlags.FF_NONE)
        {
            cbx((CFeatureLimitations*)((byte*)d + 120), feature, CFeatureLimitations.eFeatureLimitation.NOT_AUTHORIZED);
        }
        else if (eForceFlags == IRSLicenseManager.SRSLicenseOverrides.eForceFlags.FF_FORCE_OSS)
        {
            cbx((CFeatureLimitations*)((byte*)d + 120), feature, CFeatureLimitations.eFeatureLimitation.OSS);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsFeatureEnabled(CRSLicenseManagerImpl* d, RSLicense.eTormeraFeatures feature)
    {
        // True only for OPERATIONAL; every other limitation, including OSS and ENDURING, reads as
        // not enabled.
        return GetFeatureLimitation(d, feature, null) == CFeatureLimitations.eFeatureLimitation.OPERATIONAL;
    }

    /// <summary>
    /// Returns the value stored for the feature through cbt only when its limitation is ENDURING,
    /// and -1 in every other case. Callers must treat -1 as "no value" rather than a real count.
    /// </summary>
    internal static unsafe int GetFeatureValue(CRSLicenseManagerImpl* d, RSLicense.eTormeraFeatures feature)
    {
        int result;
        if (GetFeatureLimitation(d, feature, null) == CFeatureLimitations.eFeatureLimitation.ENDURING)
        {
            result = (int)cbt((CFeatureLimitations*)((byte*)d + 120), feature);
        }
        else
        {
            result = -1;
        }
        return result;
    }

    internal static unsafe void SetCurrentView(CRSLicenseManagerImpl* d, eTormeraViews newView)
    {
        // bst receives a pointer 4 bytes before d, not d itself.
        bst((CRSLicenseManagerImpl*)((byte*)d - 4), newView);
    }

    /// <summary>
    /// bsz picks the license for the feature and may report it through ppBestLicense;
    /// IsFeatureEnabled and GetFeatureValue pass null there. Its result is then passed as the third
    /// argument to cbv, which returns the feature's limitation from the table at offset 120.
    /// </summary>
    internal static unsafe CFeatureLimitations.eFeatureLimitation GetFeatureLimitation(CRSLicenseManagerImpl* d, RSLicense.eTormeraFeatures feature, CRSLicenseValidator** ppBestLicense)
    {
        int bestLicense = (int)bsz(d, feature, ppBestLicense);
        return cbv((CFeatureLimitations*)((byte*)d + 120), feature, (uint)bestLicense);
    }

    internal static unsafe void FreeWideStringBuffer(ATL.WideStringBuffer* d)
    {
        // The first word holds the current character pointer and the inline buffer starts at
        // offset 4. The pointer is freed only when it left that inline storage for heap memory.
        char* ptr = (char*)*(int*)d;
        if (ptr != (char*)((byte*)d + 4))
        {
            free((void*)ptr);
        }
    }

    /// <summary>
    /// The first word holds a GCHandle as a 32-bit value; it is freed and then zeroed.
    /// </summary>
    [DebuggerStepThrough]
    internal static unsafe void FreeGcHandle(GcHandleHolder* d)
    {
        ((GCHandle)new IntPtr(*(int*)d)).Free();
        *(int*)d = 0;
    }

    [DebuggerStepThrough]
    internal static unsafe void FreeGcHandleSlot(GcHandleSlot* d)
    {
        ((GCHandle)new IntPtr(*(int*)d)).Free();
        *(int*)d = 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetIteratorEquals(std.kg.const_iterator* d, std.kg.const_iterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Converts an ANSI string in the given code page into the buffer's wide storage, growing it as
    /// needed. A null input sets the buffer pointer to 0 and returns without converting.
    /// </summary>
    internal static unsafe void ConvertAnsiToWide(ATL.WideStringBuffer* d, sbyte* psz, uint nCodePage)
    {
        if (psz == null)
        {
            *(int*)d = 0;
            return;
        }
        // The length includes the terminating zero, so the converted text ends with a wide zero as
        // well. Example: "abc" gives 4.
        int num = lstrlenA(psz) + 1;
        int num2 = num;
        EnsureWideBuffer((char**)d, num2, (char*)((byte*)d + 4), 128);
        // num3 is 1 when the first conversion attempt failed.
        int num3 = (0 == MultiByteToWideChar(nCodePage, 0U, psz, num, (char*)*(int*)d, num2)) ? 1 : 0;
        // Only a failure with code 122 (insufficient buffer) gets a retry. The first call below,
        // with a null output and zero size, asks only for the number of wide characters needed.
        if (num3 != 0 && GetLastError() == 122U)
        {
            num2 = MultiByteToWideChar(nCodePage, 0U, psz, num, null, 0);
            EnsureWideBuffer((char**)d, num2, (char*)((byte*)d + 4), 128);
            int num4;
            if (0 == MultiByteToWideChar(nCodePage, 0U, psz, num, (char*)*(int*)d, num2))
            {
                num4 = 1;
            }
            else
            {
                num4 = 0;
            }
            num3 = num4;
        }
        // Success on either attempt returns here; any remaining failure is raised from
        // GetLastError.
        if (num3 == 0)
        {
            return;
        }
        ThrowLastWin32Error();
    }

    internal static unsafe void ReleaseEntryStorage(StdVectorStorage* d)
    {
        if (*(int*)((byte*)d + 12) != 0)
        {
            @delete((void*)*(int*)((byte*)d + 12));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    /// <summary>
    /// Follows the same pattern as ReserveNodeBuffer, for this container type: bxl allocates and
    /// bvf is the too-large path.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveEntryBuffer(std.StreamFormatter* d, uint _Capacity)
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
            uint maxCapacity = 1073741823U;
            if (maxCapacity < _Capacity)
            {
                bvf();
            }
            else
            {
                *(int*)((byte*)d + 12) = (int)bxl(_Capacity, 0);
                *(int*)((byte*)d + 16) = *(int*)((byte*)d + 12);
                *(int*)((byte*)d + 20) = *(int*)((byte*)d + 12) + (int)_Capacity * 4;
            }
            result = true;
        }
        return result;
    }

    /// <summary>
    /// The same reserve pattern for the listener vector, using bxn to allocate and bvi for the
    /// too-large path.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveListenerBuffer(std.ListenerVector* d, uint _Capacity)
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
            uint maxCapacity = 1073741823U;
            if (maxCapacity < _Capacity)
            {
                bvi();
            }
            else
            {
                *(int*)((byte*)d + 12) = (int)bxn(_Capacity, 0);
                *(int*)((byte*)d + 16) = *(int*)((byte*)d + 12);
                *(int*)((byte*)d + 20) = *(int*)((byte*)d + 12) + (int)_Capacity * 4;
            }
            result = true;
        }
        return result;
    }

    internal static unsafe void ReleaseListenerArray(std.ListenerVector* d)
    {
        if (*(int*)((byte*)d + 12) != 0)
        {
            @delete((void*)*(int*)((byte*)d + 12));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    /// <summary>
    /// The same reserve pattern for the validator vector, using bxp to allocate and bvr for the
    /// too-large path.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ReserveValidatorBuffer(std.ValidatorVector* d, uint _Capacity)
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
            uint maxCapacity = 1073741823U;
            if (maxCapacity < _Capacity)
            {
                bvr();
            }
            else
            {
                *(int*)((byte*)d + 12) = (int)bxp(_Capacity, 0);
                *(int*)((byte*)d + 16) = *(int*)((byte*)d + 12);
                *(int*)((byte*)d + 20) = *(int*)((byte*)d + 12) + (int)_Capacity * 4;
            }
            result = true;
        }
        return result;
    }

    internal static unsafe void ReleaseValidatorArray(std.ValidatorVector* d)
    {
        if (*(int*)((byte*)d + 12) != 0)
        {
            @delete((void*)*(int*)((byte*)d + 12));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    /// <summary>
    /// Only the block is deleted. Nothing is disposed element by element here, unlike
    /// ReleaseNodeStorage.
    /// </summary>
    internal static unsafe void ReleaseFeatureArray(std.FeatureVector* d)
    {
        if (*(int*)((byte*)d + 12) != 0)
        {
            @delete((void*)*(int*)((byte*)d + 12));
        }
        *(int*)((byte*)d + 12) = 0;
        *(int*)((byte*)d + 16) = 0;
        *(int*)((byte*)d + 20) = 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MapIteratorEquals(std.ip.const_iterator* d, std.ip.const_iterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    internal static unsafe void DeallocateEntryNode(std.NodeAllocator* d, std.EntryNode._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateItemNode(std.ItemAllocator* d, std.ItemNode._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateLoNode(std.LoAllocator* d, std.LoNode._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateEntry(std.NativeCopyG* d, StdElementPointer* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateListener(std.NativeCopyD* d, IRSLicenseManagerListener** _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateLpNode(std.LpAllocator* d, std.LpNode._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    internal static unsafe void DeallocateValidator(std.NativeCopyE* d, CRSLicenseValidator** _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    /// <summary>
    /// Has the same layout and null-owner check as MakeListIterator.
    /// </summary>
    internal static unsafe std.kg.const_iterator* MakeSetIterator(std.kg.const_iterator* d, std.LpNode._Node* _Pnode, std.kg* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    /// <summary>
    /// Returns the element count between two iterators of one container by dividing the byte gap by
    /// 4. For example, 0x1010 minus 0x1000 is 16 bytes, which gives 4 elements.
    /// </summary>
    internal static unsafe int GetIndexDistance(std.IndexedIterator* d, std.IndexedIterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((byte*)d + 4) - *(int*)((byte*)_Right + 4)) >> 2;
    }

    internal static unsafe int GetPointerDistance(std.PointerIterator* d, std.PointerIterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return (*(int*)((byte*)d + 4) - *(int*)((byte*)_Right + 4)) >> 2;
    }

    internal static unsafe int GetRecordDistance(std.VectorIterator* d, std.VectorIterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        // Elements here are 12 bytes wide, so a gap of 36 bytes gives 3. Integer division
        // truncates toward zero for negative gaps.
        return (*(int*)((byte*)d + 4) - *(int*)((byte*)_Right + 4)) / 12;
    }

    internal static unsafe std.ip.const_iterator* MakeMapIterator(std.ip.const_iterator* d, std.ItemNode._Node* _Pnode, std.ip* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PointerIteratorEquals(std.PointerIterator* d, std.PointerIterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NodeIteratorEquals(std.ki.const_iterator* d, std.ki.const_iterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LoIteratorEquals(std.kj.const_iterator* d, std.kj.const_iterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// Has the same shape as DestroyListTree, but the stop byte is at offset 49 and each node goes
    /// to bxs before delete.
    /// </summary>
    internal static unsafe void DestroyNodeTree(std.ki* d, std.EntryNode._Node* _Rootnode)
    {
        std.EntryNode._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 49) == 0)
        {
            DestroyNodeTree(d, (std.EntryNode._Node*)*(int*)((byte*)ptr2 + 8));
            ptr2 = (std.EntryNode._Node*)*(int*)ptr2;
            bxs(_Rootnode, 0U);
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    internal static unsafe void DestroyItemTree(std.ip* d, std.ItemNode._Node* _Rootnode)
    {
        std.ItemNode._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 49) == 0)
        {
            DestroyItemTree(d, (std.ItemNode._Node*)*(int*)((byte*)ptr2 + 8));
            ptr2 = (std.ItemNode._Node*)*(int*)ptr2;
            bxt(_Rootnode, 0U);
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    /// <summary>
    /// The stop byte is at offset 21, and nodes are deleted directly with no extra call before
    /// delete.
    /// </summary>
    internal static unsafe void DestroyLoTree(std.kj* d, std.LoNode._Node* _Rootnode)
    {
        std.LoNode._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 21) == 0)
        {
            DestroyLoTree(d, (std.LoNode._Node*)*(int*)((byte*)ptr2 + 8));
            ptr2 = (std.LoNode._Node*)*(int*)ptr2;
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    internal static unsafe void DestroyLpTree(std.kg* d, std.LpNode._Node* _Rootnode)
    {
        std.LpNode._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 21) == 0)
        {
            DestroyLpTree(d, (std.LpNode._Node*)*(int*)((byte*)ptr2 + 8));
            ptr2 = (std.LpNode._Node*)*(int*)ptr2;
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    internal static unsafe std.ki.const_iterator* MakeNodeIterator(std.ki.const_iterator* d, std.EntryNode._Node* _Pnode, std.ki* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    internal static unsafe std.kj.const_iterator* MakeLoIterator(std.kj.const_iterator* d, std.LoNode._Node* _Pnode, std.kj* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    /// <summary>
    /// Points *ppBuff at storage for nLength wide characters, using the caller's fixed buffer when
    /// nLength fits and heap memory when it does not. A null ppBuff, a negative length or a null
    /// fixed buffer throws E_INVALIDARG (-2147024809).
    /// </summary>
    internal static unsafe void EnsureWideBuffer(char** ppBuff, int nLength, char* pszFixedBuffer, int nFixedBufferLength)
    {
        int num = ppBuff != null ? 1 : 0;
        int num2;
        if (num == 0)
        {
            ThrowHResult(-2147024809);
        }
        num2 = nLength >= 0 ? 1 : 0;
        if (num2 == 0)
        {
            ThrowHResult(-2147024809);
        }
        int num3;
        if (pszFixedBuffer != null)
        {
            num3 = 1;
        }
        else
        {
            num3 = 0;
        }
        if (num3 == 0)
        {
            ThrowHResult(-2147024809);
        }
        // Four cases. With fixed length 128: already on heap and asking for 200 reallocates;
        // already on heap and asking for 50 frees the heap block and returns to the fixed buffer;
        // on the fixed buffer and asking for 200 allocates 400 bytes; on the fixed buffer and
        // asking for 50 keeps it.
        if (*ppBuff != pszFixedBuffer)
        {
            if (nLength > nFixedBufferLength)
            {
                // _recalloc resizes to nLength elements of 2 bytes. On failure it is checked
                // immediately, so the old block is still reachable from *ppBuff.
                char* ptr = (char*)_recalloc((void*)*ppBuff, (uint)nLength, 2U);
                if (ptr == null)
                {
                    ThrowHResult(-2147024882);
                }
                *ppBuff = ptr;
            }
            else
            {
                free((void*)*ppBuff);
                *ppBuff = pszFixedBuffer;
            }
        }
        else if (nLength > nFixedBufferLength)
        {
            *ppBuff = (char*)calloc((uint)nLength, 2U);
        }
        else
        {
            *ppBuff = pszFixedBuffer;
        }
        // This catches a failed calloc from the branch above, throwing E_OUTOFMEMORY
        // (-2147024882).
        if (*ppBuff == null)
        {
            ThrowHResult(-2147024882);
        }
    }

    internal static unsafe void DeallocateTreeNode(std.TreeNodeAllocator* d, std.mm._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MmIteratorEquals(std.kk.const_iterator* d, std.kk.const_iterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// The stop flag is at offset 49, and each node goes to bym before delete.
    /// </summary>
    internal static unsafe void DestroyMmTree(std.kk* d, std.mm._Node* _Rootnode)
    {
        std.mm._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 49) == 0)
        {
            DestroyMmTree(d, (std.mm._Node*)*(int*)((byte*)ptr2 + 8));
            ptr2 = (std.mm._Node*)*(int*)ptr2;
            bym(_Rootnode, 0U);
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    internal static unsafe std.kk.const_iterator* MakeMmIterator(std.kk.const_iterator* d, std.mm._Node* _Pnode, std.kk* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    internal static unsafe void DeallocateMsNode(std.MsAllocator* d, std.ms._Node* _Ptr, uint __unnamed001)
    {
        @delete((void*)_Ptr);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MsIteratorEquals(std.kl.const_iterator* d, std.kl.const_iterator* _Right)
    {
        if (*(int*)d == 0 || *(int*)d != *(int*)_Right)
        {
            _invalid_parameter_noinfo();
        }
        return *(int*)((byte*)d + 4) == *(int*)((byte*)_Right + 4);
    }

    /// <summary>
    /// The stop flag is at offset 21, and nodes are deleted directly.
    /// </summary>
    internal static unsafe void DestroyMsTree(std.kl* d, std.ms._Node* _Rootnode)
    {
        std.ms._Node* ptr2 = _Rootnode;
        while (*(sbyte*)((byte*)ptr2 + 21) == 0)
        {
            DestroyMsTree(d, (std.ms._Node*)*(int*)((byte*)ptr2 + 8));
            ptr2 = (std.ms._Node*)*(int*)ptr2;
            @delete((void*)_Rootnode);
            _Rootnode = ptr2;
        }
    }

    internal static unsafe std.kl.const_iterator* MakeMsIterator(std.kl.const_iterator* d, std.ms._Node* _Pnode, std.kl* _Plist)
    {
        *(int*)d = 0;
        *(int*)((byte*)d + 4) = (int)_Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        *(int*)d = *(int*)_Plist;
        return d;
    }

    /// <summary>
    /// Turns the thread's last Win32 error into an HRESULT and throws it.
    /// </summary>
    internal static void ThrowLastWin32Error()
    {
        uint lastError = GetLastError();
        uint num;
        // Zero, and values whose sign bit is already set, are passed through unchanged. A positive
        // code is masked to 16 bits and tagged with facility 7 and the failure bit, so error 5
        // becomes 0x80070005.
        if ((int)lastError <= 0)
        {
            num = lastError;
        }
        else
        {
            num = ((lastError & 65535U) | 458752U | 2147483648U);
        }
        ThrowHResult((int)num);
    }

    /// <summary>
    /// Mixes product, the high nibble of version and feature into one integer. For example, product
    /// 1, version 0x25 and feature 3 give 1*16+2 = 18, 18*2000+3 = 36003, times 8 = 288024, plus
    /// 2856 = 290880. Products large enough overflow the 32-bit result.
    /// </summary>
    internal static int ComputeLicenseIndex(eRSProduct product, byte version, RSLicense.eTormeraFeatures feature)
    {
        return (((int)product * 16 + (version >> 4)) * 2000 + (int)feature) * 4 * 2 + 2856;
    }
}
