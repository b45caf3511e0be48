/*
 * Tracks how many image-set moves are in progress and warns the user about each outcome at most
 * once per batch. Start increments Count under a lock on the instance. Finish decrements Count,
 * raises the first success warning and the first failure warning of the batch, and clears both
 * flags once Count falls to zero.
 */
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public class MovingImageSetManager
    {
        private string m_ModuleName;
        private string m_ExaminationName;

        public MovingImageSetManager(string examinationName, string moduleName)
        {
            m_ExaminationName = examinationName;
            m_ModuleName = moduleName;
            Count = 0;
            Redected = false;
            FailedRedetect = false;
        }


        public void Start()
        {
            lock (this)
            {
                Count++;
            }
        }

        /// <summary>
        /// Example: after two Starts, Finish(true) leaves Count at 1 and warns once. A second
        /// Finish(true) adds no warning, brings Count to 0 and resets both flags.
        /// </summary>
        public void Finish(bool succes)
        {
            lock (this)
            {
                Count--;
                if (succes && !Redected)
                {
                    Redected = true;
                    AnalysisModuleExceptionHandler<MovingImageSetManager>.HandleException(new AnalysisModuleException(Resources.WARNING_REMARKED_AND_REDETECTED), "MoveImageSet", MessageUtils.Instance, m_ExaminationName, m_ModuleName);
                }

                if (!succes && !FailedRedetect)
                {
                    FailedRedetect = true;
                    AnalysisModuleExceptionHandler<MovingImageSetManager>.HandleException(new AnalysisModuleException(Resources.WARNING_CONTOUR_LOST), "MoveImageSet", MessageUtils.Instance, m_ExaminationName, m_ModuleName);
                }
                if (Count <= 0)
                {
                    // A Finish without a matching Start would make Count negative, so it is
                    // clamped back to zero.
                    if (Count < 0)
                    {
                        Count = 0;
                    }
                    Redected = false;
                    FailedRedetect = false;
                }
            }
        }

        public int Count { get; private set; }
         
        public bool Redected { get; private set; }


        public bool FailedRedetect { get; private set; }

    }
}
