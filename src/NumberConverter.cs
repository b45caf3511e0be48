/*
 * Formats numbers for WPF bindings and returns a TextBlock whose number and unit are separate
 * inlines. The converter parameter is split at its first space into a number format and an
 * optional unit text, so "N1 %" gives "N1" and "%". The static fields build such parameters from
 * localised unit labels. GetFormattedText maps the known codes to the Utils formatting helpers and
 * otherwise falls back to a composite format string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ZalnoVex.AnalysisApplication.Common;
using ZalnoVex.Language.Properties;

namespace ZalnoVex.Xva.UI
{
    public class NumberConverter : IValueConverter
    {
        /// <summary>
        /// Placeholder shown for null, negative or empty results.
        /// </summary>
        public const string EMPTY = "-";
        public const string NUMBER_SIMPLE = "N0";
        public const string NUMBER_SINGLE_PRECISION = "N1";
        public const string NUMBER_DOUBLE_PRECISION = "N2";
        public const string PERCENT_SIMPLE = "N0 %";
        public const string PERCENT_SINGLE_PRECISION = "N1 %";
        public const string PERCENT_DOUBLE_PRECISION = "N2 %";

        /// <summary>
        /// Built once when the type initialises, from the resource label current at that time.
        /// Splitting into at most two parts keeps a multi-word label whole as the unit.
        /// </summary>
        public static string BPM_NUMBER_SIMPLE = NUMBER_SIMPLE + " " + Resources.LBL_BPM;
        public static string G_DOUBLE_PRECISION = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_UNIT_G;
        public static string KG_SIMPLE = NUMBER_SIMPLE + " " + Resources.LBL_KG;
        public static string KG_DOUBLE_PRECISION = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_KG;
        public static string CM_SIMPLE = NUMBER_SIMPLE + " " + Resources.LBL_CM;
        public static string M_DOUBLE_PRECISION = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_UNIT_M;
        public static string MM2_SIMPLE = NUMBER_SIMPLE + " " + Resources.LBL_MM_2;
        public static string MM_DOUBLE = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_MM;
        public static string MM2_DOUBLE_PRECISION = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_MM_2;
        public static string M2_DOUBLE_PRECISION = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_UNIT_SQUARE_METERS;
        public static string ML_DOUBLE = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_ML;
        public static string L_MIN_DOUBLE = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_L_MIN;
        public static string L_MIN_M2_DOUBLE = NUMBER_DOUBLE_PRECISION + " " + Resources.LBL_L_MIN_M2;

        /// <summary>
        /// The early exits for null and negative values return the plain EMPTY string; every other
        /// path returns a TextBlock.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return EMPTY;

            // Only a boxed double converts here. For any other type doubleValue is null and the
            // comparison is false, so a negative int or float is still formatted.
            var doubleValue = value as double?;
            if (doubleValue < 0)
                return EMPTY;

            var format = parameter as string;
            if (string.IsNullOrEmpty(format))
                format = "";

            var textBlock = new TextBlock();

            var formatObjects = format.Split(new[] {' '}, 2).ToList();
            if (!formatObjects.Any())
            {
                string blockText = value.ToString();
                if (string.IsNullOrEmpty(blockText))
                    blockText = EMPTY;
                textBlock.Inlines.Add(blockText);
            }
            else
            {
                //Determine number format and add number to container
                string valueText = GetFormattedText(value, formatObjects[0]);

                if (string.IsNullOrEmpty(valueText))
                {
                    textBlock.Inlines.Add(EMPTY);
                    return textBlock;
                }

                textBlock.Inlines.Add(valueText);

                //Add unit
                if (formatObjects.Count > 1)
                {
                    // The space and the unit follow the number as separate inlines. For example,
                    // 12.3 with "N1 %" gives the number inline, a space, and then a Run holding
                    // "%".
                    textBlock.Inlines.Add(" ");
                    var unit = new System.Windows.Documents.Run(formatObjects[1]);
                    textBlock.Inlines.Add(unit);

                }
            }

            return textBlock;
        }

        /// <summary>
        /// Parses the value's text with the current culture. Text that does not parse as a double
        /// is formatted directly with the composite format. "N4_0_is_invalid" formats like "N4",
        /// except that zero becomes EMPTY.
        /// </summary>
        private string GetFormattedText(object value, string format)
        {
            double result = 0;
            if (!Double.TryParse(value.ToString(),
                out result))
            {
                return string.Format("{0:" + format + "}", value);
            }

            switch (format)
            {
                case NUMBER_SIMPLE:
                    return ZalnoVex.AnalysisApplication.Common.Utils.Format0Decimal(result);
                case NUMBER_SINGLE_PRECISION:
                    return ZalnoVex.AnalysisApplication.Common.Utils.Format1Decimal(result);
                case NUMBER_DOUBLE_PRECISION:
                    return ZalnoVex.AnalysisApplication.Common.Utils.Format2Decimals(result);
                case "N4":
                    return ZalnoVex.AnalysisApplication.Common.Utils.Format4Decimals(result);
                case "N4_0_is_invalid":
                    if (result.Equals(0))
                        return EMPTY;
                    return ZalnoVex.AnalysisApplication.Common.Utils.Format4Decimals(result);

                default:
                    return string.Format("{0:" + format + "}", value);
            }
        }

        /// <summary>
        /// One-way converter: converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
