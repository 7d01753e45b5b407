/*
 * Declares a native-layout struct whose static CopyAssignE helper takes target and source pointers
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
    internal unsafe struct NativeCopyE
    {
        #region Instance methods

        #region Public methods
        [SpecialName]
        public static void CopyAssignE(NativeCopyE* target, NativeCopyE* source)
        {
        }
        #endregion
        #endregion
    }
}
