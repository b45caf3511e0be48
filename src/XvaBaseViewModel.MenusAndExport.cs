/*
 * Keeps the four ventricle viewports (frontal and lateral, each in ED and ES phase) and their
 * context menus in step with viewport state, and exports session results to XML or CSV files.
 * Viewport property changes come into ViewportPropertyChanged. Frame changes go through
 * SetCurrentFrame, which updates the define edit, report snapshots and session frame data, and
 * then through SyncronizeOtherOrientationViewport. Looping, recalibration and contour-frame state
 * go into RefreshContextMenu, which works out enable flags and applies them through
 * SetMenuEnabled. The fields m_IsLooping, m_DetectionTypes and m_ContrastBrightnessPerProjection
 * carry state between these calls. The export methods check write access, have the session write
 * the file, post a user message, can launch an external export tool and can write an extended log
 * entry; each failure is reported as a user message and not thrown.
 */
namespace ZalnoVex.Xva.UI
{
    using AnalysisApplication.BaseAnalysisModules;
    using AnalysisApplication.Common;
    using AnalysisApplication.Messaging;
    using AnalysisApplication.Settings;
    using AnalysisApplication.Utilities;
    using AnalysisApplication.Viewing;
    using AnalysisApplication.XRayImageSetManager;
    using AnalysisApplication.XRayViewing;
    using AnalysisModules.Common;
    using Language.Properties;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using VentricleAnalysis.DefineEdit;
    using Xva.Data;

    /// <summary>
    /// Base for ViewModels for LVA and RVA applications
    /// </summary>
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        /// <summary>
        /// Refreshes the context menu for both ED/ES of frontal or lateral
        /// </summary>
        /// <param name="orientation">Defines orientation on which ED/ES contours
        /// context menu should be refreshed</param>
        private void RefreshContextMenu(ImageSetOrientation orientation)
        {
            // Frontal refreshes both frontal phases and Lateral refreshes both lateral phases. Any
            // other orientation value falls through to the else branch, which refreshes all four
            // projections.
            if (orientation == ImageSetOrientation.Frontal)
            {
                RefreshContextMenu(ProjectionType.FrontalEd);
                RefreshContextMenu(ProjectionType.FrontalEs);
            }
            else if (orientation == ImageSetOrientation.Lateral)
            {
                RefreshContextMenu(ProjectionType.LateralEd);
                RefreshContextMenu(ProjectionType.LateralEs);
            }
            else
            {
                // Any orientation that is neither Frontal nor Lateral reaches this branch and
                // refreshes every projection. The result is the same as calling the ProjectionType
                // overload with Unknown.
                RefreshContextMenu(ProjectionType.FrontalEd);
                RefreshContextMenu(ProjectionType.FrontalEs);
                RefreshContextMenu(ProjectionType.LateralEd);
                RefreshContextMenu(ProjectionType.LateralEs);
            }
        }

        /// <summary>
        /// Refreshes the context menu for the given projection (FrontalEd, FrontalEs, LateralEd or LateralEs)
        /// </summary>
        /// <param name='type'>Projection type of the define edit to refresh the context menu of</param>
        private void RefreshContextMenu(ProjectionType type = ProjectionType.Unknown)
        {
            // Unknown, which is also the default, refreshes all four projections.
            if (type == ProjectionType.Unknown)
            {
                RefreshContextMenu(ProjectionType.FrontalEd);
                RefreshContextMenu(ProjectionType.FrontalEs);
                RefreshContextMenu(ProjectionType.LateralEd);
                RefreshContextMenu(ProjectionType.LateralEs);
            }
            else
            {
                // The define edit and the viewport are looked up by projection. The menu is
                // refreshed only when both exist, because the three-argument overload dereferences
                // both without checking.
                VentricleAnalysisDefineEdit defineEdit = GetDefineEdit(type);
                XRayViewportViewModel viewport = GetViewport(type);
                if (defineEdit != null && viewport != null) // sanity check; defineedit or viewport can be null
                {
                    RefreshContextMenu(defineEdit, type, viewport);
                }
            }
        }

