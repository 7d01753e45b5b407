/*
 * Declares a struct with sequential layout for native values; its Assign method body is empty.
 */
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential)]
    unsafe internal struct NativeValue
    {
        public static unsafe void Assign(NativeValue* lhs, NativeValue* rhs)
        {
        }
    }
}
