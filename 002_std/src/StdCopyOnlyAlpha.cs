/*
 * Marks a native type whose copy step does nothing; CopyAlpha leaves both pointers untouched.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct StdCopyOnlyAlpha
{
	[SpecialName]
	public unsafe static void CopyAlpha(StdCopyOnlyAlpha* d, StdCopyOnlyAlpha* e)
	{
	}
}
