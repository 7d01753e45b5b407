/*
 * Releases the count of an 8-byte native reference by passing the pointer at offset 4 to
 * Module1.bfl, and skips that call when the pointer is zero.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 8)]
[MiscellaneousBits(64)]
[NativeCppClass]
internal struct BoostSharedRef
{
	[SpecialName]
	public unsafe static void ReleaseSharedCount(BoostSharedRef* d)
	{
		boost.detail.shared_count* ptr = (boost.detail.shared_count*)((int)d + 4);
		if (*(int*)ptr != 0)
		{
			Module1.bfl(*(int*)ptr);
		}
	}
}
