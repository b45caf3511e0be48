// Stand-in for the maker's ZalnoVex.AnalysisApplication.DefineEditDrawing namespace (drawing of define-edits on viewports): only the members this library calls.
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Viewing;

namespace ZalnoVex.AnalysisApplication.DefineEditDrawing
{
    /// <summary>
    /// The look of drawn objects. The colour is kept as a System.Drawing.Color, so the class loads
    /// where PresentationCore is missing.
    /// </summary>
    public class VisualStyles
    {
        private readonly System.Drawing.Color m_Color;

        public VisualStyles(System.Drawing.Color color)
        {
            m_Color = color;
        }

        public System.Windows.Media.Color Color
        {
            get { return System.Windows.Media.Color.FromArgb(m_Color.A, m_Color.R, m_Color.G, m_Color.B); }
        }
    }

    /// <summary>
    /// The visual styles of the ventricle analysis: contours and graph curves in the ventricle
    /// colour (yellow) on a black graph background.
    /// </summary>
    public static class VisualStylesFactory
    {
        private static readonly System.Drawing.Color s_VentricleColor = System.Drawing.Color.Yellow;

        public static VisualStyles GetVentricleContoursStyle()
        {
            return new VisualStyles(s_VentricleColor);
        }

        public static System.Drawing.Color GetVentricleGraphBackgroundColor()
        {
            return System.Drawing.Color.Black;
        }

        public static System.Drawing.Color GetVentricleGraphLineColor()
        {
            return s_VentricleColor;
        }
    }

    /// <summary>
    /// Draws a define-edit's objects on its viewport and keeps the viewport's view state. The
    /// define-edit engine creates it when it attaches to a viewport, which no stand-in does: it
    /// holds no viewport, contour or view state, and draws nothing.
    /// </summary>
    public class ContourDrawingHelper
    {
        public bool IsEmpty
        {
            get { return true; }
        }

        public bool IsMainViewport(ViewportViewModel viewport)
        {
            return false;
        }

        public void SaveViewportState(bool overwrite)
        {
        }

        public void ResetViewportState()
        {
        }

        /// <summary>
        /// The frame of the viewport's image set at the 1-based time frame number; null when there
        /// is no such frame.
        /// </summary>
        public IImageFrame GetFrame(bool loadOriginalFrame, int timeFrameNumber)
        {
            return null;
        }
    }
}
