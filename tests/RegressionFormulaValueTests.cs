/*
 * Checks the display text that LvaRegressionFormulaValue and RvaRegressionFormulaValue build for
 * regression formula enum values. The constructor pins both cultures to en-US so that decimal
 * separators and resource texts are predictable, and Dispose, which xUnit calls after each test,
 * restores them. Expected strings are written as templates whose placeholders Fill swaps for
 * localized labels.
 */
using System;
using System.Globalization;
using System.Resources;
using Xunit;
using ZalnoVex.Lva.Integration;
using ZalnoVex.Rva.Integration;
using ZalnoVex.Xva.UI;

namespace ZalnoVex.Xva.UI.Tests
{
    public class RegressionFormulaValueTests : IDisposable
    {
        private readonly CultureInfo m_Culture = CultureInfo.CurrentCulture;
        private readonly CultureInfo m_UiCulture = CultureInfo.CurrentUICulture;

        public RegressionFormulaValueTests()
        {
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = m_Culture;
            CultureInfo.CurrentUICulture = m_UiCulture;
        }

        private static string Text(string key)
        {
            // The resource lookup follows CurrentUICulture, which the constructor has set to
            // en-US.
            return new ResourceManager("ZalnoVex.Language.Properties.Resources", typeof(LvaRegressionFormulaValue).Assembly).GetString(key);
        }

        private static string Fill(string template)
        {
            // Each placeholder includes its closing brace, so "{V}" never matches inside "{Vc}"
            // and "{M}" never matches inside "{Mc}". The order of the Replace calls therefore does
            // not matter.
            return template.Replace("{EDV}", Text("LBL_EDV")).Replace("{ESV}", Text("LBL_ESV"))
                .Replace("{V}", Text("LBL_VOLUME_SHORT")).Replace("{Vc}", Text("LBL_VOLUME_CALCULATED"))
                .Replace("{M}", Text("LBL_M")).Replace("{Mc}", Text("LBL_MASS_CALCULATED"));
        }

        [Fact]
        public void LvaVolumeFormulaGivesEdvAndEsvPairWithNegativeOffsetAsEnDashAndAbsoluteValue()
        {
            // A negative offset is written as an en dash followed by its absolute value, for
            // example – 3.759, and the same equation is given for both EDV and ESV.
            Assert.Equal(Fill("{EDV} = 0.783 * {Vc} – 3.759; {ESV} = 0.783 * {Vc} – 3.759"),
                LvaRegressionFormulaValue.ToString(LvaMonoAreaLengthRegressionFormula.DuBois1919_Men));
        }

        [Fact]
        public void PositiveOffsetGetsPlusSignAndZeroOffsetIsLeftOut()
        {
            Assert.Equal(Fill("{EDV} = 0.81 * {Vc} + 1.9; {ESV} = 0.81 * {Vc} + 1.9"),
                LvaRegressionFormulaValue.ToString(LvaMonoAreaLengthRegressionFormula.DuBois1919_Women));
            // A zero offset drops the whole "+ c" term, and EDV and ESV can use different
            // coefficients, here 0.822 and 0.585.
            Assert.Equal(Fill("{EDV} = 0.822 * {Vc}; {ESV} = 0.585 * {Vc}"),
                LvaRegressionFormulaValue.ToString(LvaMonoAreaLengthRegressionFormula.DuBoisWoodPhantomInHengsElHalabi2005_MaleAndFemale));
        }

        [Fact]
        public void PowerSingleVolumeLineAndMassFormulasUseTheirOwnLayout()
        {
            // A power formula writes its exponent after a caret, with no offset term.
            Assert.Equal(Fill("{EDV} = 0.59 * {Vc}^1.09; {ESV} = 0.59 * {Vc}^1.09"),
                LvaRegressionFormulaValue.ToString(LvaMonoAreaLengthRegressionFormula.HeneinWoodPhantomInHengsElHalabi2005_MaleAndFemale));
            Assert.Equal(Fill("{V} = 0.76 * {Vc} – 0.2"),
                RvaRegressionFormulaValue.ToString(RvaBiAreaLengthRegressionFormula.DuBois1919));
            Assert.Equal(Fill("{M} = 1.04 * {Mc} – 6.5"),
                LvaRegressionFormulaValue.ToString(LvaMassRegressionFormula.ReimholdNormalLV_WoodPhantom));
        }

        [Fact]
        public void ValuesWithoutFormulaGiveNotAvailableOrTheirFixedText()
        {
            // The value 99 is not a defined member of either enum, so the result is the
            // not-available text.
            Assert.Equal(Text("NOT_AVAILABLE_VALUE"), LvaRegressionFormulaValue.ToString((LvaMassRegressionFormula)99));
            Assert.Equal(Text("NOT_AVAILABLE_VALUE"), RvaRegressionFormulaValue.ToString((RvaOnnaschLangeBiMultiSliceRegressionFormula)99));
            // This formula has no generated expression and maps to a fixed resource text instead.
            Assert.Equal(Text("RVABIAREALENGTHREGRESSIONFORMULA_ONNASCHLANGE"),
                RvaRegressionFormulaValue.ToString(RvaBiAreaLengthRegressionFormula.BrucknerIn0881_Men));
        }
    }
}
