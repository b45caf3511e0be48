/*
 * Holds the UI state for choosing a regression formula, either from a predefined list or as a
 * user-defined formula, and raises a property-change notification for each bound value. The
 * predefined and user-defined flags are kept as opposites through their setters. SwitchCommand
 * flips between the two modes and falls back to the first list entry when the current predefined
 * choice is not in the list. Switching to user-defined creates a UserRegressionFormula on demand,
 * so one exists whenever that mode is on. Label, visibility and title properties are plain
 * notifying values set by the owner.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalnoVex.Common.AttributeTraceLogger;
using ZalnoVex.Xva.Data;
using ZalnoVex.XrayCommon.MVVM;

namespace ZalnoVex.Xva.UI
{
    public class RegressionFormulaBaseViewModel : ObservableObject
    {
        #region Private Fields

        private string m_RegressionFormulaBaseViewModelTitle;
        private bool m_IsSecondaryPredefinedMethodSelector;
        /// <summary>
        /// Paired with m_IsUserDefinedMethodSelector, and the setters keep the two as opposites;
        /// m_IsSecondaryPredefinedMethodSelector is independent of both.
        /// </summary>
        private bool m_IsPredefinedMethodSelector;
        private bool m_IsUserDefinedMethodSelector;
        private string m_CalculationSymbol;
        private UserRegressionFormula m_UserRegressionFormula;
        private bool m_IsRegressionMethodSelectorVisible;
        private string m_RegressionMethodSelector;
        private string m_PredefinedRegressionFormula;
        private ObservableCollection<GenericComboBoxItemViewModel> m_PredefinedRegressionFormulas;
        private string m_SecondaryPredefinedRegressionFormula;
        private ObservableCollection<GenericComboBoxItemViewModel> m_SecondaryPredefinedRegressionFormulas;
        private string m_LblFirstColumnFirstRow;
        private bool m_IsSecondRowVisible;
        private string m_LblFirstColumnSecondRow;

        #endregion

        /// <summary>
        /// groupName only distinguishes GroupName between instances; for example "Frontal" gives
        /// "grRegressionMethodTypeSelector_Frontal". Every instance starts in predefined mode with
        /// the method selector and second row visible.
        /// </summary>
        public RegressionFormulaBaseViewModel(string groupName)
        {
            IsRegressionMethodSelectorVisible = true;
            IsSecondRowVisible = true;
            // Setting this to true also runs the user-defined setter with false, so both flags are
            // already set here; the two lines after it restate that state explicitly.
            IsPredefinedMethodSelector = true;
            IsSecondaryPredefinedMethodSelector = false;
            IsUserDefinedMethodSelector = false;
            SwitchCommand = new RelayCommand<bool>(SwitchCommandExecute);
            GroupName = string.Format("{0}_{1}", "grRegressionMethodTypeSelector", groupName);
        }

        /// <summary>
        /// Runs for SwitchCommand, with true meaning user-defined mode and false meaning predefined
        /// mode.
        /// </summary>
        private void SwitchCommandExecute(bool isUserDefined)
        {
            IsPredefinedMethodSelector = !isUserDefined;
            IsUserDefinedMethodSelector = isUserDefined;

            // PredefinedRegressionFormulas must be set before switching to predefined mode,
            // because All is called on it. If the current value matches no item's Value, the first
            // item is selected; a value left over from another list is replaced by the first entry
            // of this one. An empty list makes All true but FirstOrDefault null, so the value
            // stays unchanged.
            if (IsPredefinedMethodSelector && PredefinedRegressionFormulas.All(f => f.Value != PredefinedRegressionFormula))
            {
                var predefRegFormula = PredefinedRegressionFormulas.FirstOrDefault();
                if (predefRegFormula != null)
                {
                    PredefinedRegressionFormula = predefRegFormula.Value;
                }
            }
        }

        public string RegressionFormulaBaseViewModelTitle
        {
            get { return m_RegressionFormulaBaseViewModelTitle; }
            set
            {
                m_RegressionFormulaBaseViewModelTitle = value;
                RaisePropertyChanged("RegressionFormulaBaseViewModelTitle");
            }
        }

        public string CalculationSymbol
        {
            get { return m_CalculationSymbol; }
            set
            {
                m_CalculationSymbol = value;
                RaisePropertyChanged("CalculationSymbol");
            }
        }

        public UserRegressionFormula UserRegressionFormula
        {
            get { return m_UserRegressionFormula; }
            set
            {
                m_UserRegressionFormula = value;
                RaisePropertyChanged("UserRegressionFormula");
            }
        }

        public bool IsRegressionMethodSelectorVisible
        {
            get { return m_IsRegressionMethodSelectorVisible; }
            set
            {
                m_IsRegressionMethodSelectorVisible = value;
                RaisePropertyChanged("IsRegressionMethodSelectorVisible");
            }
        }

        public bool IsSecondaryPredefinedMethodSelector
        {
            get { return m_IsSecondaryPredefinedMethodSelector; }
            set
            {
                m_IsSecondaryPredefinedMethodSelector = value;
                RaisePropertyChanged("IsSecondaryPredefinedMethodSelector");
            }
        }

        public bool IsPredefinedMethodSelector
        {
            get { return m_IsPredefinedMethodSelector; }
            set
            {
                m_IsPredefinedMethodSelector = value;
                // Goes through the user-defined setter, which writes this property's field back to
                // the same value and may create UserRegressionFormula. Its notification is raised
                // before this property's own.
                IsUserDefinedMethodSelector = !value;
                RaisePropertyChanged("IsPredefinedMethodSelector");
            }
        }

        public bool IsUserDefinedMethodSelector
        {
            get { return m_IsUserDefinedMethodSelector; }
            set
            {
                m_IsUserDefinedMethodSelector = value;
                // Writes the predefined field directly instead of through its setter, so the two
                // setters do not call each other without end; only IsUserDefinedMethodSelector is
                // announced from here.
                m_IsPredefinedMethodSelector = !value;

                // An existing UserRegressionFormula is kept, so switching modes back and forth
                // preserves its contents.
                if (value && UserRegressionFormula == null)
                {
                    UserRegressionFormula = new UserRegressionFormula();
                }

                RaisePropertyChanged("IsUserDefinedMethodSelector");
            }
        }

        public string RegressionMethodSelector
        {
            get { return m_RegressionMethodSelector; }
            set
            {
                // Null assignments are ignored and the last value stays.
                if (value == null)
                    return;
                m_RegressionMethodSelector = value;
                RaisePropertyChanged("RegressionMethodSelector");
            }
        }

        public string SecondaryPredefinedRegressionFormula
        {
            get { return m_SecondaryPredefinedRegressionFormula; }
            set
            {
                m_SecondaryPredefinedRegressionFormula = value;
                RaisePropertyChanged("SecondaryPredefinedRegressionFormula");
            }
        }

        public string PredefinedRegressionFormula
        {
            get { return m_PredefinedRegressionFormula; }
            set
            {
                m_PredefinedRegressionFormula = value;
                RaisePropertyChanged("PredefinedRegressionFormula");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so replacing the list after binding is
        /// not announced. TraceProperty tags it under the UIEvents category.
        /// </summary>
        [TraceProperty(Category = "UIEvents")]
        public List<GenericComboBoxItemViewModel> RegressionMethodSelectors { get; set; }

        [TraceProperty(Category = "UIEvents")]
        public ObservableCollection<GenericComboBoxItemViewModel> SecondaryPredefinedRegressionFormulas
        {
            get { return m_SecondaryPredefinedRegressionFormulas; }
            set
            {
                m_SecondaryPredefinedRegressionFormulas = value;
                RaisePropertyChanged("SecondaryPredefinedRegressionFormulas");
            }
        }

        [TraceProperty(Category = "UIEvents")]
        public ObservableCollection<GenericComboBoxItemViewModel> PredefinedRegressionFormulas
        {
            get { return m_PredefinedRegressionFormulas; }
            set
            {
                m_PredefinedRegressionFormulas = value;
                RaisePropertyChanged("PredefinedRegressionFormulas");
            }
        }

        public string LblFirstColumnFirstRow
        {
            get
            {
                return m_LblFirstColumnFirstRow;
            }
            set
            {
                m_LblFirstColumnFirstRow = value;
                RaisePropertyChanged("LblFirstColumnFirstRow");
            }
        }

        public bool IsSecondRowVisible
        {
            get { return m_IsSecondRowVisible; }
            set
            {
                m_IsSecondRowVisible = value;
                RaisePropertyChanged("IsSecondRowVisible");
            }
        }

        public string LblFirstColumnSecondRow
        {
            get
            {
                return m_LblFirstColumnSecondRow;
            }
            set
            {
                m_LblFirstColumnSecondRow = value;
                RaisePropertyChanged("LblFirstColumnSecondRow");
            }
        }


        /// <summary>
        /// Built in the constructor from the caller's groupName; it has a public setter but raises
        /// no notification.
        /// </summary>
        [TraceProperty(Category = "UIEvents")]
        public string GroupName { get; set; }

        /// <summary>
        /// Set once in the constructor; its bool argument goes to SwitchCommandExecute.
        /// </summary>
        public RelayCommand<bool> SwitchCommand { get; private set; }
    }
}
