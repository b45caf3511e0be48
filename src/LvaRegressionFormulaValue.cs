/*
 * Maps each value of five Lva regression-formula enums to a readable formula string. Every listed
 * case passes hard-coded coefficients to RegressionFormulaValue, which does all the formatting.
 * Any unlisted value returns the NOT_AVAILABLE_VALUE resource. The area-length and mono Simpson
 * enums produce paired EDV and ESV parts, the bi Simpson enum produces single-part strings, and
 * the mass enum produces a mass formula.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI {
    public static class LvaRegressionFormulaValue {
        #region Public static methods

        /// <summary>
        /// Every case here gives the EDV and ESV parts the same coefficients, so the two halves
        /// read alike. Example: the first case gives 'EDV = 0.989 * VOLUME_CALCULATED – 8.1; ESV =
        /// 0.989 * VOLUME_CALCULATED – 8.1', where each upper-case token is the matching LBL_
        /// resource text.
        /// </summary>
        public static String ToString(Lva.Integration.LvaBiAreaLengthRegressionFormula value) {
            switch (value) {
                case Lva.Integration.LvaBiAreaLengthRegressionFormula.DuBois1919_MaleAndFemale:
                    return RegressionFormulaValue.ToVolumeString(0.989, -8.1, 0.989, -8.1);

                case Lva.Integration.LvaBiAreaLengthRegressionFormula.DuBois1933_MaleAndFemale:
                    return RegressionFormulaValue.ToVolumeString(0.992, -0.78, 0.992, -0.78);

                case Lva.Integration.LvaBiAreaLengthRegressionFormula.SianosOutlet_WoodPhantom:
                    return RegressionFormulaValue.ToVolumeString(0.95, -8.5, 0.95, -8.5);

                case Lva.Integration.LvaBiAreaLengthRegressionFormula.SianosNormalLV_WoodPhantom:
                    return RegressionFormulaValue.ToVolumeString(0.928, -3.8, 0.928, -3.8);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Uses the two-argument overload, so each string has one part labelled with
        /// LBL_VOLUME_SHORT instead of EDV and ESV. Example: the second case, with 0.99 and -8,
        /// gives 'VOLUME_SHORT = 0.99 * VOLUME_CALCULATED – 8'.
        /// </summary>
        public static String ToString(Lva.Integration.LvaBiSimpsonRegressionFormula value) {
            switch (value) {
                case Lva.Integration.LvaBiSimpsonRegressionFormula.CramerIn2030_Men:
                    return RegressionFormulaValue.ToVolumeString(0.813, -13.2);

                case Lva.Integration.LvaBiSimpsonRegressionFormula.CramerIn2030_Women:
                    return RegressionFormulaValue.ToVolumeString(0.99, -8);

                case Lva.Integration.LvaBiSimpsonRegressionFormula.KasserusIn0050_Men:
                    return RegressionFormulaValue.ToVolumeString(0.724, -10);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        public static String ToString(Lva.Integration.LvaMonoAreaLengthRegressionFormula value) {
            switch (value) {
                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.DuBois1919_Men:
                    return RegressionFormulaValue.ToVolumeString(0.783, -3.759, 0.783, -3.759);

                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.DuBois1919_Women:
                    return RegressionFormulaValue.ToVolumeString(0.81, 1.9, 0.81, 1.9);

                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.DuBoisWoodPhantomInHengsElHalabi2005_MaleAndFemale:
                    // This case's EDV and ESV slopes differ. Its zero offsets drop the offset
                    // term, giving 'EDV = 0.822 * VOLUME_CALCULATED; ESV = 0.585 *
                    // VOLUME_CALCULATED'.
                    return RegressionFormulaValue.ToVolumeString(0.822, 0, 0.585, 0);

                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.HeneinInHengsElHalabi2005_MaleAndFemale:
                    return RegressionFormulaValue.ToVolumeString(0.951, -3, 0.951, -3);

                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.HeneinWoodPhantomInHengsElHalabi2005_MaleAndFemale:
                    // Six arguments select the overload that takes a power: 'EDV = 0.59 *
                    // VOLUME_CALCULATED^1.09; ESV = 0.59 * VOLUME_CALCULATED^1.09'. There is no
                    // offset term because both offsets are 0.
                    return RegressionFormulaValue.ToVolumeString(0.59, 0, 1.09, 0.59, 0, 1.09);

                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.BestKaiserInBestKaiser1993_MaleAndFemale:
                    // A positive offset prints with a plus sign, so both parts end in ' + 8.65'.
                    return RegressionFormulaValue.ToVolumeString(0.693, 8.65, 0.693, 8.65);

                case Lva.Integration.LvaMonoAreaLengthRegressionFormula.StausWoodPhantom_MaleAndFemale:
                    return RegressionFormulaValue.ToVolumeString(0.85, 4.72, 0.85, 4.72);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        public static String ToString(Lva.Integration.LvaMonoSimpsonRegressionFormula value) {
            switch (value) {
                // This is the only listed case for this enum, and both parts read 'x = 0.737 *
                // VOLUME_CALCULATED – 4.649'.
                case Lva.Integration.LvaMonoSimpsonRegressionFormula.AlastronInAlastron1985_MaleAndFemale:
                    return RegressionFormulaValue.ToVolumeString(0.737, -4.649, 0.737, -4.649);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        /// <summary>
        /// Mass strings have a single part and use the mass labels. The first case's zero offset
        /// gives 'M = 1.06 * MASS_CALCULATED', and the last case gives 'M = 1.04 * MASS_CALCULATED
        /// – 6.5'.
        /// </summary>
        public static String ToString(Lva.Integration.LvaMassRegressionFormula value) {
            switch (value) {
                case Lva.Integration.LvaMassRegressionFormula.PenneCorriganMcConnell1993_MaleAndFemale:
                    return RegressionFormulaValue.ToMassString(1.06, 0);

                case Lva.Integration.LvaMassRegressionFormula.ReimholdInWoodPhantomInHengsElHalabi2005_MaleAndFemale:
                    return RegressionFormulaValue.ToMassString(1.01, 11);

                case Lva.Integration.LvaMassRegressionFormula.ReimholdNormalLV_WoodPhantom:
                    return RegressionFormulaValue.ToMassString(1.04, -6.5);

                default:
                    return Language.Properties.Resources.NOT_AVAILABLE_VALUE;
            }
        }

        #endregion
    }
}
