/*
 * Marks a native type whose copy step does nothing; CopyGamma leaves both pointers untouched.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct StdCopyOnlyGamma
{
	[SpecialName]
	public unsafe static void CopyGamma(StdCopyOnlyGamma* d, StdCopyOnlyGamma* e)
	{
	}
}
