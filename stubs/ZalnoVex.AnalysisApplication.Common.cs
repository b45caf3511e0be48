// Stand-in for the maker's ZalnoVex.AnalysisApplication.Common namespace (calibration state, clipboard, cursors, formatting): only the members this library calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.Common
{
    /// <summary>
    /// One calibration of a plane: the viewport and frame it was made on and its calibration
    /// factors (mm per pixel).
    /// </summary>
    public class Calibration
    {
        public Guid ViewportInstanceId { get; set; }

        public int FrameNumber { get; set; }

        public double HorizontalCF { get; set; }

        public double VerticalCF { get; set; }
    }

    /// <summary>
    /// Frame, looping and selection state of one viewport, as the calibration state records it.
    /// </summary>
    public class CalViewportStateInfo
    {
        public ZalnoVex.AnalysisApplication.ImageSet.IImageFrame CurrentFrame { get; set; }

        public bool IsLooping { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Calibration state of one plane: the calibration being made (with its drawn objects), the
    /// accepted calibration, and the state of the viewports showing the plane. Every change is
    /// raised through PropertyChanged.
    /// </summary>
    public class CalStateInfo : ObservableObject
    {
        private Calibration m_PreliminaryCalibration;
        private Calibration m_AcceptedCalibration;

        public CalStateInfo()
        {
            ViewportStateInfo = new Dictionary<Guid, CalViewportStateInfo>();
            CalibrationObjects = new ObservableCollection<object>();
            CalibrationObjects.CollectionChanged += (sender, e) => RaiseObjectsChanged();
        }

        /// <summary>
        /// Examination whose clipboard copy and paste use.
        /// </summary>
        public string ExaminationId { get; set; } = string.Empty;

        /// <summary>
        /// State of each viewport showing this plane, by viewport instance id.
        /// </summary>
        public Dictionary<Guid, CalViewportStateInfo> ViewportStateInfo { get; private set; }

        /// <summary>
        /// The objects drawn for the calibration in progress (catheter, sphere or distance marks).
        /// </summary>
        public ObservableCollection<object> CalibrationObjects { get; private set; }

        /// <summary>
        /// The calibration in progress; null when none is being made.
        /// </summary>
        public Calibration PreliminaryCalibration
        {
            get { return m_PreliminaryCalibration; }
            set
            {
                m_PreliminaryCalibration = value;
                RaisePropertyChanged("PreliminaryCalibration");
                RaisePropertyChanged("IsCalibrating");
                RaiseObjectsChanged();
            }
        }

        public Calibration AcceptedCalibration
        {
            get { return m_AcceptedCalibration; }
            set
            {
                m_AcceptedCalibration = value;
                RaisePropertyChanged("AcceptedCalibration");
                RaisePropertyChanged("CanCopyCalibration");
            }
        }

        public bool IsCalibrating
        {
            get { return m_PreliminaryCalibration != null; }
        }

        public bool CanDeleteLastObject
        {
            get { return IsCalibrating && CalibrationObjects.Count > 0; }
        }

        public bool CanDeleteAllObjects
        {
            get { return IsCalibrating && CalibrationObjects.Count > 0; }
        }

        public bool CanCopyCalibration
        {
            get { return m_AcceptedCalibration != null; }
        }

        public bool CanPasteCalibration
        {
            get { return !ClipboardManager.IsEmpty(ExaminationId); }
        }

        /// <summary>
        /// Returns the state of the viewport, adding an empty one when it is not recorded yet.
        /// </summary>
        public CalViewportStateInfo GetCalViewportStateInfo(Guid viewportInstanceId)
        {
            CalViewportStateInfo info;
            if (!ViewportStateInfo.TryGetValue(viewportInstanceId, out info))
            {
                info = new CalViewportStateInfo();
                ViewportStateInfo.Add(viewportInstanceId, info);
            }

            return info;
        }

        public void RemoveViewportInfo(Guid viewportInstanceId)
        {
            ViewportStateInfo.Remove(viewportInstanceId);
        }

        public void DeleteLastObject()
        {
            if (CalibrationObjects.Count > 0)
            {
                CalibrationObjects.RemoveAt(CalibrationObjects.Count - 1);
            }
        }

        public void DeleteAllObjects()
        {
            CalibrationObjects.Clear();
        }

        /// <summary>
        /// Ends the calibration in progress: accepted, it becomes the accepted calibration;
        /// otherwise it is dropped. Its objects are removed either way.
        /// </summary>
        public void FinishCalibration(bool accept)
        {
            Calibration preliminary = m_PreliminaryCalibration;
            CalibrationObjects.Clear();
            PreliminaryCalibration = null;
            if (accept && preliminary != null)
            {
                AcceptedCalibration = preliminary;
            }
        }

        /// <summary>
        /// Puts the calibration factors of the accepted calibration on the clipboard of the
        /// examination.
        /// </summary>
        public void CopyCalibration()
        {
            if (m_AcceptedCalibration != null)
            {
                ClipboardManager.SetCalibration(ExaminationId, m_AcceptedCalibration);
                RaisePropertyChanged("CanPasteCalibration");
            }
        }

        /// <summary>
        /// Accepts the calibration factors on the clipboard of the examination; a calibration in
        /// progress is dropped.
        /// </summary>
        public void PasteCalibration()
        {
            Calibration copied = ClipboardManager.GetCalibration(ExaminationId);
            if (copied != null)
            {
                FinishCalibration(false);
                AcceptedCalibration = new Calibration
                {
                    ViewportInstanceId = copied.ViewportInstanceId,
                    FrameNumber = copied.FrameNumber,
                    HorizontalCF = copied.HorizontalCF,
                    VerticalCF = copied.VerticalCF
                };
            }
        }

        /// <summary>
        /// Exchanges the calibrations (accepted, in progress and its objects) with the other
        /// plane's state, so the calibration follows images moved to the other plane. The viewport
        /// states stay, as they belong to the viewports of each plane.
        /// </summary>
        public void Swap(CalStateInfo other)
        {
            Calibration accepted = m_AcceptedCalibration;
            Calibration preliminary = m_PreliminaryCalibration;
            List<object> objects = new List<object>(CalibrationObjects);

            CalibrationObjects.Clear();
            foreach (object calibrationObject in other.CalibrationObjects)
            {
                CalibrationObjects.Add(calibrationObject);
            }

            other.CalibrationObjects.Clear();
            foreach (object calibrationObject in objects)
            {
                other.CalibrationObjects.Add(calibrationObject);
            }

            PreliminaryCalibration = other.m_PreliminaryCalibration;
            AcceptedCalibration = other.m_AcceptedCalibration;
            other.PreliminaryCalibration = preliminary;
            other.AcceptedCalibration = accepted;
        }

        /// <summary>
        /// Drops the calibration in progress, its objects and the accepted calibration.
        /// </summary>
        public void Clear()
        {
            FinishCalibration(false);
            AcceptedCalibration = null;
        }

        private void RaiseObjectsChanged()
        {
            RaisePropertyChanged("CanDeleteLastObject");
            RaisePropertyChanged("CanDeleteAllObjects");
        }
    }

    /// <summary>
    /// Calibration clipboard of the application: one copied calibration per examination.
    /// </summary>
    public static class ClipboardManager
    {
        private static readonly Dictionary<string, Calibration> s_Calibrations = new Dictionary<string, Calibration>();

        /// <summary>
        /// Raised when a calibration is put on the clipboard.
        /// </summary>
        public static event EventHandler ClipboardUpdated;

        public static bool IsEmpty(string examinationId)
        {
            return !s_Calibrations.ContainsKey(examinationId ?? string.Empty);
        }

        public static void SetCalibration(string examinationId, Calibration calibration)
        {
            s_Calibrations[examinationId ?? string.Empty] = calibration;
            ClipboardUpdated?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>
        /// The calibration copied for the examination, or null.
        /// </summary>
        public static Calibration GetCalibration(string examinationId)
        {
            Calibration calibration;
            s_Calibrations.TryGetValue(examinationId ?? string.Empty, out calibration);
            return calibration;
        }
    }

    public enum CalibrationObjectType
    {
    }

    public enum CalibrationMethods
    {
        LengthIS
    }

    /// <summary>
    /// Converts calibration methods to and from the names shown in the settings.
    /// </summary>
    public static class CalibrationMethodConverters
    {
        public static string ConvertCalibrationMethodsToString(CalibrationMethods method)
        {
            return method.ToString();
        }

        public static CalibrationMethods ConvertStringToCalibrationMethods(string name)
        {
            return (CalibrationMethods)Enum.Parse(typeof(CalibrationMethods), name);
        }
    }

    public enum CursorTypes
    {
        Wait
    }

    /// <summary>
    /// Application cursor: counts the loads in progress (the busy cursor shows while any runs).
    /// No screen cursor exists in this stand-in.
    /// </summary>
    public static class CursorsManager
    {
        private static readonly object s_Lock = new object();
        private static int s_LoadingCount;

        /// <param name="showWaitCursor">Also sets the wait cursor.</param>
        public static void StartLoading(bool showWaitCursor)
        {
            lock (s_Lock)
            {
                s_LoadingCount++;
            }
        }

        /// <param name="asynchronous">The host restores the cursor later on its dispatcher; here the
        /// count drops at once either way.</param>
        public static void StopLoading(bool asynchronous)
        {
            lock (s_Lock)
            {
                if (s_LoadingCount > 0)
                {
                    s_LoadingCount--;
                }
            }
        }

        public static int GetLoadingCount()
        {
            lock (s_Lock)
            {
                return s_LoadingCount;
            }
        }

        /// <summary>
        /// Sets the screen cursor, which the host owns.
        /// </summary>
        public static void SetCursor(CursorTypes cursor)
        {
        }
    }

    /// <summary>
    /// Review state of an analysis: reviewed by an assistant, locked by a senior researcher.
    /// </summary>
    public class ReviewState
    {
        public bool IsReviewed { get; set; }

        public bool IsLocked { get; set; }
    }

    /// <summary>
    /// Popup windows of the application. The host shows a popup by adding its view model to
    /// OpenPopups.
    /// </summary>
    public static class WindowManager
    {
        public static ObservableCollection<object> OpenPopups { get; } = new ObservableCollection<object>();

        public static void ClosePopup(object viewModel)
        {
            OpenPopups.Remove(viewModel);
        }
    }

    /// <summary>
    /// Shared helpers of the application: number formatting, folder access and the default font.
    /// </summary>
    public static class Utils
    {
        public const string DefaultFontFamilyName = "Segoe UI";

        public static string Format0Decimal(double value)
        {
            return value.ToString("N0", CultureInfo.CurrentCulture);
        }

        public static string Format1Decimal(double value)
        {
            return value.ToString("N1", CultureInfo.CurrentCulture);
        }

        public static string Format2Decimals(double value)
        {
            return value.ToString("N2", CultureInfo.CurrentCulture);
        }

        public static string Format4Decimals(double value)
        {
            return value.ToString("N4", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// True when a file can be created in the folder (it is created and deleted again).
        /// </summary>
        public static bool HasWriteAccessToFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return false;
            }

            try
            {
                string probe = Path.Combine(folder, Path.GetRandomFileName());
                using (File.Create(probe, 1, FileOptions.DeleteOnClose))
                {
                }

                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
