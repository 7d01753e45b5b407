/*
 * Marks a native type whose copy step does nothing; CopyBeta leaves both pointers untouched.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(64)]
internal struct StdCopyOnlyBeta
{
	[SpecialName]
	public unsafe static void CopyBeta(StdCopyOnlyBeta* d, StdCopyOnlyBeta* e)
	{
	}
}
