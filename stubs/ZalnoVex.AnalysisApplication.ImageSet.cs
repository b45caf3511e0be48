// Stand-in for the maker's ZalnoVex.AnalysisApplication.ImageSet namespace (image sets and their manager): only the members this library calls.
using System;
using System.Collections.Generic;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.ImageSet
{
    public interface IImageFrame
    {
        /// <summary>
        /// 0-based number of the frame in its image set.
        /// </summary>
        int FrameNumber { get; }

        /// <summary>
        /// Unique id of the frame (measurements are kept per frame id).
        /// </summary>
        Guid Id { get; }
    }

    public interface IImageSet
    {
        Guid ImageSetID { get; }

        string StudyInstanceUid { get; }

        string AccessionNumber { get; }

        PatientData PatientData { get; }

        GeneralImageInfo GeneralImageInfo { get; }

        IList<IImageFrame> Frames { get; }

        int FrameCount { get; }

        bool IsLoading { get; }

        /// <summary>
        /// True while the pixel data of frames is not read yet (see ImageSetManager.LoadRawDataFrames).
        /// </summary>
        bool IsFrameRawDataMissing { get; }
    }

    /// <summary>
    /// Image information common to all modalities.
    /// </summary>
    public class GeneralImageInfo
    {
        /// <summary>
        /// Pixel aspect ratio of the images.
        /// </summary>
        public double AspectRatio { get; set; }
    }

    /// <summary>
    /// The patient data stored with an image set; changes are raised.
    /// </summary>
    public class PatientData : ObservableObject
    {
        private string m_PatientId;
        private double m_HeartRate;
        private double m_Weight;
        private double m_Height;
        private DateTime m_AcquisitionDate;
        private DateTime m_BirthDate;

        public string PatientId
        {
            get { return m_PatientId; }
            set { m_PatientId = value; RaisePropertyChanged("PatientId"); }
        }

        /// <summary>
        /// Beats per minute; 0 when unknown.
        /// </summary>
        public double HeartRate
        {
            get { return m_HeartRate; }
            set { m_HeartRate = value; RaisePropertyChanged("HeartRate"); }
        }

        public double Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; RaisePropertyChanged("Weight"); }
        }

        public double Height
        {
            get { return m_Height; }
            set { m_Height = value; RaisePropertyChanged("Height"); }
        }

        public DateTime AcquisitionDate
        {
            get { return m_AcquisitionDate; }
            set { m_AcquisitionDate = value; RaisePropertyChanged("AcquisitionDate"); }
        }

        public DateTime BirthDate
        {
            get { return m_BirthDate; }
            set { m_BirthDate = value; RaisePropertyChanged("BirthDate"); }
        }
    }

    /// <summary>
    /// Holds the image sets of the examination, found by their id. Reading pixel data from
    /// storage is the host's engine: the stand-in holds the sets it is given.
    /// </summary>
    public class ImageSetManager
    {
        private static readonly ImageSetManager s_Instance = new ImageSetManager();

        private readonly Dictionary<Guid, IImageSet> m_ImageSets = new Dictionary<Guid, IImageSet>();

        public static ImageSetManager Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// Registers the image set (one registered before under its id is replaced).
        /// </summary>
        public void AddImageSet(IImageSet imageSet)
        {
            lock (m_ImageSets)
            {
                m_ImageSets[imageSet.ImageSetID] = imageSet;
            }
        }

        /// <summary>
        /// The registered image set, null for an unknown id; with loadRawData its missing frame
        /// data is read first.
        /// </summary>
        public IImageSet GetImageSet(Guid imageSetId, bool loadRawData)
        {
            IImageSet imageSet;
            lock (m_ImageSets)
            {
                m_ImageSets.TryGetValue(imageSetId, out imageSet);
            }

            if (loadRawData && imageSet != null && imageSet.IsFrameRawDataMissing)
            {
                LoadRawDataFrames(imageSetId);
            }

            return imageSet;
        }

        /// <summary>
        /// The original frame (0-based index) of the image set, null when there is no such frame.
        /// </summary>
        public IImageFrame GetFrameForImageSet(Guid imageSetId, int frameIndex)
        {
            var imageSet = GetImageSet(imageSetId, true);
            if (imageSet == null || imageSet.Frames == null || frameIndex < 0 || frameIndex >= imageSet.Frames.Count)
            {
                return null;
            }

            return imageSet.Frames[frameIndex];
        }

        /// <summary>
        /// Reads the pixel data of the frames of the image set.
        /// </summary>
        public void LoadRawDataFrames(Guid imageSetId)
        {
            var imageSet = GetImageSet(imageSetId, false) as ZalnoVex.AnalysisApplication.XRayImageSet.XRayImageSet;
            if (imageSet != null)
            {
                imageSet.IsFrameRawDataMissing = false;
            }
        }
    }
}
