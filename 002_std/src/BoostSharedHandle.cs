/*
 * Releases an 8-byte native handle by passing the count pointer at offset 4 to Module1.bfl, and
 * skips that call when the pointer is zero.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct BoostSharedHandle
{
	[SpecialName]
	public unsafe static void ReleaseSharedHandle(BoostSharedHandle* d)
	{
		boost.detail.shared_count* ptr = (boost.detail.shared_count*)((int)d + 4);
		if (*(int*)ptr != 0)
		{
			Module1.bfl(*(int*)ptr);
		}
	}
}
