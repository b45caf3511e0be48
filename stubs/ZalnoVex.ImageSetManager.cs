// Stand-in for the maker's ZalnoVex.ImageSetManager namespace: only the members this library calls.
using System;

namespace ZalnoVex.ImageSetManager
{
    public class ImageSetMgr
    {
    }
}
