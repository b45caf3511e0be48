// Stand-in for the maker's ZalnoVex.AnalysisApplication.DefineEditDrawing namespace (drawing of define-edits on viewports): only the members this library calls.
using System;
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
    /// Draws a define-edit's objects on its viewport and keeps the viewport's view state
    /// (the stand-in viewport's only view state is its zoom). The drawing is the host's engine:
    /// the stand-in keeps the contour it is given and draws nothing.
    /// </summary>
    public class ContourDrawingHelper
    {
        private double m_SavedZoomFactor;
        private bool m_IsStateSaved;

        public ContourDrawingHelper(ViewportViewModel viewport)
        {
            Viewport = viewport;
            // The view state when the drawing is attached is the one ResetViewportState returns to.
            SaveViewportState(true);
        }

        /// <summary>
        /// The viewport drawn on.
        /// </summary>
        public ViewportViewModel Viewport { get; private set; }

        /// <summary>
        /// The contour drawn, set by the define-edit; null when none.
        /// </summary>
        public object Contour { get; set; }

        public bool IsEmpty
        {
            get { return Contour == null; }
        }

        public bool IsMainViewport(ViewportViewModel viewport)
        {
            return ReferenceEquals(Viewport, viewport);
        }

        /// <summary>
        /// Keeps the viewport's current view state; without overwrite a state kept before stays.
        /// </summary>
        public void SaveViewportState(bool overwrite)
        {
            if (Viewport != null && (overwrite || !m_IsStateSaved))
            {
                m_SavedZoomFactor = Viewport.ZoomFactor;
                m_IsStateSaved = true;
            }
        }

        /// <summary>
        /// Puts the viewport back to the kept view state.
        /// </summary>
        public void ResetViewportState()
        {
            if (Viewport != null && m_IsStateSaved)
            {
                Viewport.ZoomFactor = m_SavedZoomFactor;
            }
        }

        /// <summary>
        /// The frame of the viewport's image set at the 1-based time frame number; the original
        /// frame from the image set manager, or the one the image set holds now. Null when there is
        /// no such frame.
        /// </summary>
        public IImageFrame GetFrame(bool loadOriginalFrame, int timeFrameNumber)
        {
            if (Viewport == null || Viewport.ImageSetId == Guid.Empty)
            {
                return null;
            }

            var manager = ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance;
            if (loadOriginalFrame)
            {
                return manager.GetFrameForImageSet(Viewport.ImageSetId, timeFrameNumber - 1);
            }

            var imageSet = manager.GetImageSet(Viewport.ImageSetId, false);
            int index = timeFrameNumber - 1;
            return imageSet != null && index >= 0 && index < imageSet.Frames.Count ? imageSet.Frames[index] : null;
        }
    }
}
