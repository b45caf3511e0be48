/*
 * Carries what is needed to move an image set from one projection to another: the source and
 * target projections, the image set, and the viewing view models and define-edit objects on each
 * side. The full constructor fills those seven. The contour, frame, frame numbers, recalibration
 * flag and viewport delegates are plain settable properties that the constructor leaves at their
 * defaults.
 */
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;
using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI
{
    class XvaMoveImageSetParameters
    {
        
        /// <summary>
        /// Leaves every property at its default, so callers set what they need afterward.
        /// </summary>
        public XvaMoveImageSetParameters()
        {
        }

        public XvaMoveImageSetParameters( ProjectionType moveImageSetFrom,
            ProjectionType moveImageSetTo, 
            IImageSet moveImageSet, ViewingViewModel fromViewing, 
            ViewingViewModel toViewing, 
            VentricleAnalysisDefineEdit fromDefineEdit, 
            VentricleAnalysisDefineEdit toDefineEdit
            )
        {
            this.From = moveImageSetFrom;
            this.To = moveImageSetTo;
            this.ImageSet = moveImageSet;
            this.FromViewing = fromViewing;
            this.ToViewing = toViewing;
            this.FromDefineEdit = fromDefineEdit;
            this.ToDefineEdit = toDefineEdit;
        }

        public ProjectionType From { get; set; }
        public ProjectionType To { get; set; }

        public IImageSet ImageSet { get; set; }
        public ViewingViewModel FromViewing { get; set; }
        public ViewingViewModel ToViewing { get; set; }

        public VentricleAnalysisDefineEdit FromDefineEdit { get; set; }
        public VentricleAnalysisDefineEdit ToDefineEdit { get; set; }

        public VentricleDetectionInput Contour { get; set; }
        public IImageFrame Frame { get; set; }
        public int FrameNumber { get; set; }
        public int ContourFrame { get; set; }
        public bool IsRecalibrating { get; set; }

        /// <summary>
        /// Delegates stored alongside the move data; nothing in this class invokes them.
        /// </summary>
        public System.EventHandler<ViewportAttachedEventArgs> ViewportAttachedDelegate { get; set; }
        public ViewingViewModel.AddedViewportDelegate ViewportAddedDelegate { get; set; }
       
    }
}