        /// <summary>
        /// Refreshes the context menu
        /// </summary>
        /// <param name="defineEdit">Define edit instance</param>
        /// <param name="projection">The projection of the define edit</param>
        /// <param name="viewport">The corresponding viewport for the define edit</param>
        private void RefreshContextMenu(VentricleAnalysisDefineEdit defineEdit, ProjectionType projection, ViewportViewModel viewport)
        {
            // These localized labels are passed to SetMenuEnabled as the name of the menu entry to
            // find. The text of each resource string is therefore what identifies the entry.
            string epicardWall = Resources.LBL_EPICARD_WALL;
            string drawEpicardWall = Resources.LBL_DRAW_EPICARD_WALL;
            string removeEpicardWall = Resources.LBL_REMOVE_EPICARD_WALL;
            string smoothContour = Resources.LBL_SMOOTH_CONTOUR;
            string optimizeContour = Resources.LBL_OPTIMIZE_CONTOUR;
            string deleteContour = Resources.LBL_DELETE_VENTRICLE_CONTOUR;
            string swapPlanes = Resources.LBL_SWAP_PLANES;

            // Recalibration mode is tracked per plane. ED and ES of the same plane read the same
            // flag: FrontalEd and FrontalEs both use IsFrontalInRecalibrateMode.
            bool isInRecalibrationMode = GetOrientation(projection) == ImageSetOrientation.Frontal
                                             ? IsFrontalInRecalibrateMode
                                             : IsLateralInRecalibrateMode;

            // Contour-editing items apply only on the frame that holds the contour. For example, a
            // viewport on frame 12 with ContourFrame 12 gives true; the same viewport on frame 13
            // gives false.
            bool isContourFrame = viewport.TimeFrameNumber == viewport.ContourFrame;
            // Smoothing needs no recalibration, the contour frame, and a detection type of Auto or
            // Spline for this projection. Any other detection type leaves it disabled.
            bool smoothEnabled = !isInRecalibrationMode && isContourFrame &&
                                 (m_DetectionTypes[projection] == VentricleDetectionType.Auto ||
                                  m_DetectionTypes[projection] == VentricleDetectionType.Spline);

            // Looping in either phase of the same plane counts as looping here. If FrontalEd is
            // looping, the editing items on FrontalEs are disabled too, which is why
            // ViewportPropertyChanged also refreshes the other phase.
            XRayViewportViewModel otherPhase = GetViewport(GetOtherPhaseInSamePlane(projection));
            bool viewportIsLoopButtonPressed = viewport.IsLooping ||
                                               (otherPhase != null && otherPhase.IsLooping);

            // Swap planes always stays visible. It is enabled only when neither phase of the plane
            // is looping and the plane is not being recalibrated.
            if (!viewportIsLoopButtonPressed)
            {
                SetMenuEnabled(projection, swapPlanes, !isInRecalibrationMode, Visibility.Visible);
            }
            else
            {
                SetMenuEnabled(projection, swapPlanes, false, Visibility.Visible);
            }

            // Delete contour needs only the contour frame and no looping. Recalibration does not
            // disable it, unlike smooth and optimize.
            SetMenuEnabled(projection, deleteContour, isContourFrame && !viewportIsLoopButtonPressed, Visibility.Visible);
            SetMenuEnabled(projection, smoothContour, smoothEnabled && !viewportIsLoopButtonPressed, Visibility.Visible);
            // Optimize contour has the strictest rule. It needs no recalibration, the contour
            // frame, m_IsLva false, Auto detection for this projection, and no looping in the
            // plane.
            SetMenuEnabled(projection,
                           optimizeContour,
                           !isInRecalibrationMode && isContourFrame &&
                           !m_IsLva && m_DetectionTypes[projection] == VentricleDetectionType.Auto &&
                           !viewportIsLoopButtonPressed,
                           Visibility.Visible);

            // Delete all does not depend on the projection. Each single-projection refresh
            // therefore resets it on all four menus.
            SetDeleteAll();

            // Epicardial wall items are offered only on the frontal ED projection in LVA mode.
            // Every other projection, or RVA mode, gets the parent entry disabled.
            if (projection == ProjectionType.FrontalEd && m_IsLva)
            {
                if (isContourFrame && !isInRecalibrationMode && !viewportIsLoopButtonPressed)
                {
                    // Draw is enabled only when no epicardial wall exists and Remove only when one
                    // does, so at most one of the two is enabled at a time.
                    SetMenuEnabled(projection, epicardWall, true, Visibility.Visible);
                    SetMenuEnabled(projection, drawEpicardWall, !defineEdit.IsEpicardialWallAvailable, Visibility.Visible);
                    SetMenuEnabled(projection, removeEpicardWall, defineEdit.IsEpicardialWallAvailable, Visibility.Visible);
                }
                else
                {
                    // Only the parent epicardial wall entry is set here. The draw and remove
                    // entries keep whatever state they were last given.
                    SetMenuEnabled(projection, epicardWall, false, Visibility.Visible);
                }
            }
            else
            {
                SetMenuEnabled(projection, epicardWall, false, Visibility.Visible);
            }
        }

