// Stand-in for MFC (the native program's class library): the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

public struct AFX_MAINTAIN_STATE2 { }
public struct AFX_MODULE_STATE { }
public struct CArchive { }
public struct CFormatString { }
public struct CObject { }
public struct COccManager { }
public struct CPlex { }
public struct CSingleLock { }
public struct CStringArray { }
public struct CSyncObject { }
public struct CWinThread { }
public struct CWnd { }
