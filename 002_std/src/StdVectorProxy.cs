/*
 * Describes a 28-byte native vector proxy: copying passes the destination and source to
 * Module1.cmr, and destroying passes the object to Module1.cms.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[MiscellaneousBits(64)]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 28)]
[DebugInfoInPDB]
[NativeCppClass]
internal struct StdVectorProxy
{
	[SpecialName]
	public unsafe static void CopyVectorProxy(StdVectorProxy* d, StdVectorProxy* e)
	{
		Module1.cmr(d, e);
	}

	[SpecialName]
	public unsafe static void DestroyVectorProxy(StdVectorProxy* d)
	{
		Module1.cms(d);
	}
}
