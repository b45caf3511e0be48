// Stand-in for the maker's ZalnoVex.AnalysisApplication.Report namespace (report drawing surface): only the members this library calls.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace ZalnoVex.AnalysisApplication.Report
{
    /// <summary>
    /// Canvas of a report image: shows the elements it is given on top of its background.
    /// </summary>
    public class ReportCanvas : Canvas
    {
        private ObservableCollection<UIElement> m_Elements;

        public ObservableCollection<UIElement> Elements
        {
            get { return m_Elements; }
            set
            {
                m_Elements = value;
                Children.Clear();
                if (value != null)
                {
                    foreach (UIElement element in value)
                    {
                        Children.Add(element);
                    }
                }
            }
        }
    }
}
