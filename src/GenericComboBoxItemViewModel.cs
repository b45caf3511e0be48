/*
 * Wraps values for combo boxes, pairing each with a label looked up in the shared language
 * resources; IndexMethodViewModel does the same for a fixed set of three IndexMethod values,
 * exposed through one static list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    /// <summary>
    /// Generic class for using <code>String</code> values in combo boxes 
    /// </summary>
    public class GenericComboBoxItemViewModel
    {

        public GenericComboBoxItemViewModel(string value)
        {
            Value = value;
            // The key is the value upper-cased; a null value throws here, and a key with no
            // resource leaves DisplayText null.
            DisplayText = Language.Properties.Resources.ResourceManager.GetString(value.ToUpper());
        }

        public GenericComboBoxItemViewModel(string value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public string Value { get; private set; }
        public string DisplayText { get; private set; }
    }

    public class IndexMethodViewModel
    {

        static IndexMethodViewModel[] m_IndexMethods = new IndexMethodViewModel[]
                                                    {
                                                      new IndexMethodViewModel(IndexMethod.LAX),
                                                      new IndexMethodViewModel(IndexMethod.FS),
                                                      new IndexMethodViewModel(IndexMethod.HYBRID)
                                                    };

        private IndexMethodViewModel(IndexMethod type)
        {
            Type = type;
            // The key is "LBL_" plus the upper-cased enum name, e.g. IndexMethod.FS looks up
            // "LBL_FS".
            DisplayText = Language.Properties.Resources.ResourceManager.GetString("LBL_" + Type.ToString().ToUpper());
        }

        public IndexMethod Type
        {
            get;
            private set;
        }

        public string DisplayText 
        { 
            get; 
            private set;
        }

        /// <summary>
        /// Returns the single static array, so every caller shares the same instances; because it
        /// is an array, Add or Remove through this IList throw NotSupportedException.
        /// </summary>
        public static IList<IndexMethodViewModel> IndexMethods
        {
            get
            {
                return m_IndexMethods; 
            }
        }

    }
}
