/*
 * Multi-binding converter that collects a session, a projection, a result page and optional
 * measurement data, and passes them to ExtractUiElements.GetOverlayElements. Any missing or
 * unusable input returns DependencyProperty.UnsetValue, so the binding falls back instead of
 * throwing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ZalnoVex.AnalysisModules.Common;
using ZalnoVex.Xva.Data;

namespace ZalnoVex.Xva.UI
{
    public class SessionToUiElementsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first value must be an IXvaSession; any other type counts as missing.
            var session = values[0] as IXvaSession;
            if (session == null)
                return DependencyProperty.UnsetValue;

            ProjectionType type;
            // Projection and page are parsed from their text, so either enum values or matching
            // strings can be bound. A null value does not parse.
            if (!Enum.TryParse(values[1]?.ToString(), out type))
                return DependencyProperty.UnsetValue;

            VentricleResultPage resultPage;
            if (!Enum.TryParse(values[2]?.ToString(), out resultPage))
                return DependencyProperty.UnsetValue;

            IMeasData measData = null;
            // With only three values measData stays null, but a fourth value that is not
            // IMeasData, null included, stops the conversion.
            if (values.Length > 3)
            {
                measData = values[3] as IMeasData;
                if (measData == null)
                    return DependencyProperty.UnsetValue;
            }

            return ExtractUiElements.GetOverlayElements(session, type, resultPage, measData);
        }

        /// <summary>
        /// One-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
