/*
 * Maps each value of the Rva regression-formula enums to formula text in the same way as the Lva
 * mapping. Each listed case passes fixed coefficients to RegressionFormulaValue, two cases return
 * a dedicated resource string instead, and any unlisted value returns NOT_AVAILABLE_VALUE. The
 * two-argument overload produces single-part volume strings, and the four-argument overload
 * produces paired EDV and ESV strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI {
    public static class RvaRegressionFormulaValue {
        /// <summary>
        /// Every formatted case here has a single part. Example: the first case, with 0.760 and
        /// -0.2, prints 'VOLUME_SHORT = 0.76 * VOLUME_CALCULATED – 0.2', because 0.### trims the
        /// trailing zero and the upper-case tokens are the LBL_ resource texts.
        /// </summary>
        public static String ToString(Rva.Integration.RvaBiAreaLengthRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaBiAreaLengthRegressionFormula.DuBois1919:
                    return RegressionFormulaValue.ToVolumeString(0.760, -0.2);

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.DuBois1919_VHallerEvaluation:
                    // A negative offset with three decimals prints in full as ' – 1.807'.
                    return RegressionFormulaValue.ToVolumeString(0.779, -1.807);

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.DuBois1933_VHallerEvaluation:
                    return RegressionFormulaValue.ToVolumeString(0.898, 2.8);

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.BrenkertJohmIn0527_Women:
                    // A zero offset drops the offset term, leaving 'VOLUME_SHORT = 0.68 *
                    // VOLUME_CALCULATED'.
                    return RegressionFormulaValue.ToVolumeString(0.68, 0);

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.BrucknerIn0881_Men:
                    // Returns a fixed resource text rather than a formatted formula, so this case
                    // shows no coefficients.
                    return Language.Properties.Resources.RVABIAREALENGTHREGRESSIONFORMULA_ONNASCHLANGE;

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.BrucknerIn0881_Women:
                    // A positive offset gives 'VOLUME_SHORT = 0.79 * VOLUME_CALCULATED + 0.238'.
                    return RegressionFormulaValue.ToVolumeString(0.79, 0.238);

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.KasserusIn0050_Women:
                    // This prints as 'VOLUME_SHORT = 0.737 * VOLUME_CALCULATED – 1.435'.
                    return RegressionFormulaValue.ToVolumeString(0.737, -1.435);

                case Rva.Integration.RvaBiAreaLengthRegressionFormula.WoodboneIn0828_Men:
                    return RegressionFormulaValue.ToVolumeString(0.749, 0.836);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Only one enum value is formatted, and every other value returns NOT_AVAILABLE_VALUE.
        /// </summary>
        public static String ToString(Rva.Integration.RvaBiBoakRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaBiBoakRegressionFormula.CramerIn2030:
                    // This prints as 'VOLUME_SHORT = 0.97 * VOLUME_CALCULATED – 5.5'.
                    return RegressionFormulaValue.ToVolumeString(0.97, -5.5);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// The first case gives a paired string, 'EDV = 0.574 * VOLUME_CALCULATED; ESV = 0.501 *
        /// VOLUME_CALCULATED', with no offset term because both offsets are 0.
        /// </summary>
        public static String ToString(Rva.Integration.RvaBiMultiSliceRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaBiMultiSliceRegressionFormula.BrenkertJohmIn0527:
                    return RegressionFormulaValue.ToVolumeString(0.574, 0, 0.501, 0);

                case Rva.Integration.RvaBiMultiSliceRegressionFormula.KasserusIn0050:
                    // Like one bi area-length case, this returns a fixed resource text instead of
                    // a formula.
                    return Language.Properties.Resources.RVABIMULTISLICEREGRESSIONFORMULA_ONNASCHLANGE;

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// The single case prints 'VOLUME_SHORT = 0.762 * VOLUME_CALCULATED + 2.81'.
        /// </summary>
        public static String ToString(Rva.Integration.RvaBiParallelepipedRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaBiParallelepipedRegressionFormula.DuBois1933_VHallerEvaluation:
                    return RegressionFormulaValue.ToVolumeString(0.762, 2.81);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// The two cases have opposite offset signs: 3.862 prints as ' + 3.862', while -12.4 after
        /// slope 1.17 prints as ' – 12.4'.
        /// </summary>
        public static String ToString(Rva.Integration.RvaBiPyramidRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaBiPyramidRegressionFormula.DuBois1919_VHallerEvaluation:
                    return RegressionFormulaValue.ToVolumeString(0.893, 3.862);

                case Rva.Integration.RvaBiPyramidRegressionFormula.LifsonIn1975:
                    return RegressionFormulaValue.ToVolumeString(1.17, -12.4);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// The zero offset leaves only 'VOLUME_SHORT = 0.649 * VOLUME_CALCULATED'.
        /// </summary>
        public static String ToString(Rva.Integration.RvaBiSimpsonRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaBiSimpsonRegressionFormula.DuBois1933_VHallerEvaluation:
                    return RegressionFormulaValue.ToVolumeString(0.649, 0);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Single part with zero offset: 'VOLUME_SHORT = 0.712 * VOLUME_CALCULATED'.
        /// </summary>
        public static String ToString(Rva.Integration.RvaMono2ChamberRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaMono2ChamberRegressionFormula.HengsInGeneInSchmall1986:
                    return RegressionFormulaValue.ToVolumeString(0.712, 0);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Same offset as the bi pyramid method's first case, but with slope 0.898 instead of
        /// 0.893.
        /// </summary>
        public static String ToString(Rva.Integration.RvaMonoPyramidRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaMonoPyramidRegressionFormula.DuBois1919_VHallerEvaluation:
                    return RegressionFormulaValue.ToVolumeString(0.898, 3.862);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Every case here uses the four-argument overload with zero offsets and separate EDV and
        /// ESV slopes, so each string is two plain products. Example: the first case prints 'EDV =
        /// 0.575 * VOLUME_CALCULATED; ESV = 0.516 * VOLUME_CALCULATED'.
        /// </summary>
        public static String ToString(Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.AlastPuleoInAlastPuleoIn1979_Men:
                    return RegressionFormulaValue.ToVolumeString(0.575, 0, 0.516, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.AlastPuleoInAlastPuleoIn1979_Women:
                    // The ESV slope 0.540 loses its trailing zero and prints as 0.54.
                    return RegressionFormulaValue.ToVolumeString(0.621, 0, 0.540, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.BestHolleyInBestHolleyIn1988:
                    return RegressionFormulaValue.ToVolumeString(0.582, 0, 0.517, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998:
                    // Trailing zeros are trimmed, so 0.590 prints as 0.59 while 0.502 keeps all
                    // three digits.
                    return RegressionFormulaValue.ToVolumeString(0.590, 0, 0.502, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_Male:
                    return RegressionFormulaValue.ToVolumeString(0.601, 0, 0.510, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_Female:
                    return RegressionFormulaValue.ToVolumeString(0.590, 0, 0.515, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_AP:
                    // The ESV slope 0.500 shortens to 0.5, giving 'ESV = 0.5 * VOLUME_CALCULATED'.
                    return RegressionFormulaValue.ToVolumeString(0.604, 0, 0.500, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_AP_Male:
                    return RegressionFormulaValue.ToVolumeString(0.567, 0, 0.481, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_AP_Female:
                    return RegressionFormulaValue.ToVolumeString(0.625, 0, 0.525, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_BSA_62:
                    // The BSA-suffixed cases differ from the ones above only in their slope pairs;
                    // their formatting is identical.
                    return RegressionFormulaValue.ToVolumeString(0.595, 0, 0.491, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_BSA_84:
                    return RegressionFormulaValue.ToVolumeString(0.586, 0, 0.543, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_BSA_106:
                    return RegressionFormulaValue.ToVolumeString(0.606, 0, 0.526, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_AP_BSA_62:
                    return RegressionFormulaValue.ToVolumeString(0.607, 0, 0.497, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_AP_BSA_84:
                    return RegressionFormulaValue.ToVolumeString(0.601, 0, 0.527, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_60_Male:
                    // Slopes 0.535 and 0.445 give 'EDV = 0.535 * VOLUME_CALCULATED; ESV = 0.445 *
                    // VOLUME_CALCULATED'.
                    return RegressionFormulaValue.ToVolumeString(0.535, 0, 0.445, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_80_Male:
                    return RegressionFormulaValue.ToVolumeString(0.565, 0, 0.441, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_60_Female:
                    return RegressionFormulaValue.ToVolumeString(0.563, 0, 0.464, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_80_Female:
                    return RegressionFormulaValue.ToVolumeString(0.598, 0, 0.522, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_100_Male:
                    // The ESV slope 0.560 prints as 0.56.
                    return RegressionFormulaValue.ToVolumeString(0.614, 0, 0.560, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_100_Female:
                    return RegressionFormulaValue.ToVolumeString(0.568, 0, 0.469, 0);

                case Rva.Integration.RvaOnnaschLangeBiAreaLengthRegressionFormula.ChenInOJeary1998_PA_120_Male:
                    return RegressionFormulaValue.ToVolumeString(0.630, 0, 0.531, 0);

                default:
                    // Any value not listed above falls through to the not-available resource
                    // string.
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Follows the same pattern as the bi area-length method above, with its own slope pairs:
        /// every case is a paired string with zero offsets. Example: the second case prints 'EDV =
        /// 0.58 * VOLUME_CALCULATED; ESV = 0.5 * VOLUME_CALCULATED', because 0.580 and 0.500 lose
        /// their trailing zeros.
        /// </summary>
        public static String ToString(Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula value) {
            switch (value) {
                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.AlastPuleoInAlastPuleoIn1979_Men:
                    // The first case prints 'EDV = 0.57 * VOLUME_CALCULATED; ESV = 0.497 *
                    // VOLUME_CALCULATED'.
                    return RegressionFormulaValue.ToVolumeString(0.570, 0, 0.497, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.AlastPuleoInAlastPuleoIn1979_Women:
                    return RegressionFormulaValue.ToVolumeString(0.580, 0, 0.500, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.BestHolleyInBestHolieyIn1988:
                    return RegressionFormulaValue.ToVolumeString(0.574, 0, 0.501, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998:
                    // The ESV slope 0.474 prints in full, while the EDV slope 0.570 shortens to
                    // 0.57.
                    return RegressionFormulaValue.ToVolumeString(0.570, 0, 0.474, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_Male:
                    return RegressionFormulaValue.ToVolumeString(0.585, 0, 0.485, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_Female:
                    return RegressionFormulaValue.ToVolumeString(0.583, 0, 0.501, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_AP:
                    return RegressionFormulaValue.ToVolumeString(0.592, 0, 0.477, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_AP_Male:
                    return RegressionFormulaValue.ToVolumeString(0.563, 0, 0.466, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_AP_Female:
                    return RegressionFormulaValue.ToVolumeString(0.568, 0, 0.486, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_BSA_62:
                    // The BSA-suffixed cases follow the same pattern; only the slope pairs change.
                    return RegressionFormulaValue.ToVolumeString(0.594, 0, 0.479, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_BSA_84:
                    return RegressionFormulaValue.ToVolumeString(0.581, 0, 0.523, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_BSA_106:
                    return RegressionFormulaValue.ToVolumeString(0.571, 0, 0.495, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_AP_BSA_62:
                    return RegressionFormulaValue.ToVolumeString(0.608, 0, 0.487, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_AP_BSA_84:
                    return RegressionFormulaValue.ToVolumeString(0.578, 0, 0.508, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_60_Male:
                    // These are the lowest EDV and ESV slopes in this method: 'EDV = 0.51 *
                    // VOLUME_CALCULATED; ESV = 0.422 * VOLUME_CALCULATED'.
                    return RegressionFormulaValue.ToVolumeString(0.510, 0, 0.422, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_80_Male:
                    return RegressionFormulaValue.ToVolumeString(0.511, 0, 0.427, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_60_Female:
                    return RegressionFormulaValue.ToVolumeString(0.541, 0, 0.442, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_80_Female:
                    // Slopes 0.611 and 0.508 print unchanged because neither ends in zero.
                    return RegressionFormulaValue.ToVolumeString(0.611, 0, 0.508, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_100_Male:
                    return RegressionFormulaValue.ToVolumeString(0.607, 0, 0.537, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_100_Female:
                    return RegressionFormulaValue.ToVolumeString(0.566, 0, 0.453, 0);

                case Rva.Integration.RvaOnnaschLangeBiMultiSliceRegressionFormula.ChenInOJeary1998_PA_120_Male:
                    // The last listed case: 0.624 and 0.515 print as written.
                    return RegressionFormulaValue.ToVolumeString(0.624, 0, 0.515, 0);

                default:
                    // Unlisted values return the not-available resource string, as in every method
                    // of this class.
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }
    }
}
