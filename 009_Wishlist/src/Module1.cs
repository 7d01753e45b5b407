/*
 * Static helpers that work on native objects through raw pointers at fixed byte offsets, next to
 * extern declarations for native string, array, XML, dialog and skin routines and the kernel32
 * code-page converters. Many component and tab callbacks ignore their arguments and return fixed
 * results. The tab helpers read two page pointers and a status-dialog pointer from the tab object
 * and pick the active page from an integer mode field. The wishlist notifier gets a managed
 * listener list back from a GCHandle stored inside the native object. The UTF-8 converters
 * allocate into the caller's out pointer, retry once at the exact size after error 122
 * (ERROR_INSUFFICIENT_BUFFER), and return the Win32 error or 0.
 */
using ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

using Wishlist;

using BelsaTra.ArtistBrowser;
[assembly: System.Reflection.AssemblyVersion("0.0.0.0")]


internal partial class Module1
{
	/// <summary>
	/// Yields a character pointer for a string handle; the track and artist comparisons pass these
	/// pointers straight to AreStringsEqual.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern char* GetStringBuffer(ATL.SimpleStringHandle* p0);
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int MultiByteToWideChar(uint CodePage, uint dwFlags, sbyte* lpMultiByteStr, int cchMultiByte, char* lpWideCharStr, int cchWideChar);
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();
	[DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int WideCharToMultiByte(uint CodePage, uint dwFlags, char* lpWideCharStr, int cchWideChar, sbyte* lpMultiByteStr, int cchMultiByte, sbyte* lpDefaultChar, int* lpUsedDefaultChar);
	/// <summary>
	/// Releases a buffer from AllocateArray; the converters call it before reallocating at the
	/// required size.
	/// </summary>
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeArray(void* p0);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void xmlFreeDoc(_xmlDoc* p0);
	/// <summary>
	/// Called by AddTrackToWishList with a wishlist pointer derived from the tab, not with a
	/// separate wishlist object.
	/// </summary>
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void WishListAddTrack(CWishList* p0, NativeHandle* p1, NativeHandle* p2, NativeHandle* p3, Track* p4);
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void InsertStringAt(CStringArray* p0, int p1, NativeHandle* p2);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ShowStatusDialog(CBaseTabStatusDlg* p0, [MarshalAs(UnmanagedType.U1)] bool p1);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool ApplySkinToStatusDialog(CBaseTabStatusDlg* p0, ISkinParser* p1);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool ApplySkinToPage(CBasePage* p0, ISkinParser* p1);
	[MethodImpl(MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static extern bool AreStringsEqual(char* p0, char* p1);
	/// <summary>
	/// Reports that unloading is allowed without looking at p.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CanUnloadTormeraDll(ITormeraDll* p)
	{
		bool result = true;
		return result;
	}
	internal unsafe static void ShutdownTormeraDll(ITormeraDll* p)
	{
		return;
	}
	internal unsafe static void ReleaseTormeraDll(ITormeraDll* p)
	{
		return;
	}
	/// <summary>
	/// Always null, so a caller asking this component for its tab component gets none.
	/// </summary>
	internal unsafe static ITormeraTabComponent* GetTormeraTabComponent(ITormeraDll* p)
	{
		ITormeraTabComponent* result = (ITormeraTabComponent*)null;
		return result;
	}
	/// <summary>
	/// Reports success without using the manager or the translatable strings.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool InitializeTormeraDll(ITormeraDll* p, ITormeraManager* tormeraManager, CTranslatableStrings* strings)
	{
		bool result = true;
		return result;
	}
	/// <summary>
	/// Always 0 for every message.
	/// </summary>
	internal unsafe static int PreTranslateTormeraMessage(ITormeraDll* p, tagMSG* pMsg)
	{
		int result = 0;
		return result;
	}
	internal unsafe static int ProcessCommandLine(ITormeraDll* p, CStringArray* @params, [MarshalAs(UnmanagedType.U1)] bool bInitiatedByOtherAppInstance)
	{
		int result = 0;
		return result;
	}
	internal unsafe static void SetOnlyInternetUsage(ITormeraDll* p, [MarshalAs(UnmanagedType.U1)] bool bOnlyInternetUsage)
	{
		return;
	}
	internal unsafe static void SetFullScreen(ITormeraDll* p, [MarshalAs(UnmanagedType.U1)] bool fullScreen)
	{
		return;
	}
	/// <summary>
	/// The 32-bit field at byte offset 4 holds a GCHandle to a List of listeners, and each
	/// listener's UpdateAfterWishlistChanged runs in list order. A listener that adds or removes
	/// listeners during its callback makes the List enumerator throw InvalidOperationException.
	/// </summary>
	internal unsafe static void NotifyWishlistChanged(CMusicFinderTormeraComponentDll* p)
	{
		IWishlistChangedListener iWishlistChangedListener = null;
		List<IWishlistChangedListener> list = null;
		iWishlistChangedListener = null;
		// The field is read as a 32-bit int, so this offset and the handle width both assume
		// 4-byte pointers.
		IntPtr target = new IntPtr(*(int*)((byte*)p + 4));
		list = (List<IWishlistChangedListener>)GCHandle.FromIntPtr(target).Target;
		List<IWishlistChangedListener>.Enumerator enumerator = list.GetEnumerator();
		while (enumerator.MoveNext())
		{
			iWishlistChangedListener = enumerator.Current;
			iWishlistChangedListener.UpdateAfterWishlistChanged();
		}
		return;
	}
	/// <summary>
	/// Two tracks match when the strings at offset 0 and offset 4 both compare equal; p and any
	/// other track fields play no part.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreTracksEqual(fuzzy_equalTracks* p, Track* left, Track* right)
	{
		int num;
		// Short-circuits, so the second pair of strings is compared only after the first pair
		// matches.
		if (AreStringsEqual(GetStringBuffer((ATL.SimpleStringHandle*)left), GetStringBuffer((ATL.SimpleStringHandle*)right)) && AreStringsEqual(GetStringBuffer((ATL.SimpleStringHandle*)((byte*)left + 4)), GetStringBuffer((ATL.SimpleStringHandle*)((byte*)right + 4))))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = num != 0;
		return result;
	}
	internal unsafe static void ActivateTabComponent(ITormeraTabComponent* p, [MarshalAs(UnmanagedType.U1)] bool activate)
	{
		return;
	}
	/// <summary>
	/// Always reports the version-1 tab kind.
	/// </summary>
	internal unsafe static ITormeraTabComponent.ETabComponent GetTabComponentType(CMusicFinderTab* p)
	{
		ITormeraTabComponent.ETabComponent result = ITormeraTabComponent.ETabComponent.TAB_COMPONENT_ITormera_Tab_v1;
		return result;
	}
	/// <summary>
	/// The IWishList sits 4 bytes into the tab object.
	/// </summary>
	internal unsafe static IWishList* GetWishListFromTab(CMusicFinderTab* p)
	{
		byte* result;
		// The null check keeps a null tab from turning into the pointer value 4.
		if (p != null)
		{
			result = (byte*)p + 4;
		}
		else
		{
			result = null;
		}
		IWishList* result2 = (IWishList*)result;
		return result2;
	}
	internal unsafe static void VisitSynonymArtistWish(ExtractingSynonymArtistVisitor* p, CWishBase* wish)
	{
		return;
	}
	internal unsafe static void VisitTracksWishSynonyms(ExtractingTracksWishSynonymsVisitor* p, CWishBase* wish)
	{
		return;
	}
	internal unsafe static void VisitAlbumsWishSynonyms(ExtractingAlbumsWishSynonymsVisitor* p, CWishBase* wish)
	{
		return;
	}
	/// <summary>
	/// Only ids 15, 16 and 17 count as critical; for example 16 gives true and 14 gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsCriticalWishHuntingError(int errorId)
	{
		int num;
		if (15 != errorId && 16 != errorId && 17 != errorId)
		{
			num = 0;
		}
		else
		{
			num = 1;
		}
		bool result = num != 0;
		return result;
	}
	/// <summary>
	/// The normal skin goes to the page at offset 280 and to the status dialog at 288, and the
	/// simple skin goes to the page at 284.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ApplySkinToTabPages(CMusicFinderTab* p, ISkinParser* spNormal, ISkinParser* spSimple)
	{
		int num;
		// Stops at the first failure, so later targets stay unskinned and the result is false.
		if (ApplySkinToPage(*(CBasePage**)((byte*)p + 280), spNormal) && ApplySkinToPage(*(CBasePage**)((byte*)p + 284), spSimple) && ApplySkinToStatusDialog(*(CBaseTabStatusDlg**)((byte*)p + 288), spNormal))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		bool result = num != 0;
		return result;
	}
	/// <summary>
	/// The int at offset 256 selects the page: 0 gives the page at 284 (the one skinned with the
	/// simple skin), 1 gives the page at 280, and any other value gives null.
	/// </summary>
	internal unsafe static CBasePage* GetActiveTabPage(CMusicFinderTab* p)
	{
		CBasePage* result;
		int num = *(int*)((byte*)p + 256);
		switch (num)
		{
		case 0:
		{
			result = *(CBasePage**)((byte*)p + 284);
			break;
		}
		case 1:
		{
			result = *(CBasePage**)((byte*)p + 280);
			break;
		}
		default:
		{
			result = null;
			break;
		}
		}
		return result;
	}
	/// <summary>
	/// Treats the active page as a CWnd and returns the handle field at its offset 32, or null when
	/// no page is active.
	/// </summary>
	internal unsafe static HWND__* GetActiveTabWindowHandle(CMusicFinderTab* p)
	{
		CWnd* pWnd = (CWnd*)GetActiveTabPage(p);
		HWND__* result = (null != pWnd) ? ((pWnd != null) ? *(HWND__**)((byte*)pWnd + 32) : null) : null;
		return result;
	}
	/// <summary>
	/// Only the status dialog at offset 288 is shown or hidden; the pages are left as they are.
	/// </summary>
	internal unsafe static void SetTabVisible(CMusicFinderTab* p, [MarshalAs(UnmanagedType.U1)] bool visible)
	{
		ShowStatusDialog(*(CBaseTabStatusDlg**)((byte*)p + 288), visible);
		return;
	}
	/// <summary>
	/// Always reports that the tab is not busy.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsTabBusy(CMusicFinderTab* p)
	{
		bool result = false;
		return result;
	}
	internal unsafe static void SetTabFullScreen(CMusicFinderTab* p, [MarshalAs(UnmanagedType.U1)] bool fullScreen)
	{
		return;
	}
	internal unsafe static void OnTabActivated(CMusicFinderTab* p)
	{
		return;
	}
	internal unsafe static void OnTabDeactivated(CMusicFinderTab* p)
	{
		return;
	}
	/// <summary>
	/// Appends each artist not already present, keeping input order. Because uniqueArtists grows
	/// during the loop, duplicates inside artists are dropped too: [A, B, A] into an empty array
	/// gives [A, B].
	/// </summary>
	internal unsafe static void CollectUniqueArtists(CMusicFinderTab* p, CStringArray* artists, CStringArray* uniqueArtists)
	{
		int num = 0;
		// The count at offset 8 is read once, so the loop walks only the elements present at the
		// start.
		int count = *(int*)((byte*)artists + 8);
		while (num < count)
		{
			// Checks the index against the current count and throws through
			// AfxThrowInvalidArgException when it falls outside.
			if (num < 0 || num >= *(int*)((byte*)artists + 8))
			{
				AfxThrowInvalidArgException();
			}
			// The element pointer array is at offset 4 with 4 bytes per element; the handle's
			// address is passed on, not a copy.
			NativeHandle* ptr2 = (NativeHandle*)(*(byte**)((byte*)artists + 4) + num * 4);
			if (!ContainsArtist(p, ptr2, uniqueArtists))
			{
				// Inserting at the current count appends at the end.
				int offset = *(int*)((byte*)uniqueArtists + 8);
				InsertStringAt(uniqueArtists, offset, ptr2);
			}
			num++;
		}
		return;
	}
	/// <summary>
	/// Linear search that stops at the first equal string; an empty array gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ContainsArtist(CMusicFinderTab* p, NativeHandle* artist, CStringArray* arArtists)
	{
		bool result = false;
		int num = 0;
		int count = *(int*)((byte*)arArtists + 8);
		while (num < count)
		{
			if (num < 0 || num >= *(int*)((byte*)arArtists + 8))
			{
				AfxThrowInvalidArgException();
			}
			NativeHandle* ptr = (NativeHandle*)(*(byte**)((byte*)arArtists + 4) + num * 4);
			if (AreStringsEqual(GetStringBuffer((ATL.SimpleStringHandle*)artist), GetStringBuffer((ATL.SimpleStringHandle*)ptr)))
			{
				result = true;
				break;
			}
			num++;
		}
		return result;
	}
	internal unsafe static void AddTrackToWishList(CMusicFinderTab* p, NativeHandle* artist, NativeHandle* album, NativeHandle* title, Track* track)
	{
		// The net adjustment is +20 bytes from the tab pointer to the CWishList it embeds.
		WishListAddTrack((CWishList*)((byte*)p - 4 + 24), artist, album, title, track);
		return;
	}
	internal unsafe static void CloseXmlDocument(XmlDocumentOwner* p)
	{
		// Acts only when a document is held, so repeated calls do nothing.
		if (*(_xmlDoc**)((byte*)p + 12) != null)
		{
			// After freeing, the pointer at 12 and the ints at 4 and 16 are zeroed so the owner no
			// longer refers to the freed document.
			xmlFreeDoc(*(_xmlDoc**)((byte*)p + 12));
			*(_xmlDoc**)((byte*)p + 12) = null;
			*(int*)((byte*)p + 4) = 0;
			*(int*)((byte*)p + 16) = 0;
		}
		return;
	}
	/// <summary>
	/// p is unused. The caller owns *pXMLValue, which may hold a buffer even when a nonzero error
	/// is returned.
	/// </summary>
	internal unsafe static uint ConvertWideToUtf8(XmlDocumentOwner* p, char* value, sbyte** pXMLValue)
	{
		uint num = 0u;
		char* ptr = value;
		while (*ptr != '\0')
		{
			ptr++;
		}
		// Two bytes per character plus one for the terminator; "abc" gives 7 bytes.
		uint size = (uint)((ptr - value) * 2 + 1);
		*pXMLValue = (sbyte*)AllocateArray(size);
		// 65001 is CP_UTF8, and length -1 makes the API convert and count the terminator.
		size = (uint)WideCharToMultiByte(65001, 0, value, -1, *pXMLValue, (int)size, null, null);
		if (size == 0)
		{
			num = GetLastError();
			// When the first buffer is too small, the API is asked for the exact size with a zero
			// output length, then the conversion runs again into a buffer of that size.
			if (122 == num)
			{
				num = 0;
				FreeArray(*pXMLValue);
				*pXMLValue = null;
				size = (uint)WideCharToMultiByte(65001, 0, value, -1, *pXMLValue, 0, null, null);
				*pXMLValue = (sbyte*)AllocateArray(size);
				size = (uint)WideCharToMultiByte(65001, 0, value, -1, *pXMLValue, (int)size, null, null);
				if (size == 0)
				{
					num = GetLastError();
				}
			}
		}
		return num;
	}
	internal unsafe static uint ConvertUtf8ToWide(XmlDocumentOwner* p, byte* xmlValue, char** value)
	{
		uint error = 0u;
		byte* ptr = xmlValue;
		while (*ptr != 0)
		{
			ptr += 1;
		}
		// Byte count including the terminator; "abcd" gives 5, so 10 bytes are allocated for 5
		// chars.
		uint num = (uint)(ptr - xmlValue + 1);
		uint num2 = num;
		uint bytes;
		// Doubling a count above int.MaxValue would overflow uint, so the size saturates at
		// uint.MaxValue.
		if (num2 <= 2147483647)
		{
			bytes = num2 * 2;
		}
		else
		{
			bytes = uint.MaxValue;
		}
		*value = (char*)AllocateArray(bytes);
		// num is passed as the capacity in chars, which matches the allocation of num * 2 bytes.
		num = (uint)MultiByteToWideChar(65001, 0, (sbyte*)xmlValue, -1, *value, (int)num);
		if (num == 0)
		{
			error = GetLastError();
			if (122 == error)
			{
				error = 0;
				FreeArray(*value);
				*value = null;
				// With a zero output size the API returns the required char count, terminator
				// included.
				num = (uint)MultiByteToWideChar(65001, 0, (sbyte*)xmlValue, -1, *value, 0);
				uint num3 = num;
				uint bytes2;
				if (num3 <= 2147483647)
				{
					bytes2 = num3 * 2;
				}
				else
				{
					bytes2 = uint.MaxValue;
				}
				*value = (char*)AllocateArray(bytes2);
				num = (uint)MultiByteToWideChar(65001, 0, (sbyte*)xmlValue, -1, *value, (int)num);
				if (num == 0)
				{
					error = GetLastError();
				}
			}
		}
		return error;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDebuggerKeyPresent()
	{
		bool result = aip(new string(tg), new string(tk), 0) == 0;
		return result;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsDebuggerKeyPresentAlt()
	{
		bool result = aip(new string(tg), new string(th), 0) == 0;
		return result;
	}
	/// <summary>
	/// The integer from aip becomes the dump type with no range check.
	/// </summary>
	internal unsafe static _MINIDUMP_TYPE GetWishlistMiniDumpType()
	{
		int num = aip(new string(tg), "MiniDumpType", 324);
		_MINIDUMP_TYPE result = (_MINIDUMP_TYPE)num;
		return result;
	}
}
