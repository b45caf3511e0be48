// Stand-in for the host application's base class of multi-image-set analysis view models.
using System;
using System.Collections.Generic;
using System.Linq;
using ZalnoVex.AnalysisApplication.ApplicationModulesInterface;
using ZalnoVex.AnalysisApplication.ImageSet;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.AnalysisApplication.BaseAnalysisModules
{
    /// <summary>
    /// The session record the host keeps for one analysis: its name and the ids of the image sets
    /// it holds.
    /// </summary>
    public class AnalysisSession
    {
        public AnalysisSession(string name, IEnumerable<Guid> imageSets)
        {
            Name = name;
            ImageSets = new List<Guid>(imageSets);
        }

        public string Name { get; private set; }

        public IList<Guid> ImageSets { get; private set; }
    }

    /// <summary>
    /// Base of the analysis screens that work on several image sets: it keeps the image sets the
    /// analysis was opened with and the session record, and declares what the host calls on a
    /// module (viewing list, animation, deactivation, clone, close).
    /// </summary>
    public abstract class MultipleImageSetAnalysisViewModel : ObservableObject
    {
        /// <summary>
        /// The image sets are copied, so the module can change its list without touching the
        /// caller's. The id names the session; the module name is not kept, nothing reads it.
        /// </summary>
        protected MultipleImageSetAnalysisViewModel(IList<IImageSet> imageSets, string id, string moduleName)
        {
            ImageSetList = new List<IImageSet>(imageSets);
            AnalysisSession = new AnalysisSession(id, imageSets.Select(s => s.ImageSetID));
        }

        /// <summary>
        /// The image sets the analysis works on.
        /// </summary>
        public IList<IImageSet> ImageSetList { get; private set; }

        public AnalysisSession AnalysisSession { get; private set; }

        /// <summary>
        /// Set by the module once its analysis session has been set up.
        /// </summary>
        public bool AnalysisSessionCreated { get; protected set; }

        /// <summary>
        /// The views the host shows for this module.
        /// </summary>
        public abstract List<IView> GetViewingList();

        /// <summary>
        /// Ends the analysis session.
        /// </summary>
        public virtual void Close()
        {
            AnalysisSessionCreated = false;
        }

        public abstract void StopAnimation();

        public abstract void OnApplicationDeactivated();

        /// <summary>
        /// Enables or disables cloning (a new session) of the analysis.
        /// </summary>
        protected abstract void SetCloneEnable(bool enable);

        /// <summary>
        /// Raised when the module asks the host to clone the analysis (open a new session of it).
        /// </summary>
        public event EventHandler CloneRequested;

        /// <summary>
        /// Asks the host to clone the analysis.
        /// </summary>
        protected void RequestClone()
        {
            CloneRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
