/*
 * Backs the commands and event wiring of an XVA ventricle analysis screen that has frontal and
 * lateral planes, each with an ED and an ES projection. It checks the calibration ranges, deletes,
 * smooths and optimizes contours, and manages the epicardial wall. It also swaps the two planes
 * and connects the workflow, image area and result area controls to their handlers. A plane swap
 * runs in a fixed order: SwapPlanesExecute saves the measurement frames crosswise into
 * m_MeasurementFrames, asks the session to swap, and then calls SwapProjections. SwapProjections
 * detaches every handler, swaps the per-projection state (image sets, contour frames, initialized
 * flags, detection types, image set data), and then attaches the handlers again.
 * m_MaximizedViewports, m_DetectionTypes and m_SwapMessagesShown are shared with the rest of the
 * partial class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;

using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.AnalysisApplication.XRayViewing;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI {

	public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel {

		/// <summary>
		/// Checks the calibration settings.
		/// </summary>
		/// <param name="changesMade">if set to <c>true</c> [changes made].</param>
		/// <returns>whether changes were made</returns>
		protected bool CheckCalibrationSettings(bool changesMade) {
			// Four calibration quantities (catheter, distance, sphere, manual pixel size) each
			// have a default min/max pair and a current min/max pair. A valid min lies in [lower,
			// upper) and a valid max lies in (lower, upper], and each must stay on the right side
			// of its partner. The bounds are catheter 4–12, distance 5–200, sphere 20–100 and
			// pixel 0.01–3. The default max is checked before the default min, so an inverted pair
			// resets the max first. Example: default max 3 and default min 4 gives a max that
			// fails (<=4) and is reset to 12, and then min 4 passes.
			if (VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMax <= 4 || VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMax > 12 ||
			    VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMax <= VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMin) {
				VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMax = 12;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMin < 4 || VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMin >= 12 ||
			    VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMin >= VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMax) {
				VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMin = 4;
				changesMade = true;
			}
			// The current values are checked after their defaults, so a bad current value always
			// falls back to a default that has just been validated. Example: current min 8 with
			// current max 6 fails (8>=6) and takes the default min, say 4; max 6 is then checked
			// against the new min 4 and is kept.
			if (VentricleSettings.CalibrationSettings.CalCatheterSizeMin < 4 || VentricleSettings.CalibrationSettings.CalCatheterSizeMin >= 12 ||
			    VentricleSettings.CalibrationSettings.CalCatheterSizeMin >= VentricleSettings.CalibrationSettings.CalCatheterSizeMax) {
				VentricleSettings.CalibrationSettings.CalCatheterSizeMin = VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMin;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalCatheterSizeMax <= 4 || VentricleSettings.CalibrationSettings.CalCatheterSizeMax > 12 ||
			    VentricleSettings.CalibrationSettings.CalCatheterSizeMax <= VentricleSettings.CalibrationSettings.CalCatheterSizeMin) {
				VentricleSettings.CalibrationSettings.CalCatheterSizeMax = VentricleSettings.CalibrationSettings.DefaultCalCatheterSizeMax;
				changesMade = true;
			}
			// The distance limits follow the same pattern with bounds 5 and 200.
			if (VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMax <= 5 || VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMax > 200 ||
			    VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMax <= VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMin) {
				VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMax = 200;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMin < 5 || VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMin >= 200 ||
			    VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMin >= VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMax) {
				VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMin = 5;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalDistanceSizeMin < 5 || VentricleSettings.CalibrationSettings.CalDistanceSizeMin >= 200 ||
			    VentricleSettings.CalibrationSettings.CalDistanceSizeMin >= VentricleSettings.CalibrationSettings.CalDistanceSizeMax) {
				VentricleSettings.CalibrationSettings.CalDistanceSizeMin = VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMin;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalDistanceSizeMax <= 5 || VentricleSettings.CalibrationSettings.CalDistanceSizeMax > 200 ||
			    VentricleSettings.CalibrationSettings.CalDistanceSizeMax <= VentricleSettings.CalibrationSettings.CalDistanceSizeMin) {
				VentricleSettings.CalibrationSettings.CalDistanceSizeMax = VentricleSettings.CalibrationSettings.DefaultCalDistanceSizeMax;
				changesMade = true;
			}
			// The sphere limits follow the same pattern with bounds 20 and 100.
			if (VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMax <= 20 || VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMax > 100 ||
			    VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMax <= VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMin) {
				VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMax = 100;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMin < 20 || VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMin >= 100 ||
			    VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMin >= VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMax) {
				VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMin = 20;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalSphereSizeMin < 20 || VentricleSettings.CalibrationSettings.CalSphereSizeMin >= 100 ||
			    VentricleSettings.CalibrationSettings.CalSphereSizeMin >= VentricleSettings.CalibrationSettings.CalSphereSizeMax) {
				VentricleSettings.CalibrationSettings.CalSphereSizeMin = VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMin;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalSphereSizeMax <= 20 || VentricleSettings.CalibrationSettings.CalSphereSizeMax > 100 ||
			    VentricleSettings.CalibrationSettings.CalSphereSizeMax <= VentricleSettings.CalibrationSettings.CalSphereSizeMin) {
				VentricleSettings.CalibrationSettings.CalSphereSizeMax = VentricleSettings.CalibrationSettings.DefaultCalSphereSizeMax;
				changesMade = true;
			}
			// The manual pixel size limits are compared as fractional values with bounds 0.01 and
			// 3.
			if (VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMax <= 0.01 || VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMax > 3 ||
				VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMax <= VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMin) {
				VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMax = 3;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMin < 0.01 || VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMin >= 3 ||
			    VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMin >= VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMax) {
				VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMin = 0.01;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalManualPixelSizeMin < 0.01 || VentricleSettings.CalibrationSettings.CalManualPixelSizeMin >= 3 ||
			    VentricleSettings.CalibrationSettings.CalManualPixelSizeMin >= VentricleSettings.CalibrationSettings.CalManualPixelSizeMax) {
				VentricleSettings.CalibrationSettings.CalManualPixelSizeMin = VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMin;
				changesMade = true;
			}
			if (VentricleSettings.CalibrationSettings.CalManualPixelSizeMax <= 0.01 || VentricleSettings.CalibrationSettings.CalManualPixelSizeMax > 3 ||
			    VentricleSettings.CalibrationSettings.CalManualPixelSizeMax <= VentricleSettings.CalibrationSettings.CalManualPixelSizeMin) {
				VentricleSettings.CalibrationSettings.CalManualPixelSizeMax = VentricleSettings.CalibrationSettings.DefaultCalManualPixelSizeMax;
				changesMade = true;
			}
			// Returns true if the caller passed true or if any limit was reset, so several checks
			// can be chained through the same flag.
			return changesMade;
		}

		/// <summary>
		/// Detaches the result areas OnCloseViewControls so that the events do not bubble up in the application.
		/// </summary>
		private void DetachResultAreas() {
			// Each of the five result area controls is null-checked separately, so a control that
			// was never set is simply skipped.
			if (VentricleImageAreaControl != null) {
				VentricleImageAreaControl.ClearAllEventHandlers();
			}
			if (CenterlineImageAreaControl != null) {
				CenterlineImageAreaControl.ClearAllEventHandlers();
			}
			if (RadialImageAreaControl != null) {
				RadialImageAreaControl.ClearAllEventHandlers();
			}
			if (RegionalImageAreaControl != null) {
				RegionalImageAreaControl.ClearAllEventHandlers();
			}
			if (SlagerImageAreaControl != null) {
				SlagerImageAreaControl.ClearAllEventHandlers();
			}
		}

		/// <summary>
		/// Reads the orientation of each image set through GetOrientation(0, set, false) and stops
		/// at the first Frontal one. An empty sequence returns false.
		/// </summary>
		protected bool CheckIfImagesetsContainAtLeastOneFrontal(IEnumerable<IImageSet> imageSets) {
			return imageSets.Select(set => GetOrientation(0, set, false)).Any(imageSetOrientation =>
				imageSetOrientation == ImageSetOrientation.Frontal);
		}

		private void RegisterObserverToAdministrativeData() {
			// The observer is bound to the object held in m_AdministrativeData at this moment. A
			// change to TrialName, FreeText or HeartRate triggers the same report update.
			m_AdministrativeDataObserver = new PropertyObserver<AdministrativeData>(m_AdministrativeData);
			m_AdministrativeDataObserver.RegisterHandler(ad => ad.TrialName, UpdateReportAdministrativeData);
			m_AdministrativeDataObserver.RegisterHandler(ad => ad.FreeText, UpdateReportAdministrativeData);
			m_AdministrativeDataObserver.RegisterHandler(ad => ad.HeartRate, UpdateReportAdministrativeData);
		}

		private void SwapPlanesExecute() {
			// Cleared so that the map holds only the frames saved for this swap and the keys added
			// below are not already present.
			m_MeasurementFrames.Clear();
			// Frames are saved before the session swap and before any viewport is reassigned,
			// while each viewport still shows its original image set.
			SaveMeasurementFrames(ProjectionType.FrontalEd, ProjectionType.LateralEd);
			SaveMeasurementFrames(ProjectionType.FrontalEs, ProjectionType.LateralEs);

			// Old messages are cleared and the wait cursor is set before the session swap, which
			// can report problems through HandleSwapException.
			m_MessageHelper.ClearAllMessages();
			CursorsManager.SetCursor(CursorTypes.Wait);
			try {
				XvaSession.SwapPlanes();
			} catch (AnalysisModuleException ex) {
				// A failed session swap is reported, but execution continues, so the projections
				// on screen are still swapped below.
				HandleSwapException(ex);
			}
			WorkFlowControl.ClearContourAvailable();
			SwapProjections(ProjectionType.FrontalEd, ProjectionType.LateralEd, ProjectionType.FrontalEs, ProjectionType.LateralEs);
		}

		/// <summary>
		/// Stores each projection's time measurement frames under the other projection's key, so
		/// after the swap the frames follow their image set. A null frame list is stored as an
		/// empty list, and ToList takes a separate copy. Example: FrontalEd [3,10] and LateralEd
		/// null give m_MeasurementFrames[FrontalEd] = [] and m_MeasurementFrames[LateralEd] =
		/// [3,10].
		/// </summary>
		private void SaveMeasurementFrames(ProjectionType firstProjection, ProjectionType secondProjection) {
			var firstViewport = GetViewport(firstProjection);
			var firstFrames = firstViewport.TimeMeasurementsFrames == null
								  ? new List<int>()
								  : firstViewport.TimeMeasurementsFrames.ToList();

			var secondViewport = GetViewport(secondProjection);
			var secondFrames = secondViewport.TimeMeasurementsFrames == null
								   ? new List<int>()
								   : secondViewport.TimeMeasurementsFrames.ToList();

			m_MeasurementFrames.Add(firstProjection, secondFrames);
			m_MeasurementFrames.Add(secondProjection, firstFrames);
		}

		/// <summary>
		/// Swaps two pairs of projections (1 with 2, and 3 with 4), in practice the ED pair and the
		/// ES pair of the two planes. All handlers are removed before any state is switched and are
		/// attached again only after both pairs and the image area control have been swapped.
		/// </summary>
		private void SwapProjections(ProjectionType projection1, ProjectionType projection2, ProjectionType projection3, ProjectionType projection4) {
			// if a viewport is maximized, restore it to the overview first
			// so that it does not cause misfunction that left some other viewport left blank
			if (IsViewportMaximized(ProjectionType.Unknown)) {
				// The maximized set is recorded before the viewports are restored to normal.
				// UpdateMaximizationState later removes entries that no longer have an image set.
				m_MaximizedViewports = GetMaximizedViewports();
				SetViewportMaximizationState(ProjectionType.Unknown, FullscreenState.Normal);
			}

			// Each swap reads both values into locals before writing either one, so the second
			// write does not read back the value just written.
			IImageSet firstImageSet = GetImageSet(projection1);
			IImageSet secondImageSet = GetImageSet(projection2);
			SetImageSet(projection2, firstImageSet);
			SetImageSet(projection1, secondImageSet);

			firstImageSet = GetImageSet(projection3);
			secondImageSet = GetImageSet(projection4);
			SetImageSet(projection4, firstImageSet);
			SetImageSet(projection3, secondImageSet);

			int firstFrame = GetFrameWithContour(projection1);
			int secondFrame = GetFrameWithContour(projection2);
			SetFrameWithContour(projection2, firstFrame);
			SetFrameWithContour(projection1, secondFrame);

			firstFrame = GetFrameWithContour(projection3);
			secondFrame = GetFrameWithContour(projection4);
			SetFrameWithContour(projection4, firstFrame);
			SetFrameWithContour(projection3, secondFrame);

			bool firstInitialized = GetInitialized(projection1);
			bool secondInitialized = GetInitialized(projection2);
			SetInitialized(projection1, secondInitialized);
			SetInitialized(projection2, firstInitialized);

			firstInitialized = GetInitialized(projection3);
			secondInitialized = GetInitialized(projection4);
			SetInitialized(projection3, secondInitialized);
			SetInitialized(projection4, firstInitialized);

			// Detaches the viewport, view model and define edit handlers for all four projections
			// while they still point at the old state.
			RemoveViewportEvents(projection1);
			RemoveViewportEvents(projection2);
			RemoveViewportEvents(projection3);
			RemoveViewportEvents(projection4);

			SetViewModelEvents(GetViewingViewModel(projection1), projection1, false);
			SetViewModelEvents(GetViewingViewModel(projection2), projection2, false);
			SetViewModelEvents(GetViewingViewModel(projection3), projection3, false);
			SetViewModelEvents(GetViewingViewModel(projection4), projection4, false);

			AttachAnalysisDefineEditHandlers(projection1, false);
			AttachAnalysisDefineEditHandlers(projection2, false);
			AttachAnalysisDefineEditHandlers(projection3, false);
			AttachAnalysisDefineEditHandlers(projection4, false);
			// Reset so that swap messages can be shown again for the new arrangement.
			m_SwapMessagesShown = false;

			SwitchImageSetData(projection1, projection2);
			SwitchImageSetData(projection3, projection4);

			// Detection types are swapped in the dictionary the same way, so each projection keeps
			// the detection type that belonged to its image set.
			VentricleDetectionType ventricleDetectionType = m_DetectionTypes[projection1];
			m_DetectionTypes[projection1] = m_DetectionTypes[projection2];
			m_DetectionTypes[projection2] = ventricleDetectionType;

			ventricleDetectionType = m_DetectionTypes[projection3];
			m_DetectionTypes[projection3] = m_DetectionTypes[projection4];
			m_DetectionTypes[projection4] = ventricleDetectionType;

			// Contour availability is turned off and the viewport selection is cleared before the
			// area control swaps its own projections.
			WorkFlowControl.SetContourAvailability(false);
			DeselectViewport(ProjectionType.Unknown);
			VentricleAnalysisAreaControl.VentricleImageAreaControl.SwapProjections(projection1, projection2);
			VentricleAnalysisAreaControl.VentricleImageAreaControl.SwapProjections(projection3, projection4);

			// Flips the visible tab: index 0 becomes 1, and any non-zero index becomes 0. Example:
			// with the frontal tab (0) showing, the index becomes 1.
			// VentricleImageAreaControlOnPropertyChanged then treats this as the lateral plane.
			int selectedIndex = VentricleAnalysisAreaControl.VentricleImageAreaControl.SelectedIndex != 0 ? 0 : 1;
			VentricleAnalysisAreaControl.VentricleImageAreaControl.SelectedIndex = selectedIndex;
			// Calibration state info is swapped only when the first pair's orientations now
			// differ.
			if (GetOrientation(projection1) != GetOrientation(projection2)) {
				SwapCalStateInfo();
			}

			// Reattaches the viewport events, define edit handlers, view model events and attach
			// handlers only after all the swapped state is in place.
			SetViewportEvents(projection1);
			SetViewportEvents(projection2);
			SetViewportEvents(projection3);
			SetViewportEvents(projection4);

			AttachAnalysisDefineEditHandlers(projection1, true);
			AttachAnalysisDefineEditHandlers(projection2, true);
			AttachAnalysisDefineEditHandlers(projection3, true);
			AttachAnalysisDefineEditHandlers(projection4, true);

			SetViewModelEvents(GetViewingViewModel(projection1), projection1, true);
			SetViewModelEvents(GetViewingViewModel(projection2), projection2, true);
			SetViewModelEvents(GetViewingViewModel(projection3), projection3, true);
			SetViewModelEvents(GetViewingViewModel(projection4), projection4, true);

			SetViewportAttachedChangeHandler(projection1);
			SetViewportAttachedChangeHandler(projection2);
			SetViewportAttachedChangeHandler(projection3);
			SetViewportAttachedChangeHandler(projection4);

			UpdateMaximizationState();
			VentricleImageAreaControl.UpdateCalStateInfoViewportStateInfo();
		}

		private void UpdateMaximizationState() {
			// Enum.GetValues includes every ProjectionType, Unknown among them. Any type that has
			// no image set loses its maximized entry.
			foreach (ProjectionType type in Enum.GetValues(typeof(ProjectionType))) {
				if (GetImageSet(type) == null) {
					m_MaximizedViewports.Remove(type);
				}
			}
		}

		private void SetViewportAttachedChangeHandler(ProjectionType type) {
			// With a define edit, the loading cursor is started and the report update waits for
			// ViewportAttached via ChangeDefineEditOnViewportAttached. Without one, the report
			// pages are updated at once.
			VentricleAnalysisDefineEdit defineEdit = GetDefineEdit(type);
			if (defineEdit != null) {
				CursorsManager.StartLoading(true);
				defineEdit.ViewportAttached += ChangeDefineEditOnViewportAttached;
			} else {
				UpdateReportPagesForViewport(type);
			}
		}

		private void HandleSwapException(AnalysisModuleException ex) {
			// Replaces the generic contour lost warning with a swap-specific one before the shared
			// exception handler shows the messages.
			if (ex.Messages.Contains("WarningContourLost")) {
				ex.Messages.Remove("WarningContourLost");
				ex.Messages.Add("WarningSwapContourLost");
			}
			AnalysisModuleExceptionHandler<XvaDefineEdit>.HandleException(ex, "Swapping planes or projection", MessageUtils.Instance, XvaSession.LogHelper.Examination, XvaSession.LogHelper.ModuleName);
		}

		private void SmoothContourExecute() {
			if (SelectedVentricleAnalysisDefineEdit != null) {
				ProjectionType projectionType = SelectedVentricleAnalysisDefineEdit.XvaStateInfo.ProjectionType;
				// Chooses the define edit of the matching viewport from the selected define edit's
				// projection type. Any other type smooths nothing, but the snapshot and report
				// pages are still refreshed.
				switch (projectionType) {
					case ProjectionType.FrontalEd:
						VentricleImageAreaControl.FrontalEDViewportDefineEdit.SmoothContour();
						break;
					case ProjectionType.FrontalEs:
						VentricleImageAreaControl.FrontalESViewportDefineEdit.SmoothContour();
						break;
					case ProjectionType.LateralEd:
						VentricleImageAreaControl.LateralEDViewportDefineEdit.SmoothContour();
						break;
					case ProjectionType.LateralEs:
						VentricleImageAreaControl.LateralESViewportDefineEdit.SmoothContour();
						break;
				}
				GetViewportSnapshotAndUpdateAnalysisReportPages(projectionType);
			}
		}

		private void OptimizeContourExecute() {
			// Skipped entirely when m_IsLva is set. Otherwise the selected define edit optimizes
			// its contour and that projection's report is refreshed.
			if (!m_IsLva) {
				SelectedVentricleAnalysisDefineEdit.OptimizeContour();
				GetViewportSnapshotAndUpdateAnalysisReportPages(GetProjectionType(SelectedVentricleAnalysisDefineEdit));
			}
		}

		private void DrawEpicardWallExecute() {
			// The epicardial wall is drawn only on the frontal ED viewport.
			VentricleAnalysisAreaControl.VentricleImageAreaControl.FrontalEDViewportDefineEdit.StartDrawEpicardWall();
		}

		private void RemoveEpicardWallExecute() {
			// Reports are refreshed only when the wall was actually removed. The (true, true)
			// arguments mean frontal ED, matching the flag pairs used in DeleteAllContours.
			if (VentricleAnalysisAreaControl.VentricleImageAreaControl.FrontalEDViewportDefineEdit.RemoveEpicardialWall()) {
				GetViewportSnapshotAndUpdateAnalysisReportPages(true, true);
				RefreshContextMenu(ProjectionType.FrontalEd);
			}
		}

		private void DeleteVentricleContourExecute() {
			ProjectionType projectionType = GetProjectionType(GetSelectedViewport());
			// The frame contour is cleared even when the projection has no define edit. Report
			// pages are removed only when a define edit exists.
			ClearFrameContour(projectionType);
			VentricleAnalysisDefineEdit defineEdit = GetDefineEdit(projectionType);
			if (defineEdit != null) {
				defineEdit.DeleteContour();
				RemoveReportPages();
			}
			GetViewportSnapshotAndUpdateAnalysisReportPages(projectionType);
			RefreshContextMenu(projectionType);
		}

		private void DeleteAllVentricleContoursExecute() {
			// Deletes every contour, marks contours as unavailable, and removes report pages only
			// when the selected viewport's projection has a define edit.
			DeleteAllContours();
			WorkFlowControl.SetContourAvailability(false);
			if (GetDefineEdit(GetProjectionType(GetSelectedViewport())) != null) {
				RemoveReportPages();
			}
			RefreshContextMenu(ProjectionType.Unknown);
		}

		/// <summary>
		/// The two flags in GetViewportSnapshotAndUpdateAnalysisReportPages mean (frontal, ED):
		/// (true,true) is FrontalEd, (true,false) FrontalEs, (false,true) LateralEd and
		/// (false,false) LateralEs. A contour is deleted only where the workflow reports one, but
		/// every projection with an image set is refreshed.
		/// </summary>
		private void DeleteAllContours() {
			if (FrontalEdImageSet != null) {
				if (WorkFlowControl.IsFrontalEDContourAvailable) {
					VentricleImageAreaControl.FrontalEDViewportDefineEdit.DeleteContour();
					ClearFrameContour(ProjectionType.FrontalEd);
				}
				GetViewportSnapshotAndUpdateAnalysisReportPages(true, true);
			}

			if (FrontalEsImageSet != null) {
				if (WorkFlowControl.IsFrontalESContourAvailable) {
					VentricleImageAreaControl.FrontalESViewportDefineEdit.DeleteContour();
					ClearFrameContour(ProjectionType.FrontalEs);
				}
				GetViewportSnapshotAndUpdateAnalysisReportPages(true, false);
			}

			// Lateral projections are handled only when the lateral plane is available and has
			// images.
			if (IsLateralAvailableAndHasImages) {
				if (LateralEdImageSet != null) {
					if (WorkFlowControl.IsLateralEDContourAvailable) {
						VentricleImageAreaControl.LateralEDViewportDefineEdit.DeleteContour();
						ClearFrameContour(ProjectionType.LateralEd);
					}
					GetViewportSnapshotAndUpdateAnalysisReportPages(false, true);
				}

				if (LateralEsImageSet != null) {
					if (WorkFlowControl.IsLateralESContourAvailable) {
						VentricleImageAreaControl.LateralESViewportDefineEdit.DeleteContour();
						ClearFrameContour(ProjectionType.LateralEs);
					}
					GetViewportSnapshotAndUpdateAnalysisReportPages(false, false);
				}
			}
		}

		private void SetEvents() {
			// Without a workflow control the method returns before wiring anything, so no image
			// area or result area events are attached either.
			if (WorkFlowControl != null) {
				SetEventsOnWorkflow();
			} else {
				return;
			}

			if (VentricleImageAreaControl != null) {
				VentricleImageAreaControl.PropertyChanged += VentricleImageAreaControlOnPropertyChanged;
				VentricleImageAreaControl.IsLateralAvailable = IsLateralAvailable;
				// Each of the four viewing view models gets its own ViewportAdded handler, one per
				// projection.
				VentricleImageAreaControl.FrontalEDViewingViewModel.ViewportAdded += FrontalEDVentricleViewingViewModelOnViewportAddedEventHandler;
				VentricleImageAreaControl.FrontalESViewingViewModel.ViewportAdded += FrontalESVentricleViewingViewModelOnViewportAddedEventHandler;
				VentricleImageAreaControl.LateralEDViewingViewModel.ViewportAdded += LateralEDVentricleViewingViewModelOnViewportAddedEventHandler;
				VentricleImageAreaControl.LateralESViewingViewModel.ViewportAdded += LateralESVentricleViewingViewModelOnViewportAddedEventHandler;
			}

			// Each result area control is optional and is wired only if it is set.
			if (CenterlineImageAreaControl != null) {
				SetEventsOnCenterline();
			}
			if (RegionalImageAreaControl != null) {
				SetEventsOnRegional();
			}
			if (RadialImageAreaControl != null) {
				SetEventsOnRadial();
			}
			if (SlagerImageAreaControl != null) {
				SetEventsOnSlager();
			}
		}

		private void SetEventsOnWorkflow() {
			WorkFlowControl.XvaStateInfo.PropertyChanged += XvaStateInfoOnPropertyChanged;
			WorkFlowControl.CloneAnalysis += WorkFlowControlOnCloneAnalysis;
			WorkFlowControl.PropertyChanged += WorkFlowControlOnAnalysisControlsEnabledChanged;
		}

		private void VentricleImageAreaControlOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) {
			if (propertyChangedEventArgs.PropertyName == "SelectedIndex") {
				// Selection changes during preloading are ignored. Otherwise index 0 means
				// frontal, and any other index means lateral.
				if (VentricleImageAreaControl.IsPreloading) {
					return;
				}
				IsFrontalSelected = VentricleImageAreaControl.SelectedIndex == 0;

				// After attaching the chosen plane, the redraw is scheduled for both its ED and
				// its ES projection.
				VentricleImageAreaControl.Attach(IsFrontalSelected);
				if (IsFrontalSelected) {
					ScheduleRedrawObjects(ProjectionType.FrontalEd);
					ScheduleRedrawObjects(ProjectionType.FrontalEs);
				} else {
					ScheduleRedrawObjects(ProjectionType.LateralEd);
					ScheduleRedrawObjects(ProjectionType.LateralEs);
				}
			}
		}

		private void ScheduleRedrawObjects(ProjectionType type) {
			VentricleAnalysisDefineEdit defineEdit = GetDefineEdit(type);
			if (defineEdit != null) {
				// Queued on the current thread's dispatcher at Render priority, so the redraw runs
				// after the current handler returns, not inline. Nothing is queued when there is
				// no define edit.
				Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, (Action)defineEdit.RedrawObjects);
			}
		}

		private void FrontalEdViewportViewModelOnLiveSnapshotRetrievedEventHandler(LiveSnapshotRetrievedEventArgs eventArgs) {
			// The four snapshot handlers differ only in the projection type they pass to
			// SnapshotAvailable.
			SnapshotAvailable(VentricleAnalysisAreaControl, eventArgs.Snapshot, ProjectionType.FrontalEd);
		}

		private void FrontalEsViewportViewModelOnLiveSnapshotRetrievedEventHandler(LiveSnapshotRetrievedEventArgs eventArgs) {
			SnapshotAvailable(VentricleAnalysisAreaControl, eventArgs.Snapshot, ProjectionType.FrontalEs);
		}

		private void LateralEdViewportViewModelOnLiveSnapshotRetrievedEventHandler(LiveSnapshotRetrievedEventArgs eventArgs) {
			SnapshotAvailable(VentricleAnalysisAreaControl, eventArgs.Snapshot, ProjectionType.LateralEd);
		}

		private void LateralEsViewportViewModelOnLiveSnapshotRetrievedEventHandler(LiveSnapshotRetrievedEventArgs eventArgs) {
			SnapshotAvailable(VentricleAnalysisAreaControl, eventArgs.Snapshot, ProjectionType.LateralEs);
		}

		private void XvaSessionOnAnalysesUpdated(object sender, EventArgs eventArgs) {
			// After the session updates its analyses, the ED report for the currently selected
			// plane is refreshed, and then the AD tags are updated.
			GetViewportSnapshotAndUpdateAnalysisReportPages(IsFrontalSelected, true);
			UpdateAdTags();
		}

		private void RemoveViewportEventHandler(ProjectionType type) {
			IImageSet imageSet = GetImageSet(type);
			XRayViewportViewModel viewport = GetViewport(type);

			// Contours and events are torn down only when the viewport still shows the image set
			// assigned to this projection (the IDs match).
			if (imageSet != null && viewport.ImageSetId == imageSet.ImageSetID) {
				VentricleAnalysisDefineEdit defineEdit = GetDefineEdit(type);
				if (defineEdit != null) {
					// LockEvents is set before the contours are deleted and the frame is unmarked.
					defineEdit.LockEvents = true;
					defineEdit.DeleteContours(true, true, AnalysisMode.All);
					defineEdit.UnmarkFrame();
				}
				RemoveViewportEvents(type);
			}

			// The report pages are updated in every case, including when there is no image set or
			// the IDs differ.
			UpdateReportPagesForViewport(type);
		}
	}
}
