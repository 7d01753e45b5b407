// Stand-in for Win32: the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

public struct HWND__ { }
public struct HINSTANCE__ { }
public struct tagMSG { }
public struct _SYSTEMTIME { }
public struct _RTL_CRITICAL_SECTION { }
public struct _EXCEPTION_POINTERS { }
public enum _MINIDUMP_TYPE {  }
