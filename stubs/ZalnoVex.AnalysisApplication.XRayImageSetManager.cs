// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayImageSetManager namespace (thumbnails and relations of X-ray image sets): only the members this library calls.
using System;
using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.Viewing;

namespace ZalnoVex.AnalysisApplication.XRayImageSetManager
{
    /// <summary>
    /// The thumbnail of an image set in the image set list.
    /// </summary>
    public class ThumbnailViewModel
    {
        /// <summary>
        /// Id of the image set shown.
        /// </summary>
        public Guid ImageSet { get; private set; }
    }

    /// <summary>
    /// Thumbnails dropped on a viewport; setting Cancel stops the default placement.
    /// </summary>
    public class ThumbnailDroppingEventArgs : EventArgs
    {
        public ViewportViewModel Viewport { get; private set; }

        public IList<ThumbnailViewModel> Thumbnails { get; private set; }

        public bool Cancel { get; set; }
    }

    public static class XRayImageSetManager
    {
        /// <summary>
        /// True for one image set, or for the two planes of one biplane run: their frames belong
        /// together in time.
        /// </summary>
        public static bool RelatedImageSets(Guid imageSetId, Guid otherImageSetId)
        {
            if (imageSetId == Guid.Empty || otherImageSetId == Guid.Empty)
            {
                return false;
            }

            if (imageSetId == otherImageSetId)
            {
                return true;
            }

            var imageSet = ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance.GetImageSet(imageSetId, false) as ZalnoVex.AnalysisApplication.XRayImageSet.XRayImageSet;
            var otherImageSet = ZalnoVex.AnalysisApplication.ImageSet.ImageSetManager.Instance.GetImageSet(otherImageSetId, false) as ZalnoVex.AnalysisApplication.XRayImageSet.XRayImageSet;
            return (imageSet != null && imageSet.RelatedImageSetId == otherImageSetId)
                || (otherImageSet != null && otherImageSet.RelatedImageSetId == imageSetId);
        }
    }
}
