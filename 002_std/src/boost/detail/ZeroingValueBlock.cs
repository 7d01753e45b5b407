/*
 * Defines a 12-byte sequential native struct with two static helpers that clear its first byte
 * through raw pointers.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace boost.detail
{
    [NativeCppClass]
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [DebugInfoInPDB()]
    [MiscellaneousBits(64)]
    [UnsafeValueType]
    internal unsafe struct ZeroingValueBlock
    {
        #region Instance methods
        /// <summary>
        /// Only the target's first byte is written; the other eleven bytes keep their values.
        /// </summary>
        [SpecialName]
        public static void ZeroFirstByte(ZeroingValueBlock* target, ZeroingValueBlock* source)
        {
            *(byte*)target = 0;
        }

        [SpecialName]
        public static void ZeroFirstByteIfSet(ZeroingValueBlock* target)
        {
            if (*(byte*)target != 0)
            {
                *(byte*)target = 0;
            }
        }
        #endregion
    }
}
