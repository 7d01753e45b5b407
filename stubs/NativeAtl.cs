// Stand-in for ATL: the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

namespace ATL
{
    public struct COleDateTime { }
    public struct COleDateTimeSpan { }
    public struct CComBSTR { }
    public struct CSimpleStringW { }
    public struct CStringW { }
    public struct IAtlStringMgr { }
    public struct SimpleStringHandle { }
    public struct WideStringBuffer { }
}
