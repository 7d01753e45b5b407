// Stand-in for boost: the C++/CLI renderings reach these native types only through pointers and
// byte offsets, so empty structs (plus the nested types and enum members the code names) suffice.

namespace boost
{
    public struct DownloadItemPtr { }
    public struct EpisodePtr { }
    public struct FilePtr { }
    public struct PodcastPtr { }
    public struct SharedPointer { }
    public struct bad_weak_ptr { }
}
namespace boost.detail
{
    public struct CountedImpl { }
    public struct shared_count { }
}
namespace boost.noncopyable_
{
    public struct noncopyable { }
}

public struct SharedPtr { }
