/*
 * Decides whether one analysis area is shown. Visibility depends on whether the area belongs to a
 * result page, whether both frontal image sets have contours, and whether the session flags an
 * error for its page. When a session is given, property observers watch the session's frontal ED
 * and ES image sets and their contour flags, and each change raises a notification for IsVisible.
 */
using System.Linq.Expressions;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
	public class AnalysisAreaBaseViewModel : ObservableObject
	{
		public AnalysisAreaBaseViewModel(IXvaSession xvaSession)
		{
            if (xvaSession != null) {
				m_XvaSession = xvaSession;

				m_FrontalEdObserver =
					new PropertyObserver<ImageSetData>(xvaSession.FrontalEdData);
				m_FrontalEsObserver =
					new PropertyObserver<ImageSetData>(xvaSession.FrontalEsData);
				m_FrontalEdDataObserver =
					new PropertyObserver<IXvaSession>(xvaSession);
				m_FrontalEsDataObserver =
					new PropertyObserver<IXvaSession>(xvaSession);

				// When the session swaps in a new image set, a new observer is built on that set
				// so its contour changes still reach IsVisible; the field is simply overwritten.
				m_FrontalEdDataObserver.RegisterHandler(s => s.FrontalEdData,
				    s =>
				    {
				        m_FrontalEdObserver = new PropertyObserver<ImageSetData>(s.FrontalEdData);
				        m_FrontalEdObserver.RegisterHandler(ss => ss.CountourAvailable, 
                            ss => this.XvaSessionOnPropertyChanged());

				        this.XvaSessionOnPropertyChanged();
				    });
				m_FrontalEsDataObserver.RegisterHandler(s => s.FrontalEsData,
				    s =>
				    {
				        m_FrontalEsObserver = new PropertyObserver<ImageSetData>(s.FrontalEsData);
				        m_FrontalEsObserver.RegisterHandler(ss => ss.CountourAvailable, 
                            ss => this.XvaSessionOnPropertyChanged());

				        this.XvaSessionOnPropertyChanged();
				    });

				m_FrontalEdObserver.RegisterHandler(s => s.CountourAvailable,
					s => this.XvaSessionOnPropertyChanged());
				m_FrontalEsObserver.RegisterHandler(s => s.CountourAvailable,
					s => this.XvaSessionOnPropertyChanged());
			}
			    

			// This runs even without a session, so such an area counts as non-result and stays
			// visible.
			this.VentricleResultPage = VentricleResultPage.None;
		}

        /// <summary>
        /// Both this and UpdateState forward to SelectedAnalysisView, which has to be assigned
        /// first.
        /// </summary>
        public override string ToString() 
        {
            return this.SelectedAnalysisView.Title;
        }

		public void UpdateState(object parameter)
		{
			this.SelectedAnalysisView.UpdateState(parameter);
		}

		public IXvaView SelectedAnalysisView { get; set; }

		public bool IsVisible
		{
			get
			{
				// Non-result areas are always visible. A result page with contours on both sets
				// but an error flag gives false.
				return (!IsResultViewModel || (IsActive && IsDataPresent && !HasErrors));
			}
		}

		public bool IsActive
		{
			get
			{
				return m_IsActive;
			}
			set
			{
				m_IsActive = value;

				// Without a session IsDataPresent is false, so IsActive cannot change IsVisible.
				if (m_XvaSession == null)
				    return;

				this.RaisePropertyChanged("IsVisible");
			}
		}

		public bool IsEnabled
		{
			get
			{
				return m_IsEnabled;
			}
			set
			{
				m_IsEnabled = value;
				this.RaisePropertyChanged("IsEnabled");
			}
		}

		public bool IsDataPresent
		{
			get
			{
				if (m_XvaSession == null)
					return false;

				// Both sets need contours. One missing makes the area hidden.
				return (m_XvaSession.FrontalEdData.CountourAvailable
					&& m_XvaSession.FrontalEsData.CountourAvailable);
			}
		}

		public bool HasErrors
		{
			get
			{
				// A page with no entry in the error map counts as error-free.
				if ((m_XvaSession == null) || !m_XvaSession.ResultPageErrors.ContainsKey(VentricleResultPage))
					return false;

				return m_XvaSession.ResultPageErrors[VentricleResultPage];
			}
		}

		public bool IsSelected
		{
			get
			{
				return m_IsSelected;
			}

			set
			{
				m_IsSelected = value;
				this.RaisePropertyChanged("IsSelected");
			}
		}

		public bool IsResultViewModel
		{
			get
			{
				return VentricleResultPage != VentricleResultPage.None;
			}
		}

	    /// <summary>
	    /// IsVisible and HasErrors read this on each call. Setting it raises no notification.
	    /// </summary>
	    public VentricleResultPage VentricleResultPage { get; set; }

	    private void XvaSessionOnPropertyChanged()
		{
			this.RaisePropertyChanged("IsVisible");
		}

		private IXvaSession m_XvaSession;
		private PropertyObserver<ImageSetData> m_FrontalEdObserver;
		private PropertyObserver<ImageSetData> m_FrontalEsObserver;
		private PropertyObserver<IXvaSession> m_FrontalEdDataObserver;
		private PropertyObserver<IXvaSession> m_FrontalEsDataObserver;
		private bool m_IsActive;
		private bool m_IsSelected;
		private bool m_IsEnabled;
	}
}
