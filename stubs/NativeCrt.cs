// Stand-in for the C/C++ runtime and its C++/CLI start-up code: the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

namespace CrtImplementationDetails
{
    public struct LanguageSupport { }
    public struct ThisModule { }
    public struct Progress { 
        public enum State { Uninitialized = 0, NoProgress = 0, Started, Finished }
    }
}

public struct NativeGcHandleSlot { }
public struct GcHandleHolder { }
public struct GcHandleSlot { }
public struct PostDllMain { }
public struct PostRawDllMain { }
public struct StringRoot { }
public struct _s__ThrowInfo { }
public struct tm { }
public struct type_info { }
public enum TraceLevel {  }
public enum __enative_startup_state { __uninitialized }

namespace Microsoft.VisualC
{
    public class MiscellaneousBitsAttribute : System.Attribute { public MiscellaneousBitsAttribute(int bits) { } }
    public class DebugInfoInPDBAttribute : System.Attribute { }
}
