// Stand-in for the maker's ZalnoVex.AnalysisApplication.Utilities namespace (off-screen rendering for snapshots): only the members this library calls.
using System;
using System.Windows;

namespace ZalnoVex.AnalysisApplication.Utilities
{
    /// <summary>
    /// Renders a view model off screen so snapshots can be taken of it. Rendering is the host's
    /// engine: this stand-in draws nothing and reports the off-screen control loaded at once, with
    /// the view model as sender.
    /// </summary>
    public static class SnapshotUtils
    {
        public static event EventHandler OffScreenControlLoaded;

        public static void RenderOffScreen(object viewModel, Size size)
        {
            OffScreenControlLoaded?.Invoke(viewModel, EventArgs.Empty);
        }
    }
}
