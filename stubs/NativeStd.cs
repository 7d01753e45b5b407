// Stand-in for the C++ standard library (std): the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

namespace std
{
    public struct EntryNode { public struct _Node { } }
    public struct FeatureVector { }
    public struct IndexedIterator { }
    public struct ItemAllocator { }
    public struct ItemList { public struct const_iterator { } }
    public struct ItemNode { public struct _Node { } }
    public struct ListValue { public struct _Node { } }
    public struct ListenerVector { }
    public struct LoAllocator { }
    public struct LoNode { public struct _Node { } }
    public struct LpAllocator { }
    public struct LpNode { public struct _Node { } }
    public struct MsAllocator { }
    public struct NarrowString { }
    public struct NodeAllocator { }
    public struct NodeList { public struct const_iterator { } }
    public struct PodcastAllocator { }
    public struct PodcastIterator { }
    public struct PodcastVector { }
    public struct PointerIterator { }
    public struct StreamFormatter { }
    public struct TreeNodeAllocator { }
    public struct ValidatorVector { }
    public struct VectorIterator { }
    public struct VectorOfPointers { }
    public struct WideString { }
    public struct _Container_base_aux { }
    public struct exception { }
    public struct ip { public struct const_iterator { } }
    public struct je { public struct _Node { } }
    public struct jp { }
    public struct kg { public struct const_iterator { } }
    public struct ki { public struct const_iterator { } }
    public struct kj { public struct const_iterator { } }
    public struct kk { public struct const_iterator { } }
    public struct kl { public struct const_iterator { } }
    public struct mm { public struct _Node { } }
    public struct ms { public struct _Node { } }
}

public struct ListenerAllocator { }
public struct ListenerIterator { }
public struct StationNodeAllocator { }
public struct StdElementPointer { }
public struct StdIteratorBase { }
public struct StdIteratorFourByte { }
public struct StdVectorIteratorFour { }
public struct StdVectorStorage { }
public struct StationList { public struct Iterator { } public struct ConstIterator { } }
public struct StationListValue { public struct _Node { } }
