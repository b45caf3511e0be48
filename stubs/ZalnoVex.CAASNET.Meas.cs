// Stand-in for the maker's ZalnoVex.CAASNET.Meas namespace (contour and line geometry of the measurement engine): only the members this library calls.
using System.Collections.Generic;
using System.Drawing;

namespace ZalnoVex.CAASNET.Meas
{
    /// <summary>
    /// An open outline given by its points.
    /// </summary>
    public class Contour
    {
        public List<PointF> Points { get; set; } = new List<PointF>();

        public bool IsEmpty
        {
            get { return Points == null || Points.Count == 0; }
        }
    }

    public class LineF
    {
        public PointF StartPoint { get; set; }

        public PointF EndPoint { get; set; }
    }

    /// <summary>
    /// The outline of one measurement.
    /// </summary>
    public class MeasContour
    {
        public List<PointF> PointList { get; set; } = new List<PointF>();
    }
}
