/*
 * Formats regression formulas as 'label = slope * calc-label[^power][ ± offset]'. When both EDV
 * and ESV parts are needed, they are joined with '; '. Every public overload delegates to GetPart,
 * choosing volume or mass labels.
 */
using System;
using ZalnoVex.Language.Properties;

namespace ZalnoVex.Xva.UI {
    static class RegressionFormulaValue {
        #region Public static methods

        public static String ToMassString(double slope, double offset) {
            return GetPart(Resources.LBL_M, slope, Resources.LBL_MASS_CALCULATED, offset);
        }

        public static String ToVolumeString(double slope, double offset) {
            return GetPart(Resources.LBL_VOLUME_SHORT, slope, Resources.LBL_VOLUME_CALCULATED, offset);
        }

        public static String ToVolumeString(double edvSlope, double edvOffset, double esvSlope, double esvOffset) {
            return GetPart(Resources.LBL_EDV, edvSlope, Resources.LBL_VOLUME_CALCULATED, edvOffset) + "; " +
                GetPart(Resources.LBL_ESV, esvSlope, Resources.LBL_VOLUME_CALCULATED, esvOffset);
        }

        public static String ToVolumeString(double edvSlope, double edvOffset, double edvPower, double esvSlope, double esvOffset, double esvPower) {
            return GetPart(Resources.LBL_EDV, edvSlope, Resources.LBL_VOLUME_CALCULATED, edvOffset, edvPower) + "; " +
                GetPart(Resources.LBL_ESV, esvSlope, Resources.LBL_VOLUME_CALCULATED, esvOffset, esvPower);
        }

        #endregion

        #region Private static methods

        static String GetPart(String slopeText, double slope, String calcText, double offset, double? power = null) {
            // A negative offset prints an en dash followed by its absolute value, and a zero
            // offset is left out entirely. For example, -8.1 gives ' – 8.1' and 4.72 gives ' +
            // 4.72'.
            String offsetSign = offset < 0 ? "–" : "+";
            String offsetText = offset == 0 ? String.Empty : String.Format(" {0} {1:0.###}", offsetSign, Math.Abs(offset));
            // The power shows up to two decimals; slope and offset show up to three, with trailing
            // zeros trimmed, so 0.760 prints as 0.76. No format provider is passed, so the decimal
            // separator follows the current culture.
            String powerText = power.HasValue ? String.Format("^{0:0.##}", power) : String.Empty;
            return String.Format("{0} = {1:0.###} * {2}{3}{4}", slopeText, slope, calcText, powerText, offsetText);
        }
        #endregion
    }
}
