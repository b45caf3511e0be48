// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay namespace (utility buttons and result overlays of the X-ray viewport): only the members this library calls.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.XRayViewing.ResultsOverlay
{
    /// <summary>
    /// What the command of a viewport utility button gets: the button, its viewport and the
    /// callback to run afterwards.
    /// </summary>
    public class CathlabButtonCommandParameter
    {
        public Action<object> Callback { get; set; }

        public UtilityButtonViewModel Sender { get; set; }

        public XRayViewportViewModel ViewportViewModel { get; set; }
    }

    /// <summary>
    /// A toggle button of a viewport that puts the viewport in a full screen state. The WPF typed
    /// values are kept in object/int fields, so the class loads where PresentationCore is missing.
    /// </summary>
    public class UtilityButtonViewModel : ObservableObject
    {
        private object m_NormalImage;
        private object m_CheckedImage;
        private bool m_IsChecked;
        private int m_Visibility;

        /// <param name="fullscreenState">The state the button stands for.</param>
        public UtilityButtonViewModel(FullscreenState fullscreenState)
        {
        }

        public ImageSource NormalImage
        {
            get { return (ImageSource)m_NormalImage; }
            set { m_NormalImage = value; RaisePropertyChanged("NormalImage"); }
        }

        public ImageSource CheckedImage
        {
            get { return (ImageSource)m_CheckedImage; }
            set { m_CheckedImage = value; RaisePropertyChanged("CheckedImage"); }
        }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set { m_IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)m_Visibility; }
            set { m_Visibility = (int)value; RaisePropertyChanged("Visibility"); }
        }
    }

    /// <summary>
    /// The utility buttons shown on a viewport.
    /// </summary>
    public class UtilityButtonsPanelViewModel
    {
        public UtilityButtonsPanelViewModel()
        {
            Buttons = new ObservableCollection<UtilityButtonViewModel>();
        }

        public ObservableCollection<UtilityButtonViewModel> Buttons { get; private set; }

        public void AddButton(UtilityButtonViewModel button)
        {
            Buttons.Add(button);
        }
    }

    /// <summary>
    /// One overlay placed on a viewport; Left and Bottom are its distances to those edges.
    /// </summary>
    public class XRayOverlayContainerViewModel
    {
        private int m_Visibility;

        public object Content { get; set; }

        public double Left { get; set; }

        public double Bottom { get; set; }

        public Visibility Visibility
        {
            get { return (Visibility)m_Visibility; }
            set { m_Visibility = (int)value; }
        }
    }

    /// <summary>
    /// The result overlays of a viewport.
    /// </summary>
    public class XRayResultOverlayViewModel
    {
        public XRayResultOverlayViewModel()
        {
            Overlays = new ObservableCollection<XRayOverlayContainerViewModel>();
        }

        public ObservableCollection<XRayOverlayContainerViewModel> Overlays { get; private set; }

        /// <summary>
        /// Hands the result to every overlay whose content shows results.
        /// </summary>
        public void UpdateResult(object result)
        {
            foreach (var overlay in Overlays)
            {
                var resultOverlay = overlay.Content as IResultOverlay;
                if (resultOverlay != null)
                {
                    resultOverlay.UpdateResult(result);
                }
            }
        }
    }
}