        /// <summary>
        /// Sets the "Delete all" menu item for all projections
        /// </summary>
        private void SetDeleteAll()
        {
            string deleteAllContours = Resources.LBL_DELETE_ALL_VENTRICLE_CONTOURS;
            // One flag, taken from the workflow control's contour availability, drives the same
            // menu entry on all four projections.
            bool enabled = WorkFlowControl.IsContourAvailable;
            SetMenuEnabled(ProjectionType.FrontalEd, deleteAllContours, enabled, Visibility.Visible);
            SetMenuEnabled(ProjectionType.FrontalEs, deleteAllContours, enabled, Visibility.Visible);
            SetMenuEnabled(ProjectionType.LateralEd, deleteAllContours, enabled, Visibility.Visible);
            SetMenuEnabled(ProjectionType.LateralEs, deleteAllContours, enabled, Visibility.Visible);
        }

        /// <summary>
        /// Saves an XML and starts the Export tool with the XML file as input
        /// </summary>
        /// <param name="fileName">The XML file to save</param>
        /// <param name="startCustomExportUtility"> Indicates if the custom export utility should be started, when the XML file is saved</param>
        public void SaveXml(string fileName, bool startCustomExportUtility)
        {
            // A single try block covers the access check, the file write and the tool launch. The
            // catch blocks below turn the expected exception types into user messages.
            try
            {
                // If the target folder is not writable, an error message carrying the file name is
                // posted and nothing is written.
                if (!Utils.HasWriteAccessToFolder(Path.GetDirectoryName(fileName)))
                {
                    MessageManager.AddMessage(new UserMessage(Resources.ERROR_NO_WRITE_ACCESS_RIGHTS_TO_SELECTED_PATH, MessageType.Error)
                    {
                        LoggedMessageText = fileName,
                        Type = MessageType.Error,
                        Time = DateTime.Now
                    });
                    return;
                }

                // The session writes the file and returns whether it succeeded. A false result is
                // reported as no results being available.
                if (XvaSession.SaveXml(fileName))
                {
                    MessageManager.AddMessage(new UserMessage(Resources.MSG_XML_SAVED_TO, fileName, MessageType.Information, string.Empty, string.Empty));
                    bool isCustomExportUtilPathSet = !string.IsNullOrEmpty(SettingsUtils.Settings.NumericalResultsCustomExportPath);
                    // The external tool is started only when the caller requests it and a custom
                    // export path is configured in settings. Both the tool path and the file name
                    // have any double quotes removed and are then wrapped in exactly one pair. A
                    // file name such as C:\My Results\a.xml therefore reaches the tool as one
                    // quoted argument, after the analysis name and the /FILE_TYPE switch.
                    if (startCustomExportUtility && SettingsUtils.Settings != null && isCustomExportUtilPathSet)
                    {
                        // Starts the Export tool with the saved xml-file
                        Process.Start($"\"{SettingsUtils.Settings.NumericalResultsCustomExportPath.Replace("\"", "")}\"",
                                      $"{GetAnalysisName()} /{FILE_TYPE} \"{fileName.Replace("\"", "")}\"");
                    }

                    // The extended log entry is written only when extended privacy is enforced.
                    // Each empty value (user name, study UID, accession number, patient ID, file
                    // name) is replaced by the NOT_AVAILABLE text, so the format always receives
                    // six filled arguments.
                    var privacySettings = PrivacySettingsUtil.GetPrivacySettings();
                    if (privacySettings.EnforceExtendedPrivacy)
                    {
                        string notAvailable = Resources.NOT_AVAILABLE;
                        m_ExtendedLog.InfoFormat(Resources.EXTENDED_LOGGING_EXPORTED_XML,
                                                 !string.IsNullOrEmpty(privacySettings.LastUsedUsername) ? privacySettings.LastUsedUsername : notAvailable,
                                                 XvaSession.AnalysisType,
                                                 !string.IsNullOrEmpty(XvaSession.AnalysisInfo.StudyUid) ? XvaSession.AnalysisInfo.StudyUid : notAvailable,
                                                 !string.IsNullOrEmpty(XvaSession.AnalysisInfo.AccessionNumber) ? XvaSession.AnalysisInfo.AccessionNumber : notAvailable,
                                                 !string.IsNullOrEmpty(XvaSession.AnalysisInfo.PatientId) ? XvaSession.AnalysisInfo.PatientId : notAvailable,
                                                 !string.IsNullOrEmpty(fileName) ? fileName : notAvailable);
                    }
                }
                else
                {
                    // A false return from the session writer is reported with the no-results
                    // message.
                    MessageManager.AddMessage(new UserMessage(Resources.ERROR_NO_RESULTS_AVAILABLE, string.Empty, MessageType.Error, string.Empty, string.Empty));
                }
            }
            catch (Win32Exception ex)
            {
                // Process.Start throws Win32Exception when the tool cannot be run. The XML has
                // already been saved at that point, so only the launch failure is reported.
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_RUNNING_EXPORT_UTILITY, MessageType.Error)
                {
                    LoggedMessageText = ex.Message,
                    Type = MessageType.Error,
                    Time = DateTime.Now
                });
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access-denied errors during the write are reported with the exception text as
                // the logged message. Nothing is rethrown, so the caller does not learn of the
                // failure.
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_WRITING_FILE, MessageType.Error)
                {
                    LoggedMessageText = ex.Message,
                    Type = MessageType.Error,
                    Time = DateTime.Now
                });
            }
            catch (DirectoryNotFoundException ex)
            {
                // A target directory that does not exist ends up here and is reported the same
                // way.
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_DIRECTORY_NOT_FOUND, MessageType.Error)
                {
                    LoggedMessageText = ex.Message,
                    Type = MessageType.Error,
                    Time = DateTime.Now
                });
            }
        }

        /// <summary>
        /// Saves a CSV
        /// </summary>
        /// <param name="fileName">The CSV file to save</param>
        /// <param name="startCustomExportUtility">Indicates if the custom export utility should be started, when the XML file is saved</param>
        public void SaveCsv(string fileName, bool startCustomExportUtility)
        {
            // Follows the same steps as SaveXml, except that the access check uses an if/else
            // instead of an early return.
            try
            {
                if (!Utils.HasWriteAccessToFolder(Path.GetDirectoryName(fileName)))
                {
                    MessageManager.AddMessage(new UserMessage(Resources.ERROR_NO_WRITE_ACCESS_RIGHTS_TO_SELECTED_PATH, MessageType.Error)
                    {
                        LoggedMessageText = fileName,
                        Type = MessageType.Error,
                        Time = DateTime.Now
                    });
                }
                else
                {
                    // A false result from the session's CSV writer is reported with the
                    // header-mismatch message, not the no-results message used for XML.
                    if (XvaSession.SaveCsv(fileName))
                    {
                        MessageManager.AddMessage(new UserMessage(Resources.MSG_CSV_SAVED_TO, fileName, MessageType.Information, string.Empty, string.Empty));
                        // The tool launch condition and the quoting are the same as in SaveXml.
                        // The saved CSV file name is passed as the last argument.
                        bool isCustomExportUtilPathSet = !string.IsNullOrEmpty(SettingsUtils.Settings.NumericalResultsCustomExportPath);
                        if (startCustomExportUtility && SettingsUtils.Settings != null && isCustomExportUtilPathSet)
                        {
                            // Starts the Export tool with the saved CSV-file
                            Process.Start($"\"{SettingsUtils.Settings.NumericalResultsCustomExportPath.Replace("\"", "")}\"",
                                          $"{GetAnalysisName()} /{FILE_TYPE} \"{fileName.Replace("\"", "")}\"");
                        }

                        // This is the same privacy-gated log entry as for XML, but it uses the CSV
                        // log format string.
                        var privacySettings = PrivacySettingsUtil.GetPrivacySettings();
                        if (privacySettings.EnforceExtendedPrivacy)
                        {
                            string notAvailable = Resources.NOT_AVAILABLE;
                            m_ExtendedLog.InfoFormat(Resources.EXTENDED_LOGGING_EXPORTED_CSV,
                                                     !string.IsNullOrEmpty(privacySettings.LastUsedUsername) ? privacySettings.LastUsedUsername : notAvailable,
                                                     XvaSession.AnalysisType,
                                                     !string.IsNullOrEmpty(XvaSession.AnalysisInfo.StudyUid) ? XvaSession.AnalysisInfo.StudyUid : notAvailable,
                                                     !string.IsNullOrEmpty(XvaSession.AnalysisInfo.AccessionNumber) ? XvaSession.AnalysisInfo.AccessionNumber : notAvailable,
                                                     !string.IsNullOrEmpty(XvaSession.AnalysisInfo.PatientId) ? XvaSession.AnalysisInfo.PatientId : notAvailable,
                                                     !string.IsNullOrEmpty(fileName) ? fileName : notAvailable);
                        }
                    }
                    else
                    {
                        MessageManager.AddMessage(new UserMessage(Resources.ERROR_HEADER_DO_NOT_MATCH, string.Empty, MessageType.Error, string.Empty, string.Empty));
                    }
                }
            }
            catch (Win32Exception ex)
            {
                // This catch handles a failed tool launch; the CSV file has already been written
                // when it runs.
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_RUNNING_EXPORT_UTILITY, MessageType.Error)
                {
                    LoggedMessageText = ex.Message,
                    Type = MessageType.Error,
                    Time = DateTime.Now
                });
            }
            catch (UnauthorizedAccessException ex)
            {
                // Access-denied errors are shown to the user and swallowed.
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_WRITING_FILE, MessageType.Error)
                {
                    LoggedMessageText = ex.Message,
                    Type = MessageType.Error,
                    Time = DateTime.Now
                });
            }
            catch (DirectoryNotFoundException ex)
            {
                // A missing directory is shown to the user and swallowed.
                MessageManager.AddMessage(new UserMessage(Resources.ERROR_DIRECTORY_NOT_FOUND, MessageType.Error)
                {
                    LoggedMessageText = ex.Message,
                    Type = MessageType.Error,
                    Time = DateTime.Now
                });
            }
        }

        /// <summary>
        /// Called when the EventHandler for the Review State changed is hit
        /// </summary>
        /// <param name="sender">The instance containing the event data</param>
        /// <param name="eventArgs">The event data</param>
        private void ReviewStateChangedEventHandler(object sender, EventArgs eventArgs)
        {
            // Only a ReviewState sender is handled. Any other sender, or null, is ignored.
            var reviewState = sender as ReviewState;
            if (reviewState == null)
            {
                return;
            }

            // Locked takes precedence over reviewed. When neither is set, the REPORT_STATE tag is
            // given an empty value.
            string chosenState = "";
            if (reviewState.IsLocked)
            {
                chosenState = Resources.LBL_SENIOR_RESEARCHER_DONE;
            }
            else if (reviewState.IsReviewed)
            {
                chosenState = Resources.LBL_ASSISTANT_RESEARCHER_DONE;
            }

            AddTagToAdDictionary("REPORT_STATE", chosenState);
        }

        /// <summary>
        /// Method called when a thumbnail is dropped onto a viewer
        /// </summary>
        /// <param name="e">Event data containing the dropped thumbnails and their associated projection type</param>
        private void OnThumbnailDroppingEvent(ThumbnailDroppingEventArgs e)
        {
            // Cancel is set before any check, so it is true on every return path, including the
            // early ones below.
            e.Cancel = true;

            var sets = new List<AnalysisApplication.ImageSet.IImageSet>();
            // Each dropped thumbnail is mapped to its image set through the ImageSetManager, in
            // drop order.
            if (e.Thumbnails.FirstOrDefault() != null)
            {
                sets.AddRange(e.Thumbnails.Select(t => AnalysisApplication.ImageSet.ImageSetManager.Instance.GetImageSet(t.ImageSet, false)));
            }

            AnalysisApplication.ImageSet.IImageSet imageSet = sets.FirstOrDefault();

            // A drop on a viewport with no known projection, or one whose first image set cannot
            // be resolved, is ignored.
            if (GetProjectionType(e.Viewport) == ProjectionType.Unknown || imageSet == null)
            {
                return;
            }

            // The flag is reset on each drop, before ContinueSetImages and SetImages run.
            m_ImageSetOverrideShown = false;
            // For a multi-set drop, nothing is applied if ImageSetsAlreadyPresent returns true or
            // ContinueSetImages returns false.
            if (sets.Count > 1)
            {
                if (ImageSetsAlreadyPresent(sets) || !ContinueSetImages(true))
                {
                    return;
                }
            }

            // A single set goes to the viewport it was dropped on. With several sets the
            // projection stays Unknown, so SetImages decides where each set goes.
            ProjectionType projection = ProjectionType.Unknown;
            if (sets.Count == 1)
            {
                projection = GetProjectionType(e.Viewport);
            }

            SetImages(sets, projection);
        }

        /// <summary>
        /// Sets the BeforeContextMenuShown
        /// </summary>
        /// <param name="sender">The viewport</param>
        /// <param name="eventArgs">no event argument data passed</param>
        private void ViewportOnContextMenuVisibilityChanged(object sender, EventArgs eventArgs)
        {
            // The viewport's context menu visibility is copied to the examination. The sender is
            // cast to ViewportViewModel without a type check.
            var exam = BaseAnalysisModule.GetExamination(this);
            exam.IsContextMenuVisible = (sender as ViewportViewModel).IsContextMenuShown;
        }

        /// <summary>
        /// Sets the image set frame number
        /// </summary>
        /// <param name="projection">Frontal or lateral</param>
        /// <param name="curentFrameNumber">Frame number</param>
        /// <param name="frameCount">The number of frames</param>
        private void SetSessionFrameNumber(ProjectionType projection, int curentFrameNumber, int frameCount)
        {
            // Selects the session's per-projection data object. Unknown or any other value matches
            // no case and leaves data null.
            ImageSetData data = null;
            switch (projection)
            {
                case ProjectionType.FrontalEd:
                    data = XvaSession.FrontalEdData;
                    break;

                case ProjectionType.FrontalEs:
                    data = XvaSession.FrontalEsData;
                    break;

                case ProjectionType.LateralEd:
                    data = XvaSession.LateralEdData;
                    break;

                case ProjectionType.LateralEs:
                    data = XvaSession.LateralEsData;
                    break;
            }

            // For a projection without session data (for example Unknown), nothing is stored.
            if (data != null)
            {
                // Stores both the current frame and the total frame count, so the session can
                // place the frame within its set.
                data.CurrentFrameNumber = curentFrameNumber;
                data.FrameCount = frameCount;
            }
        }

        /// <summary>
        /// Sets the IsEnabled property on the specified menu entry
        /// </summary>
        /// <param name="projection">Projection type indicates the right view (FE,FS,LE,LS) of the right context menu</param>
        /// <param name="menuName">Name of menu to find</param>
        /// <param name="value">Enabled value to set</param>
        /// <param name="visibility">Value of the visibility to set</param>
        private void SetMenuEnabled(ProjectionType projection, string menuName, bool value, Visibility visibility = Visibility.Visible)
        {
            // Converts a projection into the plane and phase flags that the image area control
            // uses to pick one of its four context menus. For example, LateralEs becomes isFrontal
            // false and isEd false.
            bool isFrontal, isEd;
            switch (projection)
            {
                case ProjectionType.FrontalEd:
                    isFrontal = true;
                    isEd = true;
                    break;

                case ProjectionType.FrontalEs:
                    isFrontal = true;
                    isEd = false;
                    break;

                case ProjectionType.LateralEd:
                    isFrontal = false;
                    isEd = true;
                    break;

                case ProjectionType.LateralEs:
                    isFrontal = false;
                    isEd = false;
                    break;

                // Unknown, or any other projection value, leaves the menus untouched.
                default:
                    return;
            }

            VentricleImageAreaControl.SetMenuEnabled(menuName, value, isFrontal, isEd, visibility);
        }

        /// <summary>
        /// Invoked when a viewport property is changed
        /// </summary>
        /// <param name="viewport">Parent viewport</param>
        /// <param name="defineEdit">Define edit</param>
        /// <param name="e">Event argument data</param>
        /// <param name="projection">Relevant frontal or lateral data set</param>
        /// <param name="frameWithContour">Frame number with contour</param>
        private void ViewportPropertyChanged(ViewportViewModel viewport, VentricleAnalysisDefineEdit defineEdit, PropertyChangedEventArgs e, ProjectionType projection, int frameWithContour)
        {
            // A frame change updates this viewport's define edit and session data first, then
            // moves the other orientation's viewport to match.
            if (e.PropertyName == "TimeFrameNumber")
            {
                SetCurrentFrame(viewport, defineEdit, projection, frameWithContour);
                SyncronizeOtherOrientationViewport(projection);
            }
            else if (e.PropertyName == "IsLooping")
            {
                // m_IsLooping records that a loop has started, so the frame can be committed once
                // when looping stops. SetCurrentFrame skips its work while a viewport is looping.
                if (viewport.IsLooping)
                {
                    if (!m_IsLooping)
                    {
                        m_IsLooping = true;
                    }
                }
                else
                {
                    // When the frontal ED loop stops, the image area frame is set to the frame
                    // where the loop ended.
                    if (projection == ProjectionType.FrontalEd)
                    {
                        // Looping has finished, set imageareaframe
                        SetImageAreaFrame(viewport.TimeFrameNumber);
                    }

                    // The frame reached when the loop stopped is committed once, then m_IsLooping
                    // is cleared. A stop without a recorded start does nothing here.
                    if (m_IsLooping)
                    {
                        SetCurrentFrame(viewport, defineEdit, projection, frameWithContour);
                        SyncronizeOtherOrientationViewport(projection);
                        m_IsLooping = false;
                    }
                }

                // Both phases of the plane are refreshed, because looping in one disables the
                // editing items of the other.
                RefreshContextMenu(defineEdit, projection, viewport);
                RefreshContextMenu(GetOtherPhaseInSamePlane(projection));
                // The define edit is told the new loop state and the frame it is on.
                defineEdit.SetLooping(viewport.IsLooping, viewport.TimeFrameNumber);
            }
            else if (e.PropertyName == "IsLoading")
            {
                // When loading finishes, the define edit belonging to this viewport is refreshed.
                // The viewport is matched by reference against the four viewports of the image
                // area control.
                if (!viewport.IsLoading)
                {
                    if (viewport == VentricleAnalysisAreaControl.VentricleImageAreaControl.FrontalEDViewport)
                    {
                        VentricleAnalysisAreaControl.VentricleImageAreaControl.RefreshFrontalEDDefineEdit();
                    }
                    else if (viewport == VentricleAnalysisAreaControl.VentricleImageAreaControl.FrontalESViewport)
                    {
                        VentricleAnalysisAreaControl.VentricleImageAreaControl.RefreshFrontalESDefineEdit();
                    }
                    else if (viewport == VentricleAnalysisAreaControl.VentricleImageAreaControl.LateralEDViewport)
                    {
                        VentricleAnalysisAreaControl.VentricleImageAreaControl.RefreshLateralEDDefineEdit();
                    }
                    else if (viewport == VentricleAnalysisAreaControl.VentricleImageAreaControl.LateralESViewport)
                    {
                        VentricleAnalysisAreaControl.VentricleImageAreaControl.RefreshLateralESDefineEdit();
                    }

                    ProjectionType currentProjectionType = GetProjectionType(viewport);
                    AnalysisApplication.ImageSet.IImageSet imageSet = GetImageSet(currentProjectionType);

                    // Missing raw frame data is requested before automatic ED/ES frame detection
                    // runs on the image set.
                    if (imageSet.IsFrameRawDataMissing)
                    {
                        AnalysisApplication.ImageSet.ImageSetManager.Instance.LoadRawDataFrames(imageSet.ImageSetID);
                    }

                    // Automatic ED/ES frame detection runs for the orientation of the viewport
                    // that finished loading.
                    DetermineAutoEdEsFrames(imageSet, GetOrientation(currentProjectionType));

                    // sanity check, not relevant for lva
                    if (CursorsManager.GetLoadingCount() != 0)
                    {
                        // load raw data will have issued start loading, just make sure stop is
                        // sent, to not keep loading busy cursor forever
                        CursorsManager.StopLoading(false);
                    }
                }
            }
            else if (e.PropertyName == "RelativeOverlayVisible")
            {
                // Define edit events are locked while the overlay is hidden or the viewport is
                // looping. Objects are shown only with the overlay visible and either the contour
                // frame showing or overlays locked. For example, with the overlay visible,
                // ContourFrame 10 and frame 14, they are hidden; with LockRelativeOverlays true
                // they are shown.
                defineEdit.LockEvents = !viewport.RelativeOverlayVisible || viewport.IsLooping;
                defineEdit.ToggleContourVisibility(viewport.RelativeOverlayVisible);
                bool setObjectsVisible = viewport.RelativeOverlayVisible &&
                                         ((viewport.ContourFrame == viewport.TimeFrameNumber) || viewport.LockRelativeOverlays);
                defineEdit.SetObjectsVisible(setObjectsVisible);
                defineEdit.IsContourVisible = viewport.RelativeOverlayVisible;
            }
            else if (e.PropertyName == "LockRelativeOverlays")
            {
                // Locking overlays during a loop forces the overlay to become visible.
                if (viewport.LockRelativeOverlays && viewport.IsLooping)
                {
                    viewport.RelativeOverlayVisible = true;
                }

                // The lock state is passed on to the define edit, which keeps it in step with the
                // viewport.
                defineEdit.LockRelativeOverlays = viewport.LockRelativeOverlays;

                // Go to specified contour frame when locking is no longer active
                if (!viewport.LockRelativeOverlays && viewport.ContourFrame != -1)
                {
                    viewport.TimeFrameNumber = viewport.ContourFrame;
                }
            }
            else if (e.PropertyName == "ObjectsVisible")
            {
                // Contours are shown or hidden to match the viewport's ObjectsVisible value, but
                // only when a define edit exists.
                if (defineEdit != null)
                {
                    ShowContoursIfAvailable(viewport, defineEdit, viewport.ObjectsVisible);
                }
            }
            else if (e.PropertyName == "FullScreenState")
            {
                // The viewport is cast to XRayViewportViewModel before the full-screen visibility
                // change is applied.
                ChangeFullScreenVisibility(viewport as XRayViewportViewModel, projection);
            }
            else if (e.PropertyName == "Brightness")
            {
                // The first brightness change for a projection creates its entry with Contrast 50,
                // so the value that has not been set yet starts at 50.
                if (!m_ContrastBrightnessPerProjection.ContainsKey(projection))
                {
                    m_ContrastBrightnessPerProjection.Add(projection, new ContrastBrightnessEffect { Contrast = 50f });
                }

                m_ContrastBrightnessPerProjection[projection].Brightness = viewport.Brightness;
            }
            else if (e.PropertyName == "Contrast")
            {
                // The first contrast change creates the entry with Brightness 50, mirroring the
                // brightness branch.
                if (!m_ContrastBrightnessPerProjection.ContainsKey(projection))
                {
                    m_ContrastBrightnessPerProjection.Add(projection, new ContrastBrightnessEffect { Brightness = 50f });
                }

                m_ContrastBrightnessPerProjection[projection].Contrast = viewport.Contrast;
            }
        }

        /// <summary>
        /// Synchronizes the other orientation's viewport
        /// </summary>
        /// <param name="projection">The projection</param>
        private void SyncronizeOtherOrientationViewport(ProjectionType projection)
        {
            // Looks up the viewport of this projection and the viewport of the same phase in the
            // other orientation.
            XRayViewportViewModel viewport = GetViewport(projection);
            ProjectionType otherProjection = GetOtherOrientationProjection(projection);
            XRayViewportViewModel otherViewport = GetViewport(otherProjection);

            if (viewport == null || otherViewport == null)
            {
                // Sanity check
                return;
            }

            // Frames are copied only when the two image sets are related according to the image
            // set manager.
            if (!XRayImageSetManager.RelatedImageSets(viewport.ImageSetId, otherViewport.ImageSetId))
            {
                // Should not sync since the ImageSets are not related to each other, probably due to 3D
                return;
            }

            // Nothing is copied while this viewport loops. The target frame is limited to the
            // other viewport's frame count: frame 40 against a 30-frame set moves it to frame 30.
            // Setting TimeFrameNumber there raises that viewport's own frame-changed handling.
            if (!viewport.IsLooping && otherViewport.TimeFrameNumber != viewport.TimeFrameNumber)
            {
                otherViewport.TimeFrameNumber = otherViewport.TimeFramesCount >= viewport.TimeFrameNumber
                                                          ? viewport.TimeFrameNumber
                                                          : otherViewport.TimeFramesCount;
            }
        }

        /// <summary>
        /// Sets the current frame for looping
        /// </summary>
        /// <param name="viewport">The given viewport</param>
        /// <param name="defineEdit">Used to set current frame if not loop state</param>
        /// <param name="projection">The projection used to get image set and total frame count</param>
        /// <param name="frameWithContour">The frame with contour set</param>
        private void SetCurrentFrame(ViewportViewModel viewport, VentricleAnalysisDefineEdit defineEdit, ProjectionType projection, int frameWithContour)
        {
            // All of the work below happens only when the viewport is not looping; frames passed
            // through during a loop are ignored.
            int frame = viewport.TimeFrameNumber;
            bool isContourFrame = frame == frameWithContour;
            if (!viewport.IsLooping)
            {
                // The define edit is moved to the frame given by GetFrame for this viewport.
                defineEdit.SetFrame(GetFrame(viewport, false));

                // if frame with contour is not set OR the current frame is the one with contours
                if (frameWithContour > -1 & isContourFrame || frameWithContour < 0)
                {
                    switch (projection)
                    {
                        // Both frontal projections pass isFrontal true and both lateral
                        // projections pass false. The isEd flag carries the ED/ES phase.
                        case ProjectionType.FrontalEd:
                            GetViewportSnapshotAndUpdateAnalysisReportPages(isFrontal: true, isEd: true);
                            break;

                        case ProjectionType.FrontalEs:
                            GetViewportSnapshotAndUpdateAnalysisReportPages(isFrontal: true, isEd: false);
                            break;

                        case ProjectionType.LateralEd:
                            GetViewportSnapshotAndUpdateAnalysisReportPages(isFrontal: false, isEd: true);
                            break;

                        case ProjectionType.LateralEs:
                            GetViewportSnapshotAndUpdateAnalysisReportPages(isFrontal: false, isEd: false);
                            break;
                    }
                }

                AnalysisApplication.ImageSet.IImageSet imageSet = GetImageSet(projection);
                // With no image set, a frame count of 0 is stored.
                int frameCount = 0;
                if (imageSet != null)
                {
                    frameCount = imageSet.FrameCount;
                }

                SetSessionFrameNumber(projection, frame, frameCount);
                // The menus are recalculated after the frame is stored, because the contour-frame
                // checks in RefreshContextMenu depend on the new frame.
                RefreshContextMenu(defineEdit, projection, viewport);

                // The event argument AcquisitionFrameNumbers does not seem to be valid when looping,
                // so do not enter here if viewport is looping
                if (projection == ProjectionType.FrontalEd && !viewport.IsLooping)
                {
                    // Frontal changed frame, so check if lateral ImageSet is loaded, and do the same
                    // Set the image area frame
                    SetImageAreaFrame(frame);
                }
            }
        }
    }
}
