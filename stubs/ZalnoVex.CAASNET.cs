// Stand-in for the maker's ZalnoVex.CAASNET namespace: only the members this library calls.
using System;

namespace ZalnoVex.CAASNET
{
    public class VentricleContour
    {
    }

    public class VentricleContourData
    {
    }

    public class VentricleWallMotionIndicator
    {
    }
}
