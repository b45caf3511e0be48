using System;
using System.Windows;
using System.Windows.Threading;
using ZalnoVex.AnalysisApplication.Viewing;
using ZalnoVex.VentricleAnalysis.DefineEdit;
using ZalnoVex.XrayCommon.MVVM;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Base of the image areas of the result views (centerline, regional, radial, Slager). Each
    /// shows the frontal end-diastolic image set in one viewport of its own, made once the image
    /// set is added, and draws the result on it with a locked define edit.
    /// </summary>
    public abstract class RestultImageAreaControlBaseViewModel : ObservableObject
    {
        #region Protected Methods

        /// <summary>
        /// With zero viewports none is created automatically; the viewport appears only when an
        /// image set is added, and the user cannot change the number of viewports.
        /// </summary>
        protected static ViewingViewModel CreateResultViewingViewModel()
        {
            return new ViewingViewModel(Guid.Empty, string.Empty, string.Empty, null)
            {
                NumberOfViewportsControlsVisibility = Visibility.Collapsed,
                NumberOfViewports = 0
            };
        }

        /// <summary>
        /// The result view uses only the first viewport; null when none has been added yet.
        /// </summary>
        protected static ViewportViewModel GetResultViewport(ViewingViewModel viewingViewModel)
        {
            return viewingViewModel.Viewports != null && viewingViewModel.Viewports.Count > 0 ? viewingViewModel.Viewports[0] : null;
        }

        /// <summary>
        /// Calls drawContour whenever the session result changes, but only once a result exists
        /// and the define edit already holds contour data. The observer must be kept alive by the
        /// caller.
        /// </summary>
        protected static PropertyObserver<IXvaSession> ObserveResult(IXvaSession xvaSession, Func<VentricleAnalysisDefineEdit> getDefineEdit, Action<IXvaSession> drawContour)
        {
            var observer = new PropertyObserver<IXvaSession>(xvaSession);
            observer.RegisterHandler(
                s => s.VentricleAnalysisResult,
                s =>
                {
                    var defineEdit = getDefineEdit();
                    if (null != s.VentricleAnalysisResult && null != defineEdit
                        && null != defineEdit.ContourDrawingHelper
                        && !defineEdit.ContourDrawingHelper.IsEmpty)
                    {
                        drawContour(s);
                    }
                });
            return observer;
        }

        /// <summary>
        /// Adds each new frontal end-diastolic image set to the viewing model once; Guid.Empty
        /// means no image set is loaded. The observer must be kept alive by the caller.
        /// </summary>
        protected static PropertyObserver<ImageSetData> ObserveFrontalEdImageSet(IXvaSession xvaSession, ViewingViewModel viewingViewModel)
        {
            var observer = new PropertyObserver<ImageSetData>(xvaSession.FrontalEdData);
            observer.RegisterHandler(
                d => d.ImageSetId,
                d =>
                {
                    if (d.ImageSetId != Guid.Empty && !viewingViewModel.ImageSets.Contains(d.ImageSetId))
                    {
                        viewingViewModel.AddImageSet(d.ImageSetId);
                    }
                });
            return observer;
        }

        /// <summary>
        /// Sets the define edit to null and restores it at Render priority, so bindings drop and
        /// recreate its drawing elements.
        /// </summary>
        protected static void ReattachDefineEdit(VentricleAnalysisDefineEdit defineEdit, Action<VentricleAnalysisDefineEdit> setDefineEdit)
        {
            setDefineEdit(null);
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, (Action)(() =>
            {
                setDefineEdit(defineEdit);
            }));
        }

        #endregion
    }
}
