using System;
using System.Globalization;
using ZalnoVex.AnalysisApplication.BaseAnalysisModules;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public abstract partial class XvaBaseViewModel : MultipleImageSetAnalysisViewModel
    {
        #region Methods - Contours

        /// <summary>
        /// Detects the contour of the projection again on its current frame. Returns whether the
        /// projection holds a contour afterwards.
        /// </summary>
        private bool RedetectContour(ProjectionType type)
        {
            var defineEdit = GetDefineEdit(type);
            return defineEdit != null && defineEdit.RedetectContour();
        }

        /// <summary>
        /// Shows the frame marked in the session for the projection (its ED or ES frame) on the
        /// projection's new viewport. Marked frames are 0-based, viewport frames 1-based.
        /// </summary>
        private void SetAutoDetectedFrameOnNewViewport(ProjectionType type)
        {
            var viewport = GetViewport(type);
            var markedFrame = XvaSession != null ? XvaSession.GetFrame(type) : null;
            if (m_AddedViewports[type] && viewport != null && markedFrame != null && viewport.TimeFrameNumber != markedFrame.FrameNumber + 1)
            {
                viewport.TimeFrameNumber = markedFrame.FrameNumber + 1;
            }
        }

        /// <summary>
        /// Finds the ED and ES frames of a frontal image set.
        /// </summary>
        protected void DetermineAutoEdEsFrames(IImageSet imageSet)
        {
            DetermineAutoEdEsFrames(imageSet, ImageSetOrientation.Frontal);
        }

        /// <summary>
        /// Exchanges the calibration states of the two planes, so the calibration follows image sets
        /// that change plane.
        /// </summary>
        private void SwapCalStateInfo()
        {
            WorkFlowControl.FrontalCalibrationViewModel.CalStateInfo.Swap(WorkFlowControl.LateralCalibrationViewModel.CalStateInfo);
        }

        #endregion Methods - Contours

        #region Methods - Messages

        /// <summary>
        /// Shows the message with the given key for the item (an image set id, or Guid.Empty for a
        /// message that may repeat); each key is shown once per item until the messages are cleared.
        /// </summary>
        protected void HandleException(Guid id, string messageKey, string location)
        {
            m_MessageHelper.ShowMessage(id, messageKey, location, XvaSession.LogHelper.Examination, XvaSession.LogHelper.ModuleName);
        }

        /// <summary>
        /// Asks the user whether to replace the image sets shown, whose contours are then lost. The
        /// question is asked once per placement, its answer holds for every viewport. With
        /// onlyWhenContoursExist nothing is asked, and the placement goes on, while no contour
        /// exists.
        /// </summary>
        protected bool ContinueSetImages(bool onlyWhenContoursExist)
        {
            if (onlyWhenContoursExist && !WorkFlowControl.IsContourAvailable)
            {
                return true;
            }

            m_ImageSetOverrideShown = true;
            return MessageUtils.Instance.AskQuestion("QuestionReplaceImageSets", "SetImages",
                XvaSession.LogHelper.Examination, XvaSession.LogHelper.ModuleName);
        }

        #endregion Methods - Messages

        #region Methods - Administrative data tags

        /// <summary>
        /// Sets the text of one administrative data tag of the report; a missing text is empty.
        /// </summary>
        protected void AddTagToAdDictionary(string tag, string text)
        {
            m_AdDictionary[tag] = text ?? string.Empty;
            RaisePropertyChanged("AdDictionary");
        }

        /// <summary>
        /// Takes the administrative data and the volume method into the report tags.
        /// </summary>
        private void UpdateAdTags()
        {
            UpdateVolumeMethod();
            AddTagToAdDictionary("TRIAL_NAME", m_AdministrativeData.TrialName);
            AddTagToAdDictionary("FREE_TEXT", m_AdministrativeData.FreeText);
            AddTagToAdDictionary("HEART_RATE", Convert.ToString(m_AdministrativeData.HeartRate, CultureInfo.CurrentCulture));
            AddTagToAdDictionary("VOLUME_METHOD", m_VolumeMethod);
        }

        #endregion Methods - Administrative data tags
    }
}
