namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// One tab of the analysis control. Several tabs can show the same analysis area; selecting a
    /// tab selects its area and hands the tab's parameter to the area's view.
    /// </summary>
    public class VentricleTabViewModel
    {
        #region Constructor

        public VentricleTabViewModel(string header, AnalysisAreaBaseViewModel control, object parameter)
        {
            Header = header;
            Control = control;
            Parameter = parameter;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Text shown on the tab.
        /// </summary>
        public string Header { get; private set; }

        /// <summary>
        /// The analysis area the tab shows.
        /// </summary>
        public AnalysisAreaBaseViewModel Control { get; private set; }

        /// <summary>
        /// Passed to the area's UpdateState when the tab is selected, e.g. the cath-lab flag of the
        /// ventricle view.
        /// </summary>
        public object Parameter { get; private set; }

        #endregion
    }
}
