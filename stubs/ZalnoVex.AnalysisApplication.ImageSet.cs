// Stand-in for the maker's ZalnoVex.AnalysisApplication.ImageSet namespace: only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.ImageSet
{
    public interface IImageFrame
    {
    }

    public interface IImageSet
    {
    }
}
