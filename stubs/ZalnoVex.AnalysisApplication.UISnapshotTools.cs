// Stand-in for the maker's ZalnoVex.AnalysisApplication.UISnapshotTools namespace (snapshots of views): only the members this library calls.
using System;

namespace ZalnoVex.AnalysisApplication.UISnapshotTools
{
    /// <summary>
    /// When a viewport takes snapshots of itself.
    /// </summary>
    public enum SnapshotMode
    {
        Disabled,
        Enabled,
        Auto
    }

    /// <summary>
    /// A picture of a view. Rendering is the host's engine: the stand-in's views take snapshots
    /// without an image, and nothing here reads one.
    /// </summary>
    public class Snapshot
    {
        /// <param name="image">The rendered image, null when nothing is rendered.</param>
        /// <param name="isValid">True when the view was completely loaded when taken.</param>
        public Snapshot(object image, bool isValid)
        {
        }
    }

    public class SnapshotTakenEventArgs : EventArgs
    {
        public SnapshotTakenEventArgs(Snapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public Snapshot Snapshot { get; private set; }
    }
}
