/*
 * Places incoming X-ray image sets into the frontal and lateral ED/ES projection slots of the
 * ventricle analysis, and keeps session state in step with the workflow control. SetImages is the
 * entry point. It drops sets whose frames cannot be marked and sets that are rotation or
 * angulation angio runs. It then hands one, two or more remaining sets to AddSingleImageFrame,
 * AddDoubleImageFrame or AddMultipleImageFrames, which decide which projections each set fills.
 * After placement, integrity checks raise warnings for absent patient values and for ED/ES pairs
 * whose geometry differs, and AddSingleImageFrame and AddDoubleImageFrame stop a placement
 * whenever the shared m_SetImageSets flag is false right after ConfirmSetImageSet.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.XRayImageSet;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region WorkFlowControl PropertyChanged
        /// <summary>
        /// Mirrors each of the four contour-availability flags into the matching session projection
        /// data, and remembers or clears the frame that holds the contour. A change of detection
        /// type is forwarded to WorkflowDetectionTypeChange. Names not listed in the switch only
        /// reach the report check at the end.
        /// </summary>
        protected void WorkFlowControlOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(WorkFlowControl.IsFrontalEDContourAvailable):
                    {
                        // The session flag is copied first, and the branch below reads it back, so
                        // both always agree after this case.
                        XvaSession.FrontalEdData.CountourAvailable = WorkFlowControl.IsFrontalEDContourAvailable;
                        if (!XvaSession.FrontalEdData.CountourAvailable)
                        {
                            // Turning availability off drops both the session's frame number and
                            // the remembered field to 0. A later switch back on restores whatever
                            // the field holds at that time, which is 0 unless it has been set
                            // again in between.
                            XvaSession.FrontalEdData.ContourFrameNumber = 0;
                            m_FrontalEdFrameWithContour = 0;
                        }
                        else
                        {
                            // Restores the contour frame last stored in the field, so toggling
                            // availability on brings the previous frame back into the session.
                            XvaSession.FrontalEdData.ContourFrameNumber = m_FrontalEdFrameWithContour;
                        }
                        break;
                    }
                // The frontal ES, lateral ED and lateral ES cases follow the frontal ED pattern,
                // each with its own session data and remembered frame field.
                case nameof(WorkFlowControl.IsFrontalESContourAvailable):
                    {
                        XvaSession.FrontalEsData.CountourAvailable = WorkFlowControl.IsFrontalESContourAvailable;
                        if (!XvaSession.FrontalEsData.CountourAvailable)
                        {
                            XvaSession.FrontalEsData.ContourFrameNumber = 0;
                            m_FrontalEsFrameWithContour = 0;
                        }
                        else
                        {
                            XvaSession.FrontalEsData.ContourFrameNumber = m_FrontalEsFrameWithContour;
                        }
                        break;
                    }
                case nameof(WorkFlowControl.IsLateralEDContourAvailable):
                    {
                        XvaSession.LateralEdData.CountourAvailable = WorkFlowControl.IsLateralEDContourAvailable;
                        if (!XvaSession.LateralEdData.CountourAvailable)
                        {
                            XvaSession.LateralEdData.ContourFrameNumber = 0;
                            m_LateralEdFrameWithContour = 0;
                        }
                        else
                        {
                            XvaSession.LateralEdData.ContourFrameNumber = m_LateralEdFrameWithContour;
                        }
                        break;
                    }
                case nameof(WorkFlowControl.IsLateralESContourAvailable):
                    {
                        XvaSession.LateralEsData.CountourAvailable = WorkFlowControl.IsLateralESContourAvailable;
                        if (!XvaSession.LateralEsData.CountourAvailable)
                        {
                            XvaSession.LateralEsData.ContourFrameNumber = 0;
                            m_LateralEsFrameWithContour = 0;
                        }
                        else
                        {
                            XvaSession.LateralEsData.ContourFrameNumber = m_LateralEsFrameWithContour;
                        }
                        break;
                    }
                case nameof(WorkFlowControl.SelectedVentricleDetectionType):
                    {
                        WorkflowDetectionTypeChange();
                        break;
                    }
            }

            // Runs after every property change, whichever name it carries. Result report pages are
            // removed whenever either frontal contour is unavailable, even when the change that
            // triggered the event has nothing to do with contours.
            if (!WorkFlowControl.IsFrontalEDContourAvailable || !WorkFlowControl.IsFrontalESContourAvailable)
            {
                RemoveResultReportPages();
            }
        }

        private bool ShouldRedetect(ProjectionType type)
        {
            // No redetection happens while a plane contour is already being redetected, or when
            // this projection's detection type is anything other than Auto. The indexer requires
            // the projection to be a key of m_DetectionTypes.
            return !m_RedetectingPlaneContour &&
                   m_DetectionTypes[type] == VentricleDetectionType.Auto;
        }
        #endregion

        #region Set Image Set methods
        /// <summary>
        /// Replaces the list when newImageSets is given, filters it, then places the surviving sets
        /// into projection slots. projectionType only matters when exactly one set survives; it is
        /// then passed to AddSingleImageFrame to force the target projection instead of deriving it
        /// from the orientation.
        /// </summary>
        private void SetImages(IEnumerable<IImageSet> newImageSets = null,
            ProjectionType projectionType = ProjectionType.Unknown)
        {
            // Collects message ids from FrameMarkable. The reference is passed by ref and replaced
            // wholesale by an exception's list, so after the loop it holds the messages of the
            // last set whose check threw.
            var messageIds = new List<string>();

            // Cleared before any placement; CheckImageSetsIntegrity only runs its patient-data
            // checks when this flag has been set again during placement.
            m_FrontalEdChanged = false;

            // Set before placement starts. The placement methods test it right after their
            // ConfirmSetImageSet calls and stop placing when it is false.
            m_SetImageSets = true;

            m_MessageHelper.ClearAllMessages();
            if (newImageSets != null)
            {
                // A null argument keeps and re-places the current list. A non-null argument, even
                // an empty one, clears the list first.
                ImageSetList.Clear();
                foreach (var imageSet in newImageSets)
                {
                    ImageSetList.Add(imageSet);
                }
            }

            var badFrameMarkingImageSet = false;
            var angioRotatedImageSet = false;

            // Iterates from the end so RemoveAt never shifts the indices still to be visited. Each
            // entry is cast to XRayImageSet, so any other IImageSet implementation throws
            // InvalidCastException here.
            for (var i = ImageSetList.Count - 1; i >= 0; i--)
            {
                var xRayImageSet = (XRayImageSet)ImageSetList[i];
                // The frame check comes first, so a set that fails it and is also an angio run is
                // counted only as a bad-frame set.
                if (!FrameMarkable(xRayImageSet, ref messageIds))
                {
                    badFrameMarkingImageSet = true;
                    ImageSetList.RemoveAt(i);
                }
                else if (xRayImageSet.GeneralImageInfo is IXRayGeneralImageInfo
                         {
                             IsRotationAngio: true
                         } ||
                         xRayImageSet.GeneralImageInfo is IXRayGeneralImageInfo
                         {
                             IsAngulationAngio: true
                         })
                {
                    // The pattern matches only when GeneralImageInfo is an IXRayGeneralImageInfo
                    // with either angio flag set; sets with other info types pass this filter.
                    angioRotatedImageSet = true;
                    ImageSetList.RemoveAt(i);
                }
            }

            // if all of the image sets are removed, recreate the image set list and show a message to the user.
            if (ImageSetList.Count == 0)
            {
                // Messages are raised only on this path. When at least one set survives the
                // filter, the removed sets are dropped without any message.
                RecreateImageSetList();
                if (badFrameMarkingImageSet)
                {
                    // Each id from the last failing frame check is raised as its own exception
                    // through the shared handler.
                    foreach (var messageId in messageIds)
                    {
                        AnalysisModuleExceptionHandler<XvaBaseViewModel>.HandleException(
                            new AnalysisModuleException(messageId), Resources.MARK_FRAME, MessageUtils.Instance,
                            XvaSession.LogHelper.Examination, XvaSession.LogHelper.ModuleName);
                    }
                }
                if (angioRotatedImageSet)
                {
                    AnalysisModuleExceptionHandler<XvaBaseViewModel>.HandleException(
                        new AnalysisModuleException(Resources.ERROR_ANGIO_NOT_ALLOWED), Resources.MARK_FRAME,
                        MessageUtils.Instance, XvaSession.LogHelper.Examination, XvaSession.LogHelper.ModuleName);
                }

                // Checked again because RecreateImageSetList runs first; the analysis is closed
                // only if the list is still empty after it.
                if (ImageSetList.Count == 0)
                {
                    CloseAnalysis();
                }
            }
            else
            {
                // The surviving count chooses the placement method. Example: two sets go to
                // AddDoubleImageFrame with the orientations of index 0 and index 1, while five
                // sets go to AddMultipleImageFrames, which works out orientations itself.
                var firstOrientation = GetOrientation(0, null, true);
                if (ImageSetList.Count == 1)
                {
                    AddSingleImageFrame(0, firstOrientation, projectionType);
                }
                else if (ImageSetList.Count == 2)
                {
                    AddDoubleImageFrame(0, 1, firstOrientation, GetOrientation(1, null, true));
                }
                else if (ImageSetList.Count > 2)
                {
                    AddMultipleImageFrames();
                }
                // CheckImageSetsIntegrity reads slot properties such as FrontalEdImageSet, so it
                // must run after placement and after the list has been rebuilt.
                RecreateImageSetList();
                CheckImageSetsIntegrity();
                XvaSession.SetResults(false, false);
                var imageSet = ImageSetList.First();
                // Analysis info is initialised only when the first set differs from the one
                // initialised last, so re-placing the same leading set does not reinitialise the
                // session.
                if (m_InitializedImageSetId != imageSet.ImageSetID)
                {
                    XvaSession.InitializeAnalysisInfo(imageSet);
                    m_InitializedImageSetId = imageSet.ImageSetID;
                }
            }
            // Runs on both paths, including after CloseAnalysis on an empty list.
            VentricleImageAreaControl.UpdateCalStateInfoViewportStateInfo();
        }

        /// <summary>
        /// Check whether imageSet frames are markable
        /// </summary>
        /// <param name="imageSet">image sets</param>
        /// <param name="messageIds">message Ids of exceptions on undetected markable image</param>
        /// <returns>bool</returns>
        private bool FrameMarkable(IImageSet imageSet, ref List<string> messageIds)
        {
            // A null set, null frames or an empty frame list fail at once. SetImages then removes
            // the set as a bad-frame set without adding any message id.
            if (imageSet?.Frames == null || !imageSet.Frames.Any())
            {
                return false;
            }

            bool result;

            try
            {
                // A fixed calibration of 0.2 on both axes is built only for this markability test.
                var calibration = new Calibration
                {
                    VerticalCF = 0.2d,
                    HorizontalCF = 0.2d
                };
                // With two or more frames, frames 0 and 1 are tested as an ED/ES pair and later
                // frames are not passed. Both branches use frontal projections, whatever the set's
                // real orientation.
                if (imageSet.Frames.Count > 1)
                {
                    var framesDic = new Dictionary<ProjectionType, IImageFrame>
                    {
                        { ProjectionType.FrontalEd, imageSet.Frames[0]},
                        { ProjectionType.FrontalEs, imageSet.Frames[1]}
                    };
                    result = XvaSession.AreFramesMarkable(framesDic, calibration);
                }
                else
                {
                    result = XvaSession.IsFrameMarkable(imageSet.Frames[0], ProjectionType.FrontalEd, calibration);
                }
            }
            catch (AnalysisModuleException ex)
            {
                // The exception's messages replace the caller's list. The result depends on
                // ContainsErrors, so an exception carrying only non-error messages still reports
                // the set as markable and it is kept. Exceptions of other types are not caught
                // here and propagate out of SetImages.
                messageIds = ex.Messages;
                result = !ex.ContainsErrors;
            }

            return result;
        }

        /// <summary>
        /// Adds a single image frame to analysis.
        /// </summary>
        /// <param name="index">Index of the image set</param>
        /// <param name="orientation">Frontal or Lateral image</param>
        protected void AddSingleImageFrame(int index, ImageSetOrientation orientation,
            ProjectionType projectionType = ProjectionType.Unknown)
        {
            // A multiframe set fills both ED and ES of one plane from the same set, while a
            // single-frame set fills exactly one projection. The orientation argument only matters
            // when projectionType is Unknown; otherwise the plane comes from the projection.
            var imageSet = ImageSetList[index];

            // If it is a multiframe
            if (MultiFrame(index))
            {
                if (projectionType == ProjectionType.Unknown)
                {
                    // Frontal ED just check for ED
                    if (orientation == ImageSetOrientation.Frontal || orientation == ImageSetOrientation.Unknown)
                    {
                        // Unknown orientation is treated as frontal. Both slots are confirmed
                        // before anything is placed, and if m_SetImageSets is false afterwards,
                        // neither slot is touched.
                        ConfirmSetImageSet(ProjectionType.FrontalEd);
                        ConfirmSetImageSet(ProjectionType.FrontalEs);

                        if (!m_SetImageSets)
                        {
                            return;
                        }

                        //If the image set cannot be moved from a back tab add normally otherwise go to the hidden tab.
                        if (!MoveImageSet(imageSet, new List<ProjectionType> { ProjectionType.FrontalEd, ProjectionType.FrontalEs }))
                        {
                            // SetupImageSet runs only when MoveImageSet returns false, with false
                            // as its third argument for both slots of a multiframe set.
                            SetupImageSet(ProjectionType.FrontalEd, imageSet, false);
                            SetupImageSet(ProjectionType.FrontalEs, imageSet, false);
                        }
                        // FrontalEd is queued for selection whether the set was moved or set up.
                        m_ViewportToSelect.Add(ProjectionType.FrontalEd);

                        // Automatic ED/ES frame detection is skipped while the set is still
                        // loading.
                        if (!imageSet.IsLoading)
                        {
                            DetermineAutoEdEsFrames(imageSet);
                        }
                    }
                    else
                    {
                        // Without lateral availability, a lateral multiframe set is not placed at
                        // all, and no message is raised here.
                        if (!IsLateralAvailable)
                        {
                            return;
                        }
                        // Lateral ED just ED
                        ConfirmSetImageSet(ProjectionType.LateralEd);
                        ConfirmSetImageSet(ProjectionType.LateralEs);

                        if (!m_SetImageSets)
                        {
                            return;
                        }

                        //If the image set cannot be moved from a back tab add normally.
                        if (!MoveImageSet(imageSet, new List<ProjectionType> { ProjectionType.LateralEd, ProjectionType.LateralEs }))
                        {
                            SetupImageSet(ProjectionType.LateralEd, imageSet, false);
                            SetupImageSet(ProjectionType.LateralEs, imageSet, false);
                        }
                        m_ViewportToSelect.Add(ProjectionType.LateralEd);

                        if (!imageSet.IsLoading)
                        {
                            DetermineAutoEdEsFrames(imageSet, ImageSetOrientation.Lateral);
                        }

                    }
                }
                else
                {
                    // The plane comes from projectionType rather than the orientation argument, so
                    // a request for FrontalEs still places a multiframe set into both FrontalEd
                    // and FrontalEs.
                    var projectionOrientation = GetOrientation(projectionType);
                    // The requested projection is queued for selection, and its current viewport,
                    // when one exists, is deselected before the set is placed.
                    m_ViewportToSelect.Add(projectionType);
                    var targetViewport = GetViewport(projectionType);
                    if (targetViewport != null)
                    {
                        targetViewport.IsSelected = false;
                    }


                    // Frontal ED just check for ED
                    if (projectionOrientation == ImageSetOrientation.Frontal || projectionOrientation == ImageSetOrientation.Unknown)
                    {
                        ConfirmSetImageSet(ProjectionType.FrontalEd);
                        ConfirmSetImageSet(ProjectionType.FrontalEs);

                        if (!m_SetImageSets)
                        {
                            return;
                        }
                        //If the image set cannot be moved from a back tab add normally otherwise go to the hidden tab.
                        if (!MoveImageSet(imageSet, new List<ProjectionType> { ProjectionType.FrontalEd, ProjectionType.FrontalEs }, false))
                        {
                            SetupImageSet(ProjectionType.FrontalEd, imageSet, false);
                            SetupImageSet(ProjectionType.FrontalEs, imageSet, false);
                        }

                        if (!imageSet.IsLoading)
                        {
                            DetermineAutoEdEsFrames(imageSet);
                        }
                    }
                    else
                    {
                        // Lateral ED just ED
                        ConfirmSetImageSet(ProjectionType.LateralEd);
                        ConfirmSetImageSet(ProjectionType.LateralEs);

                        if (!m_SetImageSets)
                        {
                            return;
                        }

                        //If the image set cannot be moved from a back tab add normally.
                        if (!MoveImageSet(imageSet, new List<ProjectionType> { ProjectionType.LateralEd, ProjectionType.LateralEs }, false))
                        {
                            SetupImageSet(ProjectionType.LateralEd, imageSet, false);
                            SetupImageSet(ProjectionType.LateralEs, imageSet, false);
                        }

                        if (!imageSet.IsLoading)
                        {
                            DetermineAutoEdEsFrames(imageSet, ImageSetOrientation.Lateral);
                        }
                    }
                }
            }
            else
            {
                // Single-frame sets: an explicit projection fills only that slot, otherwise the
                // orientation picks the ED slot of a plane.
                if (projectionType != ProjectionType.Unknown)
                {
                    // Only the requested projection is confirmed and filled. Example:
                    // AddDoubleImageFrame passing FrontalEs for the second of two compatible
                    // frontal sets puts that set into the ES slot alone.
                    ConfirmSetImageSet(projectionType);

                    if (!m_SetImageSets)
                    {
                        return;
                    }

                    //If the image set cannot be moved from a back tab add normally.
                    if (!MoveImageSet(imageSet, new List<ProjectionType> { projectionType }))
                    {
                        SetupImageSet(projectionType, imageSet);
                        // Selection is queued only when the set was set up, not when MoveImageSet
                        // handled it.
                        m_ViewportToSelect.Add(projectionType);
                        // select added viewport after the session has been refreshed
                    }
                }
                else
                {
                    // Frontal
                    if (orientation == ImageSetOrientation.Frontal || orientation == ImageSetOrientation.Unknown)
                    {
                        // Unknown orientation defaults to FrontalEd, so without an explicit
                        // projection a single-frame set never lands in an ES slot from this
                        // method.
                        ConfirmSetImageSet(ProjectionType.FrontalEd);

                        if (!m_SetImageSets)
                        {
                            return;
                        }

                        //If the image set cannot be moved from a back tab add normally.
                        if (!MoveImageSet(imageSet, new List<ProjectionType> { ProjectionType.FrontalEd }))
                        {
                            SetupImageSet(ProjectionType.FrontalEd, imageSet);
                        }
                    }
                    else
                    {
                        // Any orientation other than Frontal or Unknown takes the LateralEd slot.
                        ConfirmSetImageSet(ProjectionType.LateralEd);

                        if (!m_SetImageSets)
                        {
                            return;
                        }

                        //If the image set cannot be moved from a back tab add normally.
                        if (!MoveImageSet(imageSet, new List<ProjectionType> { ProjectionType.LateralEd }))
                        {
                            SetupImageSet(ProjectionType.LateralEd, imageSet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handle the double image set case (2 single frame image sets) for frontal and lateral.
        /// </summary>
        /// <param name="index1">First Index</param>
        /// <param name="index2">Second Index</param>
        protected void AddDoubleImageFrame(int index1, int index2, ImageSetOrientation firstOrientation, ImageSetOrientation secondOrientation)
        {
            // If they are both frontal or both lateral and one of them is a multiframe
            if ((firstOrientation == secondOrientation && firstOrientation != ImageSetOrientation.Unknown && (MultiFrame(index1) || MultiFrame(index2)))
                || (MultiFrame(index1) && !IsLateralAvailable))
            {
                // Only the first set is placed, with its orientation looked up again through
                // GetOrientation(index1), and the second is ignored. Example: two frontal sets,
                // index1 with 40 frames and index2 with one, put index1 into both FrontalEd and
                // FrontalEs. This also fires when index1 is multiframe and lateral is unavailable,
                // whatever index2's orientation.
                AddSingleImageFrame(index1, GetOrientation(index1));
                return;
            }

            // Reached for two single-frame sets sharing an orientation, including two Unknown
            // ones.
            if (firstOrientation == secondOrientation && !MultiFrame(index1) && !MultiFrame(index2))
            {
                if (firstOrientation == ImageSetOrientation.Frontal)
                {
                    // Both slots are confirmed before compatibility is tested, so a stop signalled
                    // through m_SetImageSets skips both sets.
                    ConfirmSetImageSet(ProjectionType.FrontalEd);
                    ConfirmSetImageSet(ProjectionType.FrontalEs);
                    if (!m_SetImageSets)
                    {
                        return;
                    }

                    // If they are compatible image sets,
                    if (!CompatibleImageSets(ImageSetList[index1], ImageSetList[index2]))
                    {
                        // Add only the first as ED
                        AddSingleImageFrame(index1, ImageSetOrientation.Frontal, ProjectionType.FrontalEd);
                    }
                    else
                    {
                        // Place one in ED and the other in ES
                        AddSingleImageFrame(index1, ImageSetOrientation.Frontal, ProjectionType.FrontalEd);
                        // The second set takes the ES slot only when CompatibleImageSets accepts
                        // the pair; otherwise it is left out and only the first is placed as ED.
                        AddSingleImageFrame(index2, ImageSetOrientation.Frontal, ProjectionType.FrontalEs);
                    }
                }
                else if (firstOrientation == ImageSetOrientation.Lateral)
                {
                    ConfirmSetImageSet(ProjectionType.LateralEd);
                    ConfirmSetImageSet(ProjectionType.LateralEs);

                    if (!m_SetImageSets)
                    {
                        return;
                    }

                    // If they are compatible image sets,
                    if (!CompatibleImageSets(ImageSetList[index1], ImageSetList[index2]))
                    {
                        // Add only the first as Lateralzero
                        AddSingleImageFrame(index1, ImageSetOrientation.Lateral, ProjectionType.LateralEd);
                    }
                    else
                    {
                        // Place one in Lateralzero and the other in Lateralninety
                        AddSingleImageFrame(index1, ImageSetOrientation.Lateral, ProjectionType.LateralEd);
                        // Lateral pairs follow the frontal rule with the LateralEd and LateralEs
                        // slots.
                        AddSingleImageFrame(index2, ImageSetOrientation.Lateral, ProjectionType.LateralEs);
                    }
                }
                else
                {
                    // Both are unknown, place one as frontal and the other as lateral if lateral is available
                    if (IsLateralAvailable)
                    {
                        // Equal orientations that are neither Frontal nor Lateral land here. With
                        // lateral available, the sets are split across planes. Otherwise the
                        // method calls itself with Frontal for both, re-entering the frontal
                        // branch above. That single recursion ends because the orientation is no
                        // longer Unknown.
                        AddSingleImageFrame(index1, ImageSetOrientation.Frontal);
                        AddSingleImageFrame(index2, ImageSetOrientation.Lateral);
                    }
                    else
                    {
                        // If lateral isn't available place one as Edframe and the other as Esframe
                        AddDoubleImageFrame(index1, index2, ImageSetOrientation.Frontal, ImageSetOrientation.Frontal);
                    }
                }
            }
            // One orientation is unknown, the other is known
            else if ((firstOrientation == ImageSetOrientation.Unknown && secondOrientation != ImageSetOrientation.Unknown) ||
                     (firstOrientation != ImageSetOrientation.Unknown && secondOrientation == ImageSetOrientation.Unknown))
            {
                // Exactly one orientation is Unknown here. When lateral is available, both
                // projections stay Unknown, so AddSingleImageFrame picks slots from the
                // orientations worked out below.
                var firstProjection = ProjectionType.Unknown;
                var secondProjection = ProjectionType.Unknown;
                if (firstOrientation == ImageSetOrientation.Unknown)
                {
                    if (IsLateralAvailable)
                    {
                        // The unknown set gets the opposite plane of the known one: a Frontal
                        // partner makes it Lateral, any other known value makes it Frontal.
                        firstOrientation = secondOrientation == ImageSetOrientation.Frontal ? ImageSetOrientation.Lateral : ImageSetOrientation.Frontal;
                    }
                    else
                    {
                        // Without lateral, both sets are forced into the frontal ED/ES pair in
                        // list order, whatever the known orientation. Example: two single-frame
                        // sets, first Lateral and second Unknown, give index1 in FrontalEd and
                        // index2 in FrontalEs.
                        firstProjection = ProjectionType.FrontalEd;
                        secondProjection = ProjectionType.FrontalEs;
                    }
                }
                else
                {
                    if (IsLateralAvailable)
                    {
                        secondOrientation = firstOrientation == ImageSetOrientation.Frontal ? ImageSetOrientation.Lateral : ImageSetOrientation.Frontal;
                    }
                    else
                    {
                        firstProjection = ProjectionType.FrontalEd;
                        secondProjection = ProjectionType.FrontalEs;
                    }
                }

                AddSingleImageFrame(index1, firstOrientation, firstProjection);
                AddSingleImageFrame(index2, secondOrientation, secondProjection);
            }
            // Both are unknown, Place one in Frontal, the other in Lateral.
            else if (firstOrientation == ImageSetOrientation.Unknown &&
                     secondOrientation == ImageSetOrientation.Unknown)
            {
                // Reached when both orientations are Unknown and at least one set is multiframe,
                // because the all-single-frame case is handled earlier. index1 is placed as
                // frontal and index2 as lateral.
                AddSingleImageFrame(index1, ImageSetOrientation.Frontal);
                AddSingleImageFrame(index2, ImageSetOrientation.Lateral);
            }
            else
            {
                // Two different known orientations, such as Frontal and Lateral, each go to their
                // own plane with no forced projection.
                AddSingleImageFrame(index1, firstOrientation);
                AddSingleImageFrame(index2, secondOrientation);
            }
        }

        /// <summary>
        /// Handles the case of n image sets passed in, but only taking two of the image sets in. 
        /// </summary>
        protected void AddMultipleImageFrames()
        {
            // Slots are filled directly through SetupImageSet, without ConfirmSetImageSet,
            // MoveImageSet or an IsLateralAvailable check. The four flags record which slots are
            // already taken.
            var hasFrontalEd = false;
            var hasFrontalEs = false;
            var hasLateralEd = false;
            var hasLateralEs = false;
            // Indices deferred to the second pass: Unknown orientations plus sets whose plane
            // already has both slots filled.
            var remainingList = new List<int>();
            // image sets with an unknown orientation are placed after the others
            for (var i = 0; i < ImageSetList.Count; i++)
            {
                var orientation = GetOrientation(i);
                if (orientation == ImageSetOrientation.Unknown)
                {
                    remainingList.Add(i);
                }
                else if (orientation == ImageSetOrientation.Frontal)
                {
                    if (!hasFrontalEd)
                    {
                        // A multiframe set fills both slots only when it is the first set of its
                        // plane. A multiframe set arriving after a single-frame ED set takes the
                        // ES slot alone.
                        if (MultiFrame(i))
                        {
                            SetupImageSet(ProjectionType.FrontalEd, ImageSetList[i]);
                            SetupImageSet(ProjectionType.FrontalEs, ImageSetList[i]);
                            hasFrontalEd = true;
                            hasFrontalEs = true;
                        }
                        else
                        {
                            SetupImageSet(ProjectionType.FrontalEd, ImageSetList[i]);
                            hasFrontalEd = true;
                        }
                    }
                    else if (!hasFrontalEs)
                    {
                        SetupImageSet(ProjectionType.FrontalEs, ImageSetList[i]);
                        hasFrontalEs = true;
                    }
                    else
                    {
                        // A third frontal set is deferred and may still fill a free lateral slot
                        // in the second pass.
                        remainingList.Add(i);
                    }
                }
                else
                {
                    // lateral
                    if (!hasLateralEd)
                    {
                        if (MultiFrame(i))
                        {
                            SetupImageSet(ProjectionType.LateralEd, ImageSetList[i]);
                            SetupImageSet(ProjectionType.LateralEs, ImageSetList[i]);
                            hasLateralEd = true;
                            hasLateralEs = true;
                        }
                        else
                        {
                            SetupImageSet(ProjectionType.LateralEd, ImageSetList[i]);
                            hasLateralEd = true;
                        }
                    }
                    else if (!hasLateralEs)
                    {
                        SetupImageSet(ProjectionType.LateralEs, ImageSetList[i]);
                        hasLateralEs = true;
                    }
                    else
                    {
                        remainingList.Add(i);
                    }
                }
            }
            // Deferred sets fill free slots in the fixed order FrontalEd, FrontalEs, LateralEd,
            // LateralEs, and anything left once all four are taken is ignored. Example: [Lateral
            // single, Frontal multiframe, Unknown, Frontal single] gives LateralEd=0 and
            // FrontalEd/Es=1 in the first pass; then index 2 fills LateralEs and index 3 is
            // dropped.
            foreach (var i in remainingList)
            {
                if (!hasFrontalEd)
                {
                    if (MultiFrame(i))
                    {
                        SetupImageSet(ProjectionType.FrontalEd, ImageSetList[i]);
                        SetupImageSet(ProjectionType.FrontalEs, ImageSetList[i]);
                        hasFrontalEd = true;
                        hasFrontalEs = true;
                    }
                    else
                    {
                        SetupImageSet(ProjectionType.FrontalEd, ImageSetList[i]);
                        hasFrontalEd = true;
                    }
                }
                else if (!hasFrontalEs)
                {
                    SetupImageSet(ProjectionType.FrontalEs, ImageSetList[i]);
                    hasFrontalEs = true;
                }
                else if (!hasLateralEd)
                {
                    if (MultiFrame(i))
                    {
                        SetupImageSet(ProjectionType.LateralEd, ImageSetList[i]);
                        SetupImageSet(ProjectionType.LateralEs, ImageSetList[i]);
                        hasLateralEd = true;
                        hasLateralEs = true;
                    }
                    else
                    {
                        SetupImageSet(ProjectionType.LateralEd, ImageSetList[i]);
                        hasLateralEd = true;
                    }
                }
                else if (!hasLateralEs)
                {
                    SetupImageSet(ProjectionType.LateralEs, ImageSetList[i]);
                    hasLateralEs = true;
                }
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// If the image set is a lateral image.
        /// </summary>
        /// <param name="imageSet">imageSet to check for conditions</param>
        /// <returns>If the imageSet meets the requirements to be labeled a lateral image set</returns>
        private bool IsLateral(IImageSet imageSet)
        {
            // Returns false without settings or without a rotation value. Otherwise the rotation
            // must lie inside LateralRotationRange with both bounds included, so a value equal to
            // Maximum still counts. The cast throws InvalidCastException when GeneralImageInfo is
            // not XRayGeneralImageInfo.
            if (VentricleSettings == null)
            {
                return false;
            }
            var isLateral = false;
            if (((XRayGeneralImageInfo)imageSet.GeneralImageInfo).Rotation != null)
            {
                isLateral = ((XRayGeneralImageInfo)imageSet.GeneralImageInfo).Rotation.Value >= VentricleSettings.LateralRotationRange.Minimum &&
                           ((XRayGeneralImageInfo)imageSet.GeneralImageInfo).Rotation.Value <= VentricleSettings.LateralRotationRange.Maximum;
            }
            return isLateral;
        }

        /// <summary>
        /// If the image set is a frontal image.
        /// </summary>
        /// <param name="imageSet">imageSet to check for conditions</param>
        /// <returns>If the imageSet meets the requirements to be labeled a frontal image set</returns>
        protected bool IsFrontal(IImageSet imageSet)
        {
            // Same inclusive test against FrontalRotationRange. A rotation inside neither range
            // makes both this method and IsLateral return false.
            if (VentricleSettings == null)
            {
                return false;
            }
            var isFrontal = false;
            if (((XRayGeneralImageInfo)imageSet.GeneralImageInfo).Rotation != null)
            {
                isFrontal = ((XRayGeneralImageInfo)imageSet.GeneralImageInfo).Rotation.Value >= VentricleSettings.FrontalRotationRange.Minimum &&
                            ((XRayGeneralImageInfo)imageSet.GeneralImageInfo).Rotation.Value <= VentricleSettings.FrontalRotationRange.Maximum;
            }
            return isFrontal;
        }

        /// <summary>
        /// If the imageset at index is a multiframe.
        /// </summary>
        /// <param name="index">The index of the imageset</param>
        /// <returns>If the imageset at index is a multiframe</returns>
        protected bool MultiFrame(int index)
        {
            // Multi framed if there is more than 1 index value.
            return (ImageSetList[index].FrameCount > 1);
        }

        /// <summary>
        /// Run checks on image set integrity
        /// Methodology:
        /// 1. check the FrontalEDImageSet first for MetaDataWarning, only one image set is handled due to single patient info for both image sets
        /// 2. then get image set pair integrity info with FrontalEd/Es image set
        /// 3. if LateralAvailable, get image set pair integrity info with LateralEd/Es image set
        /// </summary>
        private void CheckImageSetsIntegrity()
        {
            // 1. check the FrontalEDImageSet first for MetaDataWarning, only one image set is handled due to single patient info for both image sets
            if (FrontalEdImageSet != null && m_FrontalEdChanged)
            {
                // SetImages clears m_FrontalEdChanged before placing sets, so these patient checks
                // run only when that flag has been set again since then. Only the frontal ED set's
                // patient data is examined.
                Guid imageSetId = FrontalEdImageSet.ImageSetID;
                // Absent patient data raises all three value warnings together. The date checks
                // are skipped on this path.
                if (FrontalEdImageSet.PatientData == null)
                {
                    HandleException(imageSetId, @"WarningNoWeightValue", nameof(CheckImageSetsIntegrity));
                    HandleException(imageSetId, @"WarningNoHeightValue", nameof(CheckImageSetsIntegrity));
                    HandleException(imageSetId, @"WarningNoHeartRateValue", nameof(CheckImageSetsIntegrity));
                }
                else
                {
                    // Zero or negative values count as absent, so a weight of 0 raises the same
                    // warning as no patient data.
                    if (FrontalEdImageSet.PatientData.Weight <= 0)
                    {
                        HandleException(imageSetId, @"WarningNoWeightValue", nameof(CheckImageSetsIntegrity));
                    }
                    if (FrontalEdImageSet.PatientData.Height <= 0)
                    {
                        HandleException(imageSetId, @"WarningNoHeightValue", nameof(CheckImageSetsIntegrity));
                    }
                    if (FrontalEdImageSet.PatientData.HeartRate <= 0)
                    {
                        HandleException(imageSetId, @"WarningNoHeartRateValue", nameof(CheckImageSetsIntegrity));
                    }
                    // Acquisition and birth date are not checked for the left ventricle analysis
                    if(!m_IsLva && FrontalEdImageSet.PatientData.AcquisitionDate == default(DateTime))
                    {
                        HandleException(imageSetId, @"NoAcquisitionDate", nameof(CheckImageSetsIntegrity)); 
                    }
                    if (!m_IsLva && FrontalEdImageSet.PatientData.BirthDate == default(DateTime))
                    {
                        HandleException(imageSetId, @"NoBirthDate", nameof(CheckImageSetsIntegrity));
                    }
                }
            }

            // 2. then get image set pair integrity info with FrontalEd/Es image set
            GetPairIntegrity(FrontalEdImageSet, FrontalEsImageSet);

            // 3. if LateralAvailable, get image set pair integrity info with LateralEd/Es image set
            if (IsLateralAvailableAndHasImages)
            {
                // Inside the lateral block, an LVA session without lateral availability gets the
                // unlicensed error, and the lateral pair is still compared afterwards.
                if (m_IsLva && !IsLateralAvailable)
                {
                    HandleException(Guid.Empty, @"ErrorBiplaneUnlicensed", nameof(CheckImageSetsIntegrity));
                }
                GetPairIntegrity(LateralEdImageSet, LateralEsImageSet);
            }
        }

        /// <summary>
        /// Compares an ED/ES pair and raises one message per mismatch under
        /// CheckImageSetsIntegrity's name. CheckImageSetsIntegrity ignores the returned flag and
        /// relies only on the raised messages.
        /// </summary>
        private bool GetPairIntegrity(IImageSet edImageSet, IImageSet esImageSet)
        {
            // A slot with no set means there is nothing to compare, so the pair passes.
            if (edImageSet == null || esImageSet == null)
            {
                return true;
            }

            // A pair with a non-X-ray set fails without raising any message.
            if (!(edImageSet is XRayImageSet) || !(esImageSet is XRayImageSet))
            {
                return false;
            }

            var hasTheSameAttributes = true;

            // 1.rotation/angulation mismatch
            if (((XRayGeneralImageInfo)edImageSet.GeneralImageInfo).Rotation != ((XRayGeneralImageInfo)esImageSet.GeneralImageInfo).Rotation)
            {
                // Rotation is nullable, so two absent rotations match, while absent versus present
                // counts as a mismatch.
                HandleException(Guid.Empty, @"ErrorRotationMismatch", nameof(CheckImageSetsIntegrity));
                hasTheSameAttributes = false;
            }

            if (((XRayGeneralImageInfo)edImageSet.GeneralImageInfo).Angulation != ((XRayGeneralImageInfo)esImageSet.GeneralImageInfo).Angulation)
            {
                // Each check runs independently, so one pair can raise up to three messages in a
                // single call.
                HandleException(Guid.Empty, @"ErrorAngulationMismatch", nameof(CheckImageSetsIntegrity));
                hasTheSameAttributes = false;
            }

            // 2. Aspect ratio mismatch
            if (edImageSet.GeneralImageInfo.AspectRatio != esImageSet.GeneralImageInfo.AspectRatio)
            {
                HandleException(Guid.Empty, @"ErrorAspectRatioMismatch", nameof(CheckImageSetsIntegrity));
                hasTheSameAttributes = false;
            }

            return hasTheSameAttributes;
        }
        #endregion
    }
}
