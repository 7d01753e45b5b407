/*
 * Declares a native-layout struct whose static CopyAssignC helper takes target and source pointers
 * and, with an empty body, writes no memory.
 */
#region Using directives

using System.Runtime.CompilerServices;
using Microsoft.VisualC;

#endregion

namespace std
{
    [NativeCppClass]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    internal unsafe struct NativeCopyC
    {
        #region Instance methods
        #region Public methods
        [SpecialName]
        public static void CopyAssignC(NativeCopyC* target, NativeCopyC* source)
        {
        }
        #endregion
        #endregion
    }
}
