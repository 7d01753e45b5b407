/*
 * Describes a 4-byte native value: copying hands both pointers to Module1.cjb, and destroying
 * hands the pointer to Module1.cje.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct AtlValue
{
	[SpecialName]
	public unsafe static void CopyValue(AtlValue* d, AtlValue* e)
	{
		Module1.cjb(d, e);
	}

	[SpecialName]
	public unsafe static void DestroyValue(AtlValue* d)
	{
		Module1.cje(d);
	}
}
