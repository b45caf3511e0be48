using System.Collections.Generic;
using System.Linq;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region Methods - Projections

        /// <summary>
        /// The projections of a plane: ED then ES. Both gives all four, any other orientation none.
        /// </summary>
        protected IList<ProjectionType> GetProjectionTypes(ImageSetOrientation orientation)
        {
            var projections = new List<ProjectionType>();
            if (orientation == ImageSetOrientation.Frontal || orientation == ImageSetOrientation.Both)
            {
                projections.Add(ProjectionType.FrontalEd);
                projections.Add(ProjectionType.FrontalEs);
            }
            if (orientation == ImageSetOrientation.Lateral || orientation == ImageSetOrientation.Both)
            {
                projections.Add(ProjectionType.LateralEd);
                projections.Add(ProjectionType.LateralEs);
            }
            return projections;
        }

        /// <summary>
        /// The plane of a projection; Unknown for a projection without a viewport.
        /// </summary>
        protected ImageSetOrientation GetOrientation(ProjectionType projection)
        {
            switch (projection)
            {
                case ProjectionType.FrontalEd:
                case ProjectionType.FrontalEs:
                    return ImageSetOrientation.Frontal;
                case ProjectionType.LateralEd:
                case ProjectionType.LateralEs:
                    return ImageSetOrientation.Lateral;
                default:
                    return ImageSetOrientation.Unknown;
            }
        }

        /// <summary>
        /// The orientation of the image set at the given index of ImageSetList.
        /// </summary>
        protected ImageSetOrientation GetOrientation(int index)
        {
            return GetOrientation(index, null, true);
        }

        /// <summary>
        /// The orientation an image set was acquired in, from its rotation and the rotation ranges
        /// of the settings. With fromImageSetList the set at index of ImageSetList is taken,
        /// otherwise the given set. A rotation in both ranges counts as frontal.
        /// </summary>
        protected ImageSetOrientation GetOrientation(int index, IImageSet imageSet, bool fromImageSetList)
        {
            var set = fromImageSetList ? ImageSetList[index] : imageSet;
            if (set == null)
            {
                return ImageSetOrientation.Unknown;
            }
            if (IsFrontal(set))
            {
                return ImageSetOrientation.Frontal;
            }
            return IsLateral(set) ? ImageSetOrientation.Lateral : ImageSetOrientation.Unknown;
        }

        /// <summary>
        /// The other phase of the same plane: ED for ES and ES for ED.
        /// </summary>
        protected ProjectionType GetOtherPhaseInSamePlane(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return ProjectionType.FrontalEs;
                case ProjectionType.FrontalEs: return ProjectionType.FrontalEd;
                case ProjectionType.LateralEd: return ProjectionType.LateralEs;
                case ProjectionType.LateralEs: return ProjectionType.LateralEd;
                default: return ProjectionType.Unknown;
            }
        }

        /// <summary>
        /// The same phase in the other plane: frontal ED for lateral ED and so on.
        /// </summary>
        protected ProjectionType GetOtherOrientationProjection(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return ProjectionType.LateralEd;
                case ProjectionType.FrontalEs: return ProjectionType.LateralEs;
                case ProjectionType.LateralEd: return ProjectionType.FrontalEd;
                case ProjectionType.LateralEs: return ProjectionType.FrontalEs;
                default: return ProjectionType.Unknown;
            }
        }

        /// <summary>
        /// The projection whose viewport this is; Unknown for null or a viewport of no projection.
        /// </summary>
        protected ProjectionType GetProjectionType(ViewportViewModel viewport)
        {
            return viewport == null
                ? ProjectionType.Unknown
                : GetProjectionTypes(ImageSetOrientation.Both).FirstOrDefault(p => GetViewport(p) == viewport);
        }

        /// <summary>
        /// The projection whose define edit this is; Unknown for null or a result define edit.
        /// </summary>
        protected ProjectionType GetProjectionType(VentricleAnalysisDefineEdit defineEdit)
        {
            return defineEdit == null
                ? ProjectionType.Unknown
                : GetProjectionTypes(ImageSetOrientation.Both).FirstOrDefault(p => GetDefineEdit(p) == defineEdit);
        }

        /// <summary>
        /// Every projection that shows the image set, in the order FrontalEd, FrontalEs, LateralEd,
        /// LateralEs; empty when it is shown nowhere.
        /// </summary>
        protected IList<ProjectionType> GetProjectionType(IImageSet imageSet)
        {
            return GetProjectionTypes(ImageSetOrientation.Both)
                .Where(p => imageSet != null && GetImageSet(p) == imageSet)
                .ToList();
        }

        #endregion Methods - Projections

        #region Methods - Per projection

        protected XRayViewportViewModel GetViewport(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return VentricleFrontalEDViewportViewModel as XRayViewportViewModel;
                case ProjectionType.FrontalEs: return VentricleFrontalESViewportViewModel as XRayViewportViewModel;
                case ProjectionType.LateralEd: return VentricleLateralEDViewportViewModel as XRayViewportViewModel;
                case ProjectionType.LateralEs: return VentricleLateralESViewportViewModel as XRayViewportViewModel;
                default: return null;
            }
        }

        protected XvaViewingViewModel GetViewingViewModel(ProjectionType type)
        {
            if (VentricleImageAreaControl == null)
            {
                return null;
            }
            switch (type)
            {
                case ProjectionType.FrontalEd: return VentricleImageAreaControl.FrontalEDViewingViewModel;
                case ProjectionType.FrontalEs: return VentricleImageAreaControl.FrontalESViewingViewModel;
                case ProjectionType.LateralEd: return VentricleImageAreaControl.LateralEDViewingViewModel;
                case ProjectionType.LateralEs: return VentricleImageAreaControl.LateralESViewingViewModel;
                default: return null;
            }
        }

        protected VentricleAnalysisDefineEdit GetDefineEdit(ProjectionType type)
        {
            return VentricleImageAreaControl != null ? VentricleImageAreaControl.GetDefineEdit(type) : null;
        }

        protected IImageSet GetImageSet(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return FrontalEdImageSet;
                case ProjectionType.FrontalEs: return FrontalEsImageSet;
                case ProjectionType.LateralEd: return LateralEdImageSet;
                case ProjectionType.LateralEs: return LateralEsImageSet;
                default: return null;
            }
        }

        private void SetImageSet(ProjectionType type, IImageSet imageSet)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: FrontalEdImageSet = imageSet; break;
                case ProjectionType.FrontalEs: FrontalEsImageSet = imageSet; break;
                case ProjectionType.LateralEd: LateralEdImageSet = imageSet; break;
                case ProjectionType.LateralEs: LateralEsImageSet = imageSet; break;
            }
        }

        /// <summary>
        /// The data the session holds for the projection; null while there is no session.
        /// </summary>
        protected ImageSetData GetImageSetData(ProjectionType type)
        {
            return XvaSession != null ? XvaSession.GetImageSetData(type) : null;
        }

        /// <summary>
        /// Exchanges the session data of two projections, so it follows their swapped image sets.
        /// </summary>
        private void SwitchImageSetData(ProjectionType first, ProjectionType second)
        {
            var firstData = GetImageSetData(first);
            XvaSession.SetProjectionData(first, GetImageSetData(second));
            XvaSession.SetProjectionData(second, firstData);
        }

        /// <summary>
        /// The 1-based frame that holds the contour of the projection; -1 for no projection.
        /// </summary>
        private int GetFrameWithContour(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return m_FrontalEdFrameWithContour;
                case ProjectionType.FrontalEs: return m_FrontalEsFrameWithContour;
                case ProjectionType.LateralEd: return m_LateralEdFrameWithContour;
                case ProjectionType.LateralEs: return m_LateralEsFrameWithContour;
                default: return -1;
            }
        }

        private void SetFrameWithContour(ProjectionType type, int frame)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: m_FrontalEdFrameWithContour = frame; break;
                case ProjectionType.FrontalEs: m_FrontalEsFrameWithContour = frame; break;
                case ProjectionType.LateralEd: m_LateralEdFrameWithContour = frame; break;
                case ProjectionType.LateralEs: m_LateralEsFrameWithContour = frame; break;
            }
        }

        /// <summary>
        /// Whether the image set of the projection has been bound to its viewport.
        /// </summary>
        private bool GetInitialized(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return m_FrontalEdInitialized;
                case ProjectionType.FrontalEs: return m_FrontalEsInitialized;
                case ProjectionType.LateralEd: return m_LateralEdInitialized;
                case ProjectionType.LateralEs: return m_LateralEsInitialized;
                default: return false;
            }
        }

        private void SetInitialized(ProjectionType type, bool initialized)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: m_FrontalEdInitialized = initialized; break;
                case ProjectionType.FrontalEs: m_FrontalEsInitialized = initialized; break;
                case ProjectionType.LateralEd: m_LateralEdInitialized = initialized; break;
                case ProjectionType.LateralEs: m_LateralEsInitialized = initialized; break;
            }
        }

        #endregion Methods - Per projection

        #region Methods - Maximization

        /// <summary>
        /// The full screen state the image area keeps for the projection, which a new viewport of
        /// the projection takes over.
        /// </summary>
        private FullscreenState GetFullscreenState(ProjectionType type)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: return VentricleImageAreaControl.FrontalEdFullScreenState;
                case ProjectionType.FrontalEs: return VentricleImageAreaControl.FrontalEsFullScreenState;
                case ProjectionType.LateralEd: return VentricleImageAreaControl.LateralEdFullScreenState;
                case ProjectionType.LateralEs: return VentricleImageAreaControl.LateralEsFullScreenState;
                default: return FullscreenState.Normal;
            }
        }

        private void SetFullscreenState(ProjectionType type, FullscreenState state)
        {
            switch (type)
            {
                case ProjectionType.FrontalEd: VentricleImageAreaControl.FrontalEdFullScreenState = state; break;
                case ProjectionType.FrontalEs: VentricleImageAreaControl.FrontalEsFullScreenState = state; break;
                case ProjectionType.LateralEd: VentricleImageAreaControl.LateralEdFullScreenState = state; break;
                case ProjectionType.LateralEs: VentricleImageAreaControl.LateralEsFullScreenState = state; break;
            }
        }

        /// <summary>
        /// Whether the viewport of the projection is out of the normal overview; Unknown asks
        /// whether any of the four is.
        /// </summary>
        private bool IsViewportMaximized(ProjectionType type = ProjectionType.Unknown)
        {
            if (type == ProjectionType.Unknown)
            {
                return GetMaximizedViewports().Any();
            }
            var viewport = GetViewport(type);
            return viewport != null && viewport.FullScreenState != FullscreenState.Normal;
        }

        private List<ProjectionType> GetMaximizedViewports()
        {
            return GetProjectionTypes(ImageSetOrientation.Both).Where(p => IsViewportMaximized(p)).ToList();
        }

        /// <summary>
        /// Puts the viewport of the projection in the given state; Unknown does so for all four.
        /// </summary>
        private void SetViewportMaximizationState(ProjectionType type, FullscreenState state)
        {
            var projections = type == ProjectionType.Unknown ? GetProjectionTypes(ImageSetOrientation.Both) : new[] { type };
            foreach (var projection in projections)
            {
                var viewport = GetViewport(projection);
                if (viewport != null && viewport.FullScreenState != state)
                {
                    viewport.FullScreenState = state;
                }
            }
        }

        #endregion Methods - Maximization
    }
}
