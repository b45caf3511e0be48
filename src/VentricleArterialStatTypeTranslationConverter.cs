/*
 * One-way WPF converter that maps each VentricleArterialStatType to its localized label from the
 * language resources.
 */
using System;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    [System.Windows.Data.ValueConversion(typeof(VentricleArterialStatType), typeof(string))]
    public class VentricleArterialStatTypeTranslationConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing cast: a null value or one of another type throws before the switch is
            // reached.
            var nativeValue = (VentricleArterialStatType)value;

            switch (nativeValue)
            {
                case VentricleArterialStatType.NONE:
                    return Language.Properties.Resources.NONE;
                case VentricleArterialStatType.HYPERKINETIC:
                    return Language.Properties.Resources.LBL_HYPERKINETIC;
                case VentricleArterialStatType.HYPOKINETIC:
                    return Language.Properties.Resources.LBL_HYPOKINETIC;
                default:
                    // Any other value, such as an undefined number cast to the enum, throws
                    // instead of yielding a label.
                    throw new ArgumentOutOfRangeException();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Labels cannot be mapped back, so only one-way bindings work with this converter.
            throw new NotSupportedException();
        }

        #endregion
    }
}
