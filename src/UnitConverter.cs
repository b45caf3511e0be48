/*
 * Converter with two modes. An AnalysisResultUnit becomes a TextBlock holding the unit label, and
 * any other value is multiplied by the numeric converter parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Language.Properties;

namespace ZalnoVex.Xva.UI
{
    using System;
    using System.Windows.Data;
    using System.Globalization;

    public class UnitConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AnalysisResultUnit)
            {
                var unit = (AnalysisResultUnit)value;
                var textBlock = new TextBlock();
                switch (unit)
                {
                    case AnalysisResultUnit.ML_M2:
                        textBlock.Inlines.Add(" " + Resources.LBL_ML_M);
                        // The "2" is a smaller run raised to the top of the text, which renders
                        // the squared unit for ML_M2.
                        textBlock.Inlines.Add(new Run("2") { FontSize = 8, BaselineAlignment = BaselineAlignment.TextTop });
                        break;
                    case AnalysisResultUnit.ML_KG:
                        textBlock.Inlines.Add(" " + Resources.LBL_ML_KG);
                        break;
                    case AnalysisResultUnit.None:
                        // None returns an empty string; any unit value not listed falls through
                        // and returns an empty TextBlock.
                        return string.Empty;
                }
                return textBlock;
            }


            double number, factor;
            // Both the value and the parameter are parsed from their text. Value "2.5" with
            // parameter "10" yields 25.0; if either parse fails, the value is returned unchanged.
            if (double.TryParse(value.ToString(), out number) && double.TryParse(parameter.ToString(), out factor))
            {
                return number * factor;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
