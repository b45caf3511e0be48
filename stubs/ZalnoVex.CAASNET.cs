// Stand-in for the maker's ZalnoVex.CAASNET namespace (ventricle contour results of the analysis engine): only the members this library calls.
using System.Collections.Generic;
using System.Drawing;
using ZalnoVex.CAASNET.Meas;

namespace ZalnoVex.CAASNET
{
    /// <summary>
    /// One detected ventricle outline with its landmark points, in image coordinates.
    /// </summary>
    public class VentricleContour
    {
        public Contour Ventricle { get; set; } = new Contour();

        public Contour SplinePoints { get; set; } = new Contour();

        public PointF Apex { get; set; }

        public PointF Valve1 { get; set; }

        public PointF Valve2 { get; set; }
    }

    /// <summary>
    /// The contours of the four projections and the centerline wall-motion overlay.
    /// </summary>
    public class VentricleContourData
    {
        public VentricleContour FrontalEd { get; set; } = new VentricleContour();

        public VentricleContour FrontalEs { get; set; } = new VentricleContour();

        public VentricleContour LateralEd { get; set; } = new VentricleContour();

        public VentricleContour LateralEs { get; set; } = new VentricleContour();

        public CenterlineWallMotionData CenterlineWallMotionData { get; set; } = new CenterlineWallMotionData();
    }

    /// <summary>
    /// The centerline between the ED and ES contours, its chords and their labels.
    /// </summary>
    public class CenterlineWallMotionData
    {
        public Contour CenterlineContour { get; set; } = new Contour();

        public List<CenterlineChordData> CenterlineChords { get; set; } = new List<CenterlineChordData>();

        public List<VentricleWallMotionIndicator> CenterlineChordsIndicators { get; set; } = new List<VentricleWallMotionIndicator>();
    }

    public class CenterlineChordData
    {
        public LineF CenterlineChord { get; set; }
    }

    /// <summary>
    /// A text drawn at a position over the image (a chord or segment label).
    /// </summary>
    public class VentricleWallMotionIndicator
    {
        public string IndicatorText { get; set; }

        public PointF Position { get; set; }
    }
}
