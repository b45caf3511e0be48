/*
 * Keeps a collection of analysis area view models and exposes a flat list of their tabs and one
 * selected tab. Selecting a tab marks the owning area as selected and asks it to update its state.
 * Visibility starts as true.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
	public class AnalysisControlBaseViewModel : ObservableObject
	{
		private VentricleTabViewModel m_SelectedAnalysisTab;
		private bool m_IsVisible;

		public AnalysisControlBaseViewModel()
		{
			AnalysisAreas = new ObservableCollection<AnalysisAreaBaseViewModel>();
			// TabControls is computed from AnalysisAreas, so each add or remove must tell bindings
			// to read it again.
			AnalysisAreas.CollectionChanged += (sender, args) =>
			{
				RaisePropertyChanged("TabControls");
			};
			IsVisible = true;
		}

		public ObservableCollection<AnalysisAreaBaseViewModel> AnalysisAreas { get; private set; }

		public IEnumerable<VentricleTabViewModel> TabControls
		{
			get
			{
				List<VentricleTabViewModel> controls = new List<VentricleTabViewModel>();
				foreach (AnalysisAreaBaseViewModel analysisArea in AnalysisAreas)
				{
					controls.AddRange(analysisArea.SelectedAnalysisView.TabControls);
				}
				return controls;
			}
		}

		public VentricleTabViewModel SelectedTab
		{
			get { return m_SelectedAnalysisTab; }
			set
			{
				// Assigning the same tab again skips the loop and UpdateState. Otherwise only the
				// area equal to the tab's Control ends up with IsSelected true.
				if (m_SelectedAnalysisTab != value)
				{
					m_SelectedAnalysisTab = value;
					foreach (var analysisArea in AnalysisAreas)
					{
						analysisArea.IsSelected = (analysisArea == SelectedTab.Control);
					}
					m_SelectedAnalysisTab.Control.UpdateState(m_SelectedAnalysisTab.Parameter);
					RaisePropertyChanged("SelectedTab");
				}
			}
		}

		public IXvaSession XvaSession { get; set; }

		public bool IsVisible
		{
			get { return m_IsVisible; }
			set
			{
				m_IsVisible = value;
				RaisePropertyChanged("IsVisible");
			}
		}

		public bool FilterAnalysis(object analysis)
		{
			return true;
		}
	}
}
