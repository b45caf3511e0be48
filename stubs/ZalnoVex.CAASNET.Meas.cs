// Stand-in for the maker's ZalnoVex.CAASNET.Meas namespace: only the members this library calls.
using System;

namespace ZalnoVex.CAASNET.Meas
{
    public class Contour
    {
    }

    public class LineF
    {
    }

    public class MeasContour
    {
    }
}
