/*
 * Declares four native-layout structs, A, D, F and G, each with a static copy-assign helper that
 * takes target and source pointers and has an empty body, so calling any of them changes no
 * memory.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
    /// <summary>
    /// Declares no fields, so copy-assigning through the helper below has nothing managed to copy.
    /// </summary>
    [NativeCppClass]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    internal unsafe struct NativeCopyA
    {
        [SpecialName]
        public static void CopyAssignA(NativeCopyA* target, NativeCopyA* source)
        {
        }
    }

    [NativeCppClass]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    internal unsafe struct NativeCopyD
    {
        [SpecialName]
        public static void CopyAssignD(NativeCopyD* target, NativeCopyD* source)
        {
        }
    }

    [NativeCppClass]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    internal unsafe struct NativeCopyF
    {
        [SpecialName]
        public static void CopyAssignF(NativeCopyF* target, NativeCopyF* source)
        {
        }
    }

    [NativeCppClass]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    internal unsafe struct NativeCopyG
    {
        [SpecialName]
        public static void CopyAssignG(NativeCopyG* target, NativeCopyG* source)
        {
        }
    }
}
