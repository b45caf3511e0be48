// Stand-in for the maker's ZalnoVex.AnalysisApplication.XRayImageSet namespace (X-ray image sets): only the members this library calls.
using System;
using System.Collections.Generic;
using ZalnoVex.AnalysisApplication.ImageSet;

namespace ZalnoVex.AnalysisApplication.XRayImageSet
{
    public interface IXRayGeneralImageInfo
    {
        /// <summary>
        /// True for a rotational angiography run (the C-arm rotates during the run).
        /// </summary>
        bool IsRotationAngio { get; }

        /// <summary>
        /// True for a run whose angulation changes during the run.
        /// </summary>
        bool IsAngulationAngio { get; }
    }

    /// <summary>
    /// Acquisition geometry of an X-ray run; rotation and angulation in degrees, null when unknown.
    /// </summary>
    public class XRayGeneralImageInfo : GeneralImageInfo, IXRayGeneralImageInfo
    {
        public double? Rotation { get; set; }

        public double? Angulation { get; set; }

        public bool IsRotationAngio { get; set; }

        public bool IsAngulationAngio { get; set; }
    }

    /// <summary>
    /// An X-ray run: TimeFramesCount frames in time for each of SpaceFramesCount positions (more
    /// than one for a 3D run). Frames holds them all, time frames of one position together.
    /// </summary>
    public class XRayImageSet : IImageSet
    {
        public XRayImageSet(Guid imageSetId, int timeFramesCount, int spaceFramesCount = 1)
        {
            ImageSetID = imageSetId;
            TimeFramesCount = timeFramesCount;
            SpaceFramesCount = spaceFramesCount;
            var frames = new List<IImageFrame>();
            for (int i = 0; i < timeFramesCount * spaceFramesCount; i++)
            {
                frames.Add(new Frame(i));
            }

            Frames = frames;
            GeneralImageInfo = new XRayGeneralImageInfo();
            PatientData = new PatientData();
        }

        public Guid ImageSetID { get; private set; }

        public string StudyInstanceUid { get; set; }

        public string AccessionNumber { get; set; }

        public int TimeFramesCount { get; private set; }

        public int SpaceFramesCount { get; private set; }

        public IList<IImageFrame> Frames { get; private set; }

        public int FrameCount
        {
            get { return Frames.Count; }
        }

        public GeneralImageInfo GeneralImageInfo { get; set; }

        public PatientData PatientData { get; set; }

        public bool IsLoading { get; set; }

        public bool IsFrameRawDataMissing { get; set; }

        /// <summary>
        /// The other plane of a biplane run (acquired together with this one), Guid.Empty for none.
        /// </summary>
        public Guid RelatedImageSetId { get; set; }

        private class Frame : IImageFrame
        {
            public Frame(int frameNumber)
            {
                FrameNumber = frameNumber;
                Id = Guid.NewGuid();
            }

            public int FrameNumber { get; private set; }

            public Guid Id { get; private set; }
        }
    }
}
